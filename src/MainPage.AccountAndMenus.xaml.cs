/*
 * Handles the account side of the main calendar page and its worker menu. Sign-out drops the
 * session and deletes local workers and schedules linked to an account. On the first launch,
 * SmenschikBistro registers a random account on the server, signs in with it and opens the
 * new-worker page. UploadBistro and PodpiskaBistro act only while their global worker field is
 * set, with UploadBistro handing the worker on through SmencchikUpload. The worker toolbar menu
 * lists, adds, edits, deletes and subscribes. Deleting a worker that belongs to an account also
 * declines a subscription or deletes the worker on the server first.
 */
using System.Data;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using AldeNor.Clases;
using Scheduler.Models;

namespace AldeNor
{
    public partial class MainPage : ContentPage
    {
        #region
        /// <summary>
        /// Nothing changes unless the user confirms; then it drops the session, deletes
        /// account-linked workers and schedules, resets stored settings and the caption, redraws,
        /// and asks the user to restart.
        /// </summary>
        private async void AuthenticationClearBaza()
        {
            var answer = await DisplayAlert("Внимание!",
                            "При выходе будет зачищена локальная база данных от опубликованных элементов аккаунта.", "Хорошо", "Отмена");

            if (answer == true)
            {

                AppGlobals.Token = null;
                AppGlobals.Autor = null;
                // Only records with a nonzero UserAccountId are tied to an account; those with 0
                // are local and survive sign-out.
                foreach (var todoS in App.BModelRepo.GetAllS().Where(todoS => todoS.UserAccountId != 0))
                {
                    App.BModelRepo.DeleteSOb(todoS);
                    // Removing from the observable list updates any view bound to it.
                    AppGlobals.Workers.Remove(todoS);
                }
                foreach (var todoG in App.BModelRepo.GetAllG().Where(todoG => todoG.UserAccountId != 0))
                {
                    App.BModelRepo.DeleteGOb(todoG);
                    AppGlobals.G_O.Remove(todoG);
                }
                // Forgets the main worker, the main schedule and the saved credentials, so
                // RegistrationAdd finds no login to sign in with.
                Preferences.Default.Set("SmenschikOsnovnoi", "");
                Preferences.Default.Set("GrafikOsnovnoi", "");
                Preferences.Default.Set("LoginUser", "");
                Preferences.Default.Set("PasportUser", "");
                CalendarState.SmencchikKalendar = null;
                CalendarState.IdString = "Вход Регистрация";
                AppGlobals.S_Select = null;
                AppGlobals.ReloadAkkaunt = true;
                // Redraws the ID area and both calendar canvases for the signed-out state.
                IdCanvasReset();
                KalendarCanvasReset();
                KalendarDenCanvasReset();
                await DisplayAlert("Внимание!", "База данных перезагружена, настройки приложения сброшены, перезагрузите приложение", "OK");
            }
        }
        private async void SpravkaBistroSpravka()
        {
        }
        #endregion Tool_AuthentificationClearBaza
        #region РегистрацияСвязь Работник подключение
        /// <summary>
        /// Runs once after a registration: signs in again when both stored credentials are set,
        /// redraws the ID area, reloads both pickers, then clears the flag so the next call does
        /// nothing.
        /// </summary>
        private async Task RegistrationAdd()
        {
            if (AppGlobals.RegistrationAkkaunt == true)
            {
                if (Preferences.Default.Get("LoginUser", "") != "" & Preferences.Default.Get("PasportUser", "") != "")
                {
                    // Credentials saved by SmenschikBistro or an earlier sign-in; if they are
                    // rejected, AuthentToken leaves Autor unchanged.
                    await AppGlobals.AuthentToken(Preferences.Default.Get("LoginUser", ""), Preferences.Default.Get("PasportUser", ""));
                }
                IdCanvasReset();
                // Refills both pickers after the sign-in attempt.
                await SmeschikPickerItemsSource();
                await GrafikPickerItemsSource();
                AppGlobals.RegistrationAkkaunt = false;
            }
        }

        /// <summary>
        /// Создание личного аккаунта
        /// </summary>
        /// <returns></returns>
        private async Task SmenschikBistro()
        {
            // Runs only on the first launch (the counter App raises reaches 1) and only while no
            // worker is waiting to upload.
            if (AppGlobals.SmencchikAdd == null && Preferences.Default.Get("SchetchikZagruzok", 0) == 1)
            {
                // Caps automatic accounts at four per install; after four successful registrations
                // the stored value is 4 and this branch stops.
                if (Preferences.Default.Get("SchetchikRegistratsii", 0) >= 4)
                {
                    await DisplayAlert("Не Отлично!", "Не прошла операция. \n Превышение лимита количества зарегистрированных пользователей из приложения. - " + Preferences.Default.Get("SchetchikRegistratsii", 0).ToString() + "\n Загрузите версию приложения - Про", "OK");
                    return;
                }
                // The busy indicator covers the whole network exchange and is stopped after the
                // try block on every path.
                KalendarActivityIndicator.IsRunning = true;
                // Two separate 12-character random strings become the login and the password;
                // Param 10 is the value AuthentToken shows with the registration note.
                RandomNomer r = new RandomNomer();
                RandomNomer p = new RandomNomer();
                UserAccount aut = new()
                {
                    Unikal = Guid.NewGuid(),
                    LoginUser = r.RandomString,
                    PasportUser = p.RandomString,
                    Sozdan = DateTime.Now.ToString(RuDateFormat),
                    Izmenen = DateTime.Now.ToString(RuDateFormat),
                    Param = 10
                };
                try
                {
                    // string.Format with an empty argument leaves the address unchanged, because
                    // it has no placeholders.
                    Uri uri = new Uri(string.Format(AppGlobals.UriHostApi + "Aus", string.Empty));
                    StringContent content = new StringContent(JsonSerializer.Serialize(aut), Encoding.UTF8, "application/json");

                    HttpResponseMessage response = await AppGlobals.httpClient.PostAsync(uri, content);
                    if (response.IsSuccessStatusCode)
                    {
                        // Stores the login and password the server returned rather than the
                        // generated ones, and counts the registration.
                        UserAccount auResponse = await response.Content.ReadFromJsonAsync<UserAccount>();
                        Preferences.Default.Set("LoginUser", auResponse.LoginUser);
                        Preferences.Default.Set("PasportUser", auResponse.PasportUser);
                        Preferences.Default.Set("SchetchikRegistratsii", Preferences.Default.Get("SchetchikRegistratsii", 0) + 1);
                        // Makes RegistrationAdd sign in again and reload the pickers later.
                        AppGlobals.RegistrationAkkaunt = true;
                        // Clears the old session so AuthentToken starts fresh; Autor stays null if
                        // this sign-in fails.
                        AppGlobals.Token = null;
                        AppGlobals.Autor = null;
                        await AppGlobals.AuthentToken(Preferences.Default.Get("LoginUser", ""), Preferences.Default.Get("PasportUser", ""));
                        // Repeats the caption choice AuthentToken already makes for Param 1 and
                        // 10.
                        if (AppGlobals.Autor.Param == 1)
                        {
                            CalendarState.IdString = "Id - " + AppGlobals.Autor.IdUser;
                        }
                        else
                        {
                            if (AppGlobals.Autor.Param == 10)
                            {
                                CalendarState.IdString = "Id - " + AppGlobals.Autor.IdUser + " - Регистрация";
                            }
                        }
                    }
                    else
                    {
                        // On failure the caption goes back to the sign-in prompt, but the flow
                        // still continues below.
                        await DisplayAlert("Не Отлично!", "Не прошла операция " + response.StatusCode, "OK");
                        CalendarState.IdString = "Вход Регистрация";
                    }
                }
                catch (Exception ex)
                {
                    // Network or parse errors end the same way as a refused request.
                    await DisplayAlert("Не Отлично!", "Не прошла операция " + ex.Message, "OK");
                    CalendarState.IdString = "Вход Регистрация";
                }
                
                // Whatever the outcome, the new-worker page opens, and the launch counter moves
                // past 1 so this branch does not run again.
                KalendarActivityIndicator.IsRunning = false;
                await Navigation.PushAsync(new NESmenschiki(null, true));
                Preferences.Default.Set("SchetchikZagruzok", Preferences.Default.Get("SchetchikZagruzok", 0) + 1);
            }
        }

        /// <summary>
        /// Загрузка на сервер аккаунта
        /// </summary>
        /// <returns></returns>
        private async Task UploadBistro()
        {
            // Needs both a pending worker and a signed-in account; without an account,
            // SmencchikAdd is kept for a later try.
            if (AppGlobals.SmencchikAdd != null)
            {
                if (AppGlobals.Autor == null) return;
                await SmenschikUpload(AppGlobals.SmencchikAdd);
                // Reads the worker again from the database by EmployeeKey, so PodpiskaBistro gets
                // the stored record after the upload.
                AppGlobals.SmencchikUpload = App.BModelRepo.GetAllS().FirstOrDefault(x => x.EmployeeKey == AppGlobals.SmencchikAdd.EmployeeKey);
                // Cleared so the upload happens once.
                AppGlobals.SmencchikAdd = null;
            }
        }

        /// <summary>
        /// запрос подписчиков
        /// </summary>
        /// <returns></returns>
        private async Task PodpiskaBistro()
        {
            // Runs once per uploaded worker, because both answers clear SmencchikUpload.
            if (AppGlobals.SmencchikUpload != null)
            {
                string conc = "";
                // When the counter is 2, as right after the first-run registration, the long
                // explanation is shown; otherwise a short question is shown.
                if (Preferences.Default.Get("SchetchikZagruzok", 0) == 2)
                {
                    conc = "Если желаете чтобы календарь вашего работника был доступен для просмотра родным, близким или знакомым то создайте подписку на работника\n.Календарь будет доступен только для просмотра.\nПодписка на календарь создаётся индивидуально для каждого пользователя.Подписчик должен будет скачать эту программу и при регистрации указать номер телефона который вы укажите при создании подписки.\nВы можете в любое время изменить параметры подписки или удалить её.\nДобавить подписку на календарь работника?";
                }
                else
                {
                    conc = @"Добавить подписку на календарь работника для просмотра родным, близким, знакомым или подчинённым?";
                }
                // Yes opens subscription creation for the uploaded worker; No just drops it.
                var answer = await DisplayAlert("Добавить подписчика?",
                   conc,
                   "Хорошо", "Отмена");
                if (answer == true)
                {
                    Employee smCh = AppGlobals.SmencchikUpload;
                    // Cleared before the account check, so a signed-out user is not asked again.
                    AppGlobals.SmencchikUpload = null;
                    if (AppGlobals.Autor == null)
                    {
                        await DisplayAlert("", "Вы не вошли в аккаунт.", "OK");
                        return;
                    }
                    await Navigation.PushAsync(new NEPodpiski(null, smCh));
                }
                else
                {
                    AppGlobals.SmencchikUpload = null;
                }
            }
        }
        #endregion РегистрацияСвязь Работник подключение
        #region Autentification

        private async void AutentificationReload()
        {
        }

        /// <summary>
        /// Страница информации
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void SpravkaToolbarItem_Clicked(object sender, EventArgs e)
        {
            // Opens the help page in the system browser.
            await Launcher.OpenAsync("https://shift-calendar.example/Kalendar");
        }

        /// <summary>
        /// начало блока работника
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void SmenschikToolbarItem_Clicked(object sender, EventArgs e)
        {
            // With no worker selected, only listing and adding are offered, because the other
            // actions need the picker's selection.
            string action = "";
            if (CalendarState.SmencchikKalendar == null || SmeschikPicker.SelectedItem == null)
            {
                action = await DisplayActionSheet("Действия с работником", "Закрыть", null, "Список работников", "Добавить");
            }
            else
            {
                action = await DisplayActionSheet("Действия с работником", "Закрыть", null, "Список работников", "Добавить", "Изменить", "Удалить", "Список подписок", "Добавить подписчика");
            }

            // Closing the sheet gives a value that matches no case, so nothing happens.
            switch (action)
            {
                case "Список работников":
                    await Navigation.PushAsync(new Smenschiki());
                    break;
                case "Добавить":
                    await Navigation.PushAsync(new NESmenschiki(null, false));
                    break;
                case "Изменить":
                    if ((Employee)SmeschikPicker.SelectedItem != null)
                    {
                        // A worker tied to an account can only be edited by that account; for a
                        // subscriber's copy the request is refused and the subscription list is
                        // cleared.
                        if ((Employee)SmeschikPicker.SelectedItem != null && ((Employee)SmeschikPicker.SelectedItem).UserAccountId != 0)
                        {
                            if ((AppGlobals.Autor == null || ((Employee)SmeschikPicker.SelectedItem).UserAccountId != AppGlobals.Autor.Id))
                            {
                                AppGlobals.P_O.Clear();
                                await DisplayAlert("Ошибка!", "Работник зарегистрирован под другим аккаунтом. \nВы сами являетесь подписчиком.", "OK");
                                break;
                            }
                        }
                        await Navigation.PushAsync(new NESmenschiki((Employee)SmeschikPicker.SelectedItem, false));
                    }
                    else
                    {
                        await DisplayAlert("Внимание!", "Выберите работника для изменения!", "OK");
                    }
                    break;
                case "Удалить":
                    if ((Employee)SmeschikPicker.SelectedItem != null)
                    {
                        if (await DisplayAlert("Внимание!", "Удалить работника " + ((Employee)SmeschikPicker.SelectedItem).Nazvanie + " ? ", "Хорошо", "Отмена"))
                        {
                            // Without sign-in, the worker is only removed locally below.
                            if (AppGlobals.Autor != null)
                            {
                                // A worker from another account is a subscription: this account's
                                // booking for it is found and, if active, declined, and the local
                                // copy is deleted. Own workers take the else branch instead.
                                if (((Employee)SmeschikPicker.SelectedItem).UserAccountId != 0 & ((Employee)SmeschikPicker.SelectedItem).UserAccountId != AppGlobals.Autor.Id)
                                {
                                    try
                                    {
                                    // Fetches the bookings for this worker and this account.
                                    var responsePo_SId_AuId = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "Poes_SId_AuId/" + ((Employee)SmeschikPicker.SelectedItem).Id.ToString() + "/" + AppGlobals.Autor.Id.ToString());
                                    // On an expired token, signs in again with the stored
                                    // credentials and repeats the request once.
                                    if (responsePo_SId_AuId.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                                    {
                                        AppGlobals.Token = null;
                                        AppGlobals.Autor = null;
                                        await AppGlobals.AuthentToken(Preferences.Default.Get("LoginUser", ""), Preferences.Default.Get("PasportUser", ""));
                                        responsePo_SId_AuId = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "Poes_SId_AuId/" + ((Employee)SmeschikPicker.SelectedItem).Id.ToString() + "/" + AppGlobals.Autor.Id.ToString());
                                        await DisplayAlert("Отлично!", "Просроченная авторизация.\n Повторная отправка данных", "OK");
                                    }
                                    if (responsePo_SId_AuId.IsSuccessStatusCode)
                                    {
                                        string jsonStringPo_SId_AuId = await responsePo_SId_AuId.Content.ReadAsStringAsync();
                                        var responseCallsPo_SId_AuId = JsonSerializer.Deserialize<List<Booking>>(jsonStringPo_SId_AuId, AppGlobals.options);
                                        if (responseCallsPo_SId_AuId != null)
                                        {
                                            // Keeps bookings that have both dates, are active now
                                            // (start ≤ now ≤ end, parsed in Russian format) and
                                            // are not already declined (Confirmed 2); e.g. one
                                            // that started yesterday, ends next month and has
                                            // Confirmed 1 passes.
                                            var todoPo = responseCallsPo_SId_AuId.Where(todoPo => todoPo.NachaloParam != null)
                                                .Where(todoPo => todoPo.KonetsParam != null)
                                                .Where(todoPo => DateTime.Parse(todoPo.NachaloParam, RuDateFormat) <= DateTime.Now & DateTime.Parse(todoPo.KonetsParam, RuDateFormat) >= DateTime.Now)
                                                .Where(todoPo => todoPo.Confirmed != 2);
                                            // Only the first matching booking is handled, even if
                                            // several are active.
                                            if (todoPo.Count() != 0)
                                            {
                                                Booking po = todoPo.FirstOrDefault();
                                                // Only a confirmed booking (1) is declined, by
                                                // setting it to 2 and sending it back; the local
                                                // worker is then removed whatever the server
                                                // answered.
                                                if (po.Confirmed == 1)
                                                {
                                                    po.Confirmed = 2;
                                                    // Sends the changed booking with PUT to its own
                                                    // address by Id.
                                                    Uri uri = new Uri(string.Format(AppGlobals.UriHostApi + "Poes/" + po.Id.ToString(), string.Empty));
                                                    StringContent content = new StringContent(JsonSerializer.Serialize(po), Encoding.UTF8, "application/json");
                                                    HttpResponseMessage response = await AppGlobals.httpClient.PutAsync(uri, content);
                                                    if (response.IsSuccessStatusCode)
                                                    {
                                                        await DisplayAlert("Отлично!", "Отклонили подписку для работника - " + ((Employee)SmeschikPicker.SelectedItem).Nazvanie + "\n" + ((Employee)SmeschikPicker.SelectedItem).Imia + " " + ((Employee)SmeschikPicker.SelectedItem).Familia + " !", "OK");
                                                    }
                                                    else
                                                    {
                                                        await DisplayAlert("Не Отлично!", "Не прошла операция " + response.StatusCode, "OK");
                                                    }
                                                    // Removed locally only in the confirmed case; other
                                                    // bookings leave the worker in place.
                                                    App.BModelRepo.DeleteSOb((Employee)SmeschikPicker.SelectedItem);
                                                    AppGlobals.Workers.Remove((Employee)SmeschikPicker.SelectedItem);
                                                }
                                            }
                                        }
                                    }
                                    }
                                    catch (Exception ex)
                                    {
                                        // Errors, such as a date string that fails to parse during
                                        // filtering, end here.
                                        await DisplayAlert("Не Отлично!", "Не прошла операция " + ex.Message, "OK");
                                    }
                                    // Leaves the switch, so a subscription worker never reaches
                                    // the common local deletion below.
                                    break;
                                }
                                else if (((Employee)SmeschikPicker.SelectedItem).UserAccountId != 0)
                                {
                                    // For the account's own worker, a second confirmation deletes
                                    // it on the server; a server failure or missing sign-in breaks
                                    // out before the local deletion, while refusing this prompt
                                    // still deletes it locally.
                                    var actionDelete = await DisplayAlert("Внимание!", "Удалить работника " + ((Employee)SmeschikPicker.SelectedItem).Nazvanie + " на сервере ? ", "Хорошо", "Отмена");
                                    if (actionDelete == true)
                                    {
                                        if (AppGlobals.Autor != null)
                                        {

                                            try
                                            {
                                                // The server deletion is addressed by both the
                                                // worker's Id and its Unikal key.
                                                var responsePo_SId_AuId = await AppGlobals.httpClient.DeleteAsync(AppGlobals.UriHostApi + "S/" + ((Employee)SmeschikPicker.SelectedItem).Id.ToString() + "/" + ((Employee)SmeschikPicker.SelectedItem).Unikal.ToString());
                                                // Same one-time sign-in and retry as above.
                                                if (responsePo_SId_AuId.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                                                {
                                                    AppGlobals.Token = null;
                                                    AppGlobals.Autor = null;
                                                    await AppGlobals.AuthentToken(Preferences.Default.Get("LoginUser", ""), Preferences.Default.Get("PasportUser", ""));
                                                    responsePo_SId_AuId = await AppGlobals.httpClient.DeleteAsync(AppGlobals.UriHostApi + "S/" + ((Employee)SmeschikPicker.SelectedItem).Id.ToString() + "/" + ((Employee)SmeschikPicker.SelectedItem).Unikal.ToString());
                                                    await DisplayAlert("Отлично!", "Просроченная авторизация.\n Повторная отправка данных", "OK");
                                                }
                                                if (responsePo_SId_AuId.IsSuccessStatusCode)
                                                {
                                                    // On success, control falls through to the local
                                                    // deletion below.
                                                    await DisplayAlert("Хорошо!", "Удалили на сервере!", "OK");
                                                }
                                                else
                                                {
                                                    await DisplayAlert("Не Отлично!", "Не прошла операция " + responsePo_SId_AuId.StatusCode, "OK");
                                                    break;
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                await DisplayAlert("Не Отлично!", "Не прошла операция " + ex.Message, "OK");
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            await DisplayAlert("Внимание!", "Вы не вошли в аккаунт!", "OK");
                                            break;
                                        }
                                    }
                                }
                            }

                            // Clears the stored main worker and the shared selection if they point
                            // at the deleted worker, so neither keeps it.
                            if (Preferences.Default.Get("SmenschikOsnovnoi", "") == ((Employee)SmeschikPicker.SelectedItem).EmployeeKey.ToString())
                            {
                                Preferences.Default.Set("SmenschikOsnovnoi", "");
                            }
                            if (AppGlobals.S_Select != null)
                            {
                                if (AppGlobals.S_Select.EmployeeKey == ((Employee)SmeschikPicker.SelectedItem).EmployeeKey)
                                {
                                    AppGlobals.S_Select = null;
                                }
                            }
                            // Reached for local workers, deletion while signed out, and own
                            // workers removed on the server or kept there by choice.
                            App.BModelRepo.DeleteSOb((Employee)SmeschikPicker.SelectedItem);
                            AppGlobals.Workers.Remove((Employee)SmeschikPicker.SelectedItem);
                        }
                    }
                    else
                    {
                        await DisplayAlert("Внимание!", "Выберите работника для удаления!", "OK");
                    }
                    break;
                case "Список подписок":
                    if (AppGlobals.Autor != null)
                    {
                        // The subscription list opens only when signed in.
                        await Navigation.PushAsync(new Podpiski());
                    }
                    else
                    {
                        await DisplayAlert("", "Вы не вошли в аккаунт.", "OK");
                    }
                    break;
                case "Добавить подписчика":
                    if ((Employee)SmeschikPicker.SelectedItem != null)
                    {
                        // Same ownership check as for editing: a subscriber cannot add subscribers
                        // to a worker from another account.
                        if ((Employee)SmeschikPicker.SelectedItem != null && ((Employee)SmeschikPicker.SelectedItem).UserAccountId != 0)
                        {
                            if ((AppGlobals.Autor == null || ((Employee)SmeschikPicker.SelectedItem).UserAccountId != AppGlobals.Autor.Id))
                            {
                                AppGlobals.P_O.Clear();
                                await DisplayAlert("Ошибка!", "Работник зарегистрирован под другим аккаунтом. \nВы сами являетесь подписчиком.", "OK");
                                break;
                            }
                        }
                        // Workers not tied to an account reach here too, so sign-in is checked
                        // again before the subscription page opens.
                        if (AppGlobals.Autor == null)
                        {
                            await DisplayAlert("", "Вы не вошли в аккаунт.", "OK");
                        }
                        else
                        {
                            if ((Employee)SmeschikPicker.SelectedItem != null)
                            {
                                await Navigation.PushAsync(new NEPodpiski(null, (Employee)SmeschikPicker.SelectedItem));
                            }
                        }
                    }
                    else
                    {
                        await DisplayAlert("Внимание!", "Выберите работника!", "OK");
                    }
                    break;
            }
        }

        private async void SmenaOsobayaToolbarItem_Clicked(object sender, EventArgs e)
        {
        }
        #endregion Autentification
    }
}
