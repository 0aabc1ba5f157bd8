/*
 * Settings page that adds or removes a demonstration data set, resets the whole database and
 * preferences, and stores the user's default employee, default work group and colour theme in
 * Preferences. The demo button reads the DemoPrimer flag to choose between adding and deleting.
 * Adding writes three work groups with their shifts, brigades and days off, then two employees
 * with their brigade assignments; each child is linked by the key of a parent row read back from
 * App.BModelRepo. Each group and employee written is also added to AppGlobals.G_O or
 * AppGlobals.Workers, the ItemsSource of the two pickers, so the on-screen lists follow the stored
 * data. The three ...ItemsSource methods run from the constructor and preselect the entries saved
 * under SmenschikOsnovnoi, GrafikOsnovnoi and Tema.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using Scheduler.Models;
using AldeNor.Clases;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace AldeNor;

public partial class Nastroiki : ContentPage
{
    

    /// <summary>
    /// Date format of the device's current culture with user overrides on. It is used only for the
    /// readable dd MMMM yyyy text inside descriptions, so month names follow the device language.
    /// </summary>
    DateTimeFormatInfo myDTFI = new CultureInfo(CultureInfo.CurrentCulture.Name, true).DateTimeFormat;
    /// <summary>
    /// en-US format, used only to parse the fixed far-future end-date string. Its month/day/year
    /// order and PM marker need this culture to parse the same way on every device.
    /// </summary>
    DateTimeFormatInfo my_en_US = new CultureInfo("en-US", true).DateTimeFormat;
    /// <summary>
    /// ru-RU format used for every timestamp and start or end date stored as a string, so stored
    /// values share one layout whatever the device culture is.
    /// </summary>
    DateTimeFormatInfo my_ru_Ru = new CultureInfo("ru-RU", true).DateTimeFormat;
    /// <summary>
    /// Sets the demo button caption from the DemoPrimer flag and fills the three pickers. A missing
    /// flag reads as false, so a fresh install offers to add the demo. InitializeComponent must run
    /// first because it creates DemotBtn and the pickers used below.
    /// </summary>
    public Nastroiki()
	{
		InitializeComponent();
        if (Preferences.Default.Get("DemoPrimer", false)==false)
        {
            DemotBtn.Text = "Добавить Демо пример";
        }
        else { DemotBtn.Text = "Удалить Демо пример"; }
        SmeschikPickerItemsSource();
        GrafikPickerItemsSource();
        TemaPickerItemsSource();
    }
    /// <summary>
    /// Toggles the demo data set. When DemoPrimer is false it asks for confirmation and adds
    /// everything; otherwise it asks and deletes. The flag, caption and KalendarCanvasReset change
    /// only at the end of a confirmed branch, so cancelling either dialog leaves all state
    /// untouched. If a step throws midway through adding, the records already written stay and the
    /// flag remains false.
    /// </summary>
    private async void DemotBtn_Clicked(object sender, EventArgs e)
    {
        if (Preferences.Default.Get("DemoPrimer", false) == false)
        {
            if (await DisplayAlert("Внимание!", "Будет добавлен демонстрационный пример ив базу данных. Согласны?", "Хорошо", "Отмена"))
            {

                #region Графики Сменные

                // First demo group: two brigades over two shifts. Otschet is the first day of the
                // current month, computed as Now.Date minus (Day - 1) days. On the 17th that is
                // AddDays(-16), which lands on the 1st.
                WorkGroup Grafik = new();
                Grafik = new WorkGroup
                {
                    Unikal = Guid.NewGuid(),
                    Sozdan = DateTime.Now.ToString(my_ru_Ru),
                    Izmenen = DateTime.Now.ToString(my_ru_Ru),
                    Nazvanie = "Демонстрационный. Воспитатели",
                    Opisanie = "Тип - сменный\nШаблон - 2 смены 2 бригады" + "\nДата начала отслеживания - " + DateTime.Now.Date.AddDays(-DateTime.Now.Day + 1).ToString("dd MMMM yyyy", myDTFI),
                    Otschet = DateTime.Now.Date.AddDays(-DateTime.Now.Day + 1).ToString(my_ru_Ru),
                    IsOwn = 0,
                    Avtor = "",
                    DenPoShab = 1,
                    ShNazvanie = "2 смены 2 бригады",
                    ShOpisanie = "2 бригады работают в 2 смены и поочерёдно сменяют друг друга каждый день, предоставляются недельные выходные и праздничные дни.",
                    DayCount = 2,
                    KBrigad = 2,
                    KSmen = 2,
                    Massiv = "1221",
                    ShiftKindId = 2,
                    ShtNazvanie = "сменный",
                    ShtOpisanie = "Сменные графики. В этих графиках сменные бригады поочерёдно работают в различные смены с предоставлением недельных выходных (например суббота и воскресенье) и праздничных дней."
                };
                // The group is written to the database and added to G_O, the GrafikPicker source,
                // so the picker shows it without reloading.
                App.BModelRepo.AddG(Grafik);
                AppGlobals.G_O.Add(Grafik);


                // Reads the group back from the repository by the key held in Grafik, and uses
                // that row's WorkGroupKey for every child below. First throws if no row matches,
                // which ends the handler before any child is written.
                IEnumerable<WorkGroup> GalleryItems_G = from todo in App.BModelRepo.GetAllG() where todo.IsOwn == 0 where todo.WorkGroupKey == Grafik.WorkGroupKey select todo;
                WorkGroup GNewR = new();
                GNewR = GalleryItems_G.First();

                // Shift rows for this group: number 1 runs 07:00 to 14:00. Number 2 is stored
                // three times, with DayNumber 0, 5 and 8 and end times 19:00, 18:00 and 17:00.
                // TimeSpan.ToString writes the hh:mm:ss form, so 7 hours becomes 07:00:00.
                Shift Smena = new();
                Smena = new Shift
                {
                    Unikal = Guid.NewGuid(),
                    Sozdan = DateTime.Now.ToString(my_ru_Ru),
                    Izmenen = DateTime.Now.ToString(my_ru_Ru),
                    Nazvanie = "Смена № 1",
                    NazvanieKrat = "у",
                    Tsvet = "green",
                    DayNumber = 0,
                    Nachalo = new TimeSpan(7, 0, 0).ToString(),
                    NachaloGal = 0,
                    Konets = new TimeSpan(14, 0, 0).ToString(),
                    KonetsGal = 0,
                    Nomer = 1,
                    IsOwn = 0,
                    WorkGroupId = GNewR.WorkGroupKey
                };
                App.BModelRepo.AddSm(Smena);


                Smena = new Shift
                {
                    Unikal = Guid.NewGuid(),
                    Sozdan = DateTime.Now.ToString(my_ru_Ru),
                    Izmenen = DateTime.Now.ToString(my_ru_Ru),
                    Nazvanie = "Смена № 2",
                    NazvanieKrat = "д",
                    Tsvet = "orange",
                    DayNumber = 0,
                    Nachalo = new TimeSpan(14, 0, 0).ToString(),
                    NachaloGal = 0,
                    Konets = new TimeSpan(19, 0, 0).ToString(),
                    KonetsGal = 0,
                    Nomer = 2,
                    IsOwn = 0,
                    WorkGroupId = GNewR.WorkGroupKey
                };
                App.BModelRepo.AddSm(Smena);

                Smena = new Shift
                {
                    Unikal = Guid.NewGuid(),
                    Sozdan = DateTime.Now.ToString(my_ru_Ru),
                    Izmenen = DateTime.Now.ToString(my_ru_Ru),
                    Nazvanie = "Смена № 2",
                    NazvanieKrat = "д",
                    Tsvet = "orange",
                    DayNumber = 5,
                    Nachalo = new TimeSpan(14, 0, 0).ToString(),
                    NachaloGal = 0,
                    Konets = new TimeSpan(18, 0, 0).ToString(),
                    KonetsGal = 0,
                    Nomer = 2,
                    IsOwn = 0,
                    WorkGroupId = GNewR.WorkGroupKey
                };
                App.BModelRepo.AddSm(Smena);

                Smena = new Shift
                {
                    Unikal = Guid.NewGuid(),
                    Sozdan = DateTime.Now.ToString(my_ru_Ru),
                    Izmenen = DateTime.Now.ToString(my_ru_Ru),
                    Nazvanie = "Смена № 2",
                    NazvanieKrat = "д",
                    Tsvet = "orange",
                    DayNumber = 8,
                    Nachalo = new TimeSpan(14, 0, 0).ToString(),
                    NachaloGal = 0,
                    Konets = new TimeSpan(17, 0, 0).ToString(),
                    KonetsGal = 0,
                    Nomer = 2,
                    IsOwn = 0,
                    WorkGroupId = GNewR.WorkGroupKey
                };
                App.BModelRepo.AddSm(Smena);

                // Two brigades, numbered 1 and 2, belong to this group. Nomer is the field the
                // later queries use to pick one out.
                Brigade Brigada = new();
                Brigada = new Brigade
                {
                    Unikal = Guid.NewGuid(),
                    Sozdan = DateTime.Now.ToString(my_ru_Ru),
                    Izmenen = DateTime.Now.ToString(my_ru_Ru),
                    Nazvanie = "Бригада № 1",
                    WorkGroupId = GNewR.WorkGroupKey,
                    IsOwn = 0,
                    Nomer = 1
                };
                App.BModelRepo.AddB(Brigada);
                // Brigade 1 of this group is read back into B1 because its BrigadeKey is needed
                // for the first employee's permanent assignment. Filtering on both the group key
                // and Nomer 1 keeps it from matching brigade 1 of the other demo groups.
                IEnumerable<Brigade> GalleryItems_B = from todo in App.BModelRepo.GetAllB() where todo.IsOwn == 0 where todo.WorkGroupId == GNewR.WorkGroupKey where todo.Nomer == 1 select todo;
                Brigade B1 = new();
                B1 = GalleryItems_B.First();

                Brigada = new Brigade
                {
                    Unikal = Guid.NewGuid(),
                    Sozdan = DateTime.Now.ToString(my_ru_Ru),
                    Izmenen = DateTime.Now.ToString(my_ru_Ru),
                    Nazvanie = "Бригада № 2",
                    WorkGroupId = GNewR.WorkGroupKey,
                    IsOwn = 0,
                    Nomer = 2
                };
                App.BModelRepo.AddB(Brigada);

                // Two day-off rows, with DayNumber 6 and 0, attached to this group. The weekly
                // group below gets the same pair.
                DayOff Vichodnoi = new();
                Vichodnoi = new DayOff
                {
                    Unikal = Guid.NewGuid(),
                    Sozdan = DateTime.Now.ToString(my_ru_Ru),
                    Izmenen = DateTime.Now.ToString(my_ru_Ru),
                    DayNumber = 6,
                    IsOwn = 0,
                    WorkGroupId = GNewR.WorkGroupKey
                };
                App.BModelRepo.AddV(Vichodnoi);
                Vichodnoi = new DayOff
                {
                    Unikal = Guid.NewGuid(),
                    Sozdan = DateTime.Now.ToString(my_ru_Ru),
                    Izmenen = DateTime.Now.ToString(my_ru_Ru),
                    DayNumber = 0,
                    IsOwn = 0,
                    WorkGroupId = GNewR.WorkGroupKey
                };
                App.BModelRepo.AddV(Vichodnoi);
                #endregion
                #region Графики Недельные

                // Second demo group: one brigade in one shift. The same local variables are
                // reused, so Grafik, GNewR and Smena now refer to this group's records.
                Grafik = new WorkGroup
                {
                    Unikal = Guid.NewGuid(),
                    Sozdan = DateTime.Now.ToString(my_ru_Ru),
                    Izmenen = DateTime.Now.ToString(my_ru_Ru),
                    Nazvanie = "Демонстрационный. Дневной",
                    Opisanie = "Тип - недельный\nШаблон - Дневной 1 смена" + "\nДата начала отслеживания - " + DateTime.Now.Date.AddDays(-DateTime.Now.Day + 1).ToString("dd MMMM yyyy", myDTFI),
                    Otschet = DateTime.Now.Date.AddDays(-DateTime.Now.Day + 1).ToString(my_ru_Ru),
                    IsOwn = 0,
                    Avtor = "",
                    DenPoShab = 1,
                    ShNazvanie = "Дневной 1 смена",
                    ShOpisanie = "Обычный недельный 1-но сменный график. На этом графике работают абсолютное большинство офисных работников, дневных служб, руководящий состав предприятий и т. д.",
                    DayCount = 1,
                    KBrigad = 1,
                    KSmen = 1,
                    ShiftKindId = 3,
                    Massiv = "1",
                    ShtNazvanie = "недельный",
                    ShtOpisanie = "Недельные графики. В этих графиках сменные бригады работают неделю в одну смену, другую неделю в другую смену и т. д. Обычно предоставляются недельные выходные и праздничные дни (возможно предоставление выходной недели)."
                };
                App.BModelRepo.AddG(Grafik);
                AppGlobals.G_O.Add(Grafik);


                // Same read-back as for the first group. GNewR is replaced, so the shifts,
                // brigades and days off that follow attach to this group, not the first.
                GalleryItems_G = from todo in App.BModelRepo.GetAllG() where todo.IsOwn == 0 where todo.WorkGroupKey == Grafik.WorkGroupKey select todo;
                GNewR = GalleryItems_G.First();

                // Three rows of shift 1, each starting at 08:00, with DayNumber 0, 5 and 8 and
                // ending at 17:00, 16:00 and 15:00. Each also carries a 60-minute break from 10:30
                // and a 15-minute briefing from 07:45. The briefing ends at 08:00, exactly when
                // the shift starts.
                Smena = new Shift
                {
                    Unikal = Guid.NewGuid(),
                    Sozdan = DateTime.Now.ToString(my_ru_Ru),
                    Izmenen = DateTime.Now.ToString(my_ru_Ru),
                    Nazvanie = "Смена № 1",
                    NazvanieKrat = "с",
                    Tsvet = "magenta",
                    DayNumber = 0,
                    Nachalo = new TimeSpan(8, 0, 0).ToString(),
                    NachaloGal = 0,
                    Konets = new TimeSpan(17, 0, 0).ToString(),
                    KonetsGal = 0,
                    Nomer = 1,
                    IsOwn = 0,
                    WorkGroupId = GNewR.WorkGroupKey,

                    //Обеденный перерыв
                    Pereriv = 60,
                    PererivNachalo = new TimeSpan(10, 30, 0).ToString(),

                    //Инструктаж
                    Instruktag = 15,
                    InstruktagNachalo = new TimeSpan(7, 45, 0).ToString()
                };
                App.BModelRepo.AddSm(Smena);

                Smena = new Shift
                {
                    Unikal = Guid.NewGuid(),
                    Sozdan = DateTime.Now.ToString(my_ru_Ru),
                    Izmenen = DateTime.Now.ToString(my_ru_Ru),
                    Nazvanie = "Смена № 1",
                    NazvanieKrat = "с",
                    Tsvet = "magenta",
                    DayNumber = 5,
                    Nachalo = new TimeSpan(8, 0, 0).ToString(),
                    NachaloGal = 0,
                    Konets = new TimeSpan(16, 0, 0).ToString(),
                    KonetsGal = 0,
                    Nomer = 1,
                    IsOwn = 0,
                    WorkGroupId = GNewR.WorkGroupKey,

                    //Обеденный перерыв
                    Pereriv = 60,
                    PererivNachalo = new TimeSpan(10, 30, 0).ToString(),

                    //Инструктаж
                    Instruktag = 15,
                    InstruktagNachalo = new TimeSpan(7, 45, 0).ToString()
                };
                App.BModelRepo.AddSm(Smena);

                Smena = new Shift
                {
                    Unikal = Guid.NewGuid(),
                    Sozdan = DateTime.Now.ToString(my_ru_Ru),
                    Izmenen = DateTime.Now.ToString(my_ru_Ru),
                    Nazvanie = "Смена № 1",
                    NazvanieKrat = "с",
                    Tsvet = "magenta",
                    DayNumber = 8,
                    Nachalo = new TimeSpan(8, 0, 0).ToString(),
                    NachaloGal = 0,
                    Konets = new TimeSpan(15, 0, 0).ToString(),
                    KonetsGal = 0,
                    Nomer = 1,
                    IsOwn = 0,
                    WorkGroupId = GNewR.WorkGroupKey,

                    //Обеденный перерыв
                    Pereriv = 60,
                    PererivNachalo = new TimeSpan(10, 30, 0).ToString(),

                    //Инструктаж
                    Instruktag = 15,
                    InstruktagNachalo = new TimeSpan(7, 45, 0).ToString()
                };
                App.BModelRepo.AddSm(Smena);

                Brigada = new Brigade
                {
                    Unikal = Guid.NewGuid(),
                    Sozdan = DateTime.Now.ToString(my_ru_Ru),
                    Izmenen = DateTime.Now.ToString(my_ru_Ru),
                    Nazvanie = "Бригада № 1",
                    WorkGroupId = GNewR.WorkGroupKey,
                    IsOwn = 0,
                    Nomer = 1
                };
                App.BModelRepo.AddB(Brigada);




                // Brigade 1 of the weekly group goes into B2, which the first employee's temporary
                // assignment points to.
                GalleryItems_B = from todo in App.BModelRepo.GetAllB() where todo.IsOwn == 0 where todo.WorkGroupId == GNewR.WorkGroupKey where todo.Nomer == 1 select todo;
                Brigade B2 = new();
                B2 = GalleryItems_B.First();


                Vichodnoi = new DayOff
                {
                    Unikal = Guid.NewGuid(),
                    Sozdan = DateTime.Now.ToString(my_ru_Ru),
                    Izmenen = DateTime.Now.ToString(my_ru_Ru),
                    DayNumber = 6,
                    IsOwn = 0,
                    WorkGroupId = GNewR.WorkGroupKey
                };
                App.BModelRepo.AddV(Vichodnoi);
                Vichodnoi = new DayOff
                {
                    Unikal = Guid.NewGuid(),
                    Sozdan = DateTime.Now.ToString(my_ru_Ru),
                    Izmenen = DateTime.Now.ToString(my_ru_Ru),
                    DayNumber = 0,
                    IsOwn = 0,
                    WorkGroupId = GNewR.WorkGroupKey
                };
                App.BModelRepo.AddV(Vichodnoi);
                #endregion
                #region Графики Железнодорожные

                // Third demo group: four brigades over two shifts. In all three groups the length
                // of Massiv equals KBrigad times DayCount: 2×2 = 4, 1×1 = 1 and here 4×4 = 16.
                Grafik = new WorkGroup
                {
                    Unikal = Guid.NewGuid(),
                    Sozdan = DateTime.Now.ToString(my_ru_Ru),
                    Izmenen = DateTime.Now.ToString(my_ru_Ru),
                    Nazvanie = "Демонстрационный. Железнодорожный",
                    Opisanie = "Тип - скользящий\nШаблон - 2 смены 4 бригады" + "\nДата начала отслеживания - " + DateTime.Now.Date.AddDays(-DateTime.Now.Day + 1).ToString("dd MMMM yyyy", myDTFI),
                    Otschet = DateTime.Now.Date.AddDays(-DateTime.Now.Day + 1).ToString(my_ru_Ru),
                    IsOwn = 0,
                    Avtor = "",
                    DenPoShab = 1,
                    ShNazvanie = "2 смены 4 бригады",
                    ShOpisanie = "Железнодорожный график. Обычный 2-х сменный 4-х бригадный непрерывный 12-ти часовой график работы используется на предприятиях, использующих круглосуточную работу без остановки производства. Сменная бригада работает первые сутки в одну смену, затем сутки отдыха , после сутки в другую смену, затем сутки отдыха и т. д.",
                    DayCount = 4,
                    KBrigad = 4,
                    KSmen = 2,
                    Massiv = "1200200100120120",
                    ShiftKindId = 1,
                    ShtNazvanie = "скользящий",
                    ShtOpisanie = "Скользящие, они же непрерывные графики. Они обычно используются на непрерывных производствах, работающих в выходные недельные и праздничные дни. Выходные дни предоставляются по скользящему графику."
                };
                App.BModelRepo.AddG(Grafik);
                AppGlobals.G_O.Add(Grafik);


                GalleryItems_G = from todo in App.BModelRepo.GetAllG() where todo.IsOwn == 0 where todo.WorkGroupKey == Grafik.WorkGroupKey select todo;
                GNewR = GalleryItems_G.First();

                // Day shift 08:00 to 20:00 and night shift 20:00 to 08:00. Each has a 15-minute
                // briefing ending when the shift begins (07:45 + 15 = 08:00, 19:45 + 15 = 20:00)
                // and a 45-minute break, at 13:30 and 01:30.
                Smena = new Shift
                {
                    Unikal = Guid.NewGuid(),
                    Sozdan = DateTime.Now.ToString(my_ru_Ru),
                    Izmenen = DateTime.Now.ToString(my_ru_Ru),
                    Nazvanie = "Смена № 1",
                    NazvanieKrat = "у",
                    Tsvet = "green",
                    DayNumber = 0,
                    Nachalo = new TimeSpan(8, 0, 0).ToString(),
                    NachaloGal = 0,
                    Konets = new TimeSpan(20, 0, 0).ToString(),
                    KonetsGal = 0,
                    Nomer = 1,
                    IsOwn = 0,
                    WorkGroupId = GNewR.WorkGroupKey,

                    //Обеденный перерыв
                    Pereriv = 45,
                    PererivNachalo = new TimeSpan(13, 30, 0).ToString(),

                    //Инструктаж
                    Instruktag = 15,
                    InstruktagNachalo = new TimeSpan(7, 45, 0).ToString()
                };
                App.BModelRepo.AddSm(Smena);

                // KonetsGal is 1 only on this shift, the one demo shift whose end time (08:00) is
                // earlier than its start (20:00). Every other shift here keeps 0.
                Smena = new Shift
                {
                    Unikal = Guid.NewGuid(),
                    Sozdan = DateTime.Now.ToString(my_ru_Ru),
                    Izmenen = DateTime.Now.ToString(my_ru_Ru),
                    Nazvanie = "Смена № 2",
                    NazvanieKrat = "н",
                    Tsvet = "midnight blue",
                    DayNumber = 0,
                    Nachalo = new TimeSpan(20, 0, 0).ToString(),
                    NachaloGal = 0,
                    Konets = new TimeSpan(8, 0, 0).ToString(),
                    KonetsGal = 1,
                    Nomer = 2,
                    IsOwn = 0,
                    WorkGroupId = GNewR.WorkGroupKey,

                    //Обеденный перерыв
                    Pereriv = 45,
                    PererivNachalo = new TimeSpan(1, 30, 0).ToString(),

                    //Инструктаж
                    Instruktag = 15,
                    InstruktagNachalo = new TimeSpan(19, 45, 0).ToString()
                };
                App.BModelRepo.AddSm(Smena);

                // Four brigades numbered 1 to 4. Only brigades 1 and 4 are read back, into B3 and
                // B4, because the second employee is assigned to those two.
                Brigada = new Brigade
                {
                    Unikal = Guid.NewGuid(),
                    Sozdan = DateTime.Now.ToString(my_ru_Ru),
                    Izmenen = DateTime.Now.ToString(my_ru_Ru),
                    Nazvanie = "Бригада № 1",
                    WorkGroupId = GNewR.WorkGroupKey,
                    IsOwn = 0,
                    Nomer = 1
                };
                App.BModelRepo.AddB(Brigada);
                GalleryItems_B = from todo in App.BModelRepo.GetAllB() where todo.IsOwn == 0 where todo.WorkGroupId == GNewR.WorkGroupKey where todo.Nomer == 1 select todo;
                Brigade B3 = new();
                B3 = GalleryItems_B.First();


                Brigada = new Brigade
                {
                    Unikal = Guid.NewGuid(),
                    Sozdan = DateTime.Now.ToString(my_ru_Ru),
                    Izmenen = DateTime.Now.ToString(my_ru_Ru),
                    Nazvanie = "Бригада № 2",
                    WorkGroupId = GNewR.WorkGroupKey,
                    IsOwn = 0,
                    Nomer = 2
                };
                App.BModelRepo.AddB(Brigada);
                Brigada = new Brigade
                {
                    Unikal = Guid.NewGuid(),
                    Sozdan = DateTime.Now.ToString(my_ru_Ru),
                    Izmenen = DateTime.Now.ToString(my_ru_Ru),
                    Nazvanie = "Бригада № 3",
                    WorkGroupId = GNewR.WorkGroupKey,
                    IsOwn = 0,
                    Nomer = 3
                };
                App.BModelRepo.AddB(Brigada);
                Brigada = new Brigade
                {
                    Unikal = Guid.NewGuid(),
                    Sozdan = DateTime.Now.ToString(my_ru_Ru),
                    Izmenen = DateTime.Now.ToString(my_ru_Ru),
                    Nazvanie = "Бригада № 4",
                    WorkGroupId = GNewR.WorkGroupKey,
                    IsOwn = 0,
                    Nomer = 4
                };
                App.BModelRepo.AddB(Brigada);

                // The filter on Nomer 4 picks the brigade used for the second employee's temporary
                // transfer.
                GalleryItems_B = from todo in App.BModelRepo.GetAllB() where todo.IsOwn == 0 where todo.WorkGroupId == GNewR.WorkGroupKey where todo.Nomer == 4 select todo;
                Brigade B4 = new();
                B4 = GalleryItems_B.First();

                #endregion

                #region Сменщики

                // Each employee is written, added to AppGlobals.Workers (the SmeschikPicker
                // source) and read back. The stored EmployeeKey is what the assignments and the
                // default-employee preference refer to.
                Employee Smenschik = new();



                Smenschik = new Employee
                {
                    Unikal = Guid.NewGuid(),
                    Sozdan = DateTime.Now.ToString(my_ru_Ru),
                    Izmenen = DateTime.Now.ToString(my_ru_Ru),
                    Nazvanie = "Демо. Марина",
                    Imia = "Марина",
                    Familia = "Демонстрационная",
                    Opisanie = "Демонстрационный работник для лучшего понимания принципов работы программы. Работник работает воспитателем в детском саду по сменному графику со смещением смен относительно выходных и праздничных дней." +
                    "С 12 числа текущего месяца по 23 число работник временно переводится на дневной график работы.",
                    Otschet = DateTime.Now.Date.AddDays(-DateTime.Now.Day + 1).ToString(my_ru_Ru),
                    IsOwn = 0
                };
                App.BModelRepo.AddS(Smenschik);
                AppGlobals.Workers.Add(Smenschik);

                // Lookup by Unikal rather than by key: the Guid is set here before AddS, so it
                // identifies this new row. First throws if the row cannot be found.
                IEnumerable<Employee> GalleryItems_SF = from todo in App.BModelRepo.GetAllS() where todo.Unikal == Smenschik.Unikal where todo.IsOwn == 0 select todo;
                Employee SNew = new();
                SNew = GalleryItems_SF.First();

                // The first demo employee becomes the default employee only when no default is
                // saved, so an existing user choice is kept.
                if (Preferences.Default.Get("SmenschikOsnovnoi", "") == "")
                {
                    Preferences.Default.Set("SmenschikOsnovnoi", SNew.EmployeeKey.ToString());
                }


                // Permanent assignment of the first employee to brigade 1 of the shift group. It
                // starts on the 1st of the month and ends at a far-future value, parsed with en-US
                // and rewritten in ru-RU format.
                Assignment Privyazka = new()
                {
                    Unikal = Guid.NewGuid(),
                    Sozdan = DateTime.Now.ToString(my_ru_Ru),
                    Izmenen = DateTime.Now.ToString(my_ru_Ru),
                    BrigadeId = B1.BrigadeKey,
                    EmployeeId = SNew.EmployeeKey,
                    Otschet = DateTime.Now.Date.AddDays(-DateTime.Now.Day + 1).ToString(my_ru_Ru),
                    Okonchan = DateTime.Parse("12/31/9999 11:59:59 PM", my_en_US).ToString(my_ru_Ru),
                    IsOwn = 0,
                    Opisanie = "Демонстрационный. Воспитатели-" + B1.Nazvanie + "\n" + DateTime.Now.Date.AddDays(-DateTime.Now.Day + 1).ToString("dd MMMM yyyy", myDTFI) + "-Неограничено",
                    Kind = 0
                };

                App.BModelRepo.AddP(Privyazka);

                // Temporary assignment to the weekly group's brigade from the 12th to the 23rd:
                // the first of the month plus 11 days and plus 22 days. On a month starting on the
                // 1st, AddDays(11) gives the 12th and AddDays(22) the 23rd. The permanent
                // assignment above is left unchanged.
                Privyazka = new()
                {
                    Unikal = Guid.NewGuid(),
                    Sozdan = DateTime.Now.ToString(my_ru_Ru),
                    Izmenen = DateTime.Now.ToString(my_ru_Ru),
                    BrigadeId = B2.BrigadeKey,
                    EmployeeId = SNew.EmployeeKey,
                    Otschet = DateTime.Now.Date.AddDays(-DateTime.Now.Day + 1).AddDays(11).ToString(my_ru_Ru),
                    Okonchan = DateTime.Now.Date.AddDays(-DateTime.Now.Day + 1).AddDays(22).ToString(my_ru_Ru),
                    IsOwn = 0,
                    Opisanie = "Демонстрационный. Дневной-" + B2.Nazvanie + "\n" + DateTime.Now.Date.AddDays(-DateTime.Now.Day + 1).AddDays(11).ToString("dd MMMM yyyy", myDTFI) + "-" + DateTime.Now.Date.AddDays(-DateTime.Now.Day + 1).AddDays(22).ToString("dd MMMM yyyy", myDTFI),
                    Kind = 0
                };

                App.BModelRepo.AddP(Privyazka);





                // The second employee follows the same steps. GalleryItems_SF and SNew are reused,
                // so the assignments below point to this employee. The default-employee check is
                // not repeated for this employee.
                Smenschik = new Employee
                {
                    Unikal = Guid.NewGuid(),
                    Sozdan = DateTime.Now.ToString(my_ru_Ru),
                    Izmenen = DateTime.Now.ToString(my_ru_Ru),
                    Nazvanie = "Демо. Саша",
                    Imia = "Александр",
                    Familia = "Демонстрационный",
                    Opisanie = "Демонстрационный работник для лучшего понимания принципов работы программы. Работник работает по железнодорожному графику в бригаде ." +
                    "С 12 числа текущего месяца по 23 число работник временно переводится в бригаду 4.",
                    Otschet = DateTime.Now.Date.AddDays(-DateTime.Now.Day + 1).ToString(my_ru_Ru),
                    IsOwn = 0
                };
                App.BModelRepo.AddS(Smenschik);
                AppGlobals.Workers.Add(Smenschik);

                GalleryItems_SF = from todo in App.BModelRepo.GetAllS() where todo.Unikal == Smenschik.Unikal where todo.IsOwn == 0 select todo;
                SNew = GalleryItems_SF.First();

                // Permanent assignment to brigade 1 of the third group (B3), with the same
                // far-future end as the first employee's.
                Privyazka = new()
                {
                    Unikal = Guid.NewGuid(),
                    Sozdan = DateTime.Now.ToString(my_ru_Ru),
                    Izmenen = DateTime.Now.ToString(my_ru_Ru),
                    BrigadeId = B3.BrigadeKey,
                    EmployeeId = SNew.EmployeeKey,
                    Otschet = DateTime.Now.Date.AddDays(-DateTime.Now.Day + 1).ToString(my_ru_Ru),
                    Okonchan = DateTime.Parse("12/31/9999 11:59:59 PM", my_en_US).ToString(my_ru_Ru),
                    IsOwn = 0,
                    Opisanie = "Демонстрационный. Железнодорожный-" + B3.Nazvanie + "\n" + DateTime.Now.Date.AddDays(-DateTime.Now.Day + 1).ToString("dd MMMM yyyy", myDTFI) + "-Неограничено",
                    Kind = 0
                };

                App.BModelRepo.AddP(Privyazka);

                // Temporary transfer to brigade 4 (B4) for days 12 to 23 of the month, computed
                // the same way as the first employee's transfer.
                Privyazka = new()
                {
                    Unikal = Guid.NewGuid(),
                    Sozdan = DateTime.Now.ToString(my_ru_Ru),
                    Izmenen = DateTime.Now.ToString(my_ru_Ru),
                    BrigadeId = B4.BrigadeKey,
                    EmployeeId = SNew.EmployeeKey,
                    Otschet = DateTime.Now.Date.AddDays(-DateTime.Now.Day + 1).AddDays(11).ToString(my_ru_Ru),
                    Okonchan = DateTime.Now.Date.AddDays(-DateTime.Now.Day + 1).AddDays(22).ToString(my_ru_Ru),
                    IsOwn = 0,
                    Opisanie = "Демонстрационный. Железнодорожный-" + B4.Nazvanie + "\n" + DateTime.Now.Date.AddDays(-DateTime.Now.Day + 1).AddDays(11).ToString("dd MMMM yyyy", myDTFI) + "-" + DateTime.Now.Date.AddDays(-DateTime.Now.Day + 1).AddDays(22).ToString("dd MMMM yyyy", myDTFI),
                    Kind = 0
                };

                App.BModelRepo.AddP(Privyazka);


                #endregion

                // The flag and caption are updated only after every record is written. The
                // constructor and the next click both read this flag to choose between adding and
                // deleting.
                Preferences.Default.Set<bool>("DemoPrimer", true);
                DemotBtn.Text = "Удалить Демо пример";
                // Set after the demo data changes, as the delete branch and the full reset also
                // do.
                CalendarState.KalendarCanvasReset = true;

            }
        }
        else
            //Иначе удаляем демонстрационный пример
        {
            // Delete branch: every group and every employee whose IsOwn is 0 is removed from the
            // repository, then from the matching in-memory collection. The collection entry is
            // matched by WorkGroupKey or EmployeeKey, then removed at its index.
            if (await DisplayAlert("Внимание!", "Будет удалён демонстрационный пример из базы данных. Согласны?", "Хорошо", "Отмена"))
            {
                foreach (var item in App.BModelRepo.GetAllG().Where(todo => todo.IsOwn == 0 ))
                {
                    App.BModelRepo.DeleteG(item);
                    var removed_item = AppGlobals.G_O.FirstOrDefault(x => x.WorkGroupKey == item.WorkGroupKey);
                    int i = AppGlobals.G_O.IndexOf(removed_item);
                    AppGlobals.G_O.RemoveAt(i);

                }
                //Удаляем сменщиков
                foreach (var item in App.BModelRepo.GetAllS().Where(todo => todo.IsOwn == 0 ))
                {
                    App.BModelRepo.DeleteS(item);
                    var removedSmenschik = AppGlobals.Workers.FirstOrDefault(x => x.EmployeeKey == item.EmployeeKey);
                    int i = AppGlobals.Workers.IndexOf(removedSmenschik);
                    AppGlobals.Workers.RemoveAt(i);

                }
                // The flag and caption return to the add state, so the next click offers to add
                // the demo again.
                Preferences.Default.Set<bool>("DemoPrimer", false);
                DemotBtn.Text = "Добавить Демо пример";
                CalendarState.KalendarCanvasReset = true;
            }

        }
    }
    /// <summary>
    /// Full reset after confirmation. App.BModelRepo.ReloadBaza is called, and both shared
    /// collections are emptied so the pickers bound to them show nothing. Preferences.Clear removes
    /// every saved key, including DemoPrimer, the default employee and group, and Tema. The final
    /// message asks the user to restart the app.
    /// </summary>
    private async void DeteBazatBtn_Clicked(object sender, EventArgs e)
    {
        if (await DisplayAlert("Внимание!", "Будет полностью обновлена база данных, без возможности восстановления, также будут удалены пользовательские настройки приложения. Согласны?", "Хорошо", "Отмена"))
        {

            App.BModelRepo.ReloadBaza();
            AppGlobals.Workers.Clear();
            AppGlobals.G_O.Clear();
            // Clears every Preferences key of the app, not only the ones this page writes.
            // Afterwards DemoPrimer reads as false and Tema reads as its RoyalBlue default.
            Preferences.Default.Clear();
            CalendarState.KalendarCanvasReset = true;
            await DisplayAlert("Внимание!", "База данных перезагружена, настройки приложения сброшены, перезагрузите приложение", "OK");

        }
    }

    private void SmeschikPicker_SelectedIndexChanged(object sender, EventArgs e)
    {

    }

    private void GrafikPicker_SelectedIndexChanged(object sender, EventArgs e)
    {

    }

    /// <summary>
    /// Binds the employee picker to AppGlobals.Workers and preselects the saved default employee.
    /// The saved key is a string, so each EmployeeKey is converted with ToString for the
    /// comparison. With no saved key the selection is cleared; with a saved key that matches no
    /// employee, the selection is left as it is.
    /// </summary>
    public void SmeschikPickerItemsSource()
    {

        SmeschikPicker.ItemsSource = AppGlobals.Workers;
        SmeschikPicker.ItemDisplayBinding = new Binding("Nazvanie"); //Указываем, какое свойство отображает объекты в PickerView
        SmeschikPicker.HorizontalTextAlignment = TextAlignment.Center;

        if (SmeschikPicker.Items != null)
        {
            if (Preferences.Default.Get("SmenschikOsnovnoi", "") != "")
            {
                IEnumerable<Employee> SList = from todoS in App.BModelRepo.GetAllS() where todoS.EmployeeKey.ToString() == Preferences.Default.Get("SmenschikOsnovnoi", "") select todoS;
                // SList is a deferred query, so Count() enumerates it once and the First() inside
                // the lambda below enumerates it again for each Workers item tested.
                if (SList.Count() != 0)
                {
                    var removedSmenschik = AppGlobals.Workers.FirstOrDefault(x => x.EmployeeKey == SList.First().EmployeeKey);
                    int i = AppGlobals.Workers.IndexOf(removedSmenschik);
                    // The matching employee is found again in Workers by key. Its index there is
                    // the picker index because Workers is the ItemsSource assigned above.
                    SmeschikPicker.SelectedIndex = i;// Указываем сохранённый элемент
                    return;
                }
            }
            else
            {
                SmeschikPicker.SelectedIndex = -1;// Снимаем выбор
            }
        }


    }
    /// <summary>
    /// Same steps as the employee picker, using AppGlobals.G_O and the GrafikOsnovnoi key compared
    /// with WorkGroupKey.ToString().
    /// </summary>
    public  void GrafikPickerItemsSource()
    {

        GrafikPicker.ItemsSource = AppGlobals.G_O;
        GrafikPicker.ItemDisplayBinding = new Binding("Nazvanie"); //Указываем, какое свойство отображает объекты в PickerView
        GrafikPicker.HorizontalTextAlignment = TextAlignment.Center;
        
        if (GrafikPicker.Items != null)
        {
            if (Preferences.Default.Get("GrafikOsnovnoi", "") != "")
            {
                IEnumerable<WorkGroup> GList = from todoG in App.BModelRepo.GetAllG() where todoG.WorkGroupKey.ToString() == Preferences.Default.Get("GrafikOsnovnoi", "") select todoG;
                if (GList.Count() != 0)
                {
                    var removedGrafik = AppGlobals.G_O.FirstOrDefault(x => x.WorkGroupKey == GList.First().WorkGroupKey);
                    int i = AppGlobals.G_O.IndexOf(removedGrafik);
                    GrafikPicker.SelectedIndex = i;// Указываем сохранённый элемент
                    return;
                }
            }
            else {
                GrafikPicker.SelectedIndex = -1;// Снимаем выбор
            }


        }
  
        

    }
    /// <summary>
    /// Adds the two theme names and maps the saved Tema value to an index: RoyalBlue is 0, DarkGray
    /// is 1. A missing key reads as RoyalBlue. Any other stored value is overwritten with RoyalBlue
    /// and index 0 is selected, so after this runs Tema holds one of the two known values.
    /// </summary>
    public void TemaPickerItemsSource()
    {

        TemaPicker.Items.Add("Синяя");
        TemaPicker.Items.Add("Тёмная");
        

        switch (Preferences.Default.Get("Tema", "RoyalBlue"))
        {

            case "RoyalBlue":
                TemaPicker.SelectedIndex = 0;// Указываем выбранный элемент  
            break;
            
            case "DarkGray":
                TemaPicker.SelectedIndex = 1;// Указываем выбранный элемент  
                break;
            default:
                Preferences.Default.Set("Tema", "RoyalBlue");
                TemaPicker.SelectedIndex = 0;// Указываем выбранный элемент  
                break;
        }
            

    }
    /// <summary>
    /// Saves the selected employee's key as the default only when a row is selected. The key is
    /// stored as a string, the form SmeschikPickerItemsSource compares against.
    /// </summary>
    private async void SmeschikPickerBtn_Clicked(object sender, EventArgs e)
    {
        if (SmeschikPicker.SelectedIndex != -1)
        {
            // SelectedItem is cast to Employee because the picker's items come from
            // AppGlobals.Workers.
            Preferences.Default.Set("SmenschikOsnovnoi", ((Employee)SmeschikPicker.SelectedItem).EmployeeKey.ToString());
            await DisplayAlert("Хорошо!", "Основным работником при запуске программы будет - " + ((Employee)SmeschikPicker.SelectedItem).Nazvanie, "OK");
        }
    }

    /// <summary>
    /// Stores an empty string rather than removing the key; SmeschikPickerItemsSource treats an
    /// empty value as no default.
    /// </summary>
    private void SmeschikPickerBtnReset_Clicked(object sender, EventArgs e)
    {
        Preferences.Default.Set("SmenschikOsnovnoi", "");
        SmeschikPicker.SelectedIndex = -1;// Снимаем выбор

    }

    /// <summary>
    /// Same as the employee save, storing the group key under GrafikOsnovnoi.
    /// </summary>
    private async void GrafikPickerBtn_Clicked(object sender, EventArgs e)
    {
        if (GrafikPicker.SelectedIndex != -1)
        {
            Preferences.Default.Set("GrafikOsnovnoi", ((WorkGroup)GrafikPicker.SelectedItem).WorkGroupKey.ToString());
            await DisplayAlert("Хорошо!", "Основным графиком при запуске программы будет - " + ((WorkGroup)GrafikPicker.SelectedItem).Nazvanie, "OK");

        }



    }

    /// <summary>
    /// An empty string means no default group, matching the check in GrafikPickerItemsSource.
    /// </summary>
    private void GrafikPickerBtnReset_Clicked(object sender, EventArgs e)
    {
        Preferences.Default.Set("GrafikOsnovnoi", "");
        GrafikPicker.SelectedIndex = -1;

    }


    /// <summary>
    /// Opens the online help page through the platform launcher, outside the app.
    /// </summary>
    private async void ButtonSpravka_Clicked(object sender, EventArgs e)
    {
       await Launcher.OpenAsync("https://schedule-help.example/Index");
    }

    /// <summary>
    /// Opens the Registration page for the account held in AppGlobals.Autor. A null Autor is
    /// treated as not signed in and only shows a message.
    /// </summary>
    private async void ButtonUser_Clicked(object sender, EventArgs e)
    {
        if (AppGlobals.Autor != null)
        {

            await Navigation.PushAsync(new Registration(AppGlobals.Autor));

        }
        else
        {
            await DisplayAlert("Внимание!", "Вы не вошли в аккаунт", "OK");
        }
    }

    private async void ButtonUserVichod_Clicked(object sender, EventArgs e)
    {
       
    }

    private async void ButtonUserRecommendatsii_Clicked(object sender, EventArgs e)
    {
        // Pushes a new Rekomendasii page onto the navigation stack.
        await  Navigation.PushAsync(new Rekomendasii());

    }

    private void TemaPicker_SelectedIndexChanged(object sender, EventArgs e)
    {

    }

    /// <summary>
    /// Writes the theme name that matches the picker index, the reverse of the mapping in
    /// TemaPickerItemsSource (0 to RoyalBlue, 1 to DarkGray). Any other index writes nothing. The
    /// message then shows the picker's selected text.
    /// </summary>
    private async void TemaPickerBtn_Clicked(object sender, EventArgs e)
    {
        switch (TemaPicker.SelectedIndex)
        {
            case 0:
                {

                    Preferences.Default.Set("Tema", "RoyalBlue");
                }
                break;
            case 1:
                {
                    Preferences.Default.Set("Tema", "DarkGray");
                }
                break;

        }
        await DisplayAlert("Хорошо!", "Цветовая схема  - " + TemaPicker.SelectedItem.ToString(), "OK");


    }

    /// <summary>
    /// Restores RoyalBlue and selects index 0, the entry TemaPickerItemsSource maps to that value.
    /// </summary>
    private async void TemaPickerBtnReset_Clicked(object sender, EventArgs e)
    {

        Preferences.Default.Set("Tema", "RoyalBlue");
        TemaPicker.SelectedIndex = 0;
        await DisplayAlert("Хорошо!", "Цветовая схема  - " + TemaPicker.SelectedItem.ToString(), "OK");

    }
}
