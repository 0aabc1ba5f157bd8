/*
 * Fills the main page's worker picker and reacts to a choice in it. SmeschikPickerItemsSource
 * rebuilds the shared AppGlobals.Workers and AppGlobals.PoList lists from the local repository
 * and, when Autor is set, from three server queries. Along the way it asks the user to accept or
 * reject pending bookings and passes each employee it adds from the server to SmenschikDownload.
 * It then binds the picker and selects either a saved entry or the first one.
 * SmeschikPicker_SelectedIndexChanged reads the chosen Employee, enables or disables the two
 * Smenschik buttons, sets the calendar range in CalendarState from a matching PoList booking, and
 * resets both calendar canvases.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Graphics.Text;
using AldeNor.Clases;
using Scheduler.Models;
using System.Text.Json;
using System.Net.Http.Json;
using static Microsoft.Maui.ApplicationModel.Permissions;
using static System.Net.Mime.MediaTypeNames;
using static System.Reflection.Metadata.BlobBuilder;
using static Microsoft.Maui.ApplicationModel.AppAction;
using Microsoft.Maui.Controls;
using System.Text.Json.Serialization;
using static AldeNor.Clases.AppGlobals;

namespace AldeNor
{
    public partial class MainPage : ContentPage
    {
        
        /// <summary>
        /// The branches are tested in order and only the first match runs, so an employee with
        /// IsOwn 0 takes the first branch even if its UserAccountId equals Autor.Id. If Autor is
        /// null and the employee has a non-zero UserAccountId and IsOwn, no branch runs: the
        /// buttons and range keep their previous values, but the state updates and canvas resets at
        /// the end still happen.
        /// </summary>
        private void SmeschikPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedItem is null when nothing is selected, for example after ItemsSource is
            // replaced, and then the handler does nothing.
            if (SmeschikPicker.SelectedItem != null)
            {
                
                if  (((Employee)SmeschikPicker.SelectedItem).IsOwn == 0)// выбрали себя
                {
                    SmenschikFromServer.IsEnabled = false;
                    SmenschikFromClient.IsEnabled = false;
                    // Parsing 01.01.0001 00:00:00 gives the earliest DateTime value. Every branch
                    // uses it for both ends to mean that no calendar range is set.
                    CalendarState.VremiaKalendarPoNachalo = DateTime.Parse("01.01.0001 00:00:00", RuDateFormat);
                    CalendarState.VremiaKalendarPoKonets = DateTime.Parse("01.01.0001 00:00:00", RuDateFormat);
                }
                else if (((Employee)SmeschikPicker.SelectedItem).UserAccountId == 0)// просто выбираем
                {
                    SmenschikFromServer.IsEnabled = false;
                    SmenschikFromClient.IsEnabled = true;
                    CalendarState.VremiaKalendarPoNachalo = DateTime.Parse("01.01.0001 00:00:00", RuDateFormat);
                    CalendarState.VremiaKalendarPoKonets = DateTime.Parse("01.01.0001 00:00:00", RuDateFormat);
                }
                else if ((Autor != null) && ((Employee)SmeschikPicker.SelectedItem).UserAccountId == Autor.Id)// выбрали себя но по серверу
                {
                    SmenschikFromServer.IsEnabled = true;
                    SmenschikFromClient.IsEnabled = true;
                    CalendarState.VremiaKalendarPoNachalo = DateTime.Parse("01.01.0001 00:00:00", RuDateFormat);
                    CalendarState.VremiaKalendarPoKonets = DateTime.Parse("01.01.0001 00:00:00", RuDateFormat);
                }
                else if ((Autor != null) && (((Employee)SmeschikPicker.SelectedItem).UserAccountId != Autor.Id))// выбираем подписку
                {
                    SmenschikFromServer.IsEnabled = true;
                    SmenschikFromClient.IsEnabled = false;
                    // PoList only holds bookings that SmeschikPickerItemsSource added in its
                    // latest run, so an empty list leaves the range unset.
                    if (AppGlobals.PoList.Count() != 0)
                    {
                        CalendarState.VremiaKalendarPoNachalo = DateTime.Parse("01.01.0001 00:00:00", RuDateFormat);
                        CalendarState.VremiaKalendarPoKonets = DateTime.Parse("01.01.0001 00:00:00", RuDateFormat);
                        // There is no break, so the last booking whose EmployeeId matches wins.
                        // With two matching bookings, the range comes from the second. With none,
                        // the range stays at the reset value set just above.
                        foreach (var item in AppGlobals.PoList)
                        {
                            if (item.EmployeeId == ((Employee)SmeschikPicker.SelectedItem).Id)
                            {
                                // The booking strings must parse under RuDateFormat;
                                // DateTime.Parse throws FormatException otherwise.
                                CalendarState.VremiaKalendarPoNachalo = DateTime.Parse(item.NachaloKalendar, RuDateFormat);
                                CalendarState.VremiaKalendarPoKonets = DateTime.Parse(item.KonetsKalendar, RuDateFormat);
                            }
                        }
                    }
                    else
                    {
                        CalendarState.VremiaKalendarPoNachalo = DateTime.Parse("01.01.0001 00:00:00", RuDateFormat);
                        CalendarState.VremiaKalendarPoKonets = DateTime.Parse("01.01.0001 00:00:00", RuDateFormat);
                    }
                }
                // The selected date, employee and S_Select are stored before the two resets below,
                // so those calls run with the new employee and range already in place.
                CalendarState.VremiaKalendar = datePicker1.Date.Value;
                CalendarState.SmencchikKalendar = (Employee)SmeschikPicker.SelectedItem;
                AppGlobals.S_Select = (Employee)SmeschikPicker.SelectedItem;
                KalendarCanvasReset();
                KalendarDenCanvasReset();
            }
        }
        /// <summary>
        /// Runs in a fixed order: local entries without an account, then local own entries of
        /// Autor, then three server phases. Each server phase sits in its own try block, so an
        /// exception ends only that phase and the next one still runs. All phases append to the
        /// same Workers list, so the picker order follows this sequence.
        /// </summary>
        public async Task SmeschikPickerItemsSource()
        {
            // Both shared lists are cleared first so a repeated call does not duplicate entries.
            // The picker handler's range lookup therefore only sees bookings added in this run.
            AppGlobals.Workers.Clear();
            AppGlobals.PoList.Clear();
            /*Загрузка из локальной базы созданные работниками сервиса*/
            var SListAutor = from i in App.BModelRepo.GetAllS()
                             where i.UserAccountId == 0
                             orderby GetCreatedDate(i)
                             select i;
            // These are local entries with UserAccountId 0, ordered by GetCreatedDate.
            foreach (var item in SListAutor)
            {
                AppGlobals.Workers.Add(item);
            }
            // Загружаем те что есть в локалке
            if (Autor != null)
            {
                // This is a deferred query. It is enumerated here and again by Except below, so
                // GetAllS is called a second time there.
                var SListClientV = from i in App.BModelRepo.GetAllS()
                                   where (i.UserAccountId == Autor.Id) && (i.IsOwn == 1)
                                   orderby GetCreatedDate(i)
                                   select i;
                foreach (var item in SListClientV)
                {
                    AppGlobals.Workers.Add(item);
                }

                try
                {

                    // Phase one fetches the employees of Autor's account. A non-success status is
                    // skipped without a message.
                    HttpResponseMessage response = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "S_AuId/" + AppGlobals.Autor.Id);
                    if (response.IsSuccessStatusCode)
                    {
                        var SList = System.Text.Json.JsonSerializer.Deserialize<List<Employee>>(await response.Content.ReadAsStringAsync(), AppGlobals.options);
                        if (SList != null)
                        {
                            // Except removes server employees equal to local ones under Employee's
                            // equality, and it also yields each remaining element only once.
                            var onlySintPlus = SList.Except(SListClientV);
                            foreach (var item in onlySintPlus)
                            {
                                AppGlobals.Workers.Add(item);
                                // Downloads are awaited one at a time, so each employee is
                                // processed before the next is added.
                                await SmenschikDownload(item);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The catch covers network and JSON errors for phase one only.
                    await DisplayAlert("Не Отлично!", "Не прошла операция " + ex.Message, "OK");
                }


                try
                {
                    // Phase two appends DateTime.Now to the path, formatted with the current
                    // culture's default ToString.
                    HttpResponseMessage response = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "S_Po_AuId/" + AppGlobals.Autor.Id + "/" + DateTime.Now);
                    if (response.IsSuccessStatusCode)
                    {
                        List<Employee>? SList = System.Text.Json.JsonSerializer.Deserialize<List<Employee>>(await response.Content.ReadAsStringAsync(), AppGlobals.options);
                        if (SList != null)
                        {
                            // Distinct uses Employee's equality, so each employee is queried only
                            // once.
                            var SListDistinct = SList.Distinct();
                            foreach (var itemS in SListDistinct)
                            {
                                HttpResponseMessage response2 = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "Poes_SId_AuId/" + itemS.Id + "/" + AppGlobals.Autor.Id);
                                if (response2.IsSuccessStatusCode)
                                {
                                    List<Booking>? PoList = System.Text.Json.JsonSerializer.Deserialize<List<Booking>>(await response2.Content.ReadAsStringAsync(), AppGlobals.options);
                                    if (PoList != null)
                                    {
                                        // A booking counts only if its phone equals Autor's, its
                                        // Confirmed value is 0 or 1, and its DateTimeDelete year
                                        // is the current year.
                                        var PodpiskaValid = PoList
                                            .Where(i => i.TelefUser == AppGlobals.Autor.TelefUser)
                                            .Where(i => i.Confirmed == 0 || i.Confirmed == 1)
                                            .Where(i => i.DateTimeDelete.Year == DateTime.Now.Year);

                                        if (PodpiskaValid.Count() != 0)
                                        {
                                            // The first booking in server order decides what
                                            // happens. Any other bookings for the same employee
                                            // are ignored.
                                            Booking fPodpiskaValid = PodpiskaValid.FirstOrDefault();
                                            // Confirmed 0 asks the user. Confirmed 1 goes to the
                                            // branch further down without asking. No other value
                                            // passes the filter.
                                            if (fPodpiskaValid.Confirmed == 0)
                                                if (await DisplayAlert("Внимание!", "Принять подписку пользователя с Id - " + fPodpiskaValid.IdUser + "\nНа работника - " + itemS.Nazvanie + "\n" + itemS.Imia + " " + itemS.Familia, "Да", "Нет"))
                                                {
                                                    #region Обновление Подписки
                                                    // Confirmed is changed on the local object before
                                                    // the PUT. The employee is added below whatever
                                                    // status the PUT returns.
                                                    fPodpiskaValid.Confirmed = 1;
                                                    var uriPoPutDel = new Uri(string.Format(AppGlobals.UriHostApi + "Poes/" + $"{fPodpiskaValid.Id}", string.Empty));
                                                    var jsonPostK = new StringContent(
                                                          System.Text.Json.JsonSerializer.Serialize<Booking>(
                                                              fPodpiskaValid), System.Text.Encoding.UTF8, "application/json"
                                                      );
                                                    HttpResponseMessage responsePo = await AppGlobals.httpClient.PutAsync(uriPoPutDel, jsonPostK);
                                                    if (responsePo.IsSuccessStatusCode)
                                                    {
                                                        await DisplayAlert("Отлично!", "Приняли подписку для работника - " + itemS.Nazvanie + "\n" + itemS.Imia + " " + itemS.Familia + " !", "OK");
                                                    }
                                                    else
                                                    {
                                                        await DisplayAlert("Не Отлично!", "Не прошла операция " + responsePo.StatusCode.ToString(), "OK");
                                                    }
                                                    #endregion
                                                    // Copies EmployeeKey from the local record with the
                                                    // same Id, and the last match wins. Without a local
                                                    // record, the server's key stays. The
                                                    // saved-preference lookup at the end of the method
                                                    // matches on this key.
                                                    var Scount = from i in App.BModelRepo.GetAllS()
                                                                 where i.Id == itemS.Id
                                                                 select i;
                                                    foreach (var SItem in Scount)
                                                    {
                                                        itemS.EmployeeKey = SItem.EmployeeKey;
                                                    }
                                                    AppGlobals.Workers.Add(itemS);
                                                    // FirstOrDefault re-runs the filter over the same
                                                    // list. The updated booking, now Confirmed 1, still
                                                    // passes, so the same object is added.
                                                    AppGlobals.PoList.Add(PodpiskaValid.FirstOrDefault());
                                                    await SmenschikDownload(itemS);
                                                }
                                                else
                                                {
                                                    #region Обновление Подписки
                                                    // A rejected booking is sent with Confirmed 2 and is
                                                    // added to neither Workers nor PoList, so it gives
                                                    // no calendar range.
                                                    fPodpiskaValid.Confirmed = 2;
                                                    var uriPoPutDel = new Uri(string.Format(AppGlobals.UriHostApi + "Poes/" + $"{fPodpiskaValid.Id}", string.Empty));
                                                    var jsonPostK = new StringContent(
                                                          System.Text.Json.JsonSerializer.Serialize<Booking>(
                                                              fPodpiskaValid), System.Text.Encoding.UTF8, "application/json"
                                                      );
                                                    HttpResponseMessage responsePo = await AppGlobals.httpClient.PutAsync(uriPoPutDel, jsonPostK);
                                                    if (responsePo.IsSuccessStatusCode)
                                                    {
                                                        await DisplayAlert("Отлично!", "Отклонили подписку для работника - " + itemS.Nazvanie + "\n" + itemS.Imia + " " + itemS.Familia + " !", "OK");
                                                    }
                                                    else
                                                    {
                                                        await DisplayAlert("Не Отлично!", "Не прошла операция " + responsePo.StatusCode.ToString(), "OK");
                                                    }
                                                    #endregion
                                                }
                                            else
                                         if (fPodpiskaValid.Confirmed == 1)
                                            {
                                                var Scount = from i in App.BModelRepo.GetAllS()
                                                             where i.Id == itemS.Id
                                                             select i;
                                                foreach (var SItem in Scount)
                                                {
                                                    itemS.EmployeeKey = SItem.EmployeeKey;
                                                }
                                                AppGlobals.Workers.Add(itemS);
                                                AppGlobals.PoList.Add(PodpiskaValid.FirstOrDefault());
                                                await SmenschikDownload(itemS);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Не Отлично!", "Не прошла операция " + ex.Message, "OK");
                }

                try
                {

                    // Phase three looks up employees by Autor's phone number instead of by
                    // account.
                    HttpResponseMessage responseTelef = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "S_Po_TelefUser/" + AppGlobals.Autor.TelefUser + "/" + DateTime.Now);
                    if (responseTelef.IsSuccessStatusCode)
                    {
                        List<Employee>? SList = System.Text.Json.JsonSerializer.Deserialize<List<Employee>>(await responseTelef.Content.ReadAsStringAsync(), AppGlobals.options);
                        if (SList != null)
                        {
                            var SListDistinct = SList.Distinct();
                            foreach (var itemS in SListDistinct)
                            {
                                HttpResponseMessage response2 = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "Poes_SId_TelefUser/" + itemS.Id + "/" + AppGlobals.Autor.TelefUser);
                                if (response2.IsSuccessStatusCode)
                                {
                                    List<Booking>? PoList = System.Text.Json.JsonSerializer.Deserialize<List<Booking>>(await response2.Content.ReadAsStringAsync(), AppGlobals.options);
                                    if (PoList != null)
                                    {
                                        // Unlike phase two, a pending booking here has Confirmed
                                        // 10.
                                        var PodpiskaValid = PoList
                                            .Where(i => i.TelefUser == AppGlobals.Autor.TelefUser)
                                            .Where(i => i.Confirmed == 10 || i.Confirmed == 1)

                                            .Where(i => i.DateTimeDelete.Year == DateTime.Now.Year);
                                        if (PodpiskaValid.Count() != 0)
                                        {
                                            Booking fPodpiskaValid = PodpiskaValid.FirstOrDefault();
                                            // The booking owner's account is fetched so the prompt
                                            // can show its IdUser and phone.
                                            string UriAu = AppGlobals.UriHostApi + "Aus/" + $"{fPodpiskaValid.UserAccountId}";
                                            var uriAuGet = new Uri(string.Format(UriAu, string.Empty));
                                            HttpResponseMessage responseAu = await AppGlobals.httpClient.GetAsync(uriAuGet);
                                            if (responseAu.IsSuccessStatusCode)
                                            {
                                                // ReadFromJsonAsync without options uses the web
                                                // defaults, not AppGlobals.options.
                                                UserAccount? itemAu = await responseAu.Content.ReadFromJsonAsync<UserAccount>();


                                                if (fPodpiskaValid.Confirmed == 10)
                                                    if (await DisplayAlert("Внимание!", "Принять подписку пользователя с Id - " + itemAu.IdUser + "\n с номером телефона - " + itemAu.TelefUser + "\nНа работника - " + itemS.Nazvanie + "\n" + itemS.Imia + " " + itemS.Familia, "Да", "Нет"))
                                                    {
                                                        // перезапись внутренних полей для клондации подписок
                                                        fPodpiskaValid.IdUser = AppGlobals.Autor.IdUser;
                                                        // The booking is moved to the current user before
                                                        // the cleanup, so the query below looks up Autor's
                                                        // own bookings for this employee.
                                                        fPodpiskaValid.UserAccountId = AppGlobals.Autor.Id;
                                                        fPodpiskaValid.Confirmed = 1;

                                                        // начало зачистка
                                                        try
                                                        {
                                                            // The PUT comes after this cleanup, so the booking
                                                            // being accepted has not yet been moved to this
                                                            // account when the list is fetched.
                                                            HttpResponseMessage response2Bu = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "Poes_SId_AuId/" + fPodpiskaValid.EmployeeId + "/" + fPodpiskaValid.UserAccountId);
                                                            if (response2Bu.IsSuccessStatusCode)
                                                            {
                                                                List<Booking>? PoListebup = System.Text.Json.JsonSerializer.Deserialize<List<Booking>>(await response2Bu.Content.ReadAsStringAsync(), AppGlobals.options);
                                                                // A null deserialization result throws here, the
                                                                // catch below handles it, and the employee is
                                                                // skipped.
                                                                if (PoListebup.Count() != 0)
                                                                {
                                                                    foreach (var itemPo in PoListebup)
                                                                    {
                                                                        var uriPoPostDelete = new Uri(string.Format(AppGlobals.UriHostApi + "Poes/" + $"{itemPo.Id}", string.Empty));
                                                                        HttpResponseMessage responsePoPostDelete = await AppGlobals.httpClient.DeleteAsync(uriPoPostDelete);
                                                                        // On 401, the token and Autor are cleared,
                                                                        // authentication is repeated with the stored
                                                                        // credentials, and the delete is sent once more
                                                                        // without checking its result.
                                                                        if (responsePoPostDelete.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                                                                        {
                                                                            AppGlobals.Token = null;
                                                                            AppGlobals.Autor = null;
                                                                            await AppGlobals.AuthentToken(Preferences.Default.Get("LoginUser", ""), Preferences.Default.Get("PasportUser", ""));
                                                                            await AppGlobals.httpClient.DeleteAsync(uriPoPostDelete);
                                                                            await DisplayAlert("Отлично!", "Просроченная авторизация.\n Повторная отправка данных", "OK");
                                                                        }
                                                                        // The deleted booking is also removed from the
                                                                        // shared Po_O_Spisok list, if it is there.
                                                                        var PoView = AppGlobals.Po_O_Spisok.FirstOrDefault(i => i.Id == itemPo.Id);
                                                                        if (PoView != null) { AppGlobals.Po_O_Spisok.Remove(PoView); }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            await DisplayAlert("Не Отлично!", "Не прошла операция " + ex.Message, "OK");
                                                            // continue moves to the next employee, so after a
                                                            // failed cleanup this booking is neither updated nor
                                                            // added.
                                                            continue;
                                                        }

                                                        // перезагрузка PO
                                                        var uriPoPutDel = new Uri(string.Format(AppGlobals.UriHostApi + "Poes/" + $"{fPodpiskaValid.Id}", string.Empty));
                                                        var jsonPostK = new StringContent(
                                                              System.Text.Json.JsonSerializer.Serialize<Booking>(
                                                                  fPodpiskaValid), System.Text.Encoding.UTF8, "application/json"
                                                          );
                                                        // The PUT sends the booking with the rewritten
                                                        // IdUser, UserAccountId and Confirmed 1.
                                                        HttpResponseMessage responsePo = await AppGlobals.httpClient.PutAsync(uriPoPutDel, jsonPostK);
                                                        if (responsePo.IsSuccessStatusCode)
                                                        {
                                                            await DisplayAlert("Отлично!", "Приняли подписку для работника - " + itemS.Nazvanie + "\n" + itemS.Imia + " " + itemS.Familia + " !", "OK");
                                                        }
                                                        else
                                                        {
                                                            await DisplayAlert("Не Отлично!", "Не прошла операция " + responsePo.StatusCode.ToString(), "OK");
                                                        }


                                                        var Scount = from i in App.BModelRepo.GetAllS()
                                                                     where i.Id == itemS.Id
                                                                     select i;
                                                        foreach (var SItem in Scount)
                                                        {
                                                            itemS.EmployeeKey = SItem.EmployeeKey;
                                                        }
                                                        AppGlobals.Workers.Add(itemS);
                                                        // fPodpiskaValid is added directly. Re-running the
                                                        // filter would also return it, because 1 still
                                                        // passes.
                                                        AppGlobals.PoList.Add(fPodpiskaValid);
                                                        await SmenschikDownload(itemS);

                                                    }
                                                    else
                                                    {
                                                      // перезаписываем внутрение поля для клоннации подписки
                                                        fPodpiskaValid.IdUser = AppGlobals.Autor.IdUser;
                                                        // A rejection changes only IdUser and Confirmed.
                                                        // UserAccountId keeps the owner's account.
                                                        fPodpiskaValid.Confirmed = 2;

                                                        // перезагрузка PO
                                                        var uriPoPutDel = new Uri(string.Format(AppGlobals.UriHostApi + "Poes/" + $"{fPodpiskaValid.Id}", string.Empty));
                                                        var jsonPostK = new StringContent(
                                                              System.Text.Json.JsonSerializer.Serialize<Booking>(
                                                                  fPodpiskaValid), System.Text.Encoding.UTF8, "application/json"
                                                          );
                                                        HttpResponseMessage responsePo = await AppGlobals.httpClient.PutAsync(uriPoPutDel, jsonPostK);
                                                        if (responsePo.IsSuccessStatusCode)
                                                        {
                                                            await DisplayAlert("Отлично!", "Отклонили подписку для работника - " + itemS.Nazvanie + "\n" + itemS.Imia + " " + itemS.Familia + " !", "OK");
                                                        }
                                                        else
                                                        {
                                                            await DisplayAlert("Не Отлично!", "Не прошла операция " + responsePo.StatusCode.ToString(), "OK");
                                                        }
                                                    }
                                                else
                                             if (fPodpiskaValid.Confirmed == 1)
                                                {
                                                    var Scount =
                                                        from i in App.BModelRepo.GetAllS()
                                                        where i.Id == itemS.Id
                                                        select i;
                                                    foreach (var SItem in Scount)
                                                    {
                                                        itemS.EmployeeKey = SItem.EmployeeKey;
                                                    }
                                                    AppGlobals.Workers.Add(itemS);
                                                    AppGlobals.PoList.Add(fPodpiskaValid);
                                                    await SmenschikDownload(itemS);
                                                }
                                            }
                                            else
                                            { await DisplayAlert("Ошибка!", "Не удалось получить данные пользователя.", "OK"); }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Не Отлично!", "Не прошла операция " + ex.Message, "OK");
                }

            }
            // The picker is bound to the shared Workers instance that was filled above.
            SmeschikPicker.ItemsSource = AppGlobals.Workers;
            #region Форматирование строки Picker
            SmeschikPicker.ItemDisplayBinding = new Binding("Nazvanie");
            #endregion
            #region Выравнивание Picker
            SmeschikPicker.HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Center;
            #endregion
            // With no items, nothing is selected and the handler does not run from here.
            if (SmeschikPicker.Items.Count != 0)
            { 
                if(Preferences.Default.Get("SmenschikOsnovnoi", "") != "") 
                {
                    // Matches the saved key against EmployeeKey.ToString(). If the preference is
                    // set but no worker matches, no entry is selected.
                    var SList = (from i in AppGlobals.Workers
                                 where i.EmployeeKey.ToString() == Preferences.Default.Get("SmenschikOsnovnoi", "")
                                 select i).ToList();
                    if (SList.Count() != 0)
                    {
                        var s = AppGlobals.Workers.FirstOrDefault(i => i.EmployeeKey.ToString() == Preferences.Default.Get("SmenschikOsnovnoi", ""));
                        if (s != null)
                        {
                            int indestr = AppGlobals.Workers.IndexOf(s);
                            // Setting SelectedIndex raises SelectedIndexChanged, which runs
                            // SmeschikPicker_SelectedIndexChanged if it is attached to the picker.
                            SmeschikPicker.SelectedIndex = indestr;
                        }
                    }
                }
                else
                    SmeschikPicker.SelectedIndex = 0; }
        }
    }
}
