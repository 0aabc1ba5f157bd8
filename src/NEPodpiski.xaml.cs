/*
 * Creates a subscription (Booking) to a worker's calendar, or changes an existing one, and sends
 * it to the server. The constructor fills the worker Picker from AppGlobals.Workers and, when
 * given a booking to edit, copies its ru-RU date strings into the date pickers, locks the worker
 * and subscriber fields and clears SaveEditPo. That flag is the state the click handler and
 * PodpiskaSend share: true means build a new Booking and POST it, false means update EditPo and
 * PUT it. After a successful reply the handler updates AppGlobals.Po_O_Spisok and closes the page.
 * On a 401 reply it signs in again with the saved login values and resends once.
 */
using System.Globalization;
using System.Net;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using AldeNor.Clases;
using Scheduler.Models;

namespace AldeNor;

/// <summary>
/// Добавление и изменение подписки на календарь работника
/// </summary>
public partial class NEPodpiski : ContentPage
{
	#region Поля
	/// <summary>
	/// Every date written to a Booking goes through this ru-RU format, and DataPodpiski parses
	/// stored dates with it, so the two must stay matched.
	/// </summary>
	DateTimeFormatInfo my_ru_Ru = new CultureInfo("ru-RU").DateTimeFormat;

	/// <summary>
	/// True for a new subscription. The constructor sets it to false when it is given a booking to
	/// edit.
	/// </summary>
	private bool SaveEditPo = true;
	private Booking NewPo = new Booking();
	private Booking EditPo = new Booking();
	#endregion

	public NEPodpiski(Booking PoEditSave, Employee SEditSave)
	{
		InitializeComponent();
		if (PoEditSave != null)
			Title = "Изменить подписку";
		else
			Title = "Добавить подписку";

		SmeschikPickerItemsSource();
		if (SEditSave != null)
		{
			var itemSmeschik = AppGlobals.Workers.FirstOrDefault(x => x.EmployeeKey == SEditSave.EmployeeKey);
			// If no worker matches, IndexOf gets null and returns -1, which leaves the picker with
			// no selection.
			SmeschikPicker.SelectedIndex = AppGlobals.Workers.IndexOf(itemSmeschik);
		}

		if (PoEditSave != null)
		{
			EditPo = PoEditSave;
			// When no worker is passed in, the booking's EmployeeId is matched against Id, not
			// EmployeeKey.
			if (SEditSave == null)
			{
				var itemSmeschik = AppGlobals.Workers.FirstOrDefault(x => x.Id == EditPo.EmployeeId);
				SmeschikPicker.SelectedIndex = AppGlobals.Workers.IndexOf(itemSmeschik);
			}
			// A subscription made by phone stores the phone in IdUser as well (see the click
			// handler), so the Id box is filled only when there is no phone.
			if (EditPo.TelefUser == null)
				PodpiskaIdUser.Text = EditPo.IdUser;
			PodpiskaTelefUser.Text = EditPo.TelefUser;
			// A null stored date shows as today.
			PodpiskaNachaloKalendar.Date = DataPodpiski(EditPo.NachaloKalendar);
			PodpiskaKonetsKalendar.Date = DataPodpiski(EditPo.KonetsKalendar);
			PodpiskaNachaloParam.Date = DataPodpiski(EditPo.NachaloParam);
			PodpiskaKonetsParam.Date = DataPodpiski(EditPo.KonetsParam);
			PodpiskaOpisanie.Text = EditPo.Opisanie;

			//подписчик и работник подписки не меняются
			SmeschikPicker.IsEnabled = false;
			PodpiskaIdUser.IsEnabled = false;
			PodpiskaTelefUser.IsEnabled = false;
			// From here on, the click handler updates EditPo and PodpiskaSend uses PUT.
			SaveEditPo = false;
		}
		else
		{
			// A new subscription defaults both ranges to today through the same day next year.
			PodpiskaNachaloKalendar.Date = DateTime.Today;
			PodpiskaKonetsKalendar.Date = DateTime.Today.AddYears(1);
			PodpiskaNachaloParam.Date = DateTime.Today;
			PodpiskaKonetsParam.Date = DateTime.Today.AddYears(1);
		}
	}//NEPodpiski

	private async void PodpiskaButtonAdd_Clicked(object sender, EventArgs e)
	{
		if (AppGlobals.Autor == null)
		{
			await DisplayAlert("", "Вы не вошли в аккаунт.", "OK");
			return;
		}
		if (SmeschikPicker.SelectedItem == null)
		{
			await DisplayAlert("Внимание!", "Выберите работника!", "OK");
			return;
		}
		Employee SPo = (Employee)SmeschikPicker.SelectedItem;
		// A worker whose nonzero UserAccountId belongs to another account is refused.
		if (SPo.UserAccountId != 0 && SPo.UserAccountId != AppGlobals.Autor.Id)
		{
			await DisplayAlert("Ошибка!", "Работник зарегистрирован под другим аккаунтом. \nВы сами являетесь подписчиком.", "OK");
			return;
		}
		// The worker's server Id becomes EmployeeId, so a worker with Id 0 cannot be referenced.
		if (SPo.Id == 0)
		{
			await DisplayAlert("Ошибка!", "Работник не выгружен на сервер!.", "OK");
			return;
		}
		// The pickers hold dates only, so a start equal to the end passes.
		if (PodpiskaNachaloKalendar.Date > PodpiskaKonetsKalendar.Date)
		{
			await DisplayAlert("Ошибка!", "Дата начала календаря больше даты окончания!", "OK");
			return;
		}
		if (PodpiskaNachaloParam.Date > PodpiskaKonetsParam.Date)
		{
			await DisplayAlert("Ошибка!", "Дата начала подписки больше даты окончания!", "OK");
			return;
		}

		Booking po;
		if (SaveEditPo == true)
		{
			string idUser = (PodpiskaIdUser.Text ?? "").Trim();
			string telef = (PodpiskaTelefUser.Text ?? "").Trim();
			// Either value is enough. When both are entered, the Id is used and the phone is
			// ignored.
			if (idUser == "" && telef == "")
			{
				await DisplayAlert("Не Отлично!", "Введите Id или номер телефона подписчика.", "OK");
				return;
			}
			// The phone must be exactly ten digits: "0123456789" passes, "+70123456789" or
			// "012-345-67-89" fails.
			if (idUser == "" && !Regex.IsMatch(telef, @"^[0-9]{10}$"))
			{
				await DisplayAlert("Не Отлично!", " Не верный формат номера телефона.", "OK");
				return;
			}

			NewPo = new Booking();
			NewPo.Unikal = Guid.NewGuid();
			NewPo.Sozdan = DateTime.Now.ToString(my_ru_Ru);
			NewPo.EmployeeId = SPo.Id;
			if (idUser != "")
			{//подписка на аккаунт пользователя по его Id
				NewPo.IdUser = idUser;
				NewPo.Confirmed = 0;
			}
			else
			{//подписка по номеру телефона: аккаунт предлагающего, подписчик примет её по своему номеру
				NewPo.IdUser = telef;
				NewPo.TelefUser = telef;
				NewPo.UserAccountId = AppGlobals.Autor.Id;
				NewPo.Confirmed = 10;
			}
			po = NewPo;
		}
		else//Редактирование
		{
			po = EditPo;
		}
		// These fields are written for both paths. Unikal, Sozdan and EmployeeId are set only for
		// a new booking.
		po.Izmenen = DateTime.Now.ToString(my_ru_Ru);
		po.NachaloKalendar = PodpiskaNachaloKalendar.Date.Value.ToString(my_ru_Ru);
		po.KonetsKalendar = PodpiskaKonetsKalendar.Date.Value.ToString(my_ru_Ru);
		po.NachaloParam = PodpiskaNachaloParam.Date.Value.ToString(my_ru_Ru);
		// For example, an end of 31.12 is stored as 31.12 23:59:59, so the last day is included.
		po.KonetsParam = PodpiskaKonetsParam.Date.Value.AddDays(1).AddSeconds(-1).ToString(my_ru_Ru);//до конца дня
		po.Opisanie = PodpiskaOpisanie.Text;

		try
		{
			HttpResponseMessage response = await PodpiskaSend(po);
			// The token and user are cleared before signing in again. Only the resent reply is
			// checked below, so a second 401 ends in the failure alert.
			if (response.StatusCode == HttpStatusCode.Unauthorized)
			{
				AppGlobals.Token = null;
				AppGlobals.Autor = null;
				await AppGlobals.AuthentToken(Preferences.Default.Get("LoginUser", ""), Preferences.Default.Get("PasportUser", ""));
				response = await PodpiskaSend(po);
				await DisplayAlert("Отлично!", "Просроченная авторизация.\n Повторная отправка данных", "OK");
			}
			if (response.IsSuccessStatusCode)
			{
				if (SaveEditPo == true)
				{
					// A new booking is replaced by the server's copy when the reply parses to a
					// non-null Booking, and that copy goes into the list.
					Booking? poServer = await response.Content.ReadFromJsonAsync<Booking>();
					if (poServer != null) po = poServer;
					AppGlobals.Po_O_Spisok.Add(po);
					await DisplayAlert("Отлично!", "Добавили подписку для работника - " + SPo.Nazvanie + " !", "OK");
				}
				else
				{
					// An edited booking replaces the list entry with the same Id, or is appended
					// if none is found.
					var item = AppGlobals.Po_O_Spisok.FirstOrDefault(x => x.Id == po.Id);
					if (item != null)
						AppGlobals.Po_O_Spisok[AppGlobals.Po_O_Spisok.IndexOf(item)] = po;
					else
						AppGlobals.Po_O_Spisok.Add(po);
					await DisplayAlert("Отлично!", "Изменили подписку для работника - " + SPo.Nazvanie + " !", "OK");
				}
				await Navigation.PopAsync();
			}
			else
			{
				await DisplayAlert("Не Отлично!", "Не прошла операция " + response.StatusCode.ToString(), "OK");
			}
		}
		catch (Exception ex)
		{
			// Network and JSON errors land here and leave the page open, so the user can retry.
			await DisplayAlert("Не Отлично!", "Не прошла операция " + ex.Message, "OK");
		}
	}//PodpiskaButtonAdd_Clicked

	/// <summary>
	/// Отправка подписки на сервер: новая - POST Poes, изменённая - PUT Poes/{Id}
	/// </summary>
	private Task<HttpResponseMessage> PodpiskaSend(Booking po)
	{
		// Both requests send the same JSON body. The PUT address ends with po.Id.
		var content = new StringContent(JsonSerializer.Serialize(po), Encoding.UTF8, "application/json");
		if (SaveEditPo == true)
			return AppGlobals.httpClient.PostAsync(AppGlobals.UriHostApi + "Poes", content);
		else
			return AppGlobals.httpClient.PutAsync(AppGlobals.UriHostApi + "Poes/" + po.Id, content);
	}//PodpiskaSend

	private DateTime DataPodpiski(string? data)
	{
		if (data == null) return DateTime.Today;
		// Only the date part is kept. A string not in ru-RU form throws FormatException, which the
		// constructor does not catch.
		return DateTime.Parse(data, my_ru_Ru).Date;
	}//DataPodpiski

	public void SmeschikPickerItemsSource()
	{
		// The items are Employee objects shown by Nazvanie, which is why the click handler can
		// cast SelectedItem to Employee.
		SmeschikPicker.ItemsSource = AppGlobals.Workers;
		SmeschikPicker.ItemDisplayBinding = new Binding("Nazvanie");
		SmeschikPicker.HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Center;
	}//SmeschikPickerItemsSource
}
