/*
 * Add/edit page for a worker's Assignment record, which is either a transfer to another work group
 * and brigade or one of three absence kinds. The constructor fills the pickers from the shared
 * AppGlobals lists. It then either loads an existing Assignment, locking employee and type, or
 * presets a new one from the given employee and date. Picker handlers keep the form consistent:
 * the type decides whether group and brigade are shown and sets the rectangle colour, and choosing
 * a group refilters the shared brigade list. The save button validates the form, writes the record
 * through App.BModelRepo, mirrors it into AppGlobals.P_O, sets two flags and pops the page.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using AldeNor.Clases;
using Scheduler.Models;
using System.Globalization;
using System.Text;

namespace AldeNor;

public partial class NEPerevodi : ContentPage
{
	#region Поля
	DateTimeFormatInfo myDTFI = new CultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat;
	/// <summary>
	/// Fixed culture used only to parse the far-future literal that marks an open-ended assignment,
	/// so the literal reads the same under any device culture.
	/// </summary>
	DateTimeFormatInfo my_en_US = new CultureInfo("en-US").DateTimeFormat;
	/// <summary>
	/// Every date on an Assignment is written and read as text in this culture, so parsing and
	/// formatting must both use it.
	/// </summary>
	DateTimeFormatInfo my_ru_Ru = new CultureInfo("ru-RU").DateTimeFormat;

	/// <summary>
	/// True means create mode; the constructor clears it when an existing Assignment is passed,
	/// sending the save button down the edit branch.
	/// </summary>
	private bool SaveEditP = true;
	private Assignment NewP = new Assignment();
	/// <summary>
	/// Holds the very object passed in for editing, so the save button changes that instance before
	/// handing it to the repository.
	/// </summary>
	private Assignment EditP = new Assignment();
	#endregion


	/// <summary>
	/// PEditSave selects edit mode. Otherwise SEditSave, if given, preselects the employee.
	/// VichodnoiPerevod then chooses between a transfer preset from the employee's ShiftDay and an
	/// absence of type 1 with an end date. DataPerevod becomes both dates only for new records.
	/// </summary>
	public NEPerevodi(Assignment PEditSave, Employee SEditSave, DateTime DataPerevod, bool VichodnoiPerevod)
	{
		InitializeComponent();
		if (PEditSave != null)
			Title = "Изменить ";
		else
			Title = "Добавить";

		// Workers must be bound before the employee index is set; IndexOf gives -1 when the key is
		// absent, which leaves nothing selected.
		SmeschikPickerItemsSource();
		if (SmeschikPicker.Items != null && PEditSave == null && SEditSave != null)
		{
			var itemSmeschik = AppGlobals.Workers.FirstOrDefault(x => x.EmployeeKey == SEditSave.EmployeeKey);
			int indexSmeschik = AppGlobals.Workers.IndexOf(itemSmeschik);
			SmeschikPicker.SelectedIndex = indexSmeschik;
		}

		TipPickerItemsSource();
		// The group list is bound before the brigade list, since
		// PerevodGrafikPicker_SelectedIndexChanged refilters AppGlobals.B_O for the chosen group.
		GrafikPickerItemsSource();
		BrigadaPickerItemsSource();
		SvoiPickerItemsSource();

		// Toggling on and then off makes the second assignment a real change, so Toggled fires and
		// the end-date section starts hidden whatever the markup's initial state.
		PerevodSwitchPervod.IsToggled = true;
		PerevodSwitchPervod.IsToggled = false;
		if (PEditSave != null)
		{
			EditP = PEditSave;
			PerevodTipPicker.SelectedIndex = EditP.Kind;
			// For a transfer, the brigade's WorkGroup is found by joining brigades to groups on
			// WorkGroupId. The group is selected first, and the brigade after it from B_O as it
			// then stands.
			if (EditP.Kind == 0)
			{
				var GBList = from todoB in App.BModelRepo.GetAllB().Where(todoB => todoB.BrigadeKey == EditP.BrigadeId)
							 join todoG in App.BModelRepo.GetAllG() on todoB.WorkGroupId equals todoG.WorkGroupKey
							 select todoG;
				var itemGrafik = AppGlobals.G_O.FirstOrDefault(x => x.WorkGroupKey == GBList.First().WorkGroupKey);
				int indexGrafik = AppGlobals.G_O.IndexOf(itemGrafik); ;
				PerevodGrafikPicker.SelectedIndex = indexGrafik;

				var BList = App.BModelRepo.GetAllB().Where(todoB => todoB.BrigadeKey == EditP.BrigadeId);
				var itemBrigada = AppGlobals.B_O.FirstOrDefault(x => x.BrigadeKey == BList.First().BrigadeKey);
				int indexBrigada = AppGlobals.B_O.IndexOf(itemBrigada); ;
				PerevodBrigadaPicker.SelectedIndex = indexBrigada;
			}
			// Stored dates are ru-RU strings, so they are parsed with the same format.
			PerevoddatePickerNachalo.Date = DateTime.Parse(EditP.Otschet, my_ru_Ru);
			// Open-endedness is detected by comparing text with the far-future marker, formatted
			// the same way the save button writes it. Any other end value turns the switch on and
			// loads the end date.
			if (EditP.Okonchan == DateTime.Parse("12/31/9999 11:59:59 PM", my_en_US).ToString(my_ru_Ru))
				PerevodSwitchPervod.IsToggled = false;
			else
			{
				PerevodSwitchPervod.IsToggled = true;
				PerevoddatePickerOkonchanie.Date = DateTime.Parse(EditP.Okonchan, my_ru_Ru);
			}
			// Reverse of the save button's mapping: stored 0 and 1 both show index 0, 11 shows 1
			// and 10 shows 2. Other values keep index 0, set by SvoiPickerItemsSource.
			switch (EditP.IsOwn)
			{
				case 0:
					PerevodSvoiPicker.SelectedIndex = 0;//Доступный
					break;
				case 1:
					PerevodSvoiPicker.SelectedIndex = 0;//Доступный
					break;
				case 11:
					PerevodSvoiPicker.SelectedIndex = 1;//Приватный
					break;
				case 10:
					PerevodSvoiPicker.SelectedIndex = 2;//Ложный
					break;
				default:
					break;
			}
			PerevodOpisanie.Text = EditP.Opisanie;

			var itemSmeschik_1 = AppGlobals.Workers.FirstOrDefault(x => x.EmployeeKey == EditP.EmployeeId);
			int indexSmeschik_1 = AppGlobals.Workers.IndexOf(itemSmeschik_1);
			SmeschikPicker.SelectedIndex = indexSmeschik_1;

			// In edit mode the employee and type pickers are locked.
			SaveEditP = false;
			SmeschikPicker.IsEnabled = false;
			PerevodTipPicker.IsEnabled = false;
		}
		else
		{
			if (VichodnoiPerevod == false)
			{
				PerevodTipPicker.SelectedIndex = 0;//Перемещение
				PerevodSwitchPervod.IsToggled = false;//Временность

				// ShiftDay is built from the start picker's current date, which is set to
				// DataPerevod only below, and from the selected employee. Its PerevodTip and ids
				// preset the type, group and brigade.
				ShiftDay d = new ShiftDay(PerevoddatePickerNachalo.Date.Value, (Employee)SmeschikPicker.SelectedItem);
				PerevodTipPicker.SelectedIndex = d.PerevodTip;//Тип отсутствия
				if (d.PerevodTip == 0)
				{
					var GList = from todoG in App.BModelRepo.GetAllG().Where(todoG => todoG.WorkGroupKey == d.GrafikIdG) select todoG;
					// Group and brigade are preselected only when the ShiftDay ids match
					// repository rows; otherwise the pickers keep their defaults.
					if (GList.Count() != 0)
					{
						var itemGrafik = AppGlobals.G_O.FirstOrDefault(x => x.WorkGroupKey == GList.First().WorkGroupKey);
						int indexGrafik = AppGlobals.G_O.IndexOf(itemGrafik); ;
						PerevodGrafikPicker.SelectedIndex = indexGrafik;
					}

					var BList = App.BModelRepo.GetAllB().Where(todoB => todoB.BrigadeKey == d.BrigadaIdB);
					if (BList.Count() != 0)
					{
						var itemBrigada = AppGlobals.B_O.FirstOrDefault(x => x.BrigadeKey == BList.First().BrigadeKey);
						int indexBrigada = AppGlobals.B_O.IndexOf(itemBrigada); ;
						PerevodBrigadaPicker.SelectedIndex = indexBrigada;
					}
				}
			}
			else
			{
				// Otherwise the new record starts as type 1 with the temporary switch on, so an
				// end date is requested.
				PerevodTipPicker.SelectedIndex = 1;//Отгул
				PerevodSwitchPervod.IsToggled = true;//Временность
			}

			PerevoddatePickerNachalo.Date = DataPerevod;
			PerevoddatePickerOkonchanie.Date = DataPerevod;
		}
	}//NEPerevodi


	private void SmeschikPicker_SelectedIndexChanged(object sender, EventArgs e)
	{
	}//SmeschikPicker_SelectedIndexChanged

	/// <summary>
	/// Index order matches TipPickerItemsSource and the saved Kind values. Only type 0 needs the
	/// group and brigade section, and each of the four types gets its own colour; other indices
	/// leave the colour unchanged.
	/// </summary>
	private void PerevodTipPicker_SelectedIndexChanged(object sender, EventArgs e)
	{
		if (PerevodTipPicker.SelectedIndex == 0)
			PerevodTipPerevod.IsVisible = true;
		else
			PerevodTipPerevod.IsVisible = false;


		switch (PerevodTipPicker.SelectedIndex)
		{
			case 0:
				TsvetRectangle.Fill = Colors.Brown;
				break;
			case 1:
				TsvetRectangle.Fill = Colors.Aqua;
				break;
			case 2:
				TsvetRectangle.Fill = Colors.Lime;
				break;
			case 3:
				TsvetRectangle.Fill = Colors.Red;
				break;
			default:
				break;
		}
	}//PerevodTipPicker_SelectedIndexChanged

	/// <summary>
	/// Refills the shared AppGlobals.B_O in place with brigades whose WorkGroupId equals the chosen
	/// group's key, then rebinds the picker and selects the first entry. Any other holder of B_O
	/// sees the filtered list. A cleared selection (-1) leaves the list untouched.
	/// </summary>
	private void PerevodGrafikPicker_SelectedIndexChanged(object sender, EventArgs e)
	{
		if (PerevodGrafikPicker.SelectedIndex != -1)
		{
			var BList = from todoB in App.BModelRepo.GetAllB()
						.Where(todoB => todoB.WorkGroupId == ((WorkGroup)PerevodGrafikPicker.SelectedItem).WorkGroupKey) select todoB;
			AppGlobals.B_O.Clear();
			foreach (var item in BList)
			{
				AppGlobals.B_O.Add(item);
			}
			BrigadaPickerItemsSource();
		}
	}//PerevodGrafikPicker_SelectedIndexChanged

	private void PerevodBrigadaPicker_SelectedIndexChanged(object sender, EventArgs e)
	{
	}//PerevodBrigadaPicker_SelectedIndexChanged

	private void PerevodSwitchPervod_Toggled(object sender, ToggledEventArgs e)
	{
		// The end-date section is visible only while the assignment is marked temporary.
		if (PerevodSwitchPervod.IsToggled)
			PerevodOkonchanie.IsVisible = true;
		else
			PerevodOkonchanie.IsVisible = false;
	}//PerevodSwitchPervod_Toggled

	/// <summary>
	/// Validates the form, then creates or updates the Assignment according to SaveEditP. Every
	/// exit before the save keeps the page open; only a completed save pops it.
	/// </summary>
	private async void PerevodButtonAdd_Clicked(object sender, EventArgs e)
	{
		if (SmeschikPicker.SelectedIndex != -1)
		{
			// An employee linked to a user account (UserAccountId not 0) may only be saved by that
			// account. With no signed-in Autor, any selected employee is refused.
			if (AppGlobals.Autor == null
				|| ((Employee)SmeschikPicker.SelectedItem).UserAccountId != 0 && ((Employee)SmeschikPicker.SelectedItem).UserAccountId != AppGlobals.Autor.Id)
			{
				await DisplayAlert("Ошибка!", "Работник зарегистрирован под другим аккаунтом. \nВы сами являетесь подписчиком.", "OK");
				return;
			}
		}

		if (SaveEditP == true)
		{
			// && binds tighter than ||, so a transfer needs employee, group and brigade, while any
			// other type needs only the employee.
			if (PerevodTipPicker.SelectedIndex == 0 && SmeschikPicker.SelectedItem != null && PerevodGrafikPicker.SelectedItem != null
				&& PerevodBrigadaPicker.SelectedItem != null || PerevodTipPicker.SelectedIndex != 0 && SmeschikPicker.SelectedItem != null)
			{
				// The order check applies only when an end date is in use; for example, a start on
				// the 10th and an end on the 5th is refused only with the switch on.
				if (PerevoddatePickerNachalo.Date > PerevoddatePickerOkonchanie.Date && PerevodSwitchPervod.IsToggled == true)
				{
					await DisplayAlert("Ошибка!", "Дата начала перемещения больше даты окончания!", "OK");
					return;
				}

				// A fresh object is built on each press, with a new Guid and with creation and
				// change stamps as ru-RU text.
				NewP = new Assignment();
				NewP.Unikal = Guid.NewGuid();
				NewP.Sozdan = DateTime.Now.ToString(my_ru_Ru);
				NewP.Izmenen = DateTime.Now.ToString(my_ru_Ru);
				NewP.EmployeeId = ((Employee)SmeschikPicker.SelectedItem).EmployeeKey;
				if (PerevodTipPicker.SelectedIndex == 0)
				{
					NewP.BrigadeId = ((Brigade)PerevodBrigadaPicker.SelectedItem).BrigadeKey;
					NewP.BrigadeRef = ((Brigade)PerevodBrigadaPicker.SelectedItem).Id;
				}
				else
				{
					// Non-transfer kinds carry no brigade, so both brigade fields are 0.
					NewP.BrigadeId = 0;
					NewP.BrigadeRef = 0;
				}

				NewP.Otschet = PerevoddatePickerNachalo.Date.Value.ToString(my_ru_Ru);
				// Without an end date the far-future marker is stored, which the constructor
				// recognises as open-ended.
				if (PerevodSwitchPervod.IsToggled == true)
					NewP.Okonchan = PerevoddatePickerOkonchanie.Date.Value.ToString(my_ru_Ru);
				else
					NewP.Okonchan = DateTime.Parse("12/31/9999 11:59:59 PM", my_en_US).ToString(my_ru_Ru);
				NewP.Opisanie = PerevodOpisanie.Text;
				if (PerevodSvoiPicker.SelectedIndex != -1)
				{
					// Maps picker index to the stored IsOwn code: 0 gives 1, 1 gives 11 and 2
					// gives 10.
					switch (PerevodSvoiPicker.SelectedIndex)
					{
						case 0:
							NewP.IsOwn = 1;
							break;
						case 1:
							NewP.IsOwn = 11;
							break;
						case 2:
							NewP.IsOwn = 10;
							break;
						default:
							break;
					}
				}
				else
				{
					await DisplayAlert("Внимание!", "Не выбрана доступность перемещения подписчикам!", "OK");
					return;
				}
				// Kind is the type picker index, from 0 to 3.
				NewP.Kind = PerevodTipPicker.SelectedIndex;

				// The confirmation text names the employee and, for a transfer, the target group
				// and brigade.
				StringBuilder str = new StringBuilder();
				if (NewP.Kind == 0)
				{
					str.Append("Создать новое перемещение для " + ((Employee)SmeschikPicker.SelectedItem).Nazvanie
						+ "\nна график " + ((WorkGroup)PerevodGrafikPicker.SelectedItem).Nazvanie
						+ "\nв бригаду " + ((Brigade)PerevodBrigadaPicker.SelectedItem).Nazvanie);
				}
				if (NewP.Kind == 1)
				{
					str.Append("Создать новый отгул для " + ((Employee)SmeschikPicker.SelectedItem).Nazvanie);
				}
				if (NewP.Kind == 2)
				{
					str.Append("Создать новый отпуск для " + ((Employee)SmeschikPicker.SelectedItem).Nazvanie);
				}
				if (NewP.Kind == 3)
				{
					str.Append("Создать новый больничный для " + ((Employee)SmeschikPicker.SelectedItem).Nazvanie);
				}

				// Declining returns with the page still open and nothing saved; accepting writes
				// to the repository and appends to the shared P_O list.
				if (await DisplayAlert("Внимание!", str.ToString(), "Да", "Нет") == true)
				{
					App.BModelRepo.AddPOb(NewP);
					AppGlobals.P_O.Add(NewP);
					PerevoddatePickerNachalo.Date = DateTime.Now;
					PerevodSwitchPervod.IsToggled = true;
					PerevoddatePickerOkonchanie.Date = DateTime.Now;
				}
				else
					return;

				// Both flags are set after every save, before leaving the page.
				AppGlobals.P_Smo_Upload = true;
				CalendarState.KalendarCanvasReset = true;
				await Navigation.PopAsync();
			}
			else
			{
				await DisplayAlert("Внимание!", "Мало данных для создания перемещения!", "OK");
				return;
			}
		}
		else//Редактирование
		{
			// The edit path uses the same validation but saves without a confirmation or a
			// visibility alert; a cleared visibility picker keeps the old IsOwn.
			if (PerevodTipPicker.SelectedIndex == 0 && SmeschikPicker.SelectedItem != null && PerevodGrafikPicker.SelectedItem != null
				&& PerevodBrigadaPicker.SelectedItem != null || PerevodTipPicker.SelectedIndex != 0 && SmeschikPicker.SelectedItem != null)
			{
				if (PerevoddatePickerNachalo.Date > PerevoddatePickerOkonchanie.Date && PerevodSwitchPervod.IsToggled == true)
				{
					await DisplayAlert("Ошибка!", "Дата начала перемещения больше даты окончания!", "OK");
					return;
				}

				EditP.Izmenen = DateTime.Now.ToString(my_ru_Ru);
				if (PerevodTipPicker.SelectedIndex == 0)
				{
					EditP.BrigadeId = ((Brigade)PerevodBrigadaPicker.SelectedItem).BrigadeKey;
					EditP.BrigadeRef = ((Brigade)PerevodBrigadaPicker.SelectedItem).Id;
				}
				else
				{
					EditP.BrigadeId = 0;
					EditP.BrigadeRef = 0;
				}

				EditP.Otschet = PerevoddatePickerNachalo.Date.Value.ToString(my_ru_Ru);
				if (PerevodSwitchPervod.IsToggled == true)
					EditP.Okonchan = PerevoddatePickerOkonchanie.Date.Value.ToString(my_ru_Ru);
				else
					EditP.Okonchan = DateTime.Parse("12/31/9999 11:59:59 PM", my_en_US).ToString(my_ru_Ru);
				if (PerevodSvoiPicker.SelectedIndex != -1)
				{
					switch (PerevodSvoiPicker.SelectedIndex)
					{
						case 0:
							EditP.IsOwn = 1;
							break;
						case 1:
							EditP.IsOwn = 11;
							break;
						case 2:
							EditP.IsOwn = 10;
							break;
						default:
							break;
					}
				}
				EditP.Kind = PerevodTipPicker.SelectedIndex;
				EditP.Opisanie = PerevodOpisanie.Text;

				App.BModelRepo.EditP(EditP);
				// The shared list entry with the same AssignmentKey is replaced by the edited
				// object.
				var item = AppGlobals.P_O.FirstOrDefault(x => x.AssignmentKey == EditP.AssignmentKey);
				int index = AppGlobals.P_O.IndexOf(item);
				AppGlobals.P_O[index] = EditP;

				// The locks set in the constructor are lifted before leaving.
				SmeschikPicker.IsEnabled = true;
				PerevodTipPicker.IsEnabled = true;

				PerevoddatePickerNachalo.Date = DateTime.Now;
				PerevodSwitchPervod.IsToggled = true;
				PerevoddatePickerOkonchanie.Date = DateTime.Now;

				AppGlobals.P_Smo_Upload = true;
				CalendarState.KalendarCanvasReset = true;
				await Navigation.PopAsync();
			}
			else
			{
				await DisplayAlert("Внимание!", "Мало данных для создания перемещения!", "OK");
				return;
			}
		}
	}//PerevodButtonAdd_Clicked

	/// <summary>
	/// Shows each Employee by its Nazvanie, so the picker index matches the position in
	/// AppGlobals.Workers, which the constructor relies on.
	/// </summary>
	public void SmeschikPickerItemsSource()
	{
		SmeschikPicker.ItemsSource = AppGlobals.Workers;
		SmeschikPicker.ItemDisplayBinding = new Binding("Nazvanie");
		SmeschikPicker.HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Center;
	}//SmeschikPickerItemsSource

	/// <summary>
	/// Item order fixes the Kind codes 0 to 3 used throughout the page.
	/// </summary>
	public void TipPickerItemsSource()
	{
		PerevodTipPicker.Items.Add("Перемещение");
		PerevodTipPicker.Items.Add("Отгул");
		PerevodTipPicker.Items.Add("Отпуск");
		PerevodTipPicker.Items.Add("Больничный");
		PerevodTipPicker.SelectedIndex = 0;
	}//TipPickerItemsSource

	public void GrafikPickerItemsSource()
	{
		PerevodGrafikPicker.ItemsSource = AppGlobals.G_O;
		PerevodGrafikPicker.ItemDisplayBinding = new Binding("Nazvanie");
		PerevodGrafikPicker.HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Center;
		if (PerevodGrafikPicker.Items != null)
			PerevodGrafikPicker.SelectedIndex = 0;
	}//GrafikPickerItemsSource

	/// <summary>
	/// Rebinds to AppGlobals.B_O on each call, so it can be reused after the group handler refills
	/// that list.
	/// </summary>
	public void BrigadaPickerItemsSource()
	{
		PerevodBrigadaPicker.ItemsSource = AppGlobals.B_O;
		PerevodBrigadaPicker.ItemDisplayBinding = new Binding("Nazvanie");
		PerevodBrigadaPicker.HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Center;
		if (PerevodBrigadaPicker.Items != null)
			PerevodBrigadaPicker.SelectedIndex = 0;
	}//BrigadaPickerItemsSource

	/// <summary>
	/// Item order fixes the index-to-IsOwn mapping used in the constructor and the save button.
	/// </summary>
	public void SvoiPickerItemsSource()
	{
		PerevodSvoiPicker.Items.Add("Доступный");
		PerevodSvoiPicker.Items.Add("Приватный");
		PerevodSvoiPicker.Items.Add("Ложный");
		PerevodSvoiPicker.SelectedIndex = 0;
	}//SvoiPickerItemsSource

	private void PerevoddatePickerNachalo_DateSelected(object sender, DateChangedEventArgs e)
	{
	}
}//NEPerevodi
