/*
 * Tests the calendar, day sheet, schedules, transfers, statistics, comparison and settings pages
 * in two ways. Scripted phone runs on the demo set are checked against printed draw output, whose
 * coordinates are worked out from the month grid layout. Rule checks build ShiftDay and the
 * internal DenGrafik directly on groups added through App.BModelRepo. Each script run uses a fresh
 * data folder, while the rule tests share App's database and call ReloadBaza first. Dates are
 * computed from today, so they line up with the demo data, which is placed relative to the current
 * month.
 */
using System.Globalization;
using System.Text.Json;
using System.Text.RegularExpressions;
using AldeNor.Clases;
using Scheduler.Models;

namespace AldeNor.Tests;

/// <summary>The server's replacement, one for the class.</summary>
public sealed class CalendarServer : IDisposable
{
    /// <summary>
    /// One server serves every test in the class; each test keeps its own data folder, so phone
    /// state does not carry over between tests.
    /// </summary>
    public Stend.Server Server { get; } = new();
    public void Dispose() => Server.Dispose();
}

/// <summary>
/// The calendar, transfers, statistics, comparison and settings, each job from the app's start on the demo set
/// (Настройки - Демо, which is relative to the current month), then the rules they rest on.
/// </summary>
[Collection("app")]
public class CalendarTests : IClassFixture<CalendarServer>
{
    /// <summary>
    /// Used both to print long dates as the day sheet does and to parse the dates stored in the
    /// database.
    /// </summary>
    static readonly CultureInfo Ru = new("ru-RU");
    readonly string server;
    public CalendarTests(CalendarServer fixture) => server = fixture.Server.Address;

    // First launch, the demo set, then Марина chosen on the calendar.
    static readonly string[] Demo = { "back", "tab Настройки", "tap DemotBtn", "tab Календарь", "pick SmeschikPicker 1", "pick SmeschikPicker 0" };

    /// <summary>
    /// Run sends every script to this class's server; RunDemo puts the Demo steps first, so each
    /// demo test starts from the same state.
    /// </summary>
    string Run(string folder, params string[] lines) => Stend.Phone(folder, server, lines);
    string RunDemo(string folder, params string[] lines) => Run(folder, Demo.Concat(lines).ToArray());

    static DateTime Today => DateTime.Today;
    static DateTime Day(int day) => new(Today.Year, Today.Month, day);
    /// <summary>
    /// Steps forward from the given day to the first weekday from Monday to Friday; if the 12th is
    /// a Saturday, this returns the 14th.
    /// </summary>
    static DateTime Weekday(int from)
    {
        DateTime d = Day(from);
        while (d.DayOfWeek is DayOfWeek.Saturday or DayOfWeek.Sunday) d = d.AddDays(1);
        return d;
    }
    /// <summary>
    /// D is the format that date steps and messages use; Long is the long Russian form printed on
    /// the day sheet.
    /// </summary>
    static string D(DateTime d) => d.ToString("dd.MM.yyyy");
    static string Long(DateTime d) => d.ToString("D", Ru);

    // The month grid: 7 columns of 56, rows of 46 under a 25 header, starting on Monday.
    static (int col, int row) Place(DateTime d)
    {
        // (DayOfWeek + 6) % 7 renumbers the first of the month so that Monday is 0 and Sunday is
        // 6, and the day then counts cells from there; for a month starting on Tuesday the offset
        // is 1, so the 30th is cell 30, column 2, row 4.
        int i = ((int)new DateTime(d.Year, d.Month, 1).DayOfWeek + 6) % 7 + d.Day - 1;
        return (i % 7, i / 7);
    }
    /// <summary>
    /// Tap hits inside the cell, 30 to the right and 50 down from its corner, which places it below
    /// the 25-pixel header; Cell, Dot and Mark give the exact positions where the draw log prints
    /// each kind of mark.
    /// </summary>
    static string Tap(DateTime d) { var (c, r) = Place(d); return $"tap KalendarCanvas {c * 56 + 30} {r * 46 + 50}"; }
    static string Cell(string mark, string color, DateTime d) { var (c, r) = Place(d); return $"{mark} {color} @{c * 56 + 5},{r * 46 + 27}"; }
    static string Dot(string color, DateTime d) { var (c, r) = Place(d); return $"■ {color} @{c * 56 + 8},{r * 46 + 49}"; }
    /// <summary>
    /// The "&gt;" mark is printed at the cell's left (offset 10) and "&lt;" at its right (offset
    /// 38).
    /// </summary>
    static string Mark(string mark, DateTime d) { var (c, r) = Place(d); return $"\"{mark}\" @{c * 56 + (mark == ">" ? 10 : 38)},{r * 46 + 43}"; }

    /// <summary>
    /// Assignments of the employee whose key is 1, the worker these tests pick on the calendar.
    /// </summary>
    static List<Assignment> Marina(SQLite.SQLiteConnection db) => db.Table<Assignment>().Where(p => p.EmployeeId == 1).ToList();

    [Fact]
    public void MonthCalendarShowsShiftsMarksAndTheChosenDay()
    {
        // back is where the NazadKalendar tap should land, and later is the first day of the month
        // two months ahead.
        DateTime w12 = Weekday(12), back = Today.AddMonths(-1), later = First(Today.AddMonths(2));
        string o = RunDemo(Stend.NewDataFolder(),
            "draw KalendarCanvas", Tap(w12), "draw KalendarDenCanvas", "swipe KalendarDenCanvas Left", "draw KalendarDenCanvas",
            Tap(Today), "draw KalendarDenCanvas",
            "tap NazadKalendar", "show", "swipe KalendarCanvas Left", "swipe KalendarCanvas Up", "show",
            "date datePicker1 " + D(later.AddDays(14)), Tap(later), "draw KalendarDenCanvas");

        Assert.Contains(Cell("■", "#008000", Weekday(1)), o);    // Воспитатели, смена 1
        Assert.Contains(Cell("■", "#FF00FF", w12), o);           // Дневной from the 12th
        // The marks on the 12th and 23rd are the start and end of the transfer, whose text is
        // checked below.
        Assert.Contains(Mark(">", Day(12)), o);
        Assert.Contains(Mark("<", Day(23)), o);
        Assert.Contains(Cell("□", "#00FF00", Today), o);
        Assert.Contains(Long(w12), o);
        Assert.Contains($"Перевод с {D(Day(12))} до {D(Day(23))}", o);
        Assert.Contains(Long(w12.AddDays(1)), o);
        // Either phrase is accepted, because which one shows depends on the current time of day.
        Assert.Matches("До (конца|начала) смены", o);
        Assert.Contains("DatePicker datePicker1: " + D(back), o);
        // The two swipes each move one month on from back. Chaining AddMonths from back reproduces
        // the day clamping: a 31st becomes the 28th when stepping back into February and stays the
        // 28th going forward.
        Assert.Contains("DatePicker datePicker1: " + D(back.AddMonths(1).AddMonths(1)), o);
        // Picking a date inside the later month and tapping its first cell shows that day on the
        // day sheet.
        Assert.Contains(Long(later), o);
        Assert.DoesNotContain("ОШИБКА", o);
    }

    static DateTime First(DateTime d) => new(d.Year, d.Month, 1);

    [Fact]
    public void DaySheetAddsAbsenceTransferAndSpecialShift()
    {
        string folder = Stend.NewDataFolder();
        // d is a weekday near the start of the month, and e is the 25th, which is used for the
        // transfer and the special shift.
        DateTime d = Weekday(2), e = Day(25);
        // On d, an absence is added, its end is moved a day later, and it is deleted. On e, a
        // transfer is added, then a special shift is added, edited and deleted. Last, the transfer
        // is edited to end a day after e.
        string o = RunDemo(folder,
            Tap(d), "answer Добавить неявку", "tap PerevodToolbarItem", "pick PerevodTipPicker Отпуск",
            "date PerevoddatePickerOkonchanie " + D(d.AddDays(1)), "tap PerevodButtonAdd", "draw KalendarCanvas",
            "answer Изменить", "tap PerevodToolbarItem", "date PerevoddatePickerOkonchanie " + D(d.AddDays(2)), "tap PerevodButtonAdd",
            "draw KalendarDenCanvas", "answer Удалить", "tap PerevodToolbarItem", "draw KalendarDenCanvas",
            Tap(e), "answer Добавить перемещение", "tap PerevodToolbarItem", "pick PerevodGrafikPicker 2", "pick PerevodBrigadaPicker 1",
            "tap PerevodButtonAdd", "draw KalendarCanvas",
            "answer Добавить особую смену", "tap PerevodToolbarItem", "time SmenatimePickerNachalo 09:00", "time SmenatimePickerKonets 21:00",
            "pick TsvetPicker 2", "tap SmenaOButtonAdd", "draw KalendarCanvas",
            "answer Изменить особую смену", "tap PerevodToolbarItem", "time SmenatimePickerKonets 20:00", "tap SmenaOButtonAdd", "draw KalendarDenCanvas",
            "answer Удалить особую смену", "tap PerevodToolbarItem",
            "answer Изменить", "tap PerevodToolbarItem", "switch PerevodSwitchPervod on", "date PerevoddatePickerOkonchanie " + D(e.AddDays(1)),
            "tap PerevodButtonAdd", "draw KalendarCanvas");

        Assert.Contains(Dot("#00FF00", d), o);                  // отпуск
        Assert.Contains(Dot("#00FF00", d.AddDays(1)), o);
        // The edit moved the absence's end to d plus two days.
        Assert.Contains($"Отпуск с {D(d)} по {Long(d.AddDays(2))}", o);
        // Once the absence is deleted, the day reverts to an ordinary working day.
        Assert.Contains(Long(d) + "   Рабочий день", o);      // after the delete
        Assert.Contains(Mark(">", e), o);
        Assert.Contains(Cell("■", "#008080", e), o);            // особая смена
        // The edited end time, 20:00, replaces the original 21:00.
        Assert.Contains("c 09:00 до 20:00", o);
        Assert.Contains(Mark("<", e.AddDays(1)), o);
        using var db = Stend.Db(folder);
        // The special shift was deleted, so its table is empty.
        Assert.Empty(db.Table<ScheduledShift>().ToList());
        // The transfer starting on e ends one day later after the final edit and points to the
        // second brigade that was picked.
        Assignment p = Marina(db).Single(x => DateTime.Parse(x.Otschet!, Ru) == e);
        Assert.Equal(e.AddDays(1), DateTime.Parse(p.Okonchan!, Ru));
        Assert.Equal("Бригада № 2", db.Table<Brigade>().ToList().Single(b => b.BrigadeKey == p.BrigadeId).Nazvanie);
        // The absence was deleted, so only the added transfer is on top of the worker's demo rows.
        Assert.Equal(3, Marina(db).Count);
        Assert.DoesNotContain("ОШИБКА", o);
    }

    [Fact]
    public void ScheduleSheetOpensItsPagesAddsAHolidayPublishesAndDeletes()
    {
        string folder = Stend.NewDataFolder();
        DateTime d = Weekday(2);
        string o = RunDemo(folder, Tap(d),
            "answer Список графиков", "tap GrafikToolbarItem", "show", "select GrafikiListViev 0", "back",
            "answer Добавить", "tap GrafikToolbarItem", "back",
            "answer Изменить", "tap GrafikToolbarItem", "back",
            "answer Изменить смену", "tap GrafikToolbarItem", "show", "type SmenaNazvanie Новая", "tap SmenaButtonVvod",
            "answer Список графиков", "tap GrafikToolbarItem", "draw SmeniGrafikCanvas", "back",
            "answer Производственный календарь", "tap GrafikToolbarItem", "answer Добавить", "tap PrazdnikToolbarItem",
            "date PrazdnikdatePicker " + D(d), "type PrazdnikOpisanie Тестовый праздник", "tap PrazdnikButtonAdd", "back",
            "draw KalendarCanvas", "draw KalendarDenCanvas",
            "answer Изменить праздник", "tap GrafikToolbarItem", "back",
            "answer Опубликовать график", "tap GrafikToolbarItem", "type NazvaniePreEntry Детсад", "type NazvanieEntry Воспитатели",
            "tap GrafikButtonAdd", "back",
            "answer Удалить", "tap GrafikToolbarItem");

        // The schedule list page shows three entries.
        Assert.Contains("GrafikiListViev: 3 стр.", o);
        Assert.Contains("ПЕРЕХОД: Добавить (NEGrafiki2)", o);
        // The two spaces in the title match the printed text exactly.
        Assert.Contains("ПЕРЕХОД: Изменить  (NEGrafiki2)", o);
        Assert.Contains("Entry SmenaNazvanie: Смена № ", o);
        // Takes the text from the SmeniGrafikCanvas draw step up to the next "\n> " step prompt,
        // so that only that canvas's output is checked.
        string smeni = o.Split("> draw SmeniGrafikCanvas")[1].Split("\n> ")[0];     // вторая смена графика на месте рядом с изменённой
        Assert.Contains("\"Новая\"", smeni);
        Assert.Contains("\"Смена № ", smeni);
        Assert.Contains(Cell("■", "#FF0000", d), o);            // праздник
        Assert.Contains(Long(d) + "   Выходной по календарю", o);
        Assert.Contains("Тестовый праздник", o);
        Assert.Contains("ПЕРЕХОД: Изменить  (HolidayEditPage)", o);
        Assert.Contains("Опубликовали график", o);
        Assert.Contains("Удалить график Демонстрационный. Воспитатели?", o);
        using var db = Stend.Db(folder);
        // The delete confirmed above removes one of the demo's three groups.
        Assert.Equal(2, db.Table<WorkGroup>().Count());
        Assert.DoesNotContain("ОШИБКА", o);
    }

    [Fact]
    public void TransferListAddsChecksEditsAndDeletesInDateOrder()
    {
        // The transfer is meant to run from the 5th to the 8th.
        DateTime from = Day(5), to = Day(8);
        // The first add is refused because the end is a day before the start. The second is
        // refused because picker index -1 clears the group. The third succeeds with a description.
        // The edit then turns PerevodSwitchPervod off, and the delete removes item 1.
        string o = RunDemo(Stend.NewDataFolder(), Tap(Weekday(2)),
            "answer Список перемещений и особых смен", "tap PerevodToolbarItem",
            "answer Добавить перемещение", "tap PerevodToolbarItem", "pick PerevodGrafikPicker 2", "pick PerevodBrigadaPicker 3",
            "date PerevoddatePickerNachalo " + D(from), "switch PerevodSwitchPervod on", "date PerevoddatePickerOkonchanie " + D(from.AddDays(-1)),
            "tap PerevodButtonAdd",
            "date PerevoddatePickerOkonchanie " + D(to), "pick PerevodGrafikPicker -1", "tap PerevodButtonAdd",
            "pick PerevodGrafikPicker 2", "pick PerevodBrigadaPicker 3", "type PerevodOpisanie Командировка", "tap PerevodButtonAdd", "show",
            "select PerevodiListViev 1", "answer Изменить", "tap PerevodToolbarItem", "switch PerevodSwitchPervod off", "tap PerevodButtonAdd", "show",
            "select PerevodiListViev 1", "answer Удалить", "tap PerevodToolbarItem", "show");

        Assert.Contains("Дата начала перемещения больше даты окончания!", o);
        Assert.Contains("Мало данных для создания перемещения!", o);
        Assert.Contains("в бригаду Бригада № 4", o);
        // Item 1 first shows its end date, and after the edit it shows Неограничено.
        Assert.Contains($"[1] Перемещение Доступный {from.ToString("dd.MMMM.yyyy", Ru)} {to.ToString("dd.MMMM.yyyy", Ru)} Командировка", o);
        Assert.Contains($"[1] Перемещение Доступный {from.ToString("dd.MMMM.yyyy", Ru)} Неограничено Командировка", o);
        // The demo's preset transfer from the 12th comes after the new one, because the list is in
        // date order.
        Assert.Contains($"[2] Перемещение Предустановленный {Day(12).ToString("dd.MMMM.yyyy", Ru)}", o);
        Assert.Contains("Удалить перевод?", o);
        Assert.Contains("PerevodiListViev: 2 стр.", o);
        Assert.DoesNotContain("ОШИБКА", o);
    }

    [Fact]
    public void SecondSpecialShiftOnADateReplacesTheFirstWhenConfirmed()
    {
        string folder = Stend.NewDataFolder();
        DateTime d = Weekday(2);
        // The first tap fails because 20:00 comes after 08:00, and it succeeds once
        // SmenaCheckBoxKonets is on. The third attempt is answered да and then Отмена, and is not
        // created.
        string o = RunDemo(folder, Tap(d),
            "answer Добавить особую смену", "tap PerevodToolbarItem", "time SmenatimePickerNachalo 20:00", "time SmenatimePickerKonets 08:00",
            "tap SmenaOButtonAdd", "switch SmenaCheckBoxKonets on", "pick TsvetPicker 8", "type SmenaOOpisanie Первая", "tap SmenaOButtonAdd",
            "draw KalendarDenCanvas",
            "answer Добавить особую смену", "tap PerevodToolbarItem", "type SmenaOOpisanie Вторая", "tap SmenaOButtonAdd",
            "answer Добавить особую смену", "tap PerevodToolbarItem", "type SmenaOOpisanie Третья", "answer да", "answer Отмена", "tap SmenaOButtonAdd");

        Assert.Contains("Начало смены больше времени окончания смены!", o);
        Assert.Contains(Long(d) + "   Особая смена", o);
        Assert.Contains("c 20:00 Графика", o);
        Assert.Contains("Удалить ранее созданную  Смена особая " + Long(d), o);
        Assert.Contains("Не создана смена особая", o);
        using var db = Stend.Db(folder);
        ScheduledShift s = db.Table<ScheduledShift>().ToList().Single();
        // Only Вторая remains, saved from 08:00 to 17:00 even though no times were typed for it.
        Assert.Equal(("Вторая", "08:00:00", "17:00:00", d), (s.Opisanie, s.Nachalo, s.Konets, DateTime.Parse(s.Data!, Ru)));
        Assert.DoesNotContain("ОШИБКА", o);
    }

    /// <summary>
    /// Reads the number before "ч." on the line ahead of "Прадзничных" in the nth statistics
    /// output, keeping the Russian decimal comma. It throws if there are fewer than n + 1 outputs.
    /// </summary>
    static string Hours(string o, int n) => Regex.Matches(o, @"\n([\d,]+)ч\. \nПрадзничных")[n].Groups[1].Value;

    [Fact]
    public void StatisticsOfAWorkerAndOfHisBrigadeAgree()
    {
        // A date inside the month two months ahead is picked, and the statistics should cover that
        // whole month (checked just below).
        DateTime m = First(Today.AddMonths(2));
        // The steps compute the worker's statistics, then a brigade's (ViborPicker 1), and then a
        // period whose start falls after its end.
        string o = RunDemo(Stend.NewDataFolder(), "tab Статистика", "pick SmeschikPicker 1", "date datePickerMesiats " + D(m.AddDays(9)),
            "tap Vichislit", "draw StatistikaCanvas",
            "pick ViborPicker 1", "pick GrafikPicker 2", "pick BrigadaPicker 0", "tap Vichislit", "draw StatistikaCanvas",
            "pick ViborPeriodPicker 1", "date datePickerNachalo " + D(m.AddDays(9)), "date datePickerKonets " + D(m), "tap Vichislit");

        Assert.Contains($"с {D(m)}\nпо {D(m.AddMonths(1).AddDays(-1))}", o);
        Assert.NotEqual("0", Hours(o, 0));
        Assert.Equal(Hours(o, 0), Hours(o, 1));                  // Саша = Железнодорожный, Бригада № 1
        Assert.Contains("Дата начала больше даты окончания!", o);
        Assert.DoesNotContain("ОШИБКА", o);

        // без сервера никто не вошёл в аккаунт: статистика работника та же
        string offline = Stend.Phone(Stend.NewDataFolder(), "http://127.0.0.1:9/api/", Demo.Concat(new[]
            { "tab Статистика", "pick SmeschikPicker 1", "date datePickerMesiats " + D(m.AddDays(9)), "tap Vichislit", "draw StatistikaCanvas" }).ToArray());
        Assert.Equal(Hours(o, 0), Hours(offline, 0));
        Assert.DoesNotContain("ОШИБКА", offline);
    }

    [Fact]
    public void ComparisonShowsChosenWorkersWeekAndDay()
    {
        // Two workers are selected for comparison. A tap on the week moves the day view, two right
        // swipes move it again, and VperedSravnenie advances a week before the final swipe.
        string o = RunDemo(Stend.NewDataFolder(), "tab Сравнение", "tap ViborSravnenie", "select SmenschikiListViev 0", "select SmenschikiListViev 1", "back",
            "draw SravnenieCanvas", "draw SravnenieDenCanvas", "tap SravnenieCanvas 200 40", "draw SravnenieDenCanvas",
            "swipe SravnenieDenCanvas Right", "swipe SravnenieDenCanvas Right", "draw SravnenieDenCanvas",
            "tap VperedSravnenie", "show", "draw SravnenieCanvas", "swipe SravnenieCanvas Right", "show");
        // Splitting on the day canvas header puts the week draw in parts[0] and each later day
        // draw in its own part.
        string[] parts = o.Split("== SravnenieDenCanvas");
        Regex now = new(@"""\d\d:\d\d"" @\d+,108");                // the lime "now" line of today

        Assert.Contains("\"Демо. Марина\" @0,43", o);
        Assert.Contains("\"Демо. Саша\" @0,83", o);
        // Today's number is printed at the same position in the current week and, after
        // VperedSravnenie, in the week ahead.
        Assert.Contains($"\"{Today.Day}\" @109,-4", parts[0]);
        Assert.Matches(now, parts[1]);
        Assert.DoesNotMatch(now, parts[2]);                        // the day two columns on
        // After the two right swipes, the day view again shows the now line, up to the
        // VperedSravnenie step.
        Assert.Matches(now, parts[3].Split("> tap VperedSravnenie")[0]);
        Assert.Contains("DatePicker datePicker3: " + D(Today.AddDays(7)), o);
        Assert.Contains($"\"{Today.AddDays(7).Day}\" @109,-4", o);
        // The last right swipe brings the picker back to today's date.
        Assert.Contains("DatePicker datePicker3: " + D(Today), o.Split("> show").Last());
        Assert.DoesNotContain("ОШИБКА", o);
    }

    [Fact]
    public void SettingsDemoMainWorkerThemeHelpAndDatabaseReset()
    {
        string folder = Stend.NewDataFolder();
        string o = RunDemo(folder, "tab Настройки", "show", "pick SmeschikPicker 1", "tap SmeschikPickerBtn", "pick GrafikPicker 2", "tap GrafikPickerBtn",
            "pick TemaPicker 1", "tap TemaPickerBtn", "tap ButtonSpravka", "tap ButtonUserRecommendatsii", "back");
        Assert.Contains("Button DemotBtn: Удалить Демо пример", o);
        Assert.Contains("ОТКРЫТЬ: https://schedule-help.example/Index", o);
        Assert.Contains("ПЕРЕХОД: Рекоммендовать (Rekomendasii)", o);
        using (var db = Stend.Db(folder))
        {
            // The demo set has three groups, two workers and four assignments.
            Assert.Equal((3, 2, 4), (db.Table<WorkGroup>().Count(), db.Table<Employee>().Count(), db.Table<Assignment>().Count()));
            // The chosen main worker is stored in preferences as its EmployeeKey in text form.
            Assert.Equal(db.Table<Employee>().ToList().Single(s => s.Nazvanie == "Демо. Саша").EmployeeKey.ToString(), Stend.Preference(folder, "SmenschikOsnovnoi"));
        }

        // This run resets the main worker, schedule and theme, and removes the demo set.
        o = Run(folder, "show", "draw KalendarCanvas", "tab Настройки", "tap SmeschikPickerBtnReset", "tap GrafikPickerBtnReset", "tap TemaPickerBtnReset",
            "tap DemotBtn", "show");
        Assert.Contains("Picker SmeschikPicker: [Демо. Саша]", o);
        Assert.Contains("■ #353535 @0,0", o);                    // тёмная тема
        Assert.Contains("Button DemotBtn: Добавить Демо пример", o);
        // The resets store empty strings, and the theme returns to RoyalBlue.
        Assert.Equal(("", "", "RoyalBlue"), (Stend.Preference(folder, "SmenschikOsnovnoi"), Stend.Preference(folder, "GrafikOsnovnoi"), Stend.Preference(folder, "Tema")));
        using (var db = Stend.Db(folder))
            Assert.Equal((0, 0, 0, 17), (db.Table<WorkGroup>().Count(), db.Table<Employee>().Count(), db.Table<Assignment>().Count(), db.Table<ShiftPattern>().Count()));

        o = Run(folder, "tab Настройки", "tap DeteBazatBtn");
        Assert.Contains("База данных перезагружена", o);
        using (var db = Stend.Db(folder))
            Assert.Equal(0, db.Table<ShiftPattern>().Count());
        // The database reset also leaves the preferences file as an empty JSON object.
        Assert.Equal("{}", File.ReadAllText(Path.Combine(folder, "preferences.json")));
    }

    [Fact]
    public void RecommendComposesSmsAndEmailAndChecksAddresses()
    {
        // The SMS and email buttons are first tried with an empty or badly formed address. A
        // contact is then picked as one semicolon-separated answer, and the message type is
        // switched between sends.
        string o = Run(Stend.NewDataFolder(), "type SmenschikNazvanie Петров", "tap SmenschikButtonAdd",
            "tab Настройки", "tap ButtonUserRecommendatsii", "tap SmsBtn", "type TelephoneSms 12345", "tap SmsBtn",
            "type EmailAdress bad@mail.", "tap EmailBtn", "answer Иван;+7 (912) 345-67-89;ivan@example.org", "tap PodpiskiButtonContact",
            "tap SmsBtn", "pick RemendasiiViborPicker 1", "tap EmailBtn", "pick RemendasiiViborPicker 3", "tap SmsBtn");
        Assert.Contains("Введите номер телефона.", o);
        Assert.Contains("Не верный формат номера телефона.", o);
        Assert.Contains("Не верный формат Email.", o);
        // The contact answer is split into name, phone and email, and the phone is printed as
        // eleven digits beginning with 8.
        Assert.Contains("SMS: 89123456789 | Отправитель сего сообщения предлагает скачать программу", o);
        Assert.Contains("EMAIL: ivan@example.org | Оформи подписку на календарь работника - Петров", o);
        // Option 3 sends the phone's Id for a subscription, so the Id digits are matched loosely.
        Assert.Matches(@"SMS: 89123456789 \| Отправитель сего сообщения предлагает свой Id для офоррмления подписки. \nId - \d+ ", o);
        Assert.DoesNotContain("ОШИБКА", o);
    }

    [Fact]
    public void DemoOnAnEmptyCalendarLeavesThePickerAndTheGridAgreed()
    {
        // The demo set is added while no worker is chosen yet.
        string o = Run(Stend.NewDataFolder(), "back", "tab Настройки", "tap DemotBtn", "tab Календарь", "show", "draw KalendarCanvas");
        Assert.Contains("Picker SmeschikPicker: [] из 2", o);
        // Exactly one ■ after the draw step means only the background was painted.
        Assert.Single(Regex.Matches(o[o.IndexOf("> draw KalendarCanvas")..], "■"));   // only the background: no worker's shifts
    }

    [Fact]
    public void DayStripCountsTheDaysToAShiftAfterDaysWithoutAssignment()
    {
        // The new schedule and the worker both start three days from today, so the days before
        // them have no assignment.
        string start = D(Today.AddDays(3));
        string o = Run(Stend.NewDataFolder(), "back",
            "tab Графики", "answer Добавить", "tap GrafikToolbarItem", "pick PerevodGrafikPickerNew 2 через 2", "type GrafikNazvanie Смены",
            "date datePickerNachaloNew " + start, "tap GrafikButtonAdd",
            "tab Календарь", "answer Добавить", "tap SmenschikToolbarItem", "type SmenschikNazvanie Петров", "date SmenschikdatePicker " + start,
            "switch PerevodSwitchPervod on", "pick PerevodBrigadaPicker 1", "answer OK", "answer OK", "answer нет", "tap SmenschikButtonAdd",
            "pick SmeschikPicker 0", "draw KalendarDenCanvas");
        // Бригада 2 works the schedule's first day, 00:00-08:00
        Assert.Contains("До начала смены 2 сут.", o);
    }

    // ---------- rules ----------

    [Fact]
    public void MonthGridGivesTheDayUnderTheTap()
    {
        // June 2027 starts on a Tuesday: the first cell is empty, the 30th stands in the 5th row, 3rd column.
        string o = RunDemo(Stend.NewDataFolder(), "date datePicker1 15.06.2027",
            "tap KalendarCanvas 30 50", "draw KalendarDenCanvas",
            "tap KalendarCanvas 90 50", "draw KalendarDenCanvas",
            "tap KalendarCanvas 118 212", "draw KalendarDenCanvas",
            "tap KalendarCanvas 350 290", "draw KalendarDenCanvas",
            "tap KalendarCanvas 90 10", "draw KalendarDenCanvas");
        // Skips the text before the first day draw, then takes the day, month and year from the
        // long date in each draw.
        string[] days = o.Split("== KalendarDenCanvas").Skip(1).Select(p => Regex.Match(p, @"\w+, (\d+ \w+ \d+)\s+г\.").Groups[1].Value).ToArray();

        // a tap outside the month's days or on the weekday header keeps the chosen day
        Assert.Equal(new[] { "15 июня 2027", "1 июня 2027", "30 июня 2027", "30 июня 2027", "30 июня 2027" }, days);
    }

    /// <summary>
    /// Adds a group and one 08:00–20:00 shift to App's shared database; kind, dayCount, brigades
    /// and massiv go straight into the group's fields.
    /// </summary>
    static WorkGroup Group(int kind, int dayCount, int brigades, string massiv, string start)
    {
        WorkGroup g = new() { Unikal = Guid.NewGuid(), Nazvanie = "Тест", Otschet = start, DenPoShab = 1, DayCount = dayCount, KBrigad = brigades, KSmen = 1, Massiv = massiv, ShiftKindId = kind };
        App.BModelRepo.AddG(g);
        App.BModelRepo.AddSm(new Shift { Unikal = Guid.NewGuid(), Nazvanie = "Дневная", Nomer = 1, DayNumber = 0, Nachalo = "08:00", Konets = "20:00", Tsvet = "green", WorkGroupId = g.WorkGroupKey });
        return g;
    }

    static Brigade Brigada(WorkGroup g, int nomer)
    {
        Brigade b = new() { Unikal = Guid.NewGuid(), Nazvanie = "Бригада " + nomer, Nomer = nomer, WorkGroupId = g.WorkGroupKey };
        App.BModelRepo.AddB(b);
        return b;
    }

    /// <summary>
    /// The worker is assigned to the brigade from the given date with a far-future end and Kind 0.
    /// </summary>
    static Employee Worker(Brigade b, string from)
    {
        Employee s = new() { Unikal = Guid.NewGuid(), Nazvanie = "Иванов " + b.Nomer, Sozdan = "01.01.2020" };
        App.BModelRepo.AddS(s);
        Assign(s, b.BrigadeKey, 0, from, "31.12.9999 23:59:59", "01.01.2020");
        return s;
    }

    /// <summary>
    /// Kind 0 with a brigade is a transfer; kinds 1 to 3 with brigade 0 are checked below as Отгул,
    /// Отпуск and Больничный.
    /// </summary>
    static void Assign(Employee s, int brigade, int kind, string from, string to, string created) =>
        App.BModelRepo.AddP(new Assignment { Unikal = Guid.NewGuid(), Sozdan = created, EmployeeId = s.EmployeeKey, BrigadeId = brigade, Otschet = from, Okonchan = to, Kind = kind });

    [Fact]
    public void ShiftDayFollowsTransfersAbsencesAndSpecialShifts()
    {
        // Clears the shared database so that rows from other tests in the collection do not affect
        // this one.
        App.BModelRepo.ReloadBaza();
        // скользящий 2 дня, 2 бригады: бригада 1 в чётные дни шаблона, бригада 2 - в нечётные
        WorkGroup g = Group(1, 2, 2, "1001", "01.11.2026");
        Brigade b1 = Brigada(g, 1), b2 = Brigada(g, 2);
        // s0 stays in brigade 1 and is the reference to compare against.
        Employee s = Worker(b1, "01.12.2026"), s0 = Worker(b1, "01.12.2026");
        // s moves to brigade 2 from the 10th to the 12th.
        Assign(s, b2.BrigadeKey, 0, "10.12.2026", "12.12.2026", "02.12.2026");
        Assign(s, 0, 1, "14.12.2026", "14.12.2026", "03.12.2026");
        Assign(s, 0, 2, "15.12.2026", "16.12.2026", "04.12.2026");
        Assign(s, 0, 3, "17.12.2026", "17.12.2026", "05.12.2026");
        // The special shift on the 18th overrides the brigade schedule for that day only.
        App.BModelRepo.AddSmo(new ScheduledShift { Unikal = Guid.NewGuid(), EmployeeId = s.EmployeeKey, Data = "18.12.2026 0:00:00", Nachalo = "09:00:00", Konets = "21:00:00", Tsvet = "teal", Nazvanie = "Смена особая" });
        ShiftDay Den(int day) => new(new DateTime(2026, 12, day), s);
        string Smeny(params int[] days) => string.Concat(days.Select(d => Den(d).Smena ? "Р" : "-"));

        // The day before the first assignment begins has no transfer.
        Assert.Equal("Нет перевода", new ShiftDay(new DateTime(2026, 11, 30), s).DenTipNazvanie);
        // The brigade number is 2 only on the days the transfer covers.
        Assert.Equal(new[] { 1, 2, 2, 2, 1 }, new[] { 9, 10, 11, 12, 13 }.Select(d => Den(d).BrigadaNomer));
        // в бригаде 2 работает в те дни, когда бригада 1 отдыхает
        Assert.All(Enumerable.Range(8, 7), d => Assert.Equal(d is >= 10 and <= 12, Den(d).Smena != new ShiftDay(new DateTime(2026, 12, d), s0).Smena));
        // PerevodTip is the kind of assignment covering the day; the 13th is back on the plain
        // assignment, Kind 0.
        Assert.Equal(new[] { 0, 1, 2, 2, 3 }, new[] { 13, 14, 15, 16, 17 }.Select(d => Den(d).PerevodTip));
        Assert.Equal(new[] { "Отгул", "Отпуск", "Больничный" }, new[] { 14, 15, 17 }.Select(d => Den(d).DenTipNazvanie));
        // No shift falls on any absence day, whatever the brigade schedule says.
        Assert.Equal("----", Smeny(14, 15, 16, 17));
        // The 16th reports the range of the absence that covers it.
        Assert.Equal((new DateTime(2026, 12, 15), new DateTime(2026, 12, 16)), (Den(16).PerevodNachalo, Den(16).PerevodOkonchan));
        ShiftDay special = Den(18);
        // The special shift counts as a working day with kind 0, its own color and a 9:00 start.
        Assert.Equal(("Особая смена", true, 0, "teal", 9), (special.DenTipNazvanie, special.Smena, special.PerevodTip, special.SmenaTsvet, special.SmenaNachalo.Hour));
    }

    static bool GrafikSmena(DateTime day, WorkGroup g, Brigade b)
    {
        // The internal DenGrafik is reached by reflection and built with (day, group, brigade);
        // this throws if the type or its Smena property is not found.
        Type denGrafik = typeof(ShiftDay).Assembly.GetType("AldeNor.Clases.DenGrafik")!;   // internal class
        return (bool)denGrafik.GetProperty("Smena")!.GetValue(Activator.CreateInstance(denGrafik, day, g, b))!;
    }

    [Fact]
    public void ShiftDayAndBrigadeDayAgreeOnATransferredWorkingDayAndBeforeTheStart()
    {
        App.BModelRepo.ReloadBaza();
        // сменный 3 дня, 3 бригады, с понедельника 08.01.2024, выходные суббота и воскресенье; суббота 13.01 - переносной рабочий день
        WorkGroup g = Group(2, 3, 3, "100010001", "08.01.2024");
        // These day numbers follow DayOfWeek, where 6 is Saturday and 0 is Sunday.
        foreach (int day in new[] { 6, 0 }) App.BModelRepo.AddV(new DayOff { Unikal = Guid.NewGuid(), DayNumber = day, WorkGroupId = g.WorkGroupKey });
        // The holiday has Vichodnoi 0, which makes the Saturday a working day, as checked for s3
        // below.
        App.BModelRepo.AddPr(new Holiday { Unikal = Guid.NewGuid(), WorkGroupId = g.WorkGroupKey, Data = "13.01.2024 0:00:00", Kind = 3, Vichodnoi = 0, Nazvanie = "переносной рабочий" });
        Brigade b1 = Brigada(g, 1), b3 = Brigada(g, 3);
        Employee s1 = Worker(b1, "01.01.2024"), s3 = Worker(b3, "01.01.2024");
        IEnumerable<DateTime> days = Enumerable.Range(8, 12).Select(d => new DateTime(2024, 1, d));
        string Smeny(Employee s) => string.Concat(days.Select(d => new ShiftDay(d, s).Smena ? "Р" : "-"));
        string Brigady(Brigade b) => string.Concat(days.Select(d => GrafikSmena(d, g, b) ? "Р" : "-"));

        //                 8..12 13 14 15..19
        Assert.Equal("Р--Р-" + "--" + "Р--Р-", Smeny(s1));
        // s3 works on the transferred Saturday, while s1 has that day off.
        Assert.Equal("--Р--" + "Р-" + "--Р--", Smeny(s3));
        Assert.Equal(Smeny(s1), Brigady(b1));
        Assert.Equal(Smeny(s3), Brigady(b3));
        Assert.Equal("Рабочий день", new ShiftDay(new DateTime(2024, 1, 13), s3).DenTipNazvanie);

        ShiftDay before = new(new DateTime(2024, 1, 5), s1);      // перевод уже есть, график ещё не начат
        // Before the group starts, ShiftDay finds the assignment but reports no shift, and
        // DenGrafik agrees.
        Assert.Equal((true, false), (before.ZaprosNePustoi, before.Smena));
        Assert.False(GrafikSmena(new DateTime(2024, 1, 5), g, b1));

        // праздники 01-08.01 стоят до начала графика 09.01 и его отсчёт не сдвигают
        g = Group(2, 3, 3, "100010001", "09.01.2024");
        for (int day = 1; day <= 8; day++)
            App.BModelRepo.AddPr(new Holiday { Unikal = Guid.NewGuid(), WorkGroupId = g.WorkGroupKey, Data = new DateTime(2024, 1, day).ToString(Ru), Kind = 1, Vichodnoi = 1 });
        b1 = Brigada(g, 1);
        s1 = Worker(b1, "01.01.2024");
        days = Enumerable.Range(9, 6).Select(d => new DateTime(2024, 1, d));
        // The cycle counts from the start day, so the brigade works on the 9th and the 12th.
        Assert.Equal("Р--Р--", Smeny(s1));
        Assert.Equal(Smeny(s1), Brigady(b1));
    }

    [Fact]
    public void StatisticsMonthRunsToItsLastDay()
    {
        // Next year's dates are used, and DaysInMonth gives February's last day whether or not the
        // year is a leap year.
        int y = Today.Year + 1;
        string o = RunDemo(Stend.NewDataFolder(), "tab Статистика", "pick SmeschikPicker 1",
            $"date datePickerMesiats 15.02.{y}", "tap Vichislit", "draw StatistikaCanvas",
            $"date datePickerMesiats 31.03.{y}", "tap Vichislit", "draw StatistikaCanvas",
            $"date datePickerMesiats 01.05.{y}", "tap Vichislit", "draw StatistikaCanvas",
            "pick ViborPeriodPicker 1", $"date datePickerNachalo 01.03.{y}", $"date datePickerKonets 31.03.{y}", "tap Vichislit", "draw StatistikaCanvas",
            $"date datePickerKonets 28.03.{y}", "tap Vichislit", "draw StatistikaCanvas");

        // Picking the 15th, the 31st or the 1st all give the month from its first day to its last.
        Assert.Contains($"с 01.02.{y}\nпо {DateTime.DaysInMonth(y, 2)}.02.{y}", o);
        Assert.Contains($"с 01.03.{y}\nпо 31.03.{y}", o);
        Assert.Contains($"с 01.05.{y}\nпо 31.05.{y}", o);
        // Output 1 (March by month) and output 3 (the period from the 1st to the 31st of March)
        // must give the same hours.
        Assert.Equal(Hours(o, 1), Hours(o, 3));                  // март = период 01.03 - 31.03
        // Ending the period on the 28th gives fewer hours; the values are parsed with Ru because
        // they use a comma as the decimal separator.
        Assert.True(double.Parse(Hours(o, 3), Ru) > double.Parse(Hours(o, 4), Ru));
    }
}
