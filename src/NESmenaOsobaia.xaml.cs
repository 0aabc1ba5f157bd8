/*
 * Shows a .NET MAUI page that creates or edits one special ScheduledShift for an employee. The
 * constructor picks the mode: a non-null shift fills the controls from its stored fields and locks
 * the employee picker, otherwise defaults are set from the given date. The add button checks the
 * account, the times and the date, then fills the shift, offers to delete the employee's other
 * shifts on the same day, saves through App.BModelRepo and AppGlobals.Smo_O, raises refresh flags
 * and pops the page. Dates and times are written as strings in ru-RU format and parsed back with
 * ru-RU, so that culture is the storage format.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using Scheduler.Models;
using AldeNor.Clases;

namespace AldeNor;

public partial class NESmenaOsobaia : ContentPage
{
	/// <summary>
	/// Current-culture format, used only for the long ("D") date shown in shift names and prompts.
	/// </summary>
	DateTimeFormatInfo myDTFI = new CultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat;
	DateTimeFormatInfo my_en_US = new CultureInfo("en-US").DateTimeFormat;
	DateTimeFormatInfo my_ru_Ru = new CultureInfo("ru-RU").DateTimeFormat;
	/// <summary>
	/// True means add mode; the constructor sets it to false when editing, and the button handler
	/// branches on it.
	/// </summary>
	bool SaveEditSmo = true;
	ScheduledShift NewSmo = new ScheduledShift();
	/// <summary>
	/// In edit mode this is replaced by the caller's instance, so the button handler changes that
	/// same object.
	/// </summary>
	ScheduledShift EditSmo = new ScheduledShift();
	/// <summary>
	/// List order fixes the picker indices: index 0 is the default colour, and ColorEn is what gets
	/// stored in Tsvet and matched again when editing.
	/// </summary>
	ObservableCollection<ColorByte> ListColor = new ObservableCollection<ColorByte>
        {
			new ColorByte("magenta"),
			new ColorByte("purple"),
			new ColorByte("teal"),
			new ColorByte("brown"),
			new ColorByte("pink"),
			new ColorByte("orange"),
			new ColorByte("blue"),
			new ColorByte("midnight blue"),
			new ColorByte("green"),
			new ColorByte("black"),
			new ColorByte("yellow"),
			new ColorByte("whiteSmoke"),
			new ColorByte("white"),
		};
	/// <summary>
	/// SmoEditSave non-null selects edit mode; SEditSave only preselects the employee in add mode;
	/// DataSmo is the starting date in add mode only.
	/// </summary>
	public NESmenaOsobaia(ScheduledShift SmoEditSave, Employee SEditSave, DateTime DataSmo)
	{
		InitializeComponent();

		if (SmoEditSave != null) { Title = "Изменить "; }
		else { Title = "Добавить"; }

		// Pickers are filled before any SelectedIndex is set, because an index refers to positions
		// in their item lists.
		SmeschikPickerItemsSource();
		if (SmeschikPicker.Items != null && SmoEditSave == null && SEditSave != null)
		{
			Employee GG = AppGlobals.Workers.FirstOrDefault(x => x.EmployeeKey == SEditSave.EmployeeKey);
			// Workers is the picker's ItemsSource, so its list index is the picker index; an
			// unknown key gives -1, which leaves nothing selected.
			int index = AppGlobals.Workers.IndexOf(GG);
			SmeschikPicker.SelectedIndex = index;
		}

		TsvetPickerItemsSource();
		SvoiPickerItemsSource();

		if (SmoEditSave != null) // изменение смен
		{
			EditSmo = SmoEditSave;
			SmenaODatePicker.Date = DateTime.Parse(EditSmo.Data, my_ru_Ru);
			SmenatimePickerNachalo.Time = TimeSpan.Parse(EditSmo.Nachalo, my_ru_Ru);
			if (EditSmo.NachaloGal == 0) { SmenaCheckBoxNachalo.IsChecked = false; }
			else { SmenaCheckBoxNachalo.IsChecked = true; }
			SmenatimePickerKonets.Time = TimeSpan.Parse(EditSmo.Konets, my_ru_Ru);
			if (EditSmo.KonetsGal == 0) { SmenaCheckBoxKonets.IsChecked = false; }
			else { SmenaCheckBoxKonets.IsChecked = true; }

			// Stored codes map to picker rows: 0 or 1 to row 0, 11 to row 1, 10 to row 2; any
			// other code keeps row 0 from SvoiPickerItemsSource. Saving writes 1 for row 0, so a
			// stored 0 becomes 1.
			switch (EditSmo.IsOwn)
			{
				case 0: SmenaSvoiPicker.SelectedIndex = 0; break;
				case 1: SmenaSvoiPicker.SelectedIndex = 0; break;
				case 11: SmenaSvoiPicker.SelectedIndex = 1; break;
				case 10: SmenaSvoiPicker.SelectedIndex = 2; break;
			}

			SmenaOOpisanie.Text = EditSmo.Opisanie;
			ColorByte Color = ListColor.FirstOrDefault(x => x.ColorEn == EditSmo.Tsvet);
			// A Tsvet value not in ListColor gives -1 and clears the colour selection.
			int CI = ListColor.IndexOf(Color);
			TsvetPicker.SelectedIndex = CI;
			Employee GG = AppGlobals.Workers.FirstOrDefault(x => x.EmployeeKey == EditSmo.EmployeeId);
			int index = AppGlobals.Workers.IndexOf(GG);
			SmeschikPicker.SelectedIndex = index;
			// The employee cannot change during an edit; the same-day lookup on save relies on
			// EditSmo.EmployeeId.
			SmeschikPicker.IsEnabled = false;
			SaveEditSmo = false;
			// Returning here skips the add-mode defaults below.
			return;
		}
		else
		{
			SmenaODatePicker.Date = DataSmo;
			// Add-mode defaults: 08:00 to 17:00 with both checkboxes cleared.
			SmenatimePickerNachalo.Time = TimeSpan.Parse("08:00:00", my_ru_Ru);
			SmenatimePickerKonets.Time = TimeSpan.Parse("17:00:00", my_ru_Ru);
			SmenaCheckBoxNachalo.IsChecked = false;
			SmenaCheckBoxKonets.IsChecked = false;
		}
	}
	private void SmeschikPicker_SelectedIndexChanged(object sender, EventArgs e)
	{
	}

	private async void SmenaOButtonAdd_Clicked(object sender, EventArgs e)
	{
		if (SmeschikPicker.SelectedIndex != -1)
		{
			// Only when an employee is selected: saving is refused when no Autor is logged in, or
			// when the employee is linked to an account (UserAccountId not 0) other than Autor.Id.
			// The non-short-circuit & evaluates both sides.
			if (AppGlobals.Autor == null || (((Employee)SmeschikPicker.SelectedItem).UserAccountId != 0 & ((Employee)SmeschikPicker.SelectedItem).UserAccountId != AppGlobals.Autor.Id))
			{
				await DisplayAlert("Ошибка!", $"Работник зарегистрирован под другим аккаунтом. \nВы сами являетесь подписчиком.", "OK");
				return;
			}
		}
		if (SaveEditSmo)
		{
			// Start must be before end only while both checkboxes are clear; with either one
			// ticked, a start of 20:00 and an end of 06:00 is accepted.
			if (!SmenaCheckBoxNachalo.IsChecked && !SmenaCheckBoxKonets.IsChecked)
			{
				if (SmenatimePickerNachalo.Time > SmenatimePickerKonets.Time)
				{ await DisplayAlert("Ошибка!", $"Начало смены больше времени окончания смены!", "OK"); return; }
				else if (SmenatimePickerNachalo.Time == SmenatimePickerKonets.Time)
				{ await DisplayAlert("Ошибка!", $"Начало смены равно временю окончанию смены!", "OK"); return; }
			}

			if (SmeschikPicker.SelectedItem != null)
			{
				// A shift dated before the employee's Otschet date (parsed as ru-RU) is rejected.
				if (SmenaODatePicker.Date < DateTime.Parse(((Employee)SmeschikPicker.SelectedItem).Otschet, my_ru_Ru))
				{
					await DisplayAlert("Ошибка!", $"Дата смены меньше даты начала отслеживания работника!", "OK");
					return;
				}
				NewSmo = new ScheduledShift();
				NewSmo.Unikal = Guid.NewGuid();
				NewSmo.Sozdan = DateTime.Now.ToString(my_ru_Ru);
				NewSmo.Izmenen = DateTime.Now.ToString(my_ru_Ru);
				NewSmo.EmployeeId = ((Employee)SmeschikPicker.SelectedItem).EmployeeKey;
				NewSmo.Data = SmenaODatePicker.Date.Value.ToString(my_ru_Ru);
				// With no row selected, IsOwn keeps the value of a freshly constructed shift.
				if (SmenaSvoiPicker.SelectedIndex != -1)
				{
					switch (SmenaSvoiPicker.SelectedIndex)
					{
						case 0: NewSmo.IsOwn = 1; break;
						case 1: NewSmo.IsOwn = 11; break;
						case 2: NewSmo.IsOwn = 10; break;
					}
				}
				NewSmo.Nazvanie = "Смена особая " + SmenaODatePicker.Date.Value.ToString("D", myDTFI);
				NewSmo.NazvanieKrat = "со";
				NewSmo.Opisanie = SmenaOOpisanie.Text;
				NewSmo.Nachalo = SmenatimePickerNachalo.Time.ToString();
				NewSmo.Konets = SmenatimePickerKonets.Time.ToString();
				NewSmo.Tsvet = (TsvetPicker.SelectedItem as ColorByte).ColorEn;
				if (SmenaCheckBoxNachalo.IsChecked) { NewSmo.NachaloGal = 1; }
				else { NewSmo.NachaloGal = 0; }
				if (SmenaCheckBoxKonets.IsChecked) { NewSmo.KonetsGal = 1; }
				else { NewSmo.KonetsGal = 0; }
				if (await DisplayAlert("Внимание!", $"Создать новую особую смену для {((Employee)SmeschikPicker.SelectedItem).Nazvanie} \nна дату {SmenaODatePicker.Date.Value.ToString("D", myDTFI)}", "Да", "Нет"))
				{
					// Matches every shift of this employee whose parsed Data equals the new one,
					// time part included. The query is lazy, so Count and each foreach call
					// GetAllSmo again.
					IEnumerable<ScheduledShift> SmoList = App.BModelRepo.GetAllSmo().Where(todoSmo => todoSmo.EmployeeId == NewSmo.EmployeeId).Where(todoSmo => DateTime.Parse(todoSmo.Data, my_ru_Ru) == DateTime.Parse(NewSmo.Data, my_ru_Ru));
					if (SmoList.Count() != 0)
					{
						string S12 = "";
						foreach (ScheduledShift joA in SmoList) { S12 += joA.Nazvanie + "\n"; }
						// The user must accept deleting all listed shifts; declining cancels the
						// creation.
						if (await DisplayAlert("Внимание!", "Удалить ранее созданную  " + S12, "Хорошо", "Отмена"))
						{
							foreach (ScheduledShift joA in SmoList)
							{
								App.BModelRepo.DeleteSmo(joA);
								AppGlobals.Smo_O.Remove(joA);
							}
						}
						else
						{
							await DisplayAlert("Внимание!", $"Не создана смена особая", "OK");
							return;
						}
					}
					// Saved to the repository first, then to the shared list; the two flags below
					// tell other views to reload and redraw.
					App.BModelRepo.AddSmoOb(NewSmo);
					AppGlobals.Smo_O.Add(NewSmo);
					await DisplayAlert("Отлично!", "Создали новую особую смену для " + ((Employee)SmeschikPicker.SelectedItem).Nazvanie + " !", "OK");
					SaveEditSmo = true;
					AppGlobals.P_Smo_Upload = true;
					CalendarState.KalendarCanvasReset = true;
					await Navigation.PopAsync();
				}
				else { return; }
			}
			else
			{
				await DisplayAlert("Внимание!", "Мало данных для создания особой смены!", "OK");
				return;
			}
		}
		else
		{
			if (SmeschikPicker.SelectedItem != null)
			{
				if (!SmenaCheckBoxNachalo.IsChecked && !SmenaCheckBoxKonets.IsChecked)
				{
					if (SmenatimePickerNachalo.Time > SmenatimePickerKonets.Time)
					{ await DisplayAlert("Ошибка!", $"Начало смены больше времени окончания смены!", "OK"); return; }
					else if (SmenatimePickerNachalo.Time == SmenatimePickerKonets.Time)
					{ await DisplayAlert("Ошибка!", $"Начало смены равно временю окончанию смены!", "OK"); return; }
				}

				// Fields are written before the confirmation, so after a "No" the in-memory
				// EditSmo already holds the new values while the repository is unchanged. Izmenen
				// here uses the current culture, not ru-RU.
				EditSmo.Izmenen = DateTime.Now.ToString();
				if (SmenaSvoiPicker.SelectedIndex != -1)
				{
					switch (SmenaSvoiPicker.SelectedIndex)
					{
						case 0: EditSmo.IsOwn = 1; break;
						case 1: EditSmo.IsOwn = 11; break;
						case 2: EditSmo.IsOwn = 10; break;
					}
				}
				EditSmo.Opisanie = SmenaOOpisanie.Text;
				EditSmo.Data = SmenaODatePicker.Date.Value.ToString(my_ru_Ru);
				EditSmo.Nazvanie = "Смена особая " + SmenaODatePicker.Date.Value.ToString("D", myDTFI);
				EditSmo.Nachalo = SmenatimePickerNachalo.Time.ToString();
				EditSmo.Konets = SmenatimePickerKonets.Time.ToString();
				EditSmo.Tsvet = (TsvetPicker.SelectedItem as ColorByte).ColorEn;
				if (SmenaCheckBoxNachalo.IsChecked) { EditSmo.NachaloGal = 1; }
				else { EditSmo.NachaloGal = 0; }
				if (SmenaCheckBoxKonets.IsChecked) { EditSmo.KonetsGal = 1; }
				else { EditSmo.KonetsGal = 0; }
				if (await DisplayAlert("Внимание!", $"Изменить особую смену для {((Employee)SmeschikPicker.SelectedItem).Nazvanie} \nна дату {SmenaODatePicker.Date.Value.ToString("D", myDTFI)}", "Да", "Нет"))
				{
					// Same same-day match as in add mode, but the shift's own key is excluded so
					// it is not offered for deletion.
					IEnumerable<ScheduledShift> SmoList = App.BModelRepo.GetAllSmo().Where(todoSmo => todoSmo.EmployeeId == EditSmo.EmployeeId).Where(todoSmo => todoSmo.ScheduledShiftKey != EditSmo.ScheduledShiftKey).Where(todoSmo => DateTime.Parse(todoSmo.Data, my_ru_Ru) == DateTime.Parse(EditSmo.Data, my_ru_Ru));
					if (SmoList.Count() != 0)
					{
						string S12 = "";
						foreach (ScheduledShift joA in SmoList) { S12 += joA.Nazvanie + "\n"; }
						if (await DisplayAlert("Внимание!", "Удалить ранее созданную  " + S12, "Хорошо", "Отмена"))
						{
							foreach (ScheduledShift joA in SmoList)
							{
								App.BModelRepo.DeleteSmo(joA);
								AppGlobals.Smo_O.Remove(joA);
							}
						}
						else
						{
							await DisplayAlert("Внимание!", $"Не изменена смена особая", "OK");
							return;
						}
					}
				}
				else
				{
					return;
				}
				await DisplayAlert("Отлично!", "Изменили особую смену для " + ((Employee)SmeschikPicker.SelectedItem).Nazvanie + " !", "OK");
				App.BModelRepo.EditSmo(EditSmo);
				// The shared list entry with the same key is replaced at its index to keep its
				// position.
				ScheduledShift DelSmo = AppGlobals.Smo_O.FirstOrDefault(x => x.ScheduledShiftKey == EditSmo.ScheduledShiftKey);
				int IS = AppGlobals.Smo_O.IndexOf(DelSmo);
				AppGlobals.Smo_O[IS] = EditSmo;
				// The picker is re-enabled and add mode restored before the page is popped.
				SmeschikPicker.IsEnabled = true;
				SaveEditSmo = true;
				AppGlobals.P_Smo_Upload = true;
				CalendarState.KalendarCanvasReset = true;
				await Navigation.PopAsync();
			}
			else
			{
				await DisplayAlert("Внимание!", "Мало данных для изменения особой смены!", "OK");
				return;
			}
		}
	}
	/// <summary>
	/// Fills the preview swatch from the chosen colour's RGB channels, always fully opaque (alpha
	/// 255).
	/// </summary>
	private void TsvetPicker_SelectedIndexChanged(object sender, EventArgs e)
	{
		TsvetRectangle.Fill =
			Color.FromRgba((TsvetPicker.SelectedItem as ColorByte).RedChannel,
							(TsvetPicker.SelectedItem as ColorByte).GreenChannel,
							(TsvetPicker.SelectedItem as ColorByte).BlueChannel,
							(byte)255);
	}
	public void SmeschikPickerItemsSource()
	{
		// Workers is the shared list that the constructor's index lookups rely on; each employee
		// is shown by Nazvanie.
		SmeschikPicker.ItemsSource = AppGlobals.Workers;
		SmeschikPicker.ItemDisplayBinding = new Binding("Nazvanie");
		SmeschikPicker.HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Center;
	}
	public void TsvetPickerItemsSource()
	{
		TsvetPicker.ItemsSource = ListColor;
		if (TsvetPicker.Items != null)
		{
			// Selects the first colour so that TsvetPicker.SelectedItem is set before any save
			// reads ColorEn.
			TsvetPicker.SelectedIndex = 0;
		}
	}

	public void SvoiPickerItemsSource()
	{
		// Row order must match the IsOwn mapping in the constructor and in the save code (1, 11,
		// 10). Items.Add appends, so this runs once per page.
		SmenaSvoiPicker.Items.Add("Доступный");
		SmenaSvoiPicker.Items.Add("Приватный");
		SmenaSvoiPicker.Items.Add("Ложный");
		SmenaSvoiPicker.SelectedIndex = 0;
	}
}
