/*
 * Shows the current user's public schedules, fetched from the server API into the shared
 * AppGlobals.Gp_O_AuId collection, and offers a toolbar menu to create a schedule, import a
 * production calendar's holidays into the selected schedule, or delete it. Every request goes
 * through the shared AppGlobals.httpClient against AppGlobals.UriHostApi. An Unauthorized reply
 * triggers one re-login with the credentials saved in Preferences and one retry of the same
 * request. The list is loaded by the constructor and again after a successful delete. The holiday
 * import first removes the schedule's holiday rows for the chosen year, then posts one row per
 * calendar day, with a day-off flag set from the user's answer, the schedule's ShiftKindId and its
 * weekly days off.
 */
using AldeNor.Clases;
using Scheduler.Models;
using System.Net;
using System.Text;
using System.Text.Json;

namespace AldeNor;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PublicGrafik : ContentPage
{
    /// <summary>
    /// Date formats of the device's current culture at the moment the page is built.
    /// </summary>
    readonly System.Globalization.DateTimeFormatInfo myDTFI = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.Name).DateTimeFormat;
    readonly System.Globalization.DateTimeFormatInfo my_en_US = new System.Globalization.CultureInfo("en-US").DateTimeFormat;
    /// <summary>
    /// Dates travel to and from the server as strings, so every parse and format in this page uses
    /// the ru-RU rules (day.month.year). This keeps results the same whatever culture the device
    /// runs under.
    /// </summary>
    readonly System.Globalization.DateTimeFormatInfo my_ru_Ru = new System.Globalization.CultureInfo("ru-RU").DateTimeFormat;

    /// <summary>
    /// Builds the page and starts loading the schedule list straight away.
    /// </summary>
    public PublicGrafik()
	{
		InitializeComponent();

        // GrafikListItemsSource is async void, so the constructor returns before the data arrives.
        // Any failure is reported by an alert inside that method, not thrown here.
        GrafikListItemsSource();
    }

    /// <summary>
    /// Loads the signed-in author's schedules from Gp_AuId/{author id} into AppGlobals.Gp_O_AuId
    /// and binds that collection to the CollectionView. Without a signed-in author it returns
    /// silently and leaves the list as it was.
    /// </summary>
    public async void GrafikListItemsSource()
    {
        if (AppGlobals.Autor == null) 
            return;

        try
        {
            // The shared collection is emptied before the request, so a failed or empty reply
            // leaves the view with no items rather than stale ones.
            AppGlobals.Gp_O_AuId.Clear();

            HttpResponseMessage responseGp_AuId = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "Gp_AuId/" + AppGlobals.Autor.Id.ToString());
            // On 401 the token and author are cleared and AuthentToken is called with the saved
            // login and password. The same GET is then sent once more, and the user is told about
            // the resend. A second 401 is not retried.
            if (responseGp_AuId.StatusCode == HttpStatusCode.Unauthorized)
            {
                AppGlobals.Token = null;
                AppGlobals.Autor = null;
                await AppGlobals.AuthentToken(Preferences.Default.Get("LoginUser", ""), Preferences.Default.Get("PasportUser", ""));
                responseGp_AuId = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "Gp_AuId/" + AppGlobals.Autor.Id.ToString());
                await DisplayAlert("Отлично!", "Просроченная авторизация.\n Повторная отправка данных", "OK");
            }
            if (responseGp_AuId.IsSuccessStatusCode)
            {
                var content = await responseGp_AuId.Content.ReadAsStringAsync();
                // AppGlobals.options supplies the serializer settings shared with the rest of the
                // app.
                List<Organization> x = JsonSerializer.Deserialize<List<Organization>>(content, AppGlobals.options);

                // A JSON body of null gives x == null, which is handled like a missing schedule.
                // An empty array passes and simply shows an empty list.
                if (x != null)
                {
                    foreach (Organization item in x)
                    {
                        AppGlobals.Gp_O_AuId.Add(item);
                    }
                }
                else
                {
                    await DisplayAlert("Ошибка!", "Нет таких графиков в серверной базе.", "OK");
                    return;
                }
                // The same collection instance is rebound after each reload, and the footer
                // records the local time of the refresh in the "G" general date/time pattern.
                GrafikiCollectionView.ItemsSource = AppGlobals.Gp_O_AuId;
                GrafikiCollectionView.Footer = ("Обновлено " + DateTime.Now.ToString("G"));
            }
            else
            {
                await DisplayAlert("Ошибка!", "Нет таких графиков в серверной базе.", "OK");
            }
        }
        catch (Exception ex)
        {
            await DisplayAlert("Не Отлично!", "Не прошла операция " + ex.Message, "OK");
        }

    }

    /// <summary>
    /// Handles the toolbar menu. DisplayActionSheet returns the chosen button text, or the cancel
    /// text when closed, which matches no case and does nothing.
    /// </summary>
    private async void GrafikToolbarItem_Clicked(object sender, EventArgs e)
    {
        string action = await DisplayActionSheet("Действия с графиком", "Закрыть", null, "Добавить", "Добавить праздники", "Удалить");
        switch (action)
        {
            //Создаем публичный Грагик
            case "Добавить":
                // Pushes a PublicG page constructed with null.
                await Navigation.PushAsync(new PublicG(null));
                break;
            case "Добавить праздники":
                // Importing holidays needs a selected schedule. Without one the user gets a
                // warning and the switch ends.
                if (GrafikiCollectionView.SelectedItem == null)
                {
                    await DisplayAlert("Внимание!", "Выберите публичный график для добавления производственного календаря", "OK");
                    break;
                }
                if (GrafikiCollectionView.SelectedItem != null)
                {
                    // The prompt allows at most 4 characters on a numeric keyboard and is
                    // prefilled with "2024". Cancel returns null, which ends the action.
                    string God = await DisplayPromptAsync("Введите год производственного календаря", "Год :", "Принять", "Отмена", null, 4, Keyboard.Numeric, "2024");
                    if (God == null)
                    {
                        break;
                    }
                    else { 

                        try
                        {
                            // This parse is the only check on the year. Empty or non-numeric input
                            // throws and is reported, and the handler returns. The string is
                            // converted again with Convert.ToInt32 wherever the year is compared.
                            _ = int.Parse(God);
                        }
                        catch (System.Exception ex)
                        {
                            await DisplayAlert("Не Отлично!", "Не корректный ввод " + ex.Message, "OK");
                            return;
                        }
                        if (!await DisplayAlert("Внимание!", "Добавить производственный календарь для графика - " + ((Organization)GrafikiCollectionView.SelectedItem).NazvaniePre + " на " + God + "год ? ", "Хорошо", "Отмена"))
                        {
                            break;
                        }
                        bool VichodnoiTrue;
                        // "Yes" makes the calendar's day-off flags count for this schedule. "No"
                        // forces every imported row to Vichodnoi = 0.
                        if (await DisplayAlert("Внимание!", "Являются ли праздничные дни производственного графика выходными для вашего графика ? ", "Да", "Нет"))
                        {
                            VichodnoiTrue = true;
                        }
                        else
                        {
                            VichodnoiTrue = false;
                        }
                        // Country code placed in the calendar lookup URL Ka_Country_TipKa/Ru/0.
                        string Kod = "Ru";
                        int RetCode = 0;
                        try
                        {
                            //для начала проверяем наличие производственного календаря для РФ

                            var uriKa = new Uri(string.Format(AppGlobals.UriHostApi + "Ka_Country_TipKa/" + Kod + "/0", string.Empty));
                            HttpResponseMessage responseKa = await AppGlobals.httpClient.GetAsync(uriKa);
                            // Same 401 handling as the list load: re-login once, retry the
                            // calendar request once.
                            if (responseKa.StatusCode == HttpStatusCode.Unauthorized)
                            {
                                AppGlobals.Token = null;
                                AppGlobals.Autor = null;
                                await AppGlobals.AuthentToken(Preferences.Default.Get("LoginUser", ""), Preferences.Default.Get("PasportUser", ""));
                                responseKa = await AppGlobals.httpClient.GetAsync(uriKa);
                                await DisplayAlert("Отлично!", "Просроченная авторизация.\n Повторная отправка данных", "OK");
                            }
                            if (responseKa.IsSuccessStatusCode)
                            {
                                var content = await responseKa.Content.ReadAsStringAsync();
                                // ListKaServer holds every calendar returned for the country. Only
                                // those whose Year matches the entered year are used below.
                                List<CalendarYear> ListKaServer = JsonSerializer.Deserialize<List<CalendarYear>>(content, AppGlobals.options);

                                //Предварительно удаляем строчки таблицы праздников выбранного графика за выбранный год в серверной базе
                                HttpResponseMessage responsePrpGP = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "Prp_GId/" + ((Organization)GrafikiCollectionView.SelectedItem).Id);

                                // The schedule's existing holiday rows are fetched, and those
                                // whose Data falls in the chosen year are deleted one DELETE
                                // Prps/{Id} at a time. Importing the same year twice therefore
                                // replaces rows instead of adding duplicates. Rows from other
                                // years stay.
                                if (responsePrpGP.IsSuccessStatusCode)
                                {
                                    var contentPrpGp = await responsePrpGP.Content.ReadAsStringAsync();
                                    var x = JsonSerializer.Deserialize<List<OrganizationHoliday>>(contentPrpGp, AppGlobals.options);

                                    // Data is parsed with ru-RU rules. A row dated "01.05.2024"
                                    // has Year 2024 and is selected when the user entered 2024.
                                    var ListPrpDelete = x.Cast<OrganizationHoliday?>().Where(todo => DateTime.Parse(todo.Data, my_ru_Ru).Year == Convert.ToInt32(God));
                                    if (ListPrpDelete != null)
                                    {
                                        foreach (OrganizationHoliday? item in ListPrpDelete)
                                        {
                                            await AppGlobals.httpClient.DeleteAsync(AppGlobals.UriHostApi + "Prps/" + item.Id);
                                        }
                                    }
                                }

                                // заполняем список праздников из выбранного календаря
                                foreach (CalendarYear itemKaServer in ListKaServer)
                                {
                                    // For each matching calendar its days are read from
                                    // Kd_KaId/{calendar id}. A failed day request shows an error
                                    // and stops the whole import.
                                    if (itemKaServer.Year == Convert.ToInt32(God))
                                    {
                                        // The format string has no placeholders, so string.Format
                                        // returns the concatenated URL unchanged.
                                        var uriKd = new Uri(string.Format(AppGlobals.UriHostApi + "Kd_KaId/" + itemKaServer.Id, string.Empty));
                                        HttpResponseMessage responseKd = await AppGlobals.httpClient.GetAsync(uriKd);
                                        if (responseKd.IsSuccessStatusCode)
                                        {
                                            var contentKd = await responseKd.Content.ReadAsStringAsync();
                                            List<CalendarDay>? ListKdServer = JsonSerializer.Deserialize<List<CalendarDay>?>(contentKd, AppGlobals.options);
                                            // Each calendar day becomes a new OrganizationHoliday
                                            // with Id 0, a fresh Guid, created and modified stamps
                                            // in ru-RU format, and the day's date, type, name and
                                            // description copied over.
                                            foreach (CalendarDay itemKdServer in ListKdServer)
                                            {
                                                //Переносим дни из производственного календаря в таблицу Праздники
                                                OrganizationHoliday NewPrp = new OrganizationHoliday
                                                {
                                                    Id = 0,
                                                    Unikal = Guid.NewGuid(),
                                                    Sozdan = System.DateTime.Now.ToString(my_ru_Ru),
                                                    Izmenen = System.DateTime.Now.ToString(my_ru_Ru),
                                                    Data = itemKdServer.Data,
                                                    Tip = (int)itemKdServer.Tip,
                                                    Nazvanie = itemKdServer.Nazvanie,
                                                    Opisanie = itemKdServer.Opisanie,
                                                };

                                                // Day-off rules when the user said yes: ShiftKindId
                                                // 1 copies the calendar's flag as is. ShiftKindId 2
                                                // or 3 compares the holiday's weekday with the
                                                // schedule's weekly days off. Any other ShiftKindId
                                                // leaves Vichodnoi unassigned here.
                                                if (VichodnoiTrue)
                                                {
                                                    if (((Organization)GrafikiCollectionView.SelectedItem).ShiftKindId == 1)
                                                    {
                                                        NewPrp.Vichodnoi = (int)itemKdServer.Vichodnoi;
                                                    }
                                                    if (((Organization)GrafikiCollectionView.SelectedItem).ShiftKindId == 2 || ((Organization)GrafikiCollectionView.SelectedItem).ShiftKindId == 3)
                                                    {
                                                        bool VichodnieDniNedelniePoisk = false;
                                                        // The schedule's weekly days off come from
                                                        // Vp_GpId/{schedule id}. This request is repeated
                                                        // for every calendar day handled under ShiftKindId 2
                                                        // or 3. A failure aborts the import after any rows
                                                        // already posted.
                                                        HttpResponseMessage response = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "Vp_GpId/" + ((Organization)GrafikiCollectionView.SelectedItem).Id);
                                                        List<OrganizationDayOff>? ListVp = null;
                                                        if (response.IsSuccessStatusCode)
                                                        {
                                                            var content1 = await response.Content.ReadAsStringAsync();
                                                            ListVp = JsonSerializer.Deserialize<List<OrganizationDayOff>>(content1, AppGlobals.options);
                                                        }
                                                        else
                                                        {
                                                            await DisplayAlert("Ошибка!", "Не удалось получить выходные дни графика из серверной базы.", "OK");
                                                            return;
                                                        }
                                                        foreach (OrganizationDayOff itemVp in ListVp)
                                                        {
                                                            // DayOfWeek counts Sunday as 0 and Saturday as 6. A
                                                            // holiday on Saturday matches a day-off entry whose
                                                            // DayNumber is 6, which sets the flag to true.
                                                            if ((int)DateTime.Parse(NewPrp.Data, my_ru_Ru).DayOfWeek == (int)itemVp.DayNumber)
                                                            {
                                                                VichodnieDniNedelniePoisk = true;
                                                            }
                                                        }

                                                        // For Tip 1 and Tip 2, a holiday that falls on one
                                                        // of the schedule's own weekly days off is stored
                                                        // with Vichodnoi 0. Otherwise it keeps the
                                                        // calendar's flag.
                                                        if (NewPrp.Tip == 1)
                                                        {
                                                            if (VichodnieDniNedelniePoisk)
                                                            {
                                                                NewPrp.Vichodnoi = 0;
                                                            }
                                                            else
                                                            {
                                                                NewPrp.Vichodnoi = (int)itemKdServer.Vichodnoi;
                                                            }
                                                        }
                                                        if (NewPrp.Tip == 2)
                                                        {
                                                            if (VichodnieDniNedelniePoisk)
                                                            {
                                                                NewPrp.Vichodnoi = 0;
                                                            }
                                                            else
                                                            {
                                                                NewPrp.Vichodnoi = (int)itemKdServer.Vichodnoi;
                                                            }
                                                        }
                                                        // Tip 3 works the other way round: the calendar's
                                                        // flag is kept only when the date falls on one of
                                                        // the schedule's weekly days off, and otherwise it
                                                        // is 0.
                                                        if (NewPrp.Tip == 3)
                                                        {
                                                            if (VichodnieDniNedelniePoisk == false)
                                                            {
                                                                NewPrp.Vichodnoi = 0;
                                                            }
                                                            else
                                                            {
                                                                NewPrp.Vichodnoi = (int)itemKdServer.Vichodnoi;
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    NewPrp.Vichodnoi = 0;
                                                }
                                                // Links the new row to the selected schedule.
                                                NewPrp.OrganizationId = ((Organization)GrafikiCollectionView.SelectedItem).Id;

                                                //Добавляем в базу, только если дата >= чем дата публикации
                                                if (DateTime.Parse(((Organization)GrafikiCollectionView.SelectedItem).Otschet, my_ru_Ru).Date <= DateTime.Parse(NewPrp.Data, my_ru_Ru))
                                                {
                                                    var uriPrp = new Uri(string.Format(AppGlobals.UriHostApi + "Prps", string.Empty));
                                                    // The row is sent as UTF-8 JSON, serialized with
                                                    // JsonSerializer's default settings.
                                                    HttpContent contentPrp = new StringContent(JsonSerializer.Serialize(NewPrp), Encoding.UTF8, "application/json");
                                                    HttpResponseMessage responsePrp = await AppGlobals.httpClient.PostAsync(uriPrp, contentPrp);
                                                    // The first failed POST ends the import. Rows
                                                    // already deleted or posted stay as they are on the
                                                    // server.
                                                    if (!responsePrp.IsSuccessStatusCode)
                                                    {
                                                        await DisplayAlert("Ошибка!", "Не удалось сохранить праздники в серверной базе.", "OK");
                                                        return;
                                                    }
                                                }
                                            }//foreach праздничных дней 
                                        }// Если есть праздничные дни в производственном календаре
                                        else
                                        {
                                            await DisplayAlert("Ошибка!", "Нет таких дней календаря " + itemKaServer.Nazvanie + " в серверной базе.", "OK");
                                            return;
                                        }
                                    }
                                }
                                // Reached after all matching calendars have been processed,
                                // including when no calendar matched the year.
                                await DisplayAlert("Отлично!", "Загрузили произвственный календарь для графика " + ((Organization)GrafikiCollectionView.SelectedItem).NazvanieBri, "OK");
                            }
                            else
                            {
                                await DisplayAlert("Ошибка!", "Нет таких календарей в серверной базе.", "OK");
                            }
                        }
                        catch (System.Exception ex)
                        {
                            await DisplayAlert("Не Отлично!", "Не прошла операция " + ex.Message, "OK");
                        }
                    }
                }
                break;
            case "Удалить":
                // Deleting needs a selected schedule and the user's confirmation.
                if (GrafikiCollectionView.SelectedItem == null)
                {
                    await DisplayAlert("Внимание!", "Выберите публичный график для удаления!", "OK");
                    break;
                }
                if (GrafikiCollectionView.SelectedItem != null)
                {
                    if (await DisplayAlert("Внимание!", "Удалить публичный график " + ((Organization)GrafikiCollectionView.SelectedItem).NazvaniePre + " ? ", "Хорошо", "Отмена"))
                    {
                        // A schedule whose AuId is 0 is left alone without any message.
                        if (((Organization)GrafikiCollectionView.SelectedItem).AuId == 0)
                        {
                            break;
                        }
                        // Deletion also requires a signed-in author. Without one the user is
                        // warned and the handler returns.
                        if (AppGlobals.Autor == null) 
                        {
                            await DisplayAlert("Внимание!", "Вы не вошли в аккаунт!", "OK");
                            return; 
                        }
                        try
                        {
                            HttpResponseMessage response = await AppGlobals.httpClient.DeleteAsync(AppGlobals.UriHostApi + "Gps/" + ((Organization)GrafikiCollectionView.SelectedItem).Id);
                            // Same 401 handling: re-login once, then resend the DELETE Gps/{Id}
                            // once.
                            if (response.StatusCode == HttpStatusCode.Unauthorized)
                            {
                                AppGlobals.Token = null;
                                AppGlobals.Autor = null;
                                await AppGlobals.AuthentToken(Preferences.Default.Get("LoginUser", ""), Preferences.Default.Get("PasportUser", ""));
                                response = await AppGlobals.httpClient.DeleteAsync(AppGlobals.UriHostApi + "Gps/" + ((Organization)GrafikiCollectionView.SelectedItem).Id);
                                await DisplayAlert("Отлично!", "Просроченная авторизация.\n Повторная отправка данных", "OK");
                            }     
                            // Only a successful reply is reported. Other status codes end without
                            // a message.
                            if (response.IsSuccessStatusCode)
                            {
                                await DisplayAlert("Хорошо!", "Удалили на сервере!", "OK");
                                // Reloads the list so the removed schedule disappears. The call is
                                // async void and is not awaited, so it finishes after this handler
                                // returns.
                                GrafikListItemsSource();
                            }
                        }
                        catch (System.Exception ex)
                        {
                            await DisplayAlert("Не Отлично!", "Не прошла операция " + ex.Message, "OK");
                        }
                    }
                }

                break;
        }

    }
}
