/*
 * End-to-end and unit tests for the AldeNor scheduler app. Most tests start a Stend.Server and
 * give each simulated phone its own data folder. Stend.Phone runs a script of UI commands against
 * that folder and returns the printed output, and the tests check that output, the phone's local
 * database through Stend.Db, and the server's records through an account client built by Akkaunt.
 * The rule tests at the end set static state such as AppGlobals.Autor, AppGlobals.PoList and
 * CalendarState directly and restore it in finally blocks. Being in the "app" xUnit collection
 * keeps these tests from running in parallel with other tests in that collection, which that
 * shared static state needs.
 */
using System.Globalization;
using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json;
using AldeNor.Clases;
using AldeNor.Drawables;
using Microsoft.Maui.Graphics;
using Scheduler.Models;

namespace AldeNor.Tests;

/// <summary>Workers (add, edit, list), upload and download, subscriptions; and the rules they rest on.</summary>
[Collection("app")]
public class WorkerTests
{
    /// <summary>
    /// Culture used only to parse the subscription end date the server returns as text.
    /// </summary>
    static readonly CultureInfo Ru = new("ru-RU");
    /// <summary>
    /// Formats dates as dd.MM.yyyy with the invariant culture, so script dates and expected strings
    /// match whatever culture the tests run under.
    /// </summary>
    static string D(DateTime d) => d.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture);

    /// <summary>The first of this month: the start of a standard schedule, and of the workers here.</summary>
    static readonly DateTime Nachalo = new(DateTime.Today.Year, DateTime.Today.Month, 1);

    /// <summary>A Monday of this month away from today (days 15-21, or 22-28 when today is among them).</summary>
    static readonly DateTime Ponedelnik = Enumerable.Range(DateTime.Today.Day is >= 15 and <= 21 ? 22 : 15, 7)
        .Select(d => Nachalo.AddDays(d - 1)).First(d => d.DayOfWeek == DayOfWeek.Monday);

    /// <summary>The quick worker page on first launch: a name, the start date, the answers to the alerts that follow.</summary>
    static string[] Bistro(string name, bool podpiska, params string[] grafik) =>
        new[] { "type SmenschikNazvanie " + name, "date SmenschikdatePicker " + D(Nachalo) }
            .Concat(grafik).Concat(new[] { "answer OK", "answer OK", "answer " + (podpiska ? "да" : "нет"), "tap SmenschikButtonAdd" }).ToArray();

    /// <summary>A standard schedule: its index in the standard list and the worker's brigade.</summary>
    static string[] Standart(int grafik, int brigada) => new[]
    {
        "switch PerevodSwitchPervod on", "pick PerevodGrafikiPicker 1",
        "pick PerevodGrafikPickerStandart " + grafik, "pick PerevodBrigadaPickerStandart " + brigada
    };

    /// <summary>The account of a phone on the server: a client with its token, its Id and its public IdUser.</summary>
    static (HttpClient http, int id, string idUser) Akkaunt(string folder, Stend.Server server)
    {
        // The phone's preferences.json must already hold LoginUser and PasportUser, so the phone
        // has to have run at least once before this is called.
        var prefs = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(Path.Combine(folder, "preferences.json")))!;
        HttpClient http = new() { BaseAddress = new Uri(server.Address) };
        // Password-grant form built from the phone's stored credentials.
        var form = new FormUrlEncodedContent(new Dictionary<string, string>
            { ["grant_type"] = "password", ["username"] = prefs["LoginUser"].GetString()!, ["password"] = prefs["PasportUser"].GetString()! });
        // Blocks on the async calls with .Result; the token reply supplies both the bearer token
        // and the UserId used in the next request.
        TokenAut token = http.PostAsync("token", form).Result.Content.ReadFromJsonAsync<TokenAut>().Result!;
        // Every later request from this client carries the bearer token, so Get calls on it act as
        // that account.
        http.DefaultRequestHeaders.Authorization = new("Bearer", token.access_token);
        // Fetches the account record, which holds both the numeric Id used in server paths and the
        // IdUser string that other phones type to subscribe.
        UserAccount au = http.GetFromJsonAsync<UserAccount>("Aus/" + token.UserId).Result!;
        return (http, au.Id, au.IdUser!);
    }

    /// <summary>
    /// Blocking GET helper that deserializes the JSON body into T.
    /// </summary>
    static T Get<T>(HttpClient http, string path) => http.GetFromJsonAsync<T>(path).Result!;


    /// <summary>What the app drew from the first "draw" on.</summary>
    static string Risunki(string output) => output[output.IndexOf("> draw", StringComparison.Ordinal)..];

    // ---------- jobs ----------

    [Fact]
    public void NewWorkerOnAStandardOrOwnScheduleShowsItsShifts()
    {
        // Each test gets a fresh server and fresh folders, so counts such as Single or 2 cover
        // only what the test itself creates.
        using var server = new Stend.Server();
        string a = Stend.NewDataFolder();
        // The first tap on SmenschikButtonAdd comes before any name is typed and triggers the
        // alert checked below; the Bistro steps then pass standard schedule index 2 with brigade
        // picker index 0.
        string output = Stend.Phone(a, server.Address, new[] { "tap SmenschikButtonAdd", "tap MoreData", "type SmenschikImia Иван" }
            .Concat(Bistro("Иванов", false, Standart(2, 0)))
            .Concat(new[]
            {
                "date datePicker1 " + D(Ponedelnik.AddDays(2)), "draw KalendarDenCanvas",
                // from the "Работник" sheet, on the schedule just made
                "answer Добавить", "tap SmenschikToolbarItem", "type SmenschikNazvanie Петров", "switch PerevodSwitchPervod on",
                "answer OK", "answer OK", "answer нет", "tap SmenschikButtonAdd", "show",
                // from the worker list: a new schedule opens NEGrafiki2
                "answer Список работников", "tap SmenschikToolbarItem", "answer Добавить", "tap SmenschikToolbarItem",
                "switch PerevodSwitchPervod on", "pick PerevodGrafikiPicker 3"
            }).ToArray());

        Assert.Contains("АЛЕРТ: Внимание! | Введите название работника!", output);
        // Standard picker index 2 is expected to be the "Дневной 1 смена. 5/2" schedule, and
        // brigade picker index 0 shows as "Бригада № 1".
        Assert.Contains("Добавили график Дневной 1 смена. 5/2", output);
        Assert.Contains("Графика  Дневной 1 смена. 5/2 Бригада № 1", output);
        Assert.Contains("Picker SmeschikPicker: [Иванов] из 2: Иванов; Петров", output);
        Assert.Contains("ПЕРЕХОД: Добавить (NEGrafiki2)", output);
        using var db = Stend.Db(a);
        Assert.Equal("Иван", db.Table<Employee>().First(s => s.Nazvanie == "Иванов").Imia);
        // One assignment each for Иванов and Петров.
        Assert.Equal(2, db.Table<Assignment>().Count());
        // Петров is put on the schedule made for Иванов, so no second group is created.
        Assert.Single(db.Table<WorkGroup>());
        // Nothing in the script makes holidays, so a non-empty table means the phone fetched them
        // from the server.
        Assert.NotEmpty(db.Table<Holiday>());   // the production calendar from the server
    }

    [Fact]
    public void WorkerListAddsEditsAndDeletesLocalAndOwnWorkers()
    {
        using var server = new Stend.Server();
        string a = Stend.NewDataFolder();
        // The first delete removes the local Петров. The second removes the uploaded Иванов-2 and
        // answers "да" twice, for a second question about the server copy.
        string output = Stend.Phone(a, server.Address, Bistro("Иванов", false).Concat(new[]
        {
            "answer Список работников", "tap SmenschikToolbarItem",
            "answer Добавить", "tap Действия", "type SmenschikNazvanie Петров", "tap SmenschikButtonAdd",
            "select SmenschikiListViev 0", "answer Изменить", "tap Действия", "type SmenschikNazvanie Иванов-2", "tap SmenschikButtonAdd",
            "show",
            "select SmenschikiListViev 1", "answer Удалить", "answer да", "tap Действия",
            "select SmenschikiListViev 0", "answer Удалить", "answer да", "answer да", "tap Действия", "show"
        }).ToArray());

        Assert.Contains("Изменили данные работника!", output);
        Assert.Contains("[0] Иванов-2", output);
        Assert.Contains("[1] Петров", output);
        // Confirms the second delete also reached the server, which the empty S_AuId list below
        // checks directly.
        Assert.Contains("Удалили на сервере!", output);
        Assert.Contains("CollectionView SmenschikiListViev: 0 стр.", output);
        using var db = Stend.Db(a);
        Assert.Empty(db.Table<Employee>());
        var (http, id, _) = Akkaunt(a, server);
        // S_AuId lists the account's uploaded workers.
        Assert.Empty(Get<List<Employee>>(http, "S_AuId/" + id));
    }

    [Fact]
    public void PickerHoldsLocalOwnAndSubscribedWorkersAndSelectsTheMainOne()
    {
        using var server = new Stend.Server();
        string a = Stend.NewDataFolder(), b = Stend.NewDataFolder();
        // B runs first with its own worker, so it has an account and an IdUser before A offers to
        // it.
        Stend.Phone(b, server.Address, Bistro("Свой", false));
        string idB = Akkaunt(b, server).idUser;
        // A's quick worker is created with the subscription question answered yes, and the offer
        // is addressed to B's IdUser.
        Stend.Phone(a, server.Address, Bistro("Чужой", true).Concat(new[] { "type PodpiskaIdUser " + idB, "tap PodpiskaButtonAdd" }).ToArray());
        // the offer is accepted at start; local (demo) workers; the main worker is chosen in Настройки
        Stend.Phone(b, server.Address, "tab Настройки", "answer да", "tap DemotBtn", "pick SmeschikPicker Чужой", "tap SmeschikPickerBtn");
        string output = Stend.Phone(b, server.Address, "show");

        // The picker holds two demo workers, B's own worker and the subscribed one, with Чужой
        // selected after it is chosen as the main worker and the app is started again.
        Assert.Contains("Picker SmeschikPicker: [Чужой] из 4: Демо. Марина; Демо. Саша; Свой; Чужой", output);
    }

    [Fact]
    public void UploadSendsTheWorkerItsScheduleTransfersAndSpecialShiftsThenTheChange()
    {
        using var server = new Stend.Server();
        string a = Stend.NewDataFolder();
        // Wednesday of the chosen week, where the special shift goes.
        string sreda = D(Ponedelnik.AddDays(2));
        // Standard index 0 with brigade index 1, then a transfer from Monday to brigade picker
        // index 2 and a special shift starting 10:00 on Wednesday; SmenschikFromClient uploads all
        // of it.
        Stend.Phone(a, server.Address, Bistro("Сидоров", false, Standart(0, 1)).Concat(new[]
        {
            "date datePicker1 " + D(Ponedelnik), "answer Добавить перемещение", "tap PerevodToolbarItem", "pick PerevodBrigadaPicker 2", "tap PerevodButtonAdd",
            "date datePicker1 " + sreda, "answer Добавить особую смену", "tap PerevodToolbarItem", "time SmenatimePickerNachalo 10:00", "tap SmenaOButtonAdd",
            "tap SmenschikFromClient"
        }).ToArray());
        var (http, id, _) = Akkaunt(a, server);
        Employee s = Get<List<Employee>>(http, "S_AuId/" + id).Single();
        Assert.Equal("Сидоров", s.Nazvanie);
        // The worker's schedule group, found on the server by the worker's server Id.
        WorkGroup g = Get<List<WorkGroup>>(http, "G_SId/" + s.Id).Single();
        Assert.Equal(4, Get<List<Brigade>>(http, "B_GId/" + g.Id).Count);
        Assert.NotEmpty(Get<List<Shift>>(http, "Sm_GId/" + g.Id));
        // The first ten characters of Otschet are the dd.MM.yyyy date. Sorting the strings gives
        // the start assignment then the transfer: for example "01.05.…" sorts before "15.05.…",
        // because day 1 always comes before a Monday on day 15 to 28.
        Assert.Equal(new[] { D(Nachalo), D(Ponedelnik) }, Get<List<Assignment>>(http, "P_SId/" + s.Id).Select(p => p.Otschet![..10]).Order());
        Assert.Equal("10:00:00", Get<List<ScheduledShift>>(http, "Smo_SId/" + s.Id).Single().Nachalo);

        // A second run on the same folder edits the special shift and uploads again.
        string output = Stend.Phone(a, server.Address, "date datePicker1 " + sreda, "answer Изменить особую смену", "tap PerevodToolbarItem",
            "time SmenatimePickerNachalo 11:00", "tap SmenaOButtonAdd", "tap SmenschikFromClient");

        Assert.Contains("Изменили работника.", output);
        Assert.Equal("11:00:00", Get<List<ScheduledShift>>(http, "Smo_SId/" + s.Id).Single().Nachalo);
        // The re-upload still leaves exactly two assignments, so changing a worker does not
        // duplicate them on the server.
        Assert.Equal(2, Get<List<Assignment>>(http, "P_SId/" + s.Id).Count);
    }

    [Fact]
    public void DownloadOnASecondPhoneShowsTheSameCalendar()
    {
        using var server = new Stend.Server();
        string a = Stend.NewDataFolder(), a2 = Stend.NewDataFolder();
        // The same draw script is run on both phones, so their drawn output can be compared text
        // for text.
        string[] risunki =
        {
            "date datePicker1 " + D(Ponedelnik), "draw KalendarCanvas", "draw KalendarDenCanvas",
            "date datePicker1 " + D(Ponedelnik.AddDays(1)), "draw KalendarDenCanvas",
            "date datePicker1 " + D(Ponedelnik.AddDays(2)), "draw KalendarDenCanvas"
        };
        // Builds the same worker, transfer and special shift as the upload test, then uploads
        // before drawing.
        string first = Stend.Phone(a, server.Address, Bistro("Сидоров", false, Standart(0, 1)).Concat(new[]
        {
            "date datePicker1 " + D(Ponedelnik), "answer Добавить перемещение", "tap PerevodToolbarItem", "pick PerevodBrigadaPicker 2", "tap PerevodButtonAdd",
            "date datePicker1 " + D(Ponedelnik.AddDays(2)), "answer Добавить особую смену", "tap PerevodToolbarItem", "time SmenatimePickerNachalo 10:00", "tap SmenaOButtonAdd",
            "tap SmenschikFromClient"
        }).Concat(risunki).ToArray());
        // the second phone holds the same account's credentials
        var prefs = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(Path.Combine(a, "preferences.json")))!;
        // Gives the second folder the same LoginUser and PasportUser, with SchetchikZagruzok set
        // to 1, so it signs in to the first phone's account.
        File.WriteAllText(Path.Combine(a2, "preferences.json"), JsonSerializer.Serialize(new Dictionary<string, object>
            { ["LoginUser"] = prefs["LoginUser"], ["PasportUser"] = prefs["PasportUser"], ["SchetchikZagruzok"] = 1 }));

        // SmenschikFromServer downloads the account's workers before the same draws run.
        string second = Stend.Phone(a2, server.Address, new[] { "tap SmenschikFromServer" }.Concat(risunki).ToArray());

        // Risunki cuts each output at the first "> draw", so setup text that differs between the
        // phones is not compared.
        Assert.Contains("Смена особая", Risunki(first));
        Assert.Contains("Бригада № 3", Risunki(first));
        // Both phones must draw the calendar and each day identically.
        Assert.Equal(Risunki(first), Risunki(second));
        using var db = Stend.Db(a2);
        // The download brings both assignments and the one special shift into the second phone's
        // database.
        Assert.Equal(2, db.Table<Assignment>().Count());
        Assert.Single(db.Table<ScheduledShift>());
    }

    [Fact]
    public void QuickWorkerOnFirstLaunchIsUploadedAndOffersASubscriber()
    {
        using var server = new Stend.Server();
        string a = Stend.NewDataFolder();
        // A subscription is offered to a phone number instead of an IdUser.
        string output = Stend.Phone(a, server.Address, Bistro("Иванов", true).Concat(new[] { "type PodpiskaTelefUser 9001112233", "tap PodpiskaButtonAdd" }).ToArray());

        Assert.Contains("ПЕРЕХОД: Добавить подписку (NEPodpiski)", output);
        var (http, id, _) = Akkaunt(a, server);
        Employee s = Get<List<Employee>>(http, "S_AuId/" + id).Single();
        Booking po = Get<List<Booking>>(http, "Poes_SId/" + s.Id).Single();
        // A phone-number offer is stored with Confirmed 10, tied to the owner's account, and with
        // a DateTimeDelete in the current year.
        Assert.Equal(("9001112233", 10, id, DateTime.Now.Year), (po.TelefUser, po.Confirmed, po.UserAccountId, po.DateTimeDelete.Year));
    }

    [Fact]
    public void SubscriptionsOfAWorkerAreAddedEditedAndDeleted()
    {
        using var server = new Stend.Server();
        string a = Stend.NewDataFolder(), b = Stend.NewDataFolder();
        // B only presses back on the first page; the run gives its folder an account whose Id and
        // IdUser are read next.
        Stend.Phone(b, server.Address, "back");
        var (_, idB, idUserB) = Akkaunt(b, server);
        // Adds a phone-number subscription and one to B's IdUser from the first of the month to
        // Monday. It then edits row 1, the IdUser one, to end on Tuesday and deletes row 0.
        string output = Stend.Phone(a, server.Address, Bistro("Иванов", false).Concat(new[]
        {
            "answer Список подписок", "tap SmenschikToolbarItem",
            "answer Добавить", "tap Действия", "type PodpiskaTelefUser 9001112233", "tap PodpiskaButtonAdd",
            "answer Добавить", "tap Действия", "type PodpiskaIdUser " + idUserB, "date PodpiskaNachaloKalendar " + D(Nachalo), "date PodpiskaKonetsKalendar " + D(Ponedelnik), "tap PodpiskaButtonAdd",
            "select PodpiskiListViev 1", "answer Изменить", "tap Действия", "date PodpiskaKonetsKalendar " + D(Ponedelnik.AddDays(1)), "tap PodpiskaButtonAdd",
            "select PodpiskiListViev 0", "answer Удалить", "answer да", "tap Действия", "show"
        }).ToArray());

        Assert.Contains("Изменили подписку для работника - Иванов !", output);
        Assert.Contains("CollectionView PodpiskiListViev: 1 стр.", output);
        var (http, id, _) = Akkaunt(a, server);
        Booking po = Get<List<Booking>>(http, "Poes_SId/" + Get<List<Employee>>(http, "S_AuId/" + id).Single().Id).Single();
        // The surviving subscription points at B's IdUser and account Id and is still unconfirmed
        // (0).
        Assert.Equal((idUserB, idB, 0), (po.IdUser, po.UserAccountId, po.Confirmed));
        // KonetsKalendar comes back as text and is parsed with the ru-RU culture.
        Assert.Equal(Ponedelnik.AddDays(1), DateTime.Parse(po.KonetsKalendar!, Ru));
    }

    [Fact]
    public void SubscriberAcceptsAnOfferToItsAccountAndDeclinesOneToItsPhone()
    {
        using var server = new Stend.Server();
        string a = Stend.NewDataFolder(), b = Stend.NewDataFolder(), c = Stend.NewDataFolder();
        Stend.Phone(b, server.Address, "back");
        Stend.Phone(c, server.Address, "back");
        // Only B's IdUser is needed; C is tied to the offer later through the phone number it
        // registers.
        string idUserB = Akkaunt(b, server).idUser;
        // the owner offers its worker to B's account for Monday to Wednesday, and to a phone number
        Stend.Phone(a, server.Address, Bistro("Иванов", true, Standart(2, 0)).Concat(new[]
        {
            "type PodpiskaIdUser " + idUserB, "date PodpiskaNachaloKalendar " + D(Ponedelnik), "date PodpiskaKonetsKalendar " + D(Ponedelnik.AddDays(2)), "tap PodpiskaButtonAdd",
            "answer Добавить подписчика", "tap SmenschikToolbarItem", "type PodpiskaTelefUser 9001112233", "tap PodpiskaButtonAdd"
        }).ToArray());
        var (http, id, _) = Akkaunt(a, server);
        int sid = Get<List<Employee>>(http, "S_AuId/" + id).Single().Id;

        // B: the offer is asked at start and accepted; its calendar shows the window's days only; then B drops the worker
        string outB = Stend.Phone(b, server.Address, "show",
            "date datePicker1 " + D(Ponedelnik.AddDays(1)), "draw KalendarDenCanvas",
            "date datePicker1 " + D(Ponedelnik.AddDays(3)), "draw KalendarDenCanvas");
        // C (no workers: the new worker page opens; back) registers its phone number; the phone offer is then asked and declined
        string outC = Stend.Phone(c, server.Address, "back", "answer Регистрация", "tap IdCanvas 10 10", "type UserLogin podpischik", "type UserPasport parol123",
            "type UserEmail c@example.com", "type UserTelefon 9001112233", "answer OK", "answer нет", "tap ButtonRegist");

        Assert.Contains("Принять подписку пользователя с Id - " + idUserB + "\nНа работника - Иванов", outB);
        Assert.Contains("Picker SmeschikPicker: [Иванов] из 1: Иванов", outB);
        // Splitting on the day canvas header gives dni[1] for Tuesday's drawing and dni[2] for
        // Thursday's; dni[0] is everything before.
        string[] dni = outB.Split("== KalendarDenCanvas");
        Assert.Contains("Графика  Дневной 1 смена. 5/2", dni[1]);
        Assert.DoesNotContain("Графика", dni[2]);
        Assert.Contains("Отклонили подписку для работника - Иванов", outC);
        List<Booking> poes = Get<List<Booking>>(http, "Poes_SId/" + sid);
        // Accepting sets Confirmed to 1.
        Assert.Equal(1, poes.Single(p => p.IdUser == idUserB).Confirmed);
        Booking telef = poes.Single(p => p.TelefUser == "9001112233");
        // Declining sets Confirmed to 2 and records C's IdUser on the phone-number offer.
        Assert.Equal((2, Akkaunt(c, server).idUser), (telef.Confirmed, telef.IdUser));

        // the subscribed worker deleted from B's list declines its subscription
        Stend.Phone(b, server.Address, "show", "answer Список работников", "tap SmenschikToolbarItem", "select SmenschikiListViev 0", "answer Удалить", "answer да", "tap Действия");
        // After B deletes the subscribed worker from its list, every offer for that worker on the
        // server reads 2.
        Assert.All(Get<List<Booking>>(http, "Poes_SId/" + sid), p => Assert.Equal(2, p.Confirmed));
    }

    [Fact]
    public void SubscriptionWhoseValidityEndedIsNotOfferedAtStart()
    {
        using var server = new Stend.Server();
        string a = Stend.NewDataFolder(), b = Stend.NewDataFolder();
        Stend.Phone(b, server.Address, "back");
        string idUserB = Akkaunt(b, server).idUser;
        // The NachaloParam and KonetsParam validity dates, ten days ago and yesterday, put the
        // offer's validity wholly in the past.
        Stend.Phone(a, server.Address, Bistro("Иванов", true).Concat(new[]
        {
            "type PodpiskaIdUser " + idUserB, "date PodpiskaNachaloParam " + D(DateTime.Today.AddDays(-10)),
            "date PodpiskaKonetsParam " + D(DateTime.Today.AddDays(-1)), "tap PodpiskaButtonAdd"
        }).ToArray());

        string outB = Stend.Phone(b, server.Address, "show");
        // B is neither asked about the expired offer nor given the worker.
        Assert.DoesNotContain("Принять подписку", outB);
        Assert.DoesNotContain("Иванов", outB);
    }

    // ---------- rules ----------

    [Fact]
    public void WorkerListColoursWorkersByOwner()
    {
        // AppGlobals.Autor is static, so it is saved here and put back in finally even when an
        // assertion fails.
        UserAccount? autor = AppGlobals.Autor;
        // Account Id 7 is what makes owner 7 count as own below.
        AppGlobals.Autor = new UserAccount { Id = 7 };
        try
        {
            Smenschiki page = new();
            var list = (CollectionView)page.FindByName("SmenschikiListViev");
            // Builds a fresh item view from the list's template for an Employee with the given
            // owner and reads the background of its first Label.
            string Tsvet(int owner)
            {
                var grid = (Grid)list.ItemTemplate.CreateContent();
                grid.BindingContext = new Employee { UserAccountId = owner, Nazvanie = "x", Otschet = "01.12.2026 00:00:00" };
                return ((Label)grid.Children[0]).BackgroundColor.ToArgbHex();
            }
            // Owner 0 means the worker is on the phone only.
            Assert.Equal(Colors.RoyalBlue.ToArgbHex(), Tsvet(0));     // local
            // An owner equal to AppGlobals.Autor.Id (7) means the worker is the user's own,
            // uploaded one.
            Assert.Equal(Colors.LimeGreen.ToArgbHex(), Tsvet(7));     // own, on the server
            // Any other owner, here 8, is a subscribed worker.
            Assert.Equal(Colors.Orange.ToArgbHex(), Tsvet(8));        // subscribed
        }
        finally { AppGlobals.Autor = autor; }
    }

    [Fact]
    public void UploadStopsAtFiveWorkersAndTenSchedulesOfTheAccount()
    {
        using var server = new Stend.Server();
        string a = Stend.NewDataFolder();
        // B-style single run: only to get an account before seeding the server.
        Stend.Phone(a, server.Address, "back");
        var (http, _, _) = Akkaunt(a, server);
        // Four workers posted straight to the server, so the phone's first worker is the fifth.
        for (int i = 0; i < 4; i++) http.PostAsJsonAsync("S", new Employee { Unikal = Guid.NewGuid(), Nazvanie = "Сервер " + i, IsOwn = 1, Otschet = D(Nachalo) }).Result.EnsureSuccessStatusCode();
        // Ten schedules posted, so the fifth worker's new schedule is over the limit.
        for (int i = 0; i < 10; i++) http.PostAsJsonAsync("G", new WorkGroup { Unikal = Guid.NewGuid(), Nazvanie = "График " + i, Otschet = D(Nachalo) }).Result.EnsureSuccessStatusCode();

        // the fifth worker goes up without its new schedule; the sixth does not go up
        string output = Stend.Phone(a, server.Address, new[] { "answer Добавить", "tap SmenschikToolbarItem" }.Concat(Bistro("Пятый", false, Standart(2, 0)))
            .Concat(new[] { "answer Добавить", "tap SmenschikToolbarItem" }).Concat(Bistro("Шестой", false)).ToArray());

        Assert.Contains("Превышение лимита количества выгруженных графиков. - 10", output);
        Assert.Contains("Превышение лимита количества выгруженных работников. - 5", output);
        var (_, id, _) = Akkaunt(a, server);
        // Five workers: the four seeded plus Пятый.
        Assert.Equal(5, Get<List<Employee>>(http, "S_AuId/" + id).Count);
        Assert.Equal(10, Get<List<WorkGroup>>(http, "G_AuId/" + id).Count);
        using var db = Stend.Db(a);
        // Шестой stays local only, still with server Id 0.
        Assert.Equal(0, db.Table<Employee>().First(s => s.Nazvanie == "Шестой").Id);
    }

    /// <summary>A canvas that counts the day cells the month calendar fills with a shift's colour.</summary>
    public class SchetCanvas : DispatchProxy
    {
        /// <summary>
        /// Count of matching fills, read back after a Draw.
        /// </summary>
        public int Smeni;
        /// <summary>
        /// DispatchProxy routes every ICanvas call here, so the drawable can draw without a real
        /// surface.
        /// </summary>
        protected override object? Invoke(MethodInfo? method, object?[]? args)
        {
            // Counts only the five-argument FillRoundedRectangle calls whose third argument, the
            // width in ICanvas's (x, y, width, height, radius) overload, is exactly 52; the cast
            // unboxes the float argument.
            if (method!.Name == "FillRoundedRectangle" && args!.Length == 5 && (float)args[2]! == 52) Smeni++;
            // Text measurement gets a fixed non-zero size.
            if (method.Name == "GetStringSize") return new SizeF(10, 10);
            // Other value-type results get their default, and void and reference-type results get
            // null.
            return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
        }
    }

    [Fact]
    public void SubscribedWorkersCalendarShowsOnlyTheSubscriptionWindow()
    {
        // The fixture is built in the app's App.BModelRepo after ReloadBaza is called on it.
        BModel db = App.BModelRepo;
        db.ReloadBaza();
        // The test relies on this group giving a shift on every day of December 2026, as the
        // expected 31 for a whole month shows.
        WorkGroup g = new() { Unikal = Guid.NewGuid(), Nazvanie = "Каждый день", Otschet = "01.12.2026", DenPoShab = 1, DayCount = 1, KBrigad = 1, KSmen = 1, Massiv = "1", ShiftKindId = 1 };
        db.AddG(g);
        Brigade br = new() { Unikal = Guid.NewGuid(), Nazvanie = "Бригада 1", Nomer = 1, WorkGroupId = g.WorkGroupKey };
        db.AddB(br);
        db.AddSm(new Shift { Unikal = Guid.NewGuid(), Nazvanie = "Дневная", Nomer = 1, DayNumber = 0, Nachalo = "08:00", Konets = "20:00", Tsvet = "green", WorkGroupId = g.WorkGroupKey });
        // Id 5 matches the Booking's EmployeeId below; UserAccountId is overwritten on each Smeni
        // call.
        Employee s = new() { Unikal = Guid.NewGuid(), Nazvanie = "Иванов", Id = 5, UserAccountId = 8, Sozdan = "01.12.2026" };
        db.AddS(s);
        // The assignment starts on 1 December and its end date is far past the month, so only
        // ownership and the subscription decide which days show.
        db.AddP(new Assignment { Unikal = Guid.NewGuid(), Sozdan = "01.12.2026", EmployeeId = s.EmployeeKey, BrigadeId = br.BrigadeKey, Otschet = "01.12.2026", Okonchan = "31.12.9999", Kind = 0 });
        UserAccount? autor = AppGlobals.Autor;
        AppGlobals.Autor = new UserAccount { Id = 7 };
        try
        {
            // Sets the owner and the subscription state, draws December 2026 and returns how many
            // day cells were filled.
            int Smeni(int owner, bool podpiska)
            {
                s.UserAccountId = owner;
                // PoList is cleared each time so a booking from a previous call cannot leak into
                // the next.
                AppGlobals.PoList.Clear();
                if (podpiska) AppGlobals.PoList.Add(new Booking { EmployeeId = 5, NachaloKalendar = "10.12.2026 00:00:00", KonetsKalendar = "20.12.2026 00:00:00", Confirmed = 1 });
                // The window is set both in the booking and in CalendarState; without a
                // subscription both bounds are default.
                CalendarState.VremiaKalendarPoNachalo = podpiska ? new DateTime(2026, 12, 10) : default;
                CalendarState.VremiaKalendarPoKonets = podpiska ? new DateTime(2026, 12, 20) : default;
                CalendarState.SmencchikKalendar = s;
                // The 15th puts the calendar on December 2026.
                CalendarState.VremiaKalendar = new DateTime(2026, 12, 15);
                ICanvas canvas = DispatchProxy.Create<ICanvas, SchetCanvas>();
                new KalendarDrawable().Draw(canvas, new RectF(0, 0, 400, 304));
                return ((SchetCanvas)(object)canvas).Smeni;
            }
            // 10 to 20 December inclusive is 20 - 10 + 1 = 11 days.
            Assert.Equal(11, Smeni(8, true));    // subscribed: 10-20 December only
            // A worker from another account with no loaded subscription draws no shifts at all.
            Assert.Equal(0, Smeni(8, false));    // subscribed, no subscription loaded: nothing
            // An owner equal to Autor.Id (7) shows all 31 days of December.
            Assert.Equal(31, Smeni(7, false));   // own: the whole month
            // A local worker (owner 0) also shows the whole month.
            Assert.Equal(31, Smeni(0, false));   // local: the whole month
        }
        finally { AppGlobals.Autor = autor; AppGlobals.PoList.Clear(); CalendarState.SmencchikKalendar = null; }
    }
}
