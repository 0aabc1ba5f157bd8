/*
 * Code-behind for a page that lists work groups, shows the shift pattern, shifts, brigades and
 * days off of the selected group on two canvases, and runs a menu of group actions. Selecting a
 * group resolves its pattern, loads its shifts, brigades and days off from App.BModelRepo into
 * local arrays and into CalendarState, then resizes both canvases and invalidates them. The menu
 * opens editor, search and publishing pages, or deletes the selected group locally and, when
 * asked, on the server, retrying once after re-authentication on a 401.
 */
using System.Net.Http.Json;
using System.Text.Json;
using Scheduler.Models;

namespace AldeNor;

public partial class Grafiki : ContentPage
{
	/// <summary>
	/// Date format of the current culture, next to a fixed en-US format on the following line.
	/// </summary>
	System.Globalization.DateTimeFormatInfo myDTFI = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.Name).DateTimeFormat;
	System.Globalization.DateTimeFormatInfo my_en_US = new System.Globalization.CultureInfo("en-US").DateTimeFormat;
	bool SaveEditG = true;
	WorkGroup NewG = new WorkGroup();		//Новый график
	WorkGroup EditG = new WorkGroup();	//Редактируемый график
	ShiftPattern ShablonVirtual = new ShiftPattern();
	/// <summary>
	/// Indexed as [Nomer - 1, DayNumber], so the second dimension holds day numbers 0 to 9.
	/// </summary>
	Shift[,] SmMassiv;              //Массив сдвигов, количество смен * 10 
	Brigade[] BMassiv;                 //Массив бригад
	DayOff[] VMassiv;                 //Массив выходных дней
	/// <summary>
	/// Row heights in layout units; ShabloniCanvasHeight sizes both canvases from them.
	/// </summary>
	int VisotaStrokGrafik = 37;
	int VisotaStrokSravnenie = 29;

	public Grafiki()
	{
		InitializeComponent();
		GrafikiPickerItemsSource();
	}

    //Добавление графика
    async void GrafikiButtonAdd_Clicked(object sender, EventArgs e)
	{
	}

	//Изменить графика
	async void GrafikiButtonEdit_Clicked(object sender, EventArgs e)
	{
	}

	//Отмена операции
	void GrafikiButtonOtmena_Clicked(object sender, EventArgs e)
	{
	}

	//Заполняем список графиков
	public void GrafikiPickerItemsSource()
	{
		// Later removals from G_O during deletion go through this same collection.
		GrafikiListViev.ItemsSource = Clases.AppGlobals.G_O;
	}

	//Вычисляем высоту элементов
	public void ShabloniCanvasHeight()
	{
		// One row per brigade plus one more, each 37 + 3 high, plus 3; with KBrigad = 3 this gives
		// 4 * 40 + 3 = 163.
		ShablonGrafikCanvas.HeightRequest = (CalendarState.ShablonGrafik.KBrigad + 1) * (VisotaStrokGrafik + 3) + 3;
		// With KSmen = 2 this gives 2 * (29 + 20) + 30 = 128.
		SmeniGrafikCanvas.HeightRequest = CalendarState.ShablonGrafik.KSmen * (VisotaStrokSravnenie + 20) + 30;
		// The container holds both canvases with a 5-unit gap; for KBrigad = 3 and KSmen = 2 it is
		// 163 + 5 + 98 + 40 = 306.
		ShablonGrafikAbsoluteLayout2.HeightRequest = (CalendarState.ShablonGrafik.KBrigad + 1) * (VisotaStrokGrafik + 3) + 3 + 5 + CalendarState.ShablonGrafik.KSmen * (VisotaStrokSravnenie + 20) + 40;
		// Places the shift canvas just below the pattern canvas, at y = 168 in the example above,
		// 400 wide.
		ShablonGrafikAbsoluteLayout2.SetLayoutBounds(SmeniGrafikCanvas, new Microsoft.Maui.Graphics.Rect(0, (CalendarState.ShablonGrafik.KBrigad + 1) * (VisotaStrokGrafik + 3) + 3 + 5, 400, CalendarState.ShablonGrafik.KSmen * (VisotaStrokSravnenie + 20) + 40));
	}

	//Обновляем канву с Шаблоном
	void ShablonGrafikCanvasReset()
	{
		ShablonGrafikCanvas.Invalidate();
	}

	//Обновляем канву Сравнения
	void SmeniGrafikCanvasReset()
	{
		SmeniGrafikCanvas.Invalidate();
	}

	//-------------------------------------------------------------
	//При выборе графика в списке
	//-------------------------------------------------------------
	async void GrafikiListViev_ItemSelected(object sender, SelectionChangedEventArgs e)
	{
		// Only a WorkGroup selection is handled; clearing the selection leaves the canvases as
		// they were.
		if (e.CurrentSelection.FirstOrDefault() is WorkGroup g)
		{
			EditG= g;
			
			ShiftPattern sh = Clases.AppGlobals.Sh_O.FirstOrDefault(x => x.ShiftPatternKey == EditG.ShiftPatternId);
			// A missing pattern gives sh = null and index -1, so a pattern is built from the copy
			// of its fields kept on the group itself, keyed by WorkGroupKey.
			if (Clases.AppGlobals.Sh_O.IndexOf(sh) == -1)
			{
				ShablonVirtual = new ShiftPattern{
					ShiftPatternKey = EditG.WorkGroupKey,
					Nazvanie = EditG.ShNazvanie,
					Opisanie = EditG.ShOpisanie,
					DayCount = EditG.DayCount,
					KBrigad = EditG.KBrigad,
					KSmen= EditG.KSmen,
					Massiv = EditG.Massiv,
					ShiftKindId=EditG.ShiftKindId,
				} ;
				CalendarState.ShablonGrafik = ShablonVirtual;
			}
			else
			{
				CalendarState.ShablonGrafik = sh;
			}
		

			//Выбираем сдвиг на первый день
			CalendarState.Smeschenie = EditG.DenPoShab;

			//Выбираем сдиги по графику и соединяем в массив
			var smeni = App.BModelRepo.GetAllSm().Where(todoSm => todoSm.WorkGroupId == EditG.WorkGroupKey);
			// Rows follow the group's KSmen and columns hold day numbers 0 to 9; a Nomer below 1
			// or above KSmen, or a DayNumber of 10 or more, throws IndexOutOfRangeException.
			SmMassiv = new Shift[EditG.KSmen, 10];
			CalendarState.SmMassivGrafik = new Shift[EditG.KSmen, 10];
			foreach (var s in smeni)
			{
				SmMassiv[s.Nomer - 1, s.DayNumber] = s;
				CalendarState.SmMassivGrafik[s.Nomer - 1, s.DayNumber] = s;
			}

			//Выбираем бригады графика и соединяем в массив
			var brigades = App.BModelRepo.GetAllB().Where(todoB => todoB.WorkGroupId == EditG.WorkGroupKey);
			// Brigades are placed by 1-based Nomer; slots with no matching record stay null.
			BMassiv = new Brigade[EditG.KBrigad];
			CalendarState.BMassivGrafik = new Brigade[EditG.KBrigad];
			foreach (var b in brigades)
			{
				BMassiv[b.Nomer - 1] = b;
				CalendarState.BMassivGrafik[b.Nomer - 1] = b;
			}

			//Выбираем выходные
			var vihodnie = App.BModelRepo.GetAllV().Where(todoV => todoV.WorkGroupId == EditG.WorkGroupKey);
			// Seven slots indexed by DayNumber; when ShiftKindId is 1 every slot stays null.
			VMassiv = new DayOff[7];
			CalendarState.VMassivGrafik = new DayOff[7];
			if (EditG.ShiftKindId != 1)
			{
				foreach (var v in vihodnie)
				{
					VMassiv[v.DayNumber] = v;
					CalendarState.VMassivGrafik[v.DayNumber] = v;
				}
			}
		
			// Sizes are set before invalidation so the redraw uses the new heights.
			ShabloniCanvasHeight();
			ShablonGrafikCanvasReset();
			SmeniGrafikCanvasReset();
		}

	}

	//-------------------------------------------------------------
	//Обработка меню
	//-------------------------------------------------------------
	async void GrafikToolbarItem_Clicked(object sender, EventArgs e)
	{
		// Tapping the cancel button returns its text, which no case matches, so nothing happens.
		string action = await DisplayActionSheet("Действия с графиком", $"Закрыть", null, "Добавить", "Изменить", "Удалить","Поиск на сервере","Опубликовать график","Мои опубликованные графики");
		switch (action)
		{
			//-------------------------------------------------------------
			//Добавление графика
			//-------------------------------------------------------------
			case "Добавить":
				
				// Null opens the editor for a new group; the edit case passes the selected one.
				await Navigation.PushAsync(new NEGrafiki2(null));
				break;

			//-------------------------------------------------------------
			//Редактирование графика
			//-------------------------------------------------------------
			case "Изменить":

				if(GrafikiListViev.SelectedItem == null)
				{
					await DisplayAlert("Внимание!", "Выберите график для изменения!", "OK");
					return;
				}
				await Navigation.PushAsync(new NEGrafiki2((WorkGroup)GrafikiListViev.SelectedItem));
				break;

			//-------------------------------------------------------------
			//Удаление графика
			//-------------------------------------------------------------
			case "Удалить":



				if (GrafikiListViev.SelectedItem == null)
                {
					await DisplayAlert("Внимание!", "Выберите график для удаления!", "OK");
					return;
                }
				if (await DisplayAlert("Внимание!", "Удалить график "+((WorkGroup)GrafikiListViev.SelectedItem).Nazvanie+" ? ", "Хорошо", "Отмена"))
				{
					//Удаляем в локальной базе
					if (((WorkGroup)GrafikiListViev.SelectedItem).UserAccountId!=0)
                    {
						if (await DisplayAlert("Внимание!", "Удалить график "+ ((WorkGroup)GrafikiListViev.SelectedItem).Nazvanie+" на сервере ? ", "Хорошо", "Отмена"))
						{
							// Without a logged-in account the whole deletion stops, the local copy
							// included.
							if(Clases.AppGlobals.Autor==null)
                            {
								await DisplayAlert("Внимание!", "Вы не вошли в аккаунт!", "OK");
								return;
							}

							try
							{

								// The server record is addressed by Id, while local checks below
								// use WorkGroupKey.
								HttpResponseMessage response = await Clases.AppGlobals.httpClient.DeleteAsync(Clases.AppGlobals.UriHostApi +"G/"+((WorkGroup)GrafikiListViev.SelectedItem).Id.ToString());
								// On 401 the token and account are cleared, the saved login and
								// password are used to authenticate again, and the request is sent
								// once more.
								if (response.StatusCode==System.Net.HttpStatusCode.Unauthorized)
                                {
									
									Clases.AppGlobals.Token = null;
									Clases.AppGlobals.Autor = null;

									await Clases.AppGlobals.AuthentToken(
														Preferences.Default.Get("LoginUser", string.Empty, null),
														Preferences.Default.Get("PasportUser", string.Empty, null)
														);

									response = await Clases.AppGlobals.httpClient.DeleteAsync(Clases.AppGlobals.UriHostApi + "G/" + ((WorkGroup)GrafikiListViev.SelectedItem).Id.ToString());
									

                                }

								// Any other status shows no message and the local deletion below
								// still runs.
								if (response.IsSuccessStatusCode) { 
	                            
									await DisplayAlert("Хорошо!", "Удалили на сервере!", "OK");
                                }

							}
							catch (Exception ex)
							{
								// A thrown exception ends the handler before the local deletion.
								await DisplayAlert("Не Отлично!", "Не прошла операция " + ex.Message, "OK");
								return;
							}


						}

                    }

					// If the deleted group was stored as the main one, that preference is cleared.
					if(Preferences.Get("GrafikOsnovnoi", string.Empty) == ((WorkGroup)GrafikiListViev.SelectedItem).WorkGroupKey.ToString())
                    {
						Preferences.Set("GrafikOsnovnoi", string.Empty);

					}

					// Clears the globally selected group when it is the one being deleted.
					if (Clases.AppGlobals.G_Select != null && Clases.AppGlobals.G_Select.WorkGroupKey == ((WorkGroup)GrafikiListViev.SelectedItem).WorkGroupKey)
                    {
						Clases.AppGlobals.G_Select = null;
                    }


					// The database delete comes before the removal from G_O, which the list shows.
					App.BModelRepo.DeleteGOb((WorkGroup)GrafikiListViev.SelectedItem);

					Clases.AppGlobals.G_O.Remove((WorkGroup)GrafikiListViev.SelectedItem);
				}
				break;

			//-------------------------------------------------------------
			//Поиск Графика 
			//-------------------------------------------------------------
			case "Поиск на сервере":

				await Navigation.PushAsync(new GrafikPoisk());
				break;

			//-------------------------------------------------------------
			//Опубликовать график на сервере
			//-------------------------------------------------------------
			case "Опубликовать график":
				// Publishing needs a selected group, like editing and deleting.
				if (GrafikiListViev.SelectedItem == null)
				{
					await DisplayAlert("Внимание!", "Выберите график для опубликования!", "OK");
					return;
				}

				await Navigation.PushAsync(new PublicG((WorkGroup)GrafikiListViev.SelectedItem));
				break;

			//-------------------------------------------------------------
			//Мои опубликованные графики
			//-------------------------------------------------------------
			case "Мои опубликованные графики":
				await Navigation.PushAsync(new PublicGrafik());
				break;
		}
	}
}
