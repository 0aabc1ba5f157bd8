/*
 * Lets the user add a new employee or edit an existing one, and optionally give a new employee a
 * first assignment to a brigade of a schedule. In add mode the employee is stored through
 * App.BModelRepo and re-read by name to get its stored key. With the transfer switch on, mode 0
 * picks one of the user's own work groups and a brigade. Mode 1 stores the work group held in
 * Grafik together with the shifts, brigades and days off in the St arrays, creates the assignment
 * and, when signed in, downloads production calendars from the server as holidays. Choosing a work
 * group loads its shifts, brigades and days off into local arrays and into CalendarState, which
 * the drawing and tap handlers read. ContentPage_Appearing copies back a shift row edited on
 * another page, signalled through AppGlobals.SmUpload.
 */
using AldeNor.Clases;
using Scheduler.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace AldeNor;

//  NESmenschiki - новый сменщик
public partial class NESmenschiki : ContentPage
{
    /// <summary>
    /// Shifts of the selected own work group, indexed as [shift Nomer - 1, DayNumber]; the picker
    /// handler sizes it as KSmen rows by 10 columns.
    /// </summary>
    Shift[,] SmMassiv;
    /// <summary>
    /// Brigades of the selected work group, indexed by brigade Nomer - 1.
    /// </summary>
    Brigade[] BMassiv;
    /// <summary>
    /// Days off of the selected work group, one slot per DayOfWeek value 0 to 6.
    /// </summary>
    DayOff[] VMassiv;

    /// <summary>
    /// Shift, brigade and day-off arrays for the standard schedule saved in mode 1; null entries
    /// are skipped when saving, and the Appearing handler writes edited shift rows into SmStMassiv.
    /// </summary>
    Shift[,] SmStMassiv;
    Brigade[] BStMassiv;
    DayOff[] VStMassiv;

    /// <summary>
    /// Date format of the device's current culture.
    /// </summary>
    DateTimeFormatInfo myDTFI = new CultureInfo(CultureInfo.CurrentCulture.Name, true).DateTimeFormat;
    /// <summary>
    /// en-US format, used only to read the month/day/year end-date literal of new assignments.
    /// </summary>
    DateTimeFormatInfo my_en_US = new CultureInfo("en-US", true).DateTimeFormat;
    /// <summary>
    /// ru-RU format used for every date string this page stores or parses, so that values written
    /// by ToString(my_ru_Ru) parse back with the same format.
    /// </summary>
    DateTimeFormatInfo my_ru_Ru = new CultureInfo("ru-RU", true).DateTimeFormat;

    /// <summary>
    /// True means add mode; the constructor sets it to false when an employee to edit is passed in.
    /// </summary>
    bool SaveEditS = true;
    Employee NewS = new Employee();
    Employee EditS = new Employee();
    Assignment NewP = new Assignment();
    ShiftPattern ShablonVirtual = new ShiftPattern();
    WorkGroup Grafik = new WorkGroup();
    WorkGroup EditG = new WorkGroup();
    /// <summary>
    /// Row heights in drawing units; the tap handlers use VisotaStrokGrafik to turn a tap position
    /// into a row and column.
    /// </summary>
    int VisotaStrokGrafik = 37;
    int VisotaStrokSravnenie = 29;

    /// <summary>
    /// Day-offset values as strings; the work-group picker handler parses each with int.Parse, so
    /// every entry must be an integer string.
    /// </summary>
    ObservableCollection<string> DenPoShabString { get; set; } = new ObservableCollection<string>();

    // SEditSave - работник для изменения (null - добавить); Bistro - быстрый режим первого запуска
    public NESmenschiki(Employee? SEditSave = null, bool Bistro = false)
    {
        // The XAML controls must exist before the pickers below are filled.
        InitializeComponent();
        // Selecting index 0 here may raise SelectedIndexChanged, but that handler does nothing
        // while the transfer switch is off.
        PerevodGrafikiItemsSource();
        ProKalendarStranaPickerItemsSource();
        if (SEditSave != null)
        {
            Title = "Изменить ";
        }
        else
        {
            Title = "Добавить";
        }

        // The label text is also the state read by TapLabelMoreData, so it must match one of the
        // cases there.
        MoreData.Text = "> Больше данных";
        VerticalStackLayoutMoreData.IsVisible = false;
        PerevodGrafik.IsVisible = false;

        // Edit mode: copy the employee's fields into the inputs; the save button then updates this
        // same object instead of creating a new one.
        if (SEditSave != null) // Если работник из списка, значит нужно заполнить все поля и изменять работника
        {
            SaveEditS = false;
            EditS = SEditSave;

            SmenschikNazvanie.Text = EditS.Nazvanie;
            SmenschikImia.Text = EditS.Imia;
            SmenschikFamilia.Text = EditS.Familia;
            SmenschikOpisanie.Text = EditS.Opisanie;
            // Otschet is stored in ru-RU format, so it is parsed with that format.
            SmenschikdatePicker.Date = DateTime.Parse(EditS.Otschet, my_ru_Ru);
        }
    }

    private void ContentPage_Appearing(object sender, EventArgs e) //заполнить таблицу смен изменённой сменой. выполняется при возвращении на окно с таблицами
    {
        // SmUpload is a 1-based shift row number set by another page, with 0 meaning nothing to
        // copy; SmUpload = 2 copies row index 1 across every day column.
        if (AppGlobals.SmUpload != 0)
        {
            for (int i = 0; i < CalendarState.SmMassivGrafik.GetLength(1); i++)
            {
                // The row is copied only when the standard shift array exists; the loop bound
                // comes from CalendarState.SmMassivGrafik, so both arrays need the same column
                // count.
                if (SmStMassiv != null) { SmStMassiv[AppGlobals.SmUpload - 1, i] = CalendarState.SmMassivGrafik[AppGlobals.SmUpload - 1, i]; }
            }

            // Reset so the copy runs once per edit and not on every later return to this page.
            AppGlobals.SmUpload = 0;
            SmeniGrafikCanvasReset();
        }
    }

    // Кнопка Добавить сменщика
    private async void SmenschikButtonAdd_Clicked(object sender, EventArgs e)
    {
        // Add mode creates and stores a new employee; otherwise the loaded employee is updated in
        // place.
        if (SaveEditS)
        {
            // Если не вводили название сменщика
            if (SmenschikNazvanie.Text == null || SmenschikNazvanie.Text == "")
            {
                await DisplayAlert("Внимание!", "Введите название работника!", "OK");
            }
            else

            { // Если вводили имя то проверяем на уникальность
                // Names must be unique: an exact match against all stored employees blocks saving,
                // and nothing is written.
                var dds = App.BModelRepo.GetAllS().Where(todoS => todoS.Nazvanie == SmenschikNazvanie.Text);
                if (dds.Any())
                {
                    await DisplayAlert("Внимание!", "Работник с таким названием уже существует!", "OK");
                }
                else
                {
                    // Collects one line per completed step for the summary alert shown before
                    // leaving the page.
                    var sb = new StringBuilder();

                    // Если все ок то заполняем поля в новом сменщике
                    NewS = new()
                    {
                        Unikal = Guid.NewGuid(),
                        Sozdan = DateTime.Now.ToString(my_ru_Ru),
                        Izmenen = DateTime.Now.ToString(my_ru_Ru),
                        Nazvanie = SmenschikNazvanie.Text,
                        Imia = SmenschikImia.Text,
                        Familia = SmenschikFamilia.Text,
                        IsOwn = 1,
                        Opisanie = SmenschikOpisanie.Text,
                        Otschet = SmenschikdatePicker.Date.Value.ToString(my_ru_Ru)
                    };
                    // Записываем в базу данных нового сменщика
                    App.BModelRepo.AddSOb(NewS);

                    // The in-memory worker list is updated alongside the database so other pages
                    // see the new employee without reloading.
                    AppGlobals.Workers.Add(NewS);

                    // Проверяем все прилетуло и выводим данные о новом сменщике
                    var SListNew = App.BModelRepo.GetAllS().Where(todoS => todoS.Nazvanie == NewS.Nazvanie);
                    // Reading back by name gives the stored record with its EmployeeKey, which the
                    // assignment needs; the uniqueness check above makes the first match the new
                    // employee.
                    sb.Append("Создали работника - " + SListNew.First().Nazvanie + "\n");

                    // Очищаем поля для ввода данных о новом сменщике
                    SmenschikNazvanie.Text = "";
                    SmenschikImia.Text = "";
                    SmenschikFamilia.Text = "";
                    SmenschikOpisanie.Text = "";
                    SmenschikdatePicker.Date = DateTime.Now;

                    // Transfer settings matter only when the switch is on; picker indices 2 and 3
                    // navigate elsewhere, so only 0 and 1 reach a case below.
                    if (PerevodSwitchPervod.IsToggled)
                    {
                        switch (PerevodGrafikiPicker.SelectedIndex)
                        {
                            case 0:
                                // Needs a stored employee, a work group and a brigade; otherwise
                                // an alert is shown and the method returns.
                                if (SListNew.Count() != 0 & PerevodGrafikPicker.SelectedItem != null & PerevodBrigadaPicker.SelectedItem != null)
                                {
                                    // The work group's start date is compared with the employee's
                                    // start date; for example, a group starting 01.03 and an
                                    // employee starting 01.02 gives the error and no assignment.
                                    if (DateTime.Parse(((WorkGroup)PerevodGrafikPicker.SelectedItem).Otschet, my_ru_Ru) > DateTime.Parse(SListNew.First().Otschet, my_ru_Ru))
                                    {
                                        await DisplayAlert("Ошибка!", "Дата начала перевода меньше даты начала отслеживания графика!", "OK");
                                        return;
                                    }
                                    else
                                    {
                                        // The assignment links the employee's stored key to the
                                        // brigade's key and record Id, and starts on the
                                        // employee's Otschet date.
                                        NewP = new Assignment();
                                        NewP.Unikal = Guid.NewGuid();
                                        NewP.Sozdan = DateTime.Now.ToString(my_ru_Ru);
                                        NewP.Izmenen = DateTime.Now.ToString(my_ru_Ru);
                                        NewP.EmployeeId = SListNew.First().EmployeeKey;
                                        NewP.BrigadeId = ((Brigade)PerevodBrigadaPicker.SelectedItem).BrigadeKey;
                                        NewP.BrigadeRef = ((Brigade)PerevodBrigadaPicker.SelectedItem).Id;
                                        // Otschet is already a string, and
                                        // string.ToString(IFormatProvider) returns it unchanged.
                                        NewP.Otschet = SListNew.First().Otschet.ToString(my_ru_Ru);
                                        // The end date sits at the far end of the DateTime range;
                                        // it is parsed as month/day with en-US, then stored in
                                        // ru-RU form like the other dates.
                                        NewP.Okonchan = DateTime.Parse("12/31/9999 11:59:59 PM", my_en_US).ToString(my_ru_Ru);
                                        NewP.Opisanie = "Первичный перевод для " + SListNew.First().Nazvanie + " на график - " + ((WorkGroup)PerevodGrafikPicker.SelectedItem).Nazvanie + " в бригаду - " + ((Brigade)PerevodBrigadaPicker.SelectedItem).Nazvanie;
                                        NewP.Kind = 0;

                                        // Stored in the database and in the shared assignment
                                        // list.
                                        App.BModelRepo.AddPOb(NewP);
                                        AppGlobals.P_O.Add(NewP);
                                    }
                                    sb.Append("Добавили перевод на график - " + ((WorkGroup)PerevodGrafikPicker.SelectedItem).Nazvanie + "\nв бригаду " + ((Brigade)PerevodBrigadaPicker.SelectedItem).Nazvanie + "\n");
                                }
                                else
                                {
                                    await DisplayAlert("Внимание!", "Мало данных для создания перевода!", "OK");
                                    return;
                                }
                                break;
                            case 1:

                                // Если переходим на стандартный график (то есть надо его записать в лоакльную базу)

                                // Сначала проверим на наличие одинаковых названий
                                var NazvanieZaniato = true;
                                // Suffix counter for a free name: if "A" is taken the next try is
                                // "A2", then "A3", and the first name not found in the stored work
                                // groups replaces Grafik.Nazvanie.
                                var ii = 1;
                                var TargetName = Grafik.Nazvanie;
                                while (NazvanieZaniato)
                                {
                                    var GListTargetName = App.BModelRepo.GetAllG().Where(todoG => todoG.Nazvanie == TargetName);
                                    if (GListTargetName.Any())
                                    {
                                        NazvanieZaniato = true;
                                        ii = ii + 1;
                                        TargetName = Grafik.Nazvanie + ii.ToString();
                                    }
                                    else
                                    {
                                        NazvanieZaniato = false;
                                        Grafik.Nazvanie = TargetName;
                                    }
                                }

                                // График записываем в базу данных
                                App.BModelRepo.AddG(Grafik);
                                AppGlobals.G_O.Add(Grafik);

                                // А теперь все остальное
                                var GListR = App.BModelRepo.GetAllG().Where(todoS => todoS.Nazvanie == Grafik.Nazvanie);

                                // Записываем смены
                                for (int Gs = 0; Gs < SmStMassiv.GetLength(0); Gs++)
                                {
                                    for (int Ds = 0; Ds < SmStMassiv.GetLength(1); Ds++)
                                    {
                                        if (SmStMassiv[Gs, Ds] != null)
                                        {
                                            SmStMassiv[Gs, Ds].Unikal = Guid.NewGuid();
                                            SmStMassiv[Gs, Ds].WorkGroupId = GListR.First().WorkGroupKey;
                                            SmStMassiv[Gs, Ds].Sozdan = DateTime.Now.ToString(my_ru_Ru);
                                            SmStMassiv[Gs, Ds].Izmenen = DateTime.Now.ToString(my_ru_Ru);
                                            App.BModelRepo.AddSm(SmStMassiv[Gs, Ds]);
                                        }
                                    }
                                }

                                // Записываем бригады
                                for (int Gb = 0; Gb < BStMassiv.GetLength(0); Gb++)
                                {
                                    // Brigades are stored the same way, skipping empty slots.
                                    if (BStMassiv[Gb] != null)
                                    {
                                        BStMassiv[Gb].Unikal = Guid.NewGuid();
                                        BStMassiv[Gb].WorkGroupId = GListR.First().WorkGroupKey;
                                        BStMassiv[Gb].Sozdan = DateTime.Now.ToString(my_ru_Ru);
                                        BStMassiv[Gb].Izmenen = DateTime.Now.ToString(my_ru_Ru);
                                        App.BModelRepo.AddB(BStMassiv[Gb]);
                                    }
                                }

                                // Записываем выходные, если они есть
                                if (Grafik.ShiftKindId != 1)
                                {
                                    for (int Gv = 0; Gv < VStMassiv.GetLength(0); Gv++)
                                    {
                                        if (VStMassiv[Gv] != null)
                                        {
                                            VStMassiv[Gv].Unikal = Guid.NewGuid();
                                            VStMassiv[Gv].WorkGroupId = GListR.First().WorkGroupKey;
                                            VStMassiv[Gv].Sozdan = DateTime.Now.ToString(my_ru_Ru);
                                            VStMassiv[Gv].Izmenen = DateTime.Now.ToString(my_ru_Ru);
                                            App.BModelRepo.AddV(VStMassiv[Gv]);
                                        }
                                    }
                                }

                                sb.Append("Добавили график " + Grafik.Nazvanie + "\n");

                                // The standard pickers for work group, brigade and day offset must
                                // all have a selection before the assignment is built.
                                if (SListNew.Count() != 0 & PerevodGrafikPickerStandart.SelectedItem != null & PerevodBrigadaPickerStandart.SelectedItem != null & PickerDenPoShabStandart.SelectedItem != null)
                                {
                                    if (DateTime.Parse(GListR.First().Otschet, my_ru_Ru) > DateTime.Parse(SListNew.First().Otschet, my_ru_Ru))
                                    {
                                        await DisplayAlert("Ошибка!", "Дата начала перевода меньше даты начала отслеживания графика!", "OK");
                                        return;
                                    }
                                    else
                                    {
                                        // The brigade for the assignment is the first stored
                                        // brigade passing the IsSameBrigade filter.
                                        var BListStandart = App.BModelRepo.GetAllB().Where(IsSameBrigade);

                                        NewP = new Assignment();
                                        NewP.Unikal = Guid.NewGuid();
                                        NewP.Sozdan = DateTime.Now.ToString(my_ru_Ru);
                                        NewP.Izmenen = DateTime.Now.ToString(my_ru_Ru);
                                        NewP.EmployeeId = SListNew.First().EmployeeKey;
                                        NewP.BrigadeId = BListStandart.First().BrigadeKey;
                                        NewP.BrigadeRef = BListStandart.First().Id;
                                        NewP.Otschet = SListNew.First().Otschet.ToString(my_ru_Ru);
                                        NewP.Okonchan = DateTime.Parse("12/31/9999 11:59:59 PM", my_en_US).ToString(my_ru_Ru);
                                        NewP.Opisanie = "Первичный перевод для " + SListNew.First().Nazvanie + " на график - " + GListR.First().Nazvanie + " в бригаду - " + BListStandart.First().Nazvanie;
                                        NewP.Kind = 0;

                                        App.BModelRepo.AddPOb(NewP);
                                        AppGlobals.P_O.Add(NewP);
                                    }
                                    // The summary uses the picker item directly for the work group
                                    // and the picked brigade's name.
                                    sb.Append("Добавили перевод на график - " + PerevodGrafikPickerStandart.SelectedItem + "\nв бригаду " + ((Brigade)PerevodBrigadaPickerStandart.SelectedItem).Nazvanie + "\n");
                                }
                                else
                                {
                                    await DisplayAlert("Внимание!", "Мало данных для создания перевода!", "OK");
                                    return;
                                }

                                // The production calendar is loaded only when a signed-in user
                                // exists; otherwise the method goes straight to the summary.
                                if(AppGlobals.Autor != null)
                                {
                                    if (GListR.First() != null)
                                    {
                                        //Добавление выходных согласно производственного календаря во вкладку выходных для нового графика
                                        bool VichodnoiTrue = false;
                                        if (GListR.First().ShiftKindId == 1) { VichodnoiTrue = false; }
                                        else if (GListR.First().ShiftKindId == 2 || GListR.First().ShiftKindId == 3) { VichodnoiTrue = true; }

                                        string countryregion = "";
                                        // The country code is fixed, matching the summary line
                                        // that tells the user how to load another country later.
                                        countryregion = "Ru";
                                        try
                                        {
                                            //Достаем календари
                                            Uri uriKa = new Uri(string.Format(AppGlobals.UriHostApi + $"Ka_Country_TipKa/{countryregion}/0", string.Empty));
                                            HttpResponseMessage responseKa = await AppGlobals.httpClient.GetAsync(uriKa);
                                            // On 401 the token and user are cleared, a new token
                                            // is requested with the login stored in Preferences,
                                            // and the calendar request is retried once.
                                            if (responseKa.StatusCode == HttpStatusCode.Unauthorized) { AppGlobals.Token = null; AppGlobals.Autor = null; await AppGlobals.AuthentToken(Preferences.Default.Get("LoginUser", ""), Preferences.Default.Get("PasportUser", "")); responseKa = await AppGlobals.httpClient.GetAsync(uriKa); }
                                            if (responseKa.IsSuccessStatusCode)
                                            {
                                                string contentKa = await responseKa.Content.ReadAsStringAsync();
                                                List<CalendarYear> getKa = JsonSerializer.Deserialize<List<CalendarYear>>(contentKa, AppGlobals.options);
                                                getKa.OrderBy(todoKa => todoKa.Kind);
                                                // Holidays already stored for this work group are
                                                // deleted first, so reloading does not leave
                                                // duplicates.
                                                var removeKa = App.BModelRepo.GetAllPr().Where(todoKa => todoKa.WorkGroupId == GListR.First().WorkGroupKey);
                                                foreach (var item in removeKa) { App.BModelRepo.DeletePrAsyncOb(item); }

                                                // For each calendar from the server its days are
                                                // fetched and turned into local Holiday records.
                                                foreach (var itemKaServer in getKa)
                                                {
                                                    //Достаем календарные дни
                                                    Uri uriKd = new Uri(string.Format(AppGlobals.UriHostApi + $"Kd_KaId/{itemKaServer.Id}", string.Empty));
                                                    HttpResponseMessage responseKd = await AppGlobals.httpClient.GetAsync(uriKd);
                                                    if (responseKd.IsSuccessStatusCode)
                                                    {
                                                        string contentKd = await responseKd.Content.ReadAsStringAsync();
                                                        List<CalendarDay> getKd = JsonSerializer.Deserialize<List<CalendarDay>>(contentKd, AppGlobals.options);

                                                        //Запись календарных дней в локальную базу
                                                        foreach (var itemKd in getKd)
                                                        {
                                                            // Each server day becomes a new local record with Id
                                                            // 0, a new Unikal and IsOwn 2, copying date, type,
                                                            // name and description.
                                                            var dayVihod = new Holiday();

                                                            dayVihod.Id = 0;
                                                            dayVihod.Unikal = Guid.NewGuid();
                                                            dayVihod.Sozdan = DateTime.Now.ToString(my_ru_Ru);
                                                            dayVihod.Izmenen = DateTime.Now.ToString(my_ru_Ru);
                                                            dayVihod.Data = itemKd.Data;
                                                            dayVihod.Kind = (int)itemKd.Tip;
                                                            dayVihod.Nazvanie = itemKd.Nazvanie;
                                                            dayVihod.Opisanie = itemKd.Opisanie;
                                                            dayVihod.IsOwn = 2;

                                                            if (VichodnoiTrue)
                                                            {
                                                                if (GListR.First().ShiftKindId == 1)
                                                                {
                                                                    dayVihod.Vichodnoi = (int)itemKd.Vichodnoi;
                                                                }
                                                                if (GListR.First().ShiftKindId == 2 || GListR.First().ShiftKindId == 3)
                                                                {
                                                                    bool dosovp = false;
                                                                    // dosovp becomes true when the day's weekday
                                                                    // (DayOfWeek, Sunday = 0) equals the DayNumber of
                                                                    // any stored day off of this work group.
                                                                    foreach (var itemv in App.BModelRepo.GetAllV().Where(todoV => todoV.WorkGroupId == GListR.First().WorkGroupKey))
                                                                    {
                                                                        if ((int)DateTime.Parse(dayVihod.Data, my_ru_Ru).DayOfWeek == itemv.DayNumber)
                                                                        {
                                                                            dosovp = true;
                                                                        }
                                                                    }

                                                                    // Types 1 and 2 get Vichodnoi 0 on a weekday that is
                                                                    // already a day off and keep the server value
                                                                    // otherwise; for example, a Saturday (6) with a
                                                                    // stored day off numbered 6 gives 0.
                                                                    if (dayVihod.Kind == 1)
                                                                    {
                                                                        if (dosovp) { dayVihod.Vichodnoi = 0; }
                                                                        else { dayVihod.Vichodnoi = (int)itemKd.Vichodnoi; }
                                                                    }

                                                                    if (dayVihod.Kind == 2)
                                                                    {
                                                                        if (dosovp) { dayVihod.Vichodnoi = 0; }
                                                                        else { dayVihod.Vichodnoi = (int)itemKd.Vichodnoi; }
                                                                    }

                                                                    // Type 3 works the other way: it keeps the server
                                                                    // value only on a weekday that is already a day off
                                                                    // and gets 0 on the rest.
                                                                    if (dayVihod.Kind == 3)
                                                                    {
                                                                        if (!dosovp) { dayVihod.Vichodnoi = 0; }
                                                                        else { dayVihod.Vichodnoi = (int)itemKd.Vichodnoi; }
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                dayVihod.Vichodnoi = 0;
                                                            }

                                                            // Links the holiday to the new work group by both
                                                            // its key and its record Id.
                                                            dayVihod.WorkGroupId = GListR.First().WorkGroupKey;
                                                            dayVihod.WorkGroupRef = GListR.First().Id;

                                                            // Days before the work group's start date are
                                                            // dropped; .Date removes the time so a day on the
                                                            // start date itself is kept.
                                                            if (DateTime.Parse(GListR.First().Otschet, my_ru_Ru).Date <= DateTime.Parse(dayVihod.Data, my_ru_Ru))
                                                            {
                                                                App.BModelRepo.AddPrAsyncOb(dayVihod);
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // A failed day request ends the method; holidays
                                                        // written for earlier calendars stay, and the old
                                                        // ones are already deleted.
                                                        await DisplayAlert("Ошибка!", "Нет таких дней календаря " + itemKaServer.Nazvanie + " в серверной базе." , "OK");
                                                        return;
                                                    }
                                                }
                                                sb.Append("Загрузили произвственный календарь(праздники) для России для графика " + GListR.First().Nazvanie + "\nЕсли вам необходимо загрузить произвственный календарь для другой страны выберите вкладку График - Производственный календарь\n");
                                            }
                                            else
                                            {
                                                await DisplayAlert("Ошибка!", "Нет таких календарей в серверной базе.", "OK");
                                                return;
                                            }
                                        }

                                        catch (Exception ex)
                                        {
                                            // Any exception is only shown; execution then
                                            // continues to the summary and the page close.
                                            await DisplayAlert("Не Отлично!", "Не прошла операция " + ex.Message, "OK");
                                        }
                                    }
                                    else
                                    {
                                        await DisplayAlert("Внимание!", "Выберите график!", "OK");
                                        return;
                                    }
                                }
                                
                                break;
                            default:
                                break;
                        }
                    }

                    // The new employee is shared through AppGlobals so the calling page can pick
                    // it up.
                    AppGlobals.SmencchikAdd = NewS;
                    await DisplayAlert("Отлично!", sb.ToString(), "OK");


                    // Closes this page once the summary is confirmed.
                    await Navigation.PopAsync();
                }
            }
        }
        else
        {
            // Edit mode needs a non-empty name; unlike add mode, it does not check for name
            // collisions.
            if (SmenschikNazvanie.Text != null & SmenschikNazvanie.Text != "")
            {
                EditS.Izmenen = DateTime.Now.ToString(my_ru_Ru);
                EditS.Nazvanie = SmenschikNazvanie.Text;
                EditS.Imia = SmenschikImia.Text;
                EditS.Familia = SmenschikFamilia.Text;
                EditS.Opisanie = SmenschikOpisanie.Text;
                // DatePicker.Date is nullable here, so .Value reads the chosen date.
                EditS.Otschet = SmenschikdatePicker.Date.Value.ToString(my_ru_Ru);

                App.BModelRepo.EditSOb(EditS);

                // The list entry with the same EmployeeKey is replaced by the edited object; the
                // employee must already be in AppGlobals.Workers.
                var s9 = AppGlobals.Workers.FirstOrDefault(todoS => todoS.EmployeeKey == EditS.EmployeeKey); var k9 = AppGlobals.Workers.IndexOf(s9);
                AppGlobals.Workers[k9] = EditS;

                await DisplayAlert("Отлично!", "Изменили данные работника!", "OK");
                await Navigation.PopAsync();
            }
            else
            {
                await DisplayAlert("Внимание!", "Введите название работника!", "OK");
            }
        }
    }

    // Жмем на лэйбл MoreData
    private async void TapLabelMoreData(object sender, TappedEventArgs e)
    {
        // The label caption doubles as the open/closed state, so the cases must match the texts
        // set in the constructor and here.
        switch (MoreData.Text)
        {
            case "> Больше данных":
                {
                    MoreData.Text = "< Меньше данных";
                    VerticalStackLayoutMoreData.IsVisible = true;
                }
                break;
            case "< Меньше данных":
                {
                    MoreData.Text = "> Больше данных";
                    VerticalStackLayoutMoreData.IsVisible = false;
                }
                break;
        }
    }

    //  TapShablonGrafikdrawable - Нажимаем на шаблон графика с бригадами
    private async void TapShablonGrafikdrawable(object sender, TappedEventArgs e)
    {
        // Hit-testing assumes a drawing width of 400: three row-heights of header, then DayCount
        // columns each with a 3-unit gap.
        var visotaMax = 400;
        // Column width with integer division; with VisotaStrokGrafik 37 and DayCount 4: (400 - 111
        // + 3) / 4 - 3 = 70.
        var wd = ((visotaMax - (VisotaStrokGrafik * 3)) + 3) / (CalendarState.ShablonGrafik.DayCount) - 3;
        var tapGraficPoint = e.GetPosition((View)sender);
        // Day column from X: with those numbers X = 200 gives (200 - 3 - 111) / 73 ≈ 1.18,
        // truncated to 1.
        var tapAllTablePointD = (int)((tapGraficPoint.Value.X - 3 - (VisotaStrokGrafik * 3)) / (wd + 3));
        // Brigade row from Y, one row subtracted for the header: Y = 90 gives 87 / 40 - 1 ≈ 1.18,
        // so row 1.
        var tapAllTablePointB = (int)((tapGraficPoint.Value.Y - 3) / (VisotaStrokGrafik + 3) - 1);

        // In own-group mode a tap selects only the brigade; in standard mode it selects both the
        // day offset and the brigade.
        if (PerevodGrafikiPicker.SelectedIndex == 0)
        {
            PerevodBrigadaPicker.SelectedIndex = tapAllTablePointB;
        }
        else if (PerevodGrafikiPicker.SelectedIndex == 1)
        {
            PickerDenPoShabStandart.SelectedIndex = tapAllTablePointD;
            PerevodBrigadaPickerStandart.SelectedIndex = tapAllTablePointB;
        }

        // A tap in the left label area below the header opens the editor for that brigade row in
        // standard mode.
        if (PerevodGrafikiPicker.SelectedIndex == 1 & tapGraficPoint.Value.X <= (VisotaStrokGrafik * 3) + 3 & tapGraficPoint.Value.Y >= VisotaStrokGrafik)
        {
            if (CalendarState.BMassivGrafik != null) await Navigation.PushAsync(new BrigadiEnter(CalendarState.BMassivGrafik[tapAllTablePointB], false));
        }
    }

    // TapSmeniGrafikdrawable - Нажимаем на график смен
    private async void TapSmeniGrafikdrawable(object sender, TappedEventArgs e)
    {
        // Taps open a shift editor only in standard mode.
        if (PerevodGrafikiPicker.SelectedIndex == 1)
        {
            var visotaMax = 400;
            var wd = ((visotaMax - (VisotaStrokGrafik * 3)) + 3) / (CalendarState.ShablonGrafik.DayCount);
            var tapGraficPoint = e.GetPosition((View)sender);
            // Shift row from Y with a 15-unit top margin and 42-unit rows: Y = 100 gives 85 / 42 ≈
            // 2.02, so row 2.
            int tapAllTablePointG = (int)((tapGraficPoint.Value.Y - 15) / (VisotaStrokGrafik + 5));

            // Taps below the last shift row are ignored; the editor receives the shift in day
            // column 0 of that row.
            if (tapAllTablePointG <= CalendarState.SmMassivGrafik.GetLength(0) - 1)
            {
                if (CalendarState.SmMassivGrafik != null) await Navigation.PushAsync(new SmeniEnter(CalendarState.SmMassivGrafik[tapAllTablePointG, 0], false, false, Grafik, false));
            }
        }
    }

    /// <summary>
    /// Shows or hides the transfer panel; on showing it runs the mode handler so the panel matches
    /// the current mode.
    /// </summary>
    private void PerevodSwitchPervod_Toggled(object sender, ToggledEventArgs e)
    {
        if (PerevodSwitchPervod.IsToggled)
        {
            PerevodGrafik.IsVisible = true;
            PerevodGrafikiPicker_SelectedIndexChanged(PerevodGrafikiPicker, EventArgs.Empty);
        }
        else 
        {
            PerevodGrafik.IsVisible = false;
        }
    }

    /// <summary>
    /// Item order defines the indices used by the mode handler and by the save switch: 0 own, 1
    /// standard, 2 server search, 3 new schedule.
    /// </summary>
    public void PerevodGrafikiItemsSource()
    {
        PerevodGrafikiPicker.Items.Add("Своих графиков");
        PerevodGrafikiPicker.Items.Add("Стандартных графиков");
        PerevodGrafikiPicker.Items.Add("Графиков на сервере");
        PerevodGrafikiPicker.Items.Add("Новый график");
        PerevodGrafikiPicker.SelectedIndex = 0;
    }

    /// <summary>
    /// Switches panels and pickers for the chosen mode; modes 2 and 3 open another page and set the
    /// mode back to 0.
    /// </summary>
    private async void PerevodGrafikiPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (PerevodSwitchPervod.IsToggled)
        {
            switch (PerevodGrafikiPicker.SelectedIndex)
            {
                case 0:
                    {
                        PerevodTipPerevod.IsVisible = true;
                        PerevodTipPerevodStandart.IsVisible = false;
                        GrafikPickerItemsSource();
                        BrigadaPickerItemsSource();
                    }
                    break;
                case 1:
                    {
                        PerevodTipPerevod.IsVisible = false;
                        PerevodTipPerevodStandart.IsVisible = true;
                        GrafikPickerStandartItemsSource();
                    }
                    break;
                case 2:
                    {
                        await Navigation.PushAsync(new GrafikPoisk());
                        PerevodGrafikiPicker.SelectedIndex = 0;
                    }
                    break;
                case 3:
                    {
                        await Navigation.PushAsync(new NEGrafiki2(null));
                        PerevodGrafikiPicker.SelectedIndex = 0;
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Loads the chosen work group's template, shifts, brigades and days off into local arrays and
    /// CalendarState, then redraws.
    /// </summary>
    private void PerevodGrafikPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (PerevodGrafikPicker.SelectedIndex != -1)
        {
            // Brigades of the chosen work group ordered by Nomer; the shared B_O list is refilled
            // with them before the brigade picker is rebuilt.
            var brigadi = App.BModelRepo.GetAllB().Where(todoB => todoB.WorkGroupId == ((WorkGroup)PerevodGrafikPicker.SelectedItem).WorkGroupKey).OrderBy(todoB => todoB.Nomer);
            AppGlobals.B_O.Clear();
            foreach (var item in brigadi)
            {
                AppGlobals.B_O.Add(item);
            }

            BrigadaPickerItemsSource();

            EditG = (WorkGroup)PerevodGrafikPicker.SelectedItem;

            // A template object is built from the work group's own template fields, keyed by the
            // work group key, and published through CalendarState.ShablonGrafik for drawing and
            // hit-testing.
            ShablonVirtual = new()
            {
                ShiftPatternKey = EditG.WorkGroupKey,
                Nazvanie = EditG.ShNazvanie,
                Opisanie = EditG.ShOpisanie,
                DayCount = EditG.DayCount,
                KBrigad = EditG.KBrigad,
                KSmen = EditG.KSmen,
                Massiv = EditG.Massiv,
                ShiftKindId = EditG.ShiftKindId,
            };

            CalendarState.ShablonGrafik = ShablonVirtual;

            var DenPoShabString1 = DenPoShabString.FirstOrDefault(x => int.Parse(x) == EditG.DenPoShab);
            int DenPoShabString2 = DenPoShabString.IndexOf(DenPoShabString1);

            // The work group's day offset is shared through CalendarState.
            CalendarState.Smeschenie = EditG.DenPoShab;

            var dds = App.BModelRepo.GetAllSm().Where(todoSm => todoSm.WorkGroupId == EditG.WorkGroupKey);

            // Shifts are placed at [Nomer - 1, DayNumber], so Nomer must lie in 1..KSmen and
            // DayNumber in 0..9; Nomer 1 with DayNumber 0 goes to [0, 0].
            SmMassiv = new Shift[EditG.KSmen, 10];
            CalendarState.SmMassivGrafik = new Shift[EditG.KSmen, 10];

            foreach (var itemSmG in dds)
            {
                SmMassiv[itemSmG.Nomer - 1, itemSmG.DayNumber] = itemSmG;
                CalendarState.SmMassivGrafik[itemSmG.Nomer - 1, itemSmG.DayNumber] = itemSmG;
            }

            // Brigade Nomer must lie in 1..KBrigad, because it is used as a 1-based slot index.
            BMassiv = new Brigade[EditG.KBrigad];
            CalendarState.BMassivGrafik = new Brigade[EditG.KBrigad];

            foreach (var itemBri in brigadi)
            {
                BMassiv[itemBri.Nomer - 1] = itemBri;
                CalendarState.BMassivGrafik[itemBri.Nomer - 1] = itemBri;
            }

            var dvd = App.BModelRepo.GetAllV().Where(todoV => todoV.WorkGroupId == EditG.WorkGroupKey);

            // Seven slots indexed by DayNumber 0 to 6; they stay empty for ShiftKindId 1.
            VMassiv = new DayOff[7];
            CalendarState.VMassivGrafik = new DayOff[7];

            if (EditG.ShiftKindId != 1)
            {
                foreach (var itemVGrafik in dvd)
                {
                    VMassiv[itemVGrafik.DayNumber] = itemVGrafik;
                    CalendarState.VMassivGrafik[itemVGrafik.DayNumber] = itemVGrafik;
                }
            }

            // Canvas heights are set before both drawings are reset.
            ShabloniCanvasHeight();
            ShablonGrafikCanvasReset();
            SmeniGrafikCanvasReset();

            OpisanieGrafikLabel.Text = EditG.Opisanie;


        }
    }

    /// <summary>
    /// Stores the chosen brigade as a 1-based number for the drawings (index 2 gives 3) and redraws
    /// both canvases.
    /// </summary>
    private void PerevodBrigadaPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (PerevodBrigadaPicker.SelectedItem != null)
        {
            CalendarState.BrigadaShablon = PerevodBrigadaPicker.SelectedIndex + 1;
            ShablonGrafikCanvasReset();
            SmeniGrafikCanvasReset();
        }
    }

}
