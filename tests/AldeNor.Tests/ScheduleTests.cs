/*
 * Drives the Графики tab of the phone app through Stend scripts, each a list of action lines. The
 * output is split per action and checked, together with the phone's SQLite file and the test
 * server's REST data. The second half calls the scheduling rules directly: it builds schedules
 * with BModel and reads DenGrafik through reflection for single days. It also draws
 * ShablonGrafikDrawable onto a text-printing canvas. Tests that use App.BModelRepo share one
 * store, so each one reloads it before building data.
 */
using System.Globalization;
using System.Net.Http.Headers;
using System.Text.Json;
using AldeNor.Clases;
using AldeNor.Drawables;
using AldeNor.Phone;
using Microsoft.Maui.Graphics;
using Scheduler.Models;
using SQLite;

namespace AldeNor.Tests;

/// <summary>The Графики tab, schedules, shifts, brigades, templates, holidays, search and publishing.</summary>
[Collection("app")]
public class ScheduleTests
{
    /// <summary>
    /// Dates for holidays and DenGrafik checks are written in this culture, and the long "D" format
    /// used to match the day view also comes from it.
    /// </summary>
    static readonly CultureInfo Ru = new("ru-RU");

    // ---------- helpers ----------

    /// <summary>What the screen showed after the nth (0-based) action line that starts with the given text.</summary>
    static string After(string output, string action, int nth = 0) =>
        output.Split("\n> ").Where(b => b.StartsWith(action)).ElementAt(nth);

    /// <summary>What the server holds: a GET under the phone's account.</summary>
    static JsonElement ServerGet(Stend.Server server, string folder, string path)
    {
        using HttpClient client = new();
        // This is an OAuth password grant using the account the phone stored in its preferences.
        // The bearer token it returns is attached to the later GET.
        var form = new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["grant_type"] = "password", ["username"] = Stend.Preference(folder, "LoginUser"), ["password"] = Stend.Preference(folder, "PasportUser")
        });
        string token = JsonDocument.Parse(client.PostAsync(server.Address + "token", form).Result.Content.ReadAsStringAsync().Result).RootElement.GetProperty("access_token").GetString()!;
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
        // Blocks on .Result throughout, so the server must answer synchronously within the test.
        return JsonDocument.Parse(client.GetStringAsync(server.Address + path).Result).RootElement;
    }

    /// <summary>A new schedule from a template of the library, made on the Графики tab.</summary>
    static string[] NewSchedule(string template, string name, string start = "01.12.2026") =>
    [
        "tab Графики", "answer Добавить", "tap GrafikToolbarItem", $"pick PerevodGrafikPickerNew {template}",
        $"type GrafikNazvanie {name}", $"date datePickerNachaloNew {start}", "tap GrafikButtonAdd"
    ];

    // ---------- jobs ----------

    [Fact]
    public void GrafikTabPreselectsTheMainScheduleAndMovesThroughDays()
    {
        using var server = new Stend.Server();
        string folder = Stend.NewDataFolder();
        // The first run only picks the main schedule in settings; the second run checks that the
        // tab opens with it already selected.
        Stend.Phone(folder, server.Address, "tab Настройки", "tap DemotBtn", "pick GrafikPicker 2", "tap GrafikPickerBtn");

        DateTime d = DateTime.Today;
        string o = Stend.Phone(folder, server.Address,
            "tab Графики", "show", "draw GrafikCanvas",
            "tap VperedGrafik", "draw GrafikCanvas",
            "tap GrafikCanvas 199 50", "draw GrafikDenCanvas",
            "swipe GrafikDenCanvas Left", "draw GrafikDenCanvas",
            $"date datePicker2 {d.AddDays(30):dd.MM.yyyy}", "tap NazadGrafik", "draw GrafikCanvas");

        Assert.Contains("GrafikPicker: [Демонстрационный. Железнодорожный]", After(o, "show"));
        string week = After(o, "draw GrafikCanvas");
        // The day number drawn at @109,-4 is the first column of the week, so the week starts
        // today.
        Assert.Contains($"\"{d.Day}\" @109,-4", week);
        Assert.Contains("\"Бригада № 4\"", week);
        Assert.Matches("\"[уднв]\" @", week);
        Assert.Contains($"\"{d.AddDays(7).Day}\" @109,-4", After(o, "draw GrafikCanvas", 1));
        // After moving forward a week, the tap at x 199 is expected to open day d+9. The left
        // swipe then moves to d+10.
        Assert.Contains(d.AddDays(9).ToString("D", Ru), After(o, "draw GrafikDenCanvas"));
        Assert.Contains(d.AddDays(10).ToString("D", Ru), After(o, "draw GrafikDenCanvas", 1));
        // The date is set to d+30 and then moved back a week by NazadGrafik, so the first column
        // shows d+23.
        Assert.Contains($"\"{d.AddDays(23).Day}\" @109,-4", After(o, "draw GrafikCanvas", 2));
    }

    [Fact]
    public void ScheduleGoesUpWithItsChildrenAndItsChangesComeDownOnASecondPhone()
    {
        using var server = new Stend.Server();
        string phone1 = Stend.NewDataFolder();
        // Uploads a new "2 через 2" schedule. The server is then expected to hold two brigades and
        // one shift under its Id.
        string o = Stend.Phone(phone1, server.Address, [.. NewSchedule("2 через 2", "Смены"), "pick GrafikPicker Смены", "tap GrafikFromClient"]);
        Assert.Contains("Выгрузили график", o);
        JsonElement g = ServerGet(server, phone1, "G_AuId/1")[0];
        Assert.Equal("Смены", g.GetProperty("Nazvanie").GetString());
        Assert.Equal(2, ServerGet(server, phone1, "B_GId/" + g.GetProperty("Id")).GetArrayLength());
        Assert.Equal(1, ServerGet(server, phone1, "Sm_GId/" + g.GetProperty("Id")).GetArrayLength());

        // the second phone signs in to the same account: its start brings the schedule
        string phone2 = Stend.NewDataFolder();
        Stend.SetPreference(phone2, "UriHostApi", server.Address);
        Stend.SetPreference(phone2, "LoginUser", Stend.Preference(phone1, "LoginUser"));
        Stend.SetPreference(phone2, "PasportUser", Stend.Preference(phone1, "PasportUser"));
        // The second phone is given the first phone's account and server address directly. Its run
        // passes null and relies on those preferences, so its start downloads the schedule.
        Stend.SetPreference(phone2, "SchetchikZagruzok", 1);
        Stend.Phone(phone2, null, "show");
        using (var db = Stend.Db(phone2)) Assert.Equal("Смены", db.Table<WorkGroup>().Single().Nazvanie);

        // a change (name, template day, brigade) goes up; a new schedule over the limit from Preferences does not
        Stend.SetPreference(phone1, "SchetchikVigruzraGrafik", 1);
        o = Stend.Phone(phone1, server.Address,
            [.. NewSchedule("2 через 2", "Лишний"), "pick GrafikPicker Смены", "answer Изменить", "tap GrafikToolbarItem",
             "type GrafikNazvanie Смены-2", "pick PickerDenPoShabNew 2",
             "tap ShablonGrafikCanvas 50 50", "type BrigadaNazvanie Альфа", "tap BrigadaButtonVvod", "tap GrafikButtonAdd", "tap GrafikFromClient",
             "pick GrafikPicker Лишний", "tap GrafikFromClient", "pick GrafikPicker Смены-2", "draw GrafikCanvas"]);
        Assert.Contains("Превышение лимита количества выгруженных графиков", o);
        Assert.Single(ServerGet(server, phone1, "G_AuId/1").EnumerateArray());
        string week1 = After(o, "draw GrafikCanvas");

        // @↓ brings the schedule's own fields too: phone 2 shows the same week
        o = Stend.Phone(phone2, null, "tab Графики", "tap GrafikFromServer", "draw GrafikCanvas");
        Assert.Contains("Изменили график", o);
        Assert.Contains("\"Альфа\"", After(o, "draw GrafikCanvas"));
        // The downloaded schedule draws exactly the same week as the phone that edited it.
        Assert.Equal(week1, After(o, "draw GrafikCanvas"));
        g = ServerGet(server, phone1, "G/" + g.GetProperty("Id"));
        using (var db = Stend.Db(phone2))
        {
            Assert.Contains(db.Table<Brigade>(), b => b.Nazvanie == "Альфа");
            WorkGroup g2 = db.Table<WorkGroup>().Single();
            // Picker index 2 is expected to store DenPoShab 3, one above the index.
            Assert.Equal(("Смены-2", 3), (g.GetProperty("Nazvanie").GetString(), g.GetProperty("DenPoShab").GetInt32()));
            // The phone's copy of the schedule must match the server's name, DenPoShab, Otschet
            // and Opisanie field by field.
            Assert.Equal((g.GetProperty("Nazvanie").GetString(), g.GetProperty("DenPoShab").GetInt32(), g.GetProperty("Otschet").GetString(), g.GetProperty("Opisanie").GetString()),
                (g2.Nazvanie, g2.DenPoShab, g2.Otschet, g2.Opisanie));
        }
    }

    [Fact]
    public void ScheduleListDrawsOpensItsPagesAndDeletesOnTheServer()
    {
        using var server = new Stend.Server();
        string folder = Stend.NewDataFolder();
        // Each page reached through the toolbar sheet is left with back before the next choice.
        // The final delete answers two confirmations and removes the schedule both locally and on
        // the server.
        string o = Stend.Phone(folder, server.Address,
            [.. NewSchedule("2 через 2", "Склад"), "pick GrafikPicker Склад", "tap GrafikFromClient",
             "tab Календарь", "type SmenschikNazvanie Иванов", "answer да", "answer да", "answer нет", "tap SmenschikButtonAdd",
             "answer Список графиков", "tap GrafikToolbarItem", "select GrafikiListViev 0", "draw ShablonGrafikCanvas", "draw SmeniGrafikCanvas",
             "answer Изменить", "tap GrafikToolbarItem", "back",
             "answer Поиск на сервере", "tap GrafikToolbarItem", "back",
             "answer Опубликовать график", "tap GrafikToolbarItem", "back",
             "answer Мои опубликованные графики", "tap GrafikToolbarItem", "back",
             "answer Удалить", "answer да", "answer да", "tap GrafikToolbarItem", "show"]);

        Assert.Contains("ПЕРЕХОД: Список (Grafiki)", o);
        Assert.Contains("\"Бригада 2\"", After(o, "draw ShablonGrafikCanvas"));
        Assert.Contains("\"Смена № 1\"", After(o, "draw SmeniGrafikCanvas"));
        foreach (string page in new[] { "(NEGrafiki2)", "(GrafikPoisk)", "(PublicG)", "(PublicGrafik)" }) Assert.Contains(page, o);
        Assert.Contains("Удалили на сервере!", o);
        // After the delete the list is empty, the server lists no schedules for the account, and
        // the local table is empty.
        Assert.Contains("GrafikiListViev: 0 стр.", After(o, "show"));
        Assert.Equal(0, ServerGet(server, folder, "G_AuId/1").GetArrayLength());
        using var db = Stend.Db(folder);
        Assert.Empty(db.Table<WorkGroup>());
    }

    [Fact]
    public void NewScheduleFromATemplateAndFromAStandardOneIsStoredWithItsChildren()
    {
        using var server = new Stend.Server();
        string folder = Stend.NewDataFolder();
        // The first GrafikButtonAdd is pressed before a name is typed, which gives the error shown
        // at the first After. The second press saves "Офис".
        string o = Stend.Phone(folder, server.Address,
            "tab Графики", "answer Добавить", "tap GrafikToolbarItem",
            "pick PerevodGrafikPickerNew Неделя в 2 смены. Недельный", "type GrafikOpisanie Две недели",
            "tap VichodnieGrafikCanvas 300 20", "tap VichodnieGrafikCanvas 362 20", "pick PickerDenPoShabNew 1",
            "tap GrafikButtonAdd", "type GrafikNazvanie Офис", "tap GrafikButtonAdd",
            "answer Добавить", "tap GrafikToolbarItem", "pick PerevodGrafikiPicker 1", "pick PerevodGrafikPickerStandart Дневной 1 смена. 5/2", "tap GrafikButtonAdd",
            "answer Изменить", "tap GrafikToolbarItem", "show");

        Assert.Contains("Введите название графика!", After(o, "tap GrafikButtonAdd"));
        Assert.Contains("Добавили график Офис", o);
        Assert.Contains("Добавили график Дневной 1 смена. 5/2", o);
        Assert.Contains("GrafikNazvanie: Офис", After(o, "show"));
        using var db = Stend.Db(folder);
        WorkGroup g = db.Table<WorkGroup>().Single(x => x.Nazvanie == "Офис");
        Assert.Equal((3, 2, "Две недели"), (g.ShiftKindId, g.DenPoShab, g.Opisanie));
        // The two taps on VichodnieGrafikCanvas are expected to store days off 0 and 6. Picker
        // index 1 gives DenPoShab 2.
        Assert.Equal([0, 6], db.Table<DayOff>().Where(v => v.WorkGroupId == g.WorkGroupKey).Select(v => v.DayNumber).OrderBy(n => n));
        Assert.Equal(2, db.Table<Shift>().Count(s => s.WorkGroupId == g.WorkGroupKey));
        Assert.Equal(2, db.Table<Brigade>().Count(b => b.WorkGroupId == g.WorkGroupKey));
        WorkGroup st = db.Table<WorkGroup>().Single(x => x.Nazvanie == "Дневной 1 смена. 5/2");
        Assert.Equal(2, db.Table<DayOff>().Count(v => v.WorkGroupId == st.WorkGroupKey));
        // The standard 5/2 schedule arrives with two days off and a shift variant for DayNumber 5.
        Assert.Contains(db.Table<Shift>(), s => s.WorkGroupId == st.WorkGroupKey && s.DayNumber == 5);
    }

    [Fact]
    public void ShiftIsSavedIntoTheScheduleAndTheViewsShowIt()
    {
        using var server = new Stend.Server();
        string folder = Stend.NewDataFolder();
        string o = Stend.Phone(folder, server.Address,
            "tab Графики", "answer Добавить", "tap GrafikToolbarItem", "pick PerevodGrafikPickerNew 2 через 2",
            "tap SmeniGrafikCanvas 100 30", "type SmenaNazvanie Ночная", "pick NazvanieKratPicker 1",
            "time SmenatimePickerNachalo 20:00", "time SmenatimePickerKonets 08:00", "switch SmenaCheckBoxKonets on", "pick TsvetPicker 3",
            "switch PererivSwitch on", "time PererivProdolg 00:30", "time PererivtimePickerNachalo 01:00",
            "tap SmenaButtonVvod", "draw SmeniGrafikCanvas",
            "type GrafikNazvanie Ночной", "date datePickerNachaloNew 01.12.2026", "tap GrafikButtonAdd",
            // a Friday variant in the saved schedule
            "pick GrafikPicker Ночной", "answer Изменить", "tap GrafikToolbarItem", "tap SmeniGrafikCanvas 100 30",
            "pick OsobiiDenPicker 5", "switch OsobiiDenCheckBox on", "type SmenaNazvanie Пятничная", "pick NazvanieKratPicker 1",
            "time SmenatimePickerNachalo 18:00", "time SmenatimePickerKonets 06:00", "switch SmenaCheckBoxKonets on",
            "tap SmenaButtonVvod", "tap GrafikButtonAdd");

        Assert.Contains("\"Ночная\"", After(o, "draw SmeniGrafikCanvas"));
        Assert.Contains("\"20:00\"", After(o, "draw SmeniGrafikCanvas"));
        using var db = Stend.Db(folder);
        WorkGroup g = db.Table<WorkGroup>().Single();
        Shift s = db.Table<Shift>().Single(x => x.WorkGroupId == g.WorkGroupKey && x.DayNumber == 0);
        // The entered times come back with seconds appended. Colour picker index 3 is stored as
        // "teal", and the 00:30 break is stored as 30.
        Assert.Equal(("Ночная", "н", "20:00:00", "08:00:00", 1, "teal", 30, "01:00:00"),
            (s.Nazvanie, s.NazvanieKrat, s.Nachalo, s.Konets, s.KonetsGal, s.Tsvet, s.Pereriv, s.PererivNachalo));
        // The Friday variant is saved as a second shift row with DayNumber 5 and the same Nomer as
        // the base shift.
        Assert.Contains(db.Table<Shift>(), x => x.WorkGroupId == g.WorkGroupKey && x.DayNumber == 5 && x.Nazvanie == "Пятничная" && x.Nomer == 1);
        Assert.DoesNotContain("ОШИБКА", o);
    }

    [Fact]
    public void RenamedBrigadeShowsInTheTableAndIsSavedWithTheSchedule()
    {
        using var server = new Stend.Server();
        string folder = Stend.NewDataFolder();
        string o = Stend.Phone(folder, server.Address,
            "tab Графики", "answer Добавить", "tap GrafikToolbarItem", "pick PerevodGrafikPickerNew 2 через 2",
            "tap ShablonGrafikCanvas 50 50", "show", "type BrigadaNazvanie Альфа", "tap BrigadaButtonVvod", "draw ShablonGrafikCanvas",
            "type GrafikNazvanie Пара", "pick PickerDenPoShabNew 2", "tap GrafikButtonAdd",
            "pick GrafikPicker Пара", "answer Изменить", "tap GrafikToolbarItem",
            "tap ShablonGrafikCanvas 20 90", "type BrigadaNazvanie Бета", "tap BrigadaButtonVvod", "draw ShablonGrafikCanvas", "tap GrafikButtonAdd");

        // The brigade editor opens with the default name before "Альфа" is typed in.
        Assert.Contains("BrigadaNazvanie: Бригада 1", After(o, "show"));
        Assert.Contains("\"Альфа\"", After(o, "draw ShablonGrafikCanvas"));
        Assert.Contains("\"Бета\"", After(o, "draw ShablonGrafikCanvas", 1));
        Assert.Contains("Изменили график Пара", o);
        using var db = Stend.Db(folder);
        Assert.Equal(["Альфа", "Бета"], db.Table<Brigade>().OrderBy(b => b.Nomer).Select(b => b.Nazvanie));
        // Picker index 2 stores DenPoShab 3. Editing brigade names later must not change it.
        Assert.Equal(3, db.Table<WorkGroup>().Single().DenPoShab);   // a tap on the names keeps the day of the template
    }

    [Fact]
    public void TemplatesAreListedPreviewedAddedEditedDeletedAndStartASchedule()
    {
        using var server = new Stend.Server();
        string folder = Stend.NewDataFolder();
        // Builds a template on a grid with taps and arrow moves, then renames it, then deletes
        // list entry 0. A schedule started from the renamed template must carry the same Massiv.
        string o = Stend.Phone(folder, server.Address,
            ["tab Графики", "answer Шаблоны для графиков", "tap GrafikToolbarItem", "select ShabloniListViev 13", "draw ShablonCanvas",
            "answer Добавить", "tap ShablonToolbarItem", "type ShablonNazvanie Мой шаблон", "pick ShablonKDnei 1", "pick ShablonKBrigad 1", "pick ShablonKSmen 1",
            "tap 1", "tap →", "tap ↓", "tap 2", "tap ShablonButtonAdd",
            "select ShabloniListViev 17", "answer Изменить", "tap ShablonToolbarItem", "type ShablonNazvanie Мой шаблон 2", "tap ShablonButtonAdd",
            "select ShabloniListViev 0", "answer Удалить", "tap ShablonToolbarItem", "show", "back",
            .. NewSchedule("Мой шаблон 2", "По шаблону")]);

        Assert.Contains("ПЕРЕХОД: Шаблоны графиков (Shabloni)", o);
        Assert.Contains("\"Сутки\"", After(o, "draw ShablonCanvas"));
        Assert.Contains("Создали новый шаблон!", o);
        Assert.Contains("Изменили данные шаблона!", o);
        string list = After(o, "show");
        // The list is expected at 17 entries after the add and the delete, and the deleted first
        // entry must be gone.
        Assert.Contains("ShabloniListViev: 17 стр.", list);
        Assert.Contains("Мой шаблон 2", list);
        Assert.DoesNotContain("[0] 2 смены 4 бригады Сменный", list);
        Assert.Contains("Добавили график По шаблону", o);
        using var db = Stend.Db(folder);
        // The grid taps are expected to produce Massiv "1002", and the new schedule copies it
        // unchanged.
        Assert.Equal("1002", db.Table<ShiftPattern>().Single(s => s.Nazvanie == "Мой шаблон 2").Massiv);
        Assert.Equal("1002", db.Table<WorkGroup>().Single().Massiv);
    }

    [Fact]
    public void HolidaysComeFromTheProductionCalendarAndAreAddedEditedDeleted()
    {
        using var server = new Stend.Server();
        string folder = Stend.NewDataFolder();
        // Loads the production calendar, edits entry 0 and deletes entry 1. It then adds
        // 25.12.2026 and draws the week of that date.
        string o = Stend.Phone(folder, server.Address,
            [.. NewSchedule("2 через 2", "Праздничный"), "pick GrafikPicker Праздничный",
             "answer Производственный календарь", "tap GrafikToolbarItem", "answer да", "tap KalendarPrazdnikButton", "back",
             "answer Производственный календарь", "tap GrafikToolbarItem", "show",
             "select PrazdnikListViev 0", "answer Изменить", "tap PrazdnikToolbarItem", "type PrazdnikOpisanie Изменено", "answer да", "tap PrazdnikButtonAdd",
             "select PrazdnikListViev 1", "answer Удалить", "answer да", "tap PrazdnikToolbarItem",
             "answer Добавить", "tap PrazdnikToolbarItem", "pick GrafikPicker Праздничный", "date PrazdnikdatePicker 25.12.2026", "answer да", "tap PrazdnikButtonAdd",
             "back", "date datePicker2 25.12.2026", "draw GrafikCanvas"]);

        Assert.Contains("Загрузили произвственный календарь для графика Праздничный", o);
        // The calendar gives 22 entries. One delete and one add leave the count at 22.
        Assert.Contains("PrazdnikListViev: 22 стр.", After(o, "show"));
        Assert.Contains("Изменили", After(o, "tap PrazdnikButtonAdd"));
        Assert.DoesNotContain("Удалить_ранее_созданный", o);
        // The second save, which adds a new holiday, reports "Сохранили", whereas the edit before
        // it reports "Изменили".
        Assert.Contains("Сохранили", After(o, "tap PrazdnikButtonAdd", 1));
        using var db = Stend.Db(folder);
        List<Holiday> pr = db.Table<Holiday>().ToList();
        Assert.Equal(22, pr.Count);
        // Holiday Data is written with a time part, so dates are compared with StartsWith;
        // 01.01.2027 is expected to be the entry that was deleted.
        Assert.Contains(pr, p => p.Data.StartsWith("31.12.2026") && p.Opisanie == "Изменено" && p.Vichodnoi == 1);
        Assert.DoesNotContain(pr, p => p.Data == "01.01.2027");
        Assert.Contains(pr, p => p.Data.StartsWith("25.12.2026") && p.Kind == 1 && p.Vichodnoi == 1);
        // the week view leaves the holiday (a day off) empty for every brigade
        Assert.DoesNotMatch("\"[уднвс]\" @114,", After(o, "draw GrafikCanvas"));
    }

    [Fact]
    public void SearchDownloadsPublishedSchedulesWithTheirChildren()
    {
        using var server = new Stend.Server();
        string author = Stend.NewDataFolder();
        // The author phone publishes a weekly schedule with loaded holidays. A second phone then
        // searches for it by the prefix text.
        Stend.Phone(author, server.Address,
            [.. NewSchedule("Неделя в 2 смены. Недельный", "Цеховой"), "pick GrafikPicker Цеховой",
             "answer Производственный календарь", "tap GrafikToolbarItem", "answer да", "tap KalendarPrazdnikButton", "back",
             "answer Опубликовать график", "tap GrafikToolbarItem", "type NazvaniePreEntry Завод Альфа", "type NazvanieEntry Смены цеха", "tap GrafikButtonAdd"]);

        string folder = Stend.NewDataFolder();
        string o = Stend.Phone(folder, server.Address,
            "tab Графики", "answer Поиск на сервере", "tap GrafikToolbarItem", "type NazvaniePrePoisk Бета", "tap NazvaniePrePoisk", "show",
            "type NazvaniePrePoisk Альфа", "tap NazvaniePrePoisk", "show", "select GrafikiCollectionView 0", "tap GrafikiButtonAdd");

        // The "Бета" search finds nothing and the "Альфа" search finds one entry.
        Assert.Contains("GrafikiCollectionView: 0 стр.", After(o, "show"));
        Assert.Contains("[0] Завод Альфа", After(o, "show", 1));
        Assert.Contains("Загрузили графики", o);
        using var db = Stend.Db(folder);
        WorkGroup g = db.Table<WorkGroup>().Single();
        // The downloaded schedule is named prefix plus space plus name, and it has IsOwn 2 and
        // kind 3.
        Assert.Equal(("Завод Альфа Смены цеха", 2, 3), (g.Nazvanie, g.IsOwn, g.ShiftKindId));
        Assert.Equal(2, db.Table<Shift>().Count(s => s.WorkGroupId == g.WorkGroupKey));
        Assert.Equal(2, db.Table<Brigade>().Count(s => s.WorkGroupId == g.WorkGroupKey));
        Assert.Equal(22, db.Table<Holiday>().Count(s => s.WorkGroupId == g.WorkGroupKey));
        Assert.Empty(db.Table<DayOff>());   // a weekly schedule saved without weekly days off
    }

    [Fact]
    public void PublishingMakesVersionsKeepsTheLimitAndMyPublishedListsDeletesAndAddsHolidays()
    {
        using var server = new Stend.Server();
        string folder = Stend.NewDataFolder();
        // A limit of 2 publications makes the third publish fail with the public limit message.
        Stend.SetPreference(folder, "SchetchikPublikGrafik", 2);
        string o = Stend.Phone(folder, server.Address,
            [.. NewSchedule("2 через 2", "Публичный"), "pick GrafikPicker Публичный",
             "answer Опубликовать график", "tap GrafikToolbarItem", "type NazvaniePreEntry Завод", "type NazvanieEntry Первый", "tap GrafikButtonAdd",
             "answer Опубликовать график", "tap GrafikToolbarItem", "switch GrafikPreemnikSwitch on", "type NazvanieEntry Второй",
             "answer нет", "answer да", "answer да", "tap GrafikButtonAdd",
             "answer Опубликовать график", "tap GrafikToolbarItem", "type NazvaniePreEntry Завод", "type NazvanieEntry Третий", "tap GrafikButtonAdd", "back",
             "answer Мои опубликованные графики", "tap GrafikToolbarItem", "show",
             "select GrafikiCollectionView 1", "answer Добавить праздники", "answer 2027", "answer да", "answer да", "tap GrafikToolbarItem",
             "select GrafikiCollectionView 0", "answer Удалить", "answer да", "tap GrafikToolbarItem", "show"]);

        Assert.Contains("Изменили график Первый на архивный", o);
        Assert.Contains("Изменили график Первый на приватный", o);
        Assert.Contains("Превышение лимита количества выгруженных публичных графиков", o);
        Assert.Contains("[0] Завод Первый", After(o, "show"));
        Assert.Contains("Загрузили произвственный календарь для графика Второй", o);
        // The holidays go onto list entry 1, "Второй". Deleting entry 0 leaves one entry.
        Assert.Contains("GrafikiCollectionView: 1 стр.", After(o, "show", 1));

        JsonElement gp = ServerGet(server, folder, "Gp_AuId/1").EnumerateArray().Single();
        // The remaining server publication is "Второй", with Aktual 0 and Dostup 0. The next
        // checks count its shifts, brigades and holidays on the server.
        Assert.Equal(("Второй", 0, 0), (gp.GetProperty("NazvanieBri").GetString(), gp.GetProperty("Aktual").GetInt32(), gp.GetProperty("Dostup").GetInt32()));
        string id = gp.GetProperty("Id").ToString();
        Assert.Equal(1, ServerGet(server, folder, "Smp_GpId/" + id).GetArrayLength());
        Assert.Equal(2, ServerGet(server, folder, "Bp_GpId/" + id).GetArrayLength());
        Assert.Equal(21, ServerGet(server, folder, "Prp_GpId/" + id).GetArrayLength());
    }

    // ---------- rules ----------

    static readonly Type DenGrafikType = typeof(App).Assembly.GetType("AldeNor.Clases.DenGrafik")!;

    /// <summary>
    /// Builds a new DenGrafik from day, schedule and brigade on every call and reads one property
    /// from it, cast to T. An unknown property name throws.
    /// </summary>
    static T Den<T>(DateTime day, WorkGroup g, Brigade b, string property) =>
        (T)DenGrafikType.GetProperty(property)!.GetValue(Activator.CreateInstance(DenGrafikType, day, g, b))!;

    /// <summary>A schedule of two brigades and two shifts ("д" 1, "н" 2) on the given template.</summary>
    static (WorkGroup, Brigade, Brigade) Schedule(int kind, int dayCount, string massiv, string start, int denPoShab = 1, params int[] daysOff)
    {
        BModel db = App.BModelRepo;
        // Does not reload the store; callers reload it once per test, so several schedules can
        // coexist.
        WorkGroup g = new() { Unikal = Guid.NewGuid(), Nazvanie = "Правила", Otschet = start, DenPoShab = denPoShab, DayCount = dayCount, KBrigad = 2, KSmen = 2, Massiv = massiv, ShiftKindId = kind };
        db.AddG(g);
        Brigade b1 = new() { Unikal = Guid.NewGuid(), Nazvanie = "Бригада 1", Nomer = 1, WorkGroupId = g.WorkGroupKey };
        Brigade b2 = new() { Unikal = Guid.NewGuid(), Nazvanie = "Бригада 2", Nomer = 2, WorkGroupId = g.WorkGroupKey };
        db.AddB(b1);
        db.AddB(b2);
        db.AddSm(new Shift { Unikal = Guid.NewGuid(), Nazvanie = "Дневная", NazvanieKrat = "д", Tsvet = "green", Nomer = 1, DayNumber = 0, Nachalo = "08:00:00", Konets = "20:00:00", WorkGroupId = g.WorkGroupKey });
        // The night shift ends on the next day, which KonetsGal marks.
        db.AddSm(new Shift { Unikal = Guid.NewGuid(), Nazvanie = "Ночная", NazvanieKrat = "н", Tsvet = "teal", Nomer = 2, DayNumber = 0, Nachalo = "20:00:00", Konets = "08:00:00", KonetsGal = 1, WorkGroupId = g.WorkGroupKey });
        foreach (int day in daysOff) db.AddV(new DayOff { Unikal = Guid.NewGuid(), DayNumber = day, WorkGroupId = g.WorkGroupKey });
        return (g, b1, b2);
    }

    static void Holiday(WorkGroup g, int day, int kind, int vichodnoi) =>
        App.BModelRepo.AddPr(new Holiday { Unikal = Guid.NewGuid(), WorkGroupId = g.WorkGroupKey, Data = new DateTime(2026, 12, day).ToString(Ru), Kind = kind, Vichodnoi = vichodnoi });

    /// <summary>The brigade's short shift names from 14.12.2026 (a Monday) on, "-" for a day without a shift.</summary>
    static string Days(WorkGroup g, Brigade b, int count) => string.Concat(Enumerable.Range(14, count).Select(d =>
    {
        DateTime day = new(2026, 12, d);
        return Den<bool>(day, g, b, "Smena") ? Den<string>(day, g, b, "SmenaNazvanieKrat") : "-";
    }));

    [Fact]
    public void DenGrafikGivesEachBrigadeItsShiftOnEachTemplateKind()
    {
        App.BModelRepo.ReloadBaza();
        // 1 - скользящий: template day = days since 01.01.0001 + offset, modulo the template's days (14.12.2026 is day 3 of 4)
        var (g, b1, b2) = Schedule(1, 4, "10" + "21" + "02" + "00", "01.12.2026");
        // Brigade 1 reads д,н,-,- over the four template days. The 14th is on position 3, so the
        // days run -, then д,н,-,- and д,н.
        Assert.Equal("-дн--дн", Days(g, b1, 7));
        Assert.Equal("--дн--д", Days(g, b2, 7));
        (g, b1, b2) = Schedule(1, 4, "10" + "21" + "02" + "00", "01.12.2026", denPoShab: 2);
        // With DenPoShab 2 the 14th moves to position 0, so the string starts on "д".
        Assert.Equal("дн--дн-", Days(g, b1, 7));
        // 2 - сменный: the template steps on working days only, from the start date
        (g, b1, b2) = Schedule(2, 2, "12" + "21", "14.12.2026", 1, 6, 0);
        // Working days step 0,1,0,1,0 from Monday the 14th. The weekend is skipped, and Monday the
        // 21st continues on position 1 ("н").
        Assert.Equal("днднд--н", Days(g, b1, 8));
        Assert.Equal("ндндн--д", Days(g, b2, 8));
        // 3 - недельный: one template step a week, weekly days off
        (g, b1, b2) = Schedule(3, 2, "12" + "21", "01.12.2026", 1, 6, 0);
        // Each week takes one template position, with the week of the 14th on position 1 and the
        // following week on position 0.
        Assert.Equal("ннннн--ддддд", Days(g, b1, 12));
        Assert.Equal("ддддд--ннннн", Days(g, b2, 12));
        // before the start date there is no schedule
        Assert.False(Den<bool>(new DateTime(2026, 11, 30), g, b1, "ZaprosNePustoi"));
    }

    [Fact]
    public void DenGrafikFollowsTheHolidayKinds()
    {
        App.BModelRepo.ReloadBaza();
        // сменный: a holiday off (1) and a moved day off (2) take the day and pause the template; a moved working day (3) works
        var (g, b1, _) = Schedule(2, 2, "12" + "21", "14.12.2026", 1, 6, 0);
        // The holiday off on the 16th and the moved day off on the 18th are empty days. The
        // template resumes on the 17th at position 0, giving д н - д -.
        Holiday(g, 16, 1, 1);
        Holiday(g, 18, 2, 1);
        Assert.Equal("дн-д-", Days(g, b1, 5));
        Assert.Equal((1, 1), (Den<int>(new DateTime(2026, 12, 16), g, b1, "PrazdnikTip"), Den<int>(new DateTime(2026, 12, 16), g, b1, "PrazdnikVichodnoi")));
        Assert.True(Den<bool>(new DateTime(2026, 12, 15), g, b1, "PredPrazdnik"));
        (g, b1, _) = Schedule(2, 2, "12" + "21", "14.12.2026", 1, 6, 0);
        // Saturday the 19th becomes a working day and takes the next step ("н"). Sunday stays off,
        // and Monday the 21st continues with "д".
        Holiday(g, 19, 3, 0);
        Assert.Equal("днднд" + "н" + "-" + "д", Days(g, b1, 8));
        // a working holiday (not a day off) keeps the shift and takes the holiday variant; the day before takes the pre-holiday one
        (g, b1, _) = Schedule(1, 1, "11", "01.12.2026");
        App.BModelRepo.AddSm(new Shift { Unikal = Guid.NewGuid(), Nazvanie = "Праздничная", NazvanieKrat = "д", Nomer = 1, DayNumber = 9, Nachalo = "09:00:00", Konets = "15:00:00", WorkGroupId = g.WorkGroupKey });
        App.BModelRepo.AddSm(new Shift { Unikal = Guid.NewGuid(), Nazvanie = "Предпраздничная", NazvanieKrat = "д", Nomer = 1, DayNumber = 8, Nachalo = "08:00:00", Konets = "19:00:00", WorkGroupId = g.WorkGroupKey });
        Holiday(g, 16, 1, 0);
        Holiday(g, 18, 1, 1);
        Assert.Equal("дддд-", Days(g, b1, 5));
        // The 15th precedes the working holiday, so it ends at 19 from the pre-holiday variant.
        // The 16th ends at 15 from the holiday variant, and the 14th keeps the base end of 20.
        Assert.Equal(19, Den<DateTime>(new DateTime(2026, 12, 15), g, b1, "SmenaOkonchan").Hour);
        Assert.Equal(15, Den<DateTime>(new DateTime(2026, 12, 16), g, b1, "SmenaOkonchan").Hour);
        Assert.Equal(20, Den<DateTime>(new DateTime(2026, 12, 14), g, b1, "SmenaOkonchan").Hour);
    }

    [Fact]
    public void TemplateTableShowsInItsFirstColumnTheShiftOfEachBrigadeOnItsFirstDay()
    {
        App.BModelRepo.ReloadBaza();
        foreach (int kind in new[] { 1, 2, 3 })
        {
            // For kind 2 the drawing is compared on the start date. The other kinds start in 2000
            // and are compared on today's date.
            DateTime first = kind == 2 ? new DateTime(2026, 12, 14) : DateTime.Today;
            var (g, b1, b2) = kind == 2 ? Schedule(kind, 4, "10" + "21" + "02" + "00", "14.12.2026", 1, 6, 0) : Schedule(kind, 4, "10" + "21" + "02" + "00", "01.01.2000");
            // The drawable reads static CalendarState, so the template, the brigades and the shift
            // grid must be set before Draw. The grid is indexed by shift Nomer-1 and column 0.
            CalendarState.ShablonGrafik = new ShiftPattern { DayCount = g.DayCount, KBrigad = g.KBrigad, KSmen = g.KSmen, Massiv = g.Massiv, ShiftKindId = kind };
            CalendarState.BMassivGrafik = [b1, b2];
            CalendarState.SmMassivGrafik = new Shift[2, 10];
            foreach (Shift s in App.BModelRepo.GetAllSm().Where(s => s.WorkGroupId == g.WorkGroupKey)) CalendarState.SmMassivGrafik[s.Nomer - 1, 0] = s;

            StringWriter drawn = new();
            // The proxy canvas writes its calls as text to Output, which must be set before Draw
            // is called.
            ICanvas canvas = System.Reflection.DispatchProxy.Create<ICanvas, PrintingCanvas>();
            ((PrintingCanvas)(object)canvas).Output = drawn;
            new ShablonGrafikDrawable().Draw(canvas, new RectF(0, 0, 400, 200));

            // row of brigade n at y = 40n + 3, first day column at x = 114
            foreach (Brigade b in new[] { b1, b2 })
            {
                // The expected cell is built from DenGrafik for the same day. With no shift, the
                // test asserts that nothing is drawn at that position.
                string cell = Den<bool>(first, g, b, "Smena") ? $"\"{Den<string>(first, g, b, "SmenaNazvanieKrat")}\" @114,{40 * b.Nomer + 3}" : $"@114,{40 * b.Nomer + 3}";
                Assert.Contains($"\"{b.Nazvanie}\" @0,{40 * b.Nomer + 3}", drawn.ToString());
                if (cell.StartsWith('"')) Assert.Contains(cell, drawn.ToString()); else Assert.DoesNotContain(cell, drawn.ToString());
            }
        }
    }
}
