/*
 * Shows the shared worker collection in a list and lets the user add, edit or delete a worker from
 * a toolbar action sheet. Adding and editing open the NESmenschiki page, with either no employee
 * or the selected one. Deleting works in one of two ways. For a worker linked to another account,
 * it rejects that worker's current booking on the server. Otherwise it can delete the worker on
 * the server as well. In both cases the worker is then removed from the local repository and from
 * AppGlobals.Workers. On an Unauthorized reply, the token and author are cleared, the user is
 * signed in again with the saved login preferences, and the request is sent once more.
 */
using Scheduler.Models;
using System;
using System.Globalization;
using System.Net;


namespace AldeNor;

public partial class Smenschiki : ContentPage
{
	public Smenschiki()
	{
		InitializeComponent();
        // Binding right after InitializeComponent means the list shows the shared collection as
        // soon as the page exists, so later Remove calls on it are reflected in the list.
        SmeschikListItemsSource();

    }

	public void SmeschikListItemsSource()
	{
        // привязка коллекции
        SmenschikiListViev.ItemsSource = Clases.AppGlobals.Workers;
    }

    /// <summary>
    /// The `true` argument asks the culture to use the user's own overrides of the current
    /// culture's date settings.
    /// </summary>
    DateTimeFormatInfo myDTFI =
    new CultureInfo(CultureInfo.CurrentCulture.Name, true).DateTimeFormat;
    DateTimeFormatInfo my_en_US = new CultureInfo("en-US").DateTimeFormat;
    /// <summary>
    /// The Russian format is used below to parse the booking start and end strings.
    /// </summary>
    DateTimeFormatInfo my_ru_Ru = new CultureInfo("ru-RU").DateTimeFormat;
    private Employee NewS = new Employee();
    /// <summary>
    /// Holds the employee handed to the edit page.
    /// </summary>
    private Employee EditS = new Employee();
    bool SaveEditS = true;

    /// <summary>
    /// выбор действия и запуск окна или сообщения
    /// </summary>
    private async void SmenschikToolbarItem_Clicked(object sender, EventArgs e)
    {
        // The returned text is matched exactly against the Russian case labels, so renaming a
        // button also means renaming its case. The cancel button or a dismissed sheet matches no
        // case, and nothing happens.
        string action = await DisplayActionSheet("Действия с работником", "Закрыть", null, "Добавить", "Изменить", "Удалить");
        switch (action)
        {
            case "Добавить": // запускаем окно добавления работника
                // Passing a null employee opens the page for a new worker.
                await Navigation.PushAsync(new NESmenschiki(null, false)); // запуск окна NESmenschiki
                break;
            case "Изменить":
                if (SmenschikiListViev.SelectedItem == null)
                {
                    await DisplayAlert("Внимание!", "Выберите работника для изменения!", "OK");
                    break;
                }
                // A non-zero UserAccountId means the worker is tied to an account. Such a worker
                // may be edited only when that account is the logged-in author's own.
                if ((SmenschikiListViev.SelectedItem as Employee).UserAccountId != 0)
                {
                    if ((Clases.AppGlobals.Autor == null) || ((SmenschikiListViev.SelectedItem as Employee).UserAccountId != Clases.AppGlobals.Autor.Id))
                    {
                        Clases.AppGlobals.Po_O_Spisok.Clear();
                        await DisplayAlert("Ошибка!", "Работник зарегистрирован под другим аккаунтом. \n" +
                            $"Вы сами являетесь подписчиком.", "OK");
                        break;
                    }
                }

                EditS = SmenschikiListViev.SelectedItem as Employee;
                // The selection is cleared once the employee is captured, so the list comes back
                // with nothing selected.
                SmenschikiListViev.SelectedItem = null;
                await Navigation.PushAsync(new NESmenschiki(EditS, false));
                break;
            case "Удалить":
                if (SmenschikiListViev.SelectedItem != null)
                { // запускаем сообщение с выбором действий удаления
                    if (SmenschikiListViev.SelectedItem != null)
                    {
                        var DeleteSmenschik = await DisplayAlert("Внимание!", "Удалить работника " + (SmenschikiListViev.SelectedItem as Employee).Nazvanie + " ? ", "Хорошо", "Отмена");
                        if ((bool)DeleteSmenschik)
                        {
                            // отключим регистрацию для работника
                            if (Clases.AppGlobals.Autor != null)
                            {

                                // This branch covers a worker registered under a different
                                // account. Instead of deleting that worker on the server, it looks
                                // up the bookings that link this worker to the author.
                                if (((SmenschikiListViev.SelectedItem as Employee).UserAccountId != 0) &
                                    ((SmenschikiListViev.SelectedItem as Employee).UserAccountId != Clases.AppGlobals.Autor.Id))
                                {
                                    HttpResponseMessage responsePo_SId_AuId = await Clases.AppGlobals.httpClient.GetAsync(Clases.AppGlobals.UriHostApi + "Poes_SId_AuId/" +
                 (SmenschikiListViev.SelectedItem as Employee).Id.ToString() + "/" + Clases.AppGlobals.Autor.Id.ToString(), new System.Threading.CancellationToken());
                                    // On a 401 reply, the stale token and author are dropped and a
                                    // fresh login is made from the stored credentials. The same
                                    // request is then repeated once, and its result replaces the
                                    // first response.
                                    if (responsePo_SId_AuId.StatusCode == HttpStatusCode.Unauthorized)
                                    {
                                        Clases.AppGlobals.Token = null;
                                        Clases.AppGlobals.Autor = null;
                                        await Clases.AppGlobals.AuthentToken(Preferences.Default.Get<string>("LoginUser", "", null), Preferences.Default.Get<string>("PasportUser", "", null));
                                        responsePo_SId_AuId = await Clases.AppGlobals.httpClient.GetAsync(Clases.AppGlobals.UriHostApi + "Poes_SId_AuId/" +
                  (SmenschikiListViev.SelectedItem as Employee).Id.ToString() + "/" + Clases.AppGlobals.Autor.Id.ToString());
                                        await DisplayAlert("Отлично!", "Просроченная авторизация.\n Повторная отправка данных", "OK");

                                    }

                                    if (responsePo_SId_AuId.IsSuccessStatusCode)
                                    {
                                        var PoJsonString = await responsePo_SId_AuId.Content.ReadAsStringAsync();
                                        var todoPo = System.Text.Json.JsonSerializer.Deserialize<List<Booking>>(PoJsonString, Clases.AppGlobals.options);
                                        if (todoPo != null)
                                        {
                                            // Keeps bookings that have both bounds, whose
                                            // start-to-end range contains the current moment, and
                                            // that are not already at Confirmed 2. A bound that
                                            // does not parse in ru-RU format throws here, and this
                                            // branch has no surrounding try block.
                                            var PolitOsnovnoi = from todoPo1 in todoPo
                                                                where (todoPo1.NachaloParam != null)
                                                                where (todoPo1.KonetsParam != null)
                                                                where (DateTime.Parse(todoPo1.NachaloParam, my_ru_Ru) <= DateTime.Now) &
                                                                (DateTime.Parse(todoPo1.KonetsParam, my_ru_Ru) >= DateTime.Now)
                                                                where !(todoPo1.Confirmed == 2)
                                                                select todoPo1;

                                            // Count runs the query once and FirstOrDefault runs it
                                            // again. Only the first booking in force is handled.
                                            if (PolitOsnovnoi.Count() != 0)
                                            {
                                                var po = PolitOsnovnoi.FirstOrDefault();
                                                // Only a booking at Confirmed 1 is changed. Any
                                                // other value leaves both the booking and the worker
                                                // in place.
                                                if (po.Confirmed == 1)
                                                {
                                                    // The status is set to 2 before serializing, so the
                                                    // PUT body carries the rejected state. The query
                                                    // above treats this state as already rejected.
                                                    po.Confirmed = 2;
                                                    Uri uriPoPost = new Uri(string.Format(Clases.AppGlobals.UriHostApi + "Poes/" + po.Id, string.Empty));
                                                    var contentPo = new StringContent(System.Text.Json.JsonSerializer.Serialize(po), System.Text.Encoding.UTF8, "application/json");
                                                    var responcePo = await Clases.AppGlobals.httpClient.PutAsync(uriPoPost, contentPo);
                                                    if (responcePo.IsSuccessStatusCode)
                                                    {
                                                        await DisplayAlert("Отлично!", "Отклонили подписку для работника - " + (SmenschikiListViev.SelectedItem as Employee).Nazvanie + "\n" +
                (SmenschikiListViev.SelectedItem as Employee).Imia + " " + (SmenschikiListViev.SelectedItem as Employee).Familia + " !", "OK");
                                                    }
                                                    else
                                                        await DisplayAlert("Не Отлично!", "Не прошла операция " + responcePo.StatusCode.ToString(), "OK");
                                                    // The worker is removed locally whether the PUT
                                                    // succeeded or not. Either way, an alert reports the
                                                    // outcome first.
                                                    App.BModelRepo.DeleteSOb(SmenschikiListViev.SelectedItem as Employee);
                                                    Clases.AppGlobals.Workers.Remove(SmenschikiListViev.SelectedItem as Employee);
                                                    SaveEditS = true;
                                                }
                                            }
                                        }
                                    }


                                    // Leaving the switch here skips the preference and S_Select
                                    // cleanup further down for this path.
                                    break;
                                }
                                // если работник зарегистрирован на сервере - удаляем на сервере
                                if (((SmenschikiListViev.SelectedItem as Employee).UserAccountId != 0))
                                {
                                    // Own or server-linked workers get a second confirmation.
                                    // Declining it still lets the local deletion below run.
                                    var delete123456 = await DisplayAlert("Внимание!", "Удалить работника " + (SmenschikiListViev.SelectedItem as Employee).Nazvanie + " на сервере ? ", "Хорошо", "Отмена");
                                    if ((bool)delete123456)
                                    {

                                        // With no author there is no session for the DELETE, so
                                        // the whole deletion stops and nothing is removed locally.
                                        if (Clases.AppGlobals.Autor == null)
                                        {
                                            await DisplayAlert("Внимание!", "Вы не вошли в аккаунт!", "OK");
                                            break;

                                        }
                                        try
                                        {
                                            // The server record is addressed by both the worker's
                                            // Id and its Unikal value in the path.
                                            var deleteSmenschikReq = await Clases.AppGlobals.httpClient.DeleteAsync(Clases.AppGlobals.UriHostApi + "S/" +
                                                    (SmenschikiListViev.SelectedItem as Employee).Id.ToString() + "/" + (SmenschikiListViev.SelectedItem as Employee).Unikal.ToString());
                                            if (deleteSmenschikReq.StatusCode == HttpStatusCode.Unauthorized)
                                            {
                                                Clases.AppGlobals.Token = null;
                                                Clases.AppGlobals.Autor = null;
                                                await Clases.AppGlobals.AuthentToken(Preferences.Default.Get<string>("LoginUser", "", null), Preferences.Default.Get<string>("PasportUser", "", null));
                                                deleteSmenschikReq = await Clases.AppGlobals.httpClient.DeleteAsync(Clases.AppGlobals.UriHostApi + "S/" +
                                                        (SmenschikiListViev.SelectedItem as Employee).Id.ToString() + "/" + (SmenschikiListViev.SelectedItem as Employee).Unikal.ToString());
                                                await DisplayAlert("Отлично!", "Просроченная авторизация.\n Повторная отправка данных", "OK");

                                            }
                                            // A non-success status is not reported to the user,
                                            // and execution still falls through to the local
                                            // removal.
                                            if (deleteSmenschikReq.IsSuccessStatusCode)
                                            {
                                                await DisplayAlert("Хорошо!", "Удалили на сервере!", "OK");
                                            }

                                        }
                                        catch (Exception por)
                                        {
                                            // A failed request aborts the deletion entirely,
                                            // leaving the worker in the repository and in the
                                            // list.
                                            await DisplayAlert("Не Отлично!", "Не прошла операция " + por.Message, "OK");
                                            break;
                                        }
                                    }
                                }
                            }

                            // The preference stores the main worker's EmployeeKey as a string. It
                            // is reset to empty when it points at the worker being deleted, so it
                            // never names a removed worker.
                            if (Preferences.Default.Get<string>("SmenschikOsnovnoi", "", null) == (SmenschikiListViev.SelectedItem as Employee).EmployeeKey.ToString())
                            {
                                Preferences.Default.Set<string>("SmenschikOsnovnoi", "", null);
                            }
                            // The globally selected worker is cleared when it is this worker, so
                            // other pages do not keep a reference to a removed entry.
                            if ((Clases.AppGlobals.S_Select != null) && (Clases.AppGlobals.S_Select.EmployeeKey == (SmenschikiListViev.SelectedItem as Employee).EmployeeKey))
                            {
                                Clases.AppGlobals.S_Select = null;
                            }

                            // The repository deletion comes before the collection removal, and
                            // both use the still-selected item. The selection is read on each
                            // line, so it must not be cleared before these two calls.
                            App.BModelRepo.DeleteSOb(SmenschikiListViev.SelectedItem as Employee);
                            Clases.AppGlobals.Workers.Remove(SmenschikiListViev.SelectedItem as Employee);
                            SaveEditS = true;
                        }
                    }
                    break;
                }
                else
                {
                    await DisplayAlert("Внимание!", "Выберите работника для удаления!", "OK");
                    break;
                }
        }
    }
  
}
