/*
 * Shows the holidays stored for one work group and lets the user replace them with a production
 * calendar downloaded from the server API, or add, edit and delete single entries. Choosing a
 * group in the group picker rebuilds the shared AppGlobals.Pr_O collection from the repository,
 * sorted by date. The download fetches the calendar years for the chosen country and then each
 * year's days, and turns them into Holiday rows for the group. Only after all of those requests
 * succeed does it delete the group's old rows and store the new ones. A completed import or
 * deletion stamps the group's Izmenen time and sets CalendarState.KalendarCanvasReset.
 */
using AldeNor.Clases;
using Scheduler.Models;
using System.Globalization;
using System.Text.Json;

namespace AldeNor;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class Prazdniki : ContentPage
{
    int[] VichodnieDniNedelnie;
    DateTimeFormatInfo myDTFI = new CultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat;
    DateTimeFormatInfo my_en_US = new CultureInfo("en-US").DateTimeFormat;
    /// <summary>
    /// Dates and timestamps are kept as strings in ru-RU format, so every parse and ToString below
    /// uses this culture whatever the device culture is.
    /// </summary>
    DateTimeFormatInfo my_ru_Ru = new CultureInfo("ru-RU").DateTimeFormat;
    bool SaveEditPr = true;

    Holiday NewPr = new Holiday();
    /// <summary>
    /// Holds the row handed to the edit page by the Изменить action.
    /// </summary>
    Holiday EditPr = new Holiday();
    public Prazdniki()
    {
        InitializeComponent();
        GrafikPickerItemsSource();
        ProKalendarStranaPickerItemsSource();
    }
    /// <summary>
    /// Runs the parameterless constructor first, which selects the AppGlobals.G_Select group or the
    /// first group. A group found by GrafikKey then overrides that choice, and an unknown key
    /// leaves it as it was.
    /// </summary>
    public Prazdniki(int GrafikKey) : this()
    {
        // выбираем график по ключу
        WorkGroup gnew = AppGlobals.G_O.FirstOrDefault(x => x.WorkGroupKey == GrafikKey);
        if (gnew != null) GrafikPicker.SelectedIndex = AppGlobals.G_O.IndexOf(gnew);
    }
    private void GrafikPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Any change of the selected group reloads the holiday list for that group.
        PrazdnikListItemsSource();
    }
    
    public void GrafikPickerItemsSource()
    {
        GrafikPicker.ItemsSource = AppGlobals.G_O;
        GrafikPicker.ItemDisplayBinding = new Binding("Nazvanie");
        GrafikPicker.HorizontalTextAlignment = TextAlignment.Center;
           
        bool check = GrafikPicker.Items != null;
        if (check)
        {
            // Prefers the group held in AppGlobals.G_Select, matched by WorkGroupKey rather than
            // by reference. It falls back to index 0 when nothing is selected or that group is no
            // longer in G_O.
            if (AppGlobals.G_Select != null)
            {
                WorkGroup gnew = AppGlobals.G_O.FirstOrDefault(x => x.WorkGroupKey == AppGlobals.G_Select.WorkGroupKey);
                if (gnew != null)
                {
                    int index = AppGlobals.G_O.IndexOf(gnew);
                    GrafikPicker.SelectedIndex = index;
                }
                else GrafikPicker.SelectedIndex = 0;
            }
            else GrafikPicker.SelectedIndex = 0;
        }
    }
    public void PrazdnikListItemsSource()
    {
        // With no group selected (index -1) the list is left as it was.
        if (GrafikPicker.SelectedIndex != -1)
        {
            // Data is a ru-RU date string, so ordering parses it; an unparseable value throws when
            // the query is enumerated below.
            var items = from todo in App.BModelRepo.GetAllPr()
                        where todo.WorkGroupId == ((WorkGroup)GrafikPicker.SelectedItem).WorkGroupKey
                        orderby (DateTime.Parse(todo.Data, my_ru_Ru))
                        select todo;
            // Pr_O is cleared and refilled in place rather than replaced, so the same shared
            // collection stays bound to the list.
            AppGlobals.Pr_O.Clear();
            foreach (Holiday todo in items) AppGlobals.Pr_O.Add(todo);
            PrazdnikListViev.ItemsSource = AppGlobals.Pr_O;
        }
    }
    private async void KalendarPrazdnikButton_Clicked(object sender, EventArgs e)
    {
        if (AppGlobals.Autor == null) {
            await DisplayAlert("", "Вы не вошли в аккаунт.", "OK");
            return;
        }
        if (GrafikPicker.SelectedItem != null)
        {

            bool VichodnoiTrue;
            // The answer decides whether imported days may count as days off at all; answering Нет
            // forces Vichodnoi to 0 on every imported day.
            if(await DisplayAlert("Внимание!", "Являются ли праздничные дни производственного графика выходными для вашего графика ? ", "Да", "Нет"))
            {VichodnoiTrue = true; }
            else { VichodnoiTrue = false; }
            
            string winer= "";
            // The country picker's index chooses the country code in the server path, e.g. index 1
            // (Беларусь) gives Bl. An index with no case leaves the code empty.
            switch (ProKalendarStranaPicker.SelectedIndex)
            {
                case 0:winer = "Ru"; break;
                case 1:winer = "Bl"; break;
                case 2:winer = "Kz"; break;
                case 3:winer = "Ua"; break;
                case 4:winer = "Ge"; break;
                case 5:winer = "Us"; break;
                case 6:winer = "Ch"; break;
                case 7:winer = "In"; break;
                case 8:winer = "Uz"; break;
                case 9:winer = "Fi"; break;
            }
            try
            {
                var uriKa = new Uri(string.Format(AppGlobals.UriHostApi + "Ka_Country_TipKa/"+winer+"/" + "0", string.Empty));
                var responseKa = await AppGlobals.httpClient.GetAsync(uriKa);
                
                // On 401 the stored token and user are dropped, a new token is requested with the
                // saved login preferences, and the same request is sent once more. If that retry
                // also fails, the else branch below reports it.
                if (responseKa.StatusCode == System.Net.HttpStatusCode.Unauthorized)//пустой контент со статус кодом 401(нет авторизации)
                {
                    AppGlobals.Token = null;
                    AppGlobals.Autor = null;
                    await AppGlobals.AuthentToken(Preferences.Default.Get<string>("LoginUser", ""),Preferences.Default.Get<string>("PasportUser", ""));
                    responseKa = await AppGlobals.httpClient.GetAsync(uriKa);// собираем заново
                    await DisplayAlert("Отлично!", "Просроченная авторизация.\n Повторная отправка данных", "OK");
                }
                
                if (responseKa.IsSuccessStatusCode)//если код попадает в диапазон 200-299
                {
                    var Ka_Server = JsonSerializer.Deserialize<List<CalendarYear>>(await responseKa.Content.ReadAsStringAsync(), AppGlobals.options);
                                       
                    // This query is deferred and only runs at the ToList below, after all server
                    // days are in hand.
                    var items_Prs = from todo in App.BModelRepo.GetAllPr()
                                where todo.WorkGroupId == ((WorkGroup)GrafikPicker.SelectedItem).WorkGroupKey
                                select todo;
                    var newPrs = new List<Holiday>();
                                       
                    // Each calendar year needs a second request for its days. One failed request
                    // shows an error and returns before anything is deleted, so the group's stored
                    // holidays stay unchanged.
                    foreach (CalendarYear itemKaServer in Ka_Server)
                    {
                        var uriKd = new Uri(string.Format(AppGlobals.UriHostApi + "Kd_KaId/" + itemKaServer.Id, string.Empty));
                        var responseKd = await AppGlobals.httpClient.GetAsync(uriKd);
                        
                        if (responseKd.IsSuccessStatusCode)
                        {
                            var Kd_Server = JsonSerializer.Deserialize<List<CalendarDay>>(await responseKd.Content.ReadAsStringAsync(), AppGlobals.options);
                                            
                            foreach (CalendarDay itemKdServer in Kd_Server)
                            {
                                Holiday itemPr =new Holiday();
                                itemPr.Id = 0;
                                itemPr.Unikal = Guid.NewGuid();//уникальный идентификатор
                                itemPr.Sozdan = DateTime.Now.ToString(my_ru_Ru);
                                itemPr.Izmenen = DateTime.Now.ToString(my_ru_Ru);
                                                
                                itemPr.Data = itemKdServer.Data;
                                // Tip and Vichodnoi are nullable; a null value throws here and
                                // ends the whole import in the catch below.
                                itemPr.Kind = itemKdServer.Tip.Value;
                                itemPr.Nazvanie = itemKdServer.Nazvanie;
                                itemPr.Opisanie = itemKdServer.Opisanie;
                                                
                                itemPr.IsOwn = 2;
                                                
                                // ShiftKindId 1 takes the server's day-off value as is. For 2 and
                                // 3 the holiday's weekday is checked against the group's DayOff
                                // rows. Kind 1 and 2 become 0 when the holiday falls on a regular
                                // day off, and Kind 3 becomes 0 when it does not; otherwise the
                                // server value is kept. Other shift kinds leave Vichodnoi at its
                                // default.
                                if (VichodnoiTrue)
                                                {
                                    if (((WorkGroup)GrafikPicker.SelectedItem).ShiftKindId == 1) itemPr.Vichodnoi = itemKdServer.Vichodnoi.Value;
                                    if (((WorkGroup)GrafikPicker.SelectedItem).ShiftKindId == 2 || ((WorkGroup)GrafikPicker.SelectedItem).ShiftKindId == 3)
                                    {
                                        bool Binf = false;
                                        var itemsV = from todoV in App.BModelRepo.GetAllV()
                                                        where todoV.WorkGroupId == ((WorkGroup)GrafikPicker.SelectedItem).WorkGroupKey
                                                        select todoV;
                                        foreach (DayOff todoV in itemsV)
                                        {
                                            // DayOfWeek cast to int counts Sunday as 0, so a
                                            // holiday on a Sunday matches a DayOff with DayNumber
                                            // 0 and sets Binf.
                                            if ((int)DateTime.Parse(itemPr.Data, my_ru_Ru).DayOfWeek == todoV.DayNumber)
                                            {
                                                Binf = true;
                                            }
                                        }
                                        if (itemPr.Kind == 1) { if(Binf) itemPr.Vichodnoi = 0; else itemPr.Vichodnoi = itemKdServer.Vichodnoi.Value; }
                                        if (itemPr.Kind == 2) { if (Binf) itemPr.Vichodnoi = 0; else itemPr.Vichodnoi = itemKdServer.Vichodnoi.Value; }
                                        if (itemPr.Kind == 3) { if (!Binf) itemPr.Vichodnoi = 0; else itemPr.Vichodnoi = itemKdServer.Vichodnoi.Value; }
                                    }
                                }
                                else itemPr.Vichodnoi = 0;
                                itemPr.WorkGroupId = ((WorkGroup)GrafikPicker.SelectedItem).WorkGroupKey;
                                itemPr.WorkGroupRef = ((WorkGroup)GrafikPicker.SelectedItem).Id;
                                // Days before the group's Otschet date are dropped. That date is
                                // cut to midnight, so a holiday on the same day is kept.
                                if (DateTime.Parse(((WorkGroup)GrafikPicker.SelectedItem).Otschet, my_ru_Ru).Date <= DateTime.Parse(itemPr.Data, my_ru_Ru))
                                {
                                    newPrs.Add(itemPr);
                                }
                            }
                                            
                                            
                        }
                        else
                        {
                            await DisplayAlert("Ошибка!", "Нет таких дней календаря "+itemKaServer.Nazvanie+" в серверной базе.", "OK");
                            return;
                        }

                    }

                    // Old rows are removed and new ones added only here, after every day request
                    // has succeeded.
                    foreach (Holiday todo in items_Prs.ToList()) App.BModelRepo.DeletePrAsyncOb(todo);
                    foreach (Holiday todo in newPrs) App.BModelRepo.AddPrAsyncOb(todo);

                    await DisplayAlert("Отлично!", "Загрузили произвственный календарь для графика " + ((WorkGroup)GrafikPicker.SelectedItem).Nazvanie, "OK");
                    PrazdnikListItemsSource();
                    // The group is found again in G_O by key, so the Izmenen stamp is set on the
                    // shared instance and then saved.
                    WorkGroup gnew = AppGlobals.G_O.FirstOrDefault(x => x.WorkGroupKey == ((WorkGroup)GrafikPicker.SelectedItem).WorkGroupKey);
                    int index = AppGlobals.G_O.IndexOf(gnew);
                    AppGlobals.G_O[index].Izmenen = DateTime.Now.ToString(my_ru_Ru);
                    App.BModelRepo.EditGOb(AppGlobals.G_O[index]);
                    CalendarState.KalendarCanvasReset = true;
                }
                else
                {
                    await DisplayAlert("Ошибка!", "Нет таких календарей в серверной базе.", "OK");
                    return;
                }
            }
            catch (Exception e2)
            {
                // Network, JSON, date parsing and null-value failures all end here, with the
                // exception message shown.
                await DisplayAlert("Не Отлично!", "Не прошла операция " + e2.Message, "OK");
            }

        }
        else await DisplayAlert("Внимание!", "Выберите график!", "OK");
    }
   
    public void ProKalendarStranaPickerItemsSource()
    {
        // Clearing first keeps repeated calls from adding the countries twice.
        ProKalendarStranaPicker.Items.Clear();
        ProKalendarStranaPicker.Items.Add("Россия");
        ProKalendarStranaPicker.Items.Add("Беларусь");
        ProKalendarStranaPicker.Items.Add("Казахстан");
        if (ProKalendarStranaPicker.Items != null)ProKalendarStranaPicker.SelectedIndex = 0;
    }
    public void KaYearPickerItemsSource()
    {
        
    }
    private async void PrazdnikToolbarItem_Clicked(object sender, EventArgs e)
    {
        var action = await DisplayActionSheet("Действия с праздником",
                   "Закрыть", null, new string[] { "Добавить", "Изменить", "Удалить" });
        // Закрыть or dismissing the sheet matches no case, so nothing happens.
        switch (action)
        {
            // Adding passes no holiday to the edit page.
            case "Добавить": await Navigation.PushAsync(new HolidayEditPage(null)); break;
            case "Изменить":
                if (PrazdnikListViev.SelectedItem != null)
                {
                    EditPr = (Holiday)PrazdnikListViev.SelectedItem;
                    // The selection is cleared before navigating, so a later action needs a fresh
                    // choice of row.
                    PrazdnikListViev.SelectedItem = null;
                    await Navigation.PushAsync(new HolidayEditPage(EditPr));
                }
                else await DisplayAlert("Внимание!", "Выберите день производственного календаря для изменения!", "OK");
                break;
            case "Удалить": if (PrazdnikListViev.SelectedItem != null)
                {
                    if (await DisplayAlert("Внимание!", "Удалить день производственного календаря " + ((Holiday)PrazdnikListViev.SelectedItem).Nazvanie + " ? ", "Хорошо", "Отмена"))
                    {
                        // The row is removed from the repository and from Pr_O, so it leaves the
                        // list without a reload; the group is then stamped and saved the same way
                        // as after an import.
                        App.BModelRepo.DeletePr((Holiday)PrazdnikListViev.SelectedItem);
                        AppGlobals.Pr_O.Remove((Holiday)PrazdnikListViev.SelectedItem);
                        WorkGroup gnew = AppGlobals.G_O.FirstOrDefault(x => x.WorkGroupKey == ((WorkGroup)GrafikPicker.SelectedItem).WorkGroupKey);
                        int index = AppGlobals.G_O.IndexOf(gnew);
                        AppGlobals.G_O[index].Izmenen = DateTime.Now.ToString(my_ru_Ru);
                        App.BModelRepo.EditGOb(AppGlobals.G_O[index]);
                        CalendarState.KalendarCanvasReset = true;
                        SaveEditPr = true;
                    }
                }
                else await DisplayAlert("Внимание!", "Выберите день производственного календаря для удаления!", "OK");
                break;
        }
    }
}
