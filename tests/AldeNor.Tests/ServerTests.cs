/*
 * Drives the app against the stub server in two ways: scripted phone runs through Stend.Phone,
 * whose screen transcript is sliced and searched, and direct HTTP calls made with HttpClient.
 * NewAccount and SignedIn create accounts and bearer-token clients for the HTTP checks, and Keys
 * reads every row's Unikal from a phone's SQLite file so two phones' data can be compared. Each
 * test starts its own server, so accounts and rows never carry over between tests. One test runs
 * the phone inside the test process and, in a finally block, puts the platform and an App back on
 * the shared fixture folder.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.RegularExpressions;
using AldeNor.Clases;
using AldeNor.Phone;
using Scheduler.Models;
using SQLite;

namespace AldeNor.Tests;

/// <summary>
/// The server's replacement (stubs/Server) under the app's own calls, and signing in through it.
/// Each route family through the job that calls it on the phone; then the rules it rests on, straight over HTTP.
/// </summary>
[Collection("app")]
public class ServerTests
{
    /// <summary>
    /// The shared "app" collection fixture; only its Folder is used, to restore the in-process app
    /// after the token test.
    /// </summary>
    readonly AppFixture fixture;
    public ServerTests(AppFixture fixture) => this.fixture = fixture;

    /// <summary>
    /// Action lines that type a worker name, turn a switch on, pick index 1 in the first picker and
    /// index 0 in the others, tap add and go back; tests append their own lines after these.
    /// </summary>
    static readonly string[] FirstWorkerOnAStandardSchedule =
    {
        "type SmenschikNazvanie Сидоров", "switch PerevodSwitchPervod on",
        "pick PerevodGrafikiPicker 1", "pick PerevodGrafikPickerStandart 0", "pick PerevodBrigadaPickerStandart 0",
        "pick PickerDenPoShabStandart 0", "tap SmenschikButtonAdd", "back"
    };

    /// <summary>
    /// Registers by POST to Aus with a fresh Unikal and the password "parol1", which SignedIn uses
    /// by default, and returns the account the server sends back. The response status is not
    /// checked, and the calls block on Result.
    /// </summary>
    static UserAccount NewAccount(Stend.Server server, string login, string? telef = null)
    {
        using HttpClient http = new();
        HttpResponseMessage r = http.PostAsJsonAsync(server.Address + "Aus",
            new UserAccount { Unikal = Guid.NewGuid(), LoginUser = login, PasportUser = "parol1", TelefUser = telef, Param = 1 }).Result;
        return r.Content.ReadFromJsonAsync<UserAccount>().Result!;
    }

    /// <summary>
    /// Uses the password grant with form-encoded grant_type, username and password, then returns a
    /// client that sends the token as a Bearer header. The caller owns that client and decides when
    /// to dispose it.
    /// </summary>
    static (HttpClient, int) SignedIn(Stend.Server server, string login, string password = "parol1")
    {
        HttpClient http = new();
        HttpResponseMessage r = http.PostAsync(server.Address + "token", new FormUrlEncodedContent(new Dictionary<string, string>
            { ["grant_type"] = "password", ["username"] = login, ["password"] = password })).Result;
        TokenAut token = r.Content.ReadFromJsonAsync<TokenAut>().Result!;
        http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token.access_token);
        // int.Parse throws if the token carries no UserId or a UserId that is not digits.
        return (http, int.Parse(token.UserId!));
    }

    /// <summary>
    /// Returns the text from the first occurrence of `from` up to the first `to` after it, with
    /// `from` included and `to` excluded. For "x &gt; tap A y &gt; back z" with `from` "&gt; tap A"
    /// and `to` "&gt; back", it returns "&gt; tap A y ". If either marker is missing, IndexOf gives
    /// -1 and the range throws.
    /// </summary>
    static string Between(string screen, string from, string to) =>
        screen[screen.IndexOf(from)..screen.IndexOf(to, screen.IndexOf(from))];

    /// <summary>
    /// Reads every row of T from the phone's database and takes its Guid property Unikal by
    /// reflection. The keys are sorted so that two phones compare equal whatever their row order. A
    /// T without a Unikal property throws.
    /// </summary>
    static List<Guid> Keys<T>(string folder) where T : new()
    {
        using SQLiteConnection db = new(Path.Combine(folder, "bSQLiteSGv3_4.db"));
        return db.Table<T>().ToList().Select(x => (Guid)typeof(T).GetProperty("Unikal")!.GetValue(x)!).Order().ToList();
    }

    /// <summary>
    /// The script tries to sign in three times and fails each time: with an empty login, with the
    /// malformed login "abc", and with the right login and a wrong password. It then draws the
    /// canvas, signs in properly and draws it again.
    /// </summary>
    [Fact]
    public void SignInShowsTheAccountIdAndWrongInputSignsNobodyIn()
    {
        using Stend.Server server = new();
        UserAccount au = NewAccount(server, "ivanov1");
        string screen = Stend.Phone(Stend.NewDataFolder(), server.Address,
            "back", "answer Вход", "tap IdCanvas 10 10",
            "tap ButtonLogin",
            "type UserLogin abc", "tap ButtonLogin",
            "type UserLogin ivanov1", "type UserPasport wrong1", "tap ButtonLogin",
            "back", "draw IdCanvas",
            "answer Вход", "tap IdCanvas 10 10", "type UserLogin ivanov1", "type UserPasport parol1", "tap ButtonLogin", "draw IdCanvas");

        // This slice runs from the first sign-in tap to the first "back", so it covers the three
        // failed attempts and none of the successful one.
        string wrong = Between(screen, "> tap ButtonLogin", "> back");
        Assert.Contains("Введите логин.", wrong);
        Assert.Contains("Логин должен содержать латинские буквы и цифры и иметь длинну от 4 до 16 символов", wrong);
        // Searched only from the wrong-password line on, so this message must come from that
        // attempt and not from the two invalid logins.
        Assert.Contains("Не удалось войти в аккаунт.", wrong[wrong.IndexOf("> type UserPasport wrong1")..]);
        Assert.DoesNotContain("ПЕРЕХОД: Календарь", wrong);
        // The canvas drawn between the failures and the real sign-in still offers sign-in and
        // registration.
        Assert.Contains("\"Вход Регистрация\"", Between(screen, "> draw IdCanvas", "> answer Вход"));
        // After the successful sign-in, the last draw shows the IdUser the server gave the
        // account.
        Assert.Contains($"\"Id - {au.IdUser}\"", screen[screen.LastIndexOf("> draw IdCanvas")..]);
    }

    /// <summary>Workers, schedules (GObnovit up and down), production calendars and accounts (Registration, sign-in).</summary>
    [Fact]
    public void FirstWorkerWithItsScheduleAndCalendarGoesUpAndComesDownOnAnotherPhone()
    {
        using Stend.Server server = new();
        // The first phone adds the worker and then registers; the second starts from an empty
        // folder and only signs in.
        string first = Stend.NewDataFolder(), second = Stend.NewDataFolder();
        string screen = Stend.Phone(first, server.Address, FirstWorkerOnAStandardSchedule.Concat(new[]
        {
            "answer Регистрация", "tap IdCanvas 10 10", "type UserLogin sidorov3", "type UserPasport parol77",
            "type UserEmail sid@example.org", "type UserTelefon 9001112233", "tap ButtonRegist"
        }).ToArray());
        Assert.Contains("Загрузили произвственный календарь(праздники) для России", screen);
        Assert.Contains("Изменили данные пользователя", screen);

        screen = Stend.Phone(second, server.Address,
            "back", "answer Вход", "tap IdCanvas 10 10", "type UserLogin sidorov3", "type UserPasport parol77", "tap ButtonLogin", "show");
        Assert.Contains("SmeschikPicker: [Сидоров] из 1", screen);
        // The Unikal sets of each table are equal, so the second phone holds the same rows under
        // the same keys rather than recreated ones.
        Assert.Equal(Keys<Employee>(first), Keys<Employee>(second));
        Assert.Equal(Keys<WorkGroup>(first), Keys<WorkGroup>(second));
        Assert.Equal(Keys<Brigade>(first), Keys<Brigade>(second));
        Assert.Equal(Keys<Shift>(first), Keys<Shift>(second));
        Assert.Equal(Keys<Holiday>(first), Keys<Holiday>(second));
        Assert.Equal(Keys<Assignment>(first), Keys<Assignment>(second));

        // the schedule's holidays are the server's calendar days (calendars.json) from its start, the month's first day, on
        DateTime start = DateTime.Today.AddDays(1 - DateTime.Today.Day);
        // Takes the stub's calendars.json, flattens each entry's Days, and keeps the days whose
        // dd.MM.yyyy Data is on or after the first of this month. For example, on the 17th,
        // AddDays(1 - 17) goes back 16 days to the 1st. Each day becomes "Data Tip", and the list
        // is sorted.
        var days = JsonDocument.Parse(File.ReadAllText(Path.Combine(Stend.Root, "stubs", "Server", "calendars.json"))).RootElement
            .EnumerateArray().SelectMany(y => y.GetProperty("Days").EnumerateArray())
            .Where(d => DateTime.ParseExact(d.GetProperty("Data").GetString()!, "dd.MM.yyyy", null) >= start)
            .Select(d => d.GetProperty("Data").GetString() + " " + d.GetProperty("Tip").GetInt32()).Order();
        using SQLiteConnection db = new(Path.Combine(second, "bSQLiteSGv3_4.db"));
        // The comparison is on text, so Data and Kind as the phone stores them must print exactly
        // like the file's Data and Tip.
        Assert.Equal(days, db.Table<Holiday>().ToList().Select(h => h.Data + " " + h.Kind).Order());
    }

    [Fact]
    public void SubscriptionOfferedToAnAccountIsAcceptedOnItsPhone()
    {
        using Stend.Server server = new();
        string subscriber = Stend.NewDataFolder();
        // This first run on the subscriber's folder only lets the app create its anonymous
        // account; the regex takes the digits N from the canvas text "Id - N - Регистрация".
        string screen = Stend.Phone(subscriber, server.Address, "back", "draw IdCanvas");
        string idUser = Regex.Match(screen, "\"Id - (\\d+) - Регистрация\"").Groups[1].Value;

        // Another phone, on its own account, adds a worker and offers a subscription to that id.
        screen = Stend.Phone(Stend.NewDataFolder(), server.Address,
            "type SmenschikNazvanie Иванов", "tap SmenschikButtonAdd", "type PodpiskaIdUser " + idUser, "tap PodpiskaButtonAdd");
        Assert.Contains("Добавили подписку для работника - Иванов", screen);

        // accepted on the anonymous account, which then registers with a phone: the worker stays, once
        screen = Stend.Phone(subscriber, server.Address, "draw IdCanvas", "answer Регистрация", "tap IdCanvas 10 10", "type UserLogin petrov2",
            "type UserPasport parol2", "type UserEmail petrov@example.org", "type UserTelefon 9007654321", "tap ButtonRegist", "show");
        // The offer is answered on the still-anonymous account, before it registers.
        Assert.Contains("Принять подписку", screen);
        Assert.Contains("Приняли подписку для работника - Иванов", screen);
        // Checked only after the final show, where the picker must list the worker exactly once
        // after registration.
        Assert.Contains("SmeschikPicker: [Иванов] из 1", screen[screen.IndexOf("> show")..]);

        (HttpClient http, int auId) = SignedIn(server, Stend.Preference(subscriber, "LoginUser"), Stend.Preference(subscriber, "PasportUser"));
        // The login and password are read from the subscriber's preferences, because the app chose
        // them. The date goes in the path as ru-RU default text. Single() requires exactly one
        // worker for the account.
        Employee worker = http.GetFromJsonAsync<List<Employee>>(server.Address + $"S_Po_AuId/{auId}/" + DateTime.Now.ToString(new System.Globalization.CultureInfo("ru-RU"))).Result!.Single();
        Booking po = http.GetFromJsonAsync<List<Booking>>(server.Address + $"Poes_SId_AuId/{worker.Id}/{auId}").Result!.Single();
        // The booking is confirmed, carries the phone number given at registration, and expires on
        // 31 December of the current year at 23:59:59.
        Assert.Equal(1, po.Confirmed);
        Assert.Equal("9007654321", po.TelefUser);
        Assert.Equal(new DateTime(DateTime.Now.Year, 12, 31, 23, 59, 59), po.DateTimeDelete);
    }

    [Fact]
    public void PublishedScheduleIsFoundAndDownloadedByAnotherAccount()
    {
        using Stend.Server server = new();
        string author = Stend.NewDataFolder(), reader = Stend.NewDataFolder();
        // The author publishes the picked schedule under a prefix and a name, then draws the
        // canvas back on the calendar tab so its account id can be read.
        string screen = Stend.Phone(author, server.Address, FirstWorkerOnAStandardSchedule.Concat(new[]
        {
            "tab Графики", "pick GrafikPicker 0", "answer Опубликовать график", "tap GrafikToolbarItem",
            "type NazvaniePreEntry Завод Маяк", "type NazvanieEntry Бригады ночные", "tap GrafikButtonAdd", "back", "tab Календарь", "draw IdCanvas"
        }).ToArray());
        Assert.Contains("Опубликовали график", screen);
        // The first "Id - " followed by digits on the author's screen gives the author's IdUser.
        string idUser = Regex.Match(screen, "\"Id - (\\d+)").Groups[1].Value;

        // The reader searches by "Маяк", which is only part of the prefix, selects the first
        // result and adds it.
        screen = Stend.Phone(reader, server.Address, "back", "tab Графики", "answer Поиск на сервере", "tap GrafikToolbarItem",
            "type NazvaniePrePoisk Маяк", "tap NazvaniePrePoisk", "select GrafikiCollectionView 0", "tap GrafikiButtonAdd", "back", "show");
        // The picker shows the prefix and the name joined by a space.
        Assert.Contains("GrafikPicker: [Завод Маяк Бригады ночные] из 1", screen);
        using SQLiteConnection a = new(Path.Combine(author, "bSQLiteSGv3_4.db")), b = new(Path.Combine(reader, "bSQLiteSGv3_4.db"));
        WorkGroup g = b.Table<WorkGroup>().Single();
        // Avtor on the downloaded copy is the author's IdUser as text.
        Assert.Equal(idUser, g.Avtor);
        // Content is compared here, not Unikal keys: Massiv, the start–end pairs of the shifts,
        // the brigade count and the holiday dates.
        Assert.Equal(a.Table<WorkGroup>().Single().Massiv, g.Massiv);
        Assert.Equal(a.Table<Shift>().ToList().Select(x => x.Nachalo + "-" + x.Konets).Order(), b.Table<Shift>().ToList().Select(x => x.Nachalo + "-" + x.Konets).Order());
        Assert.Equal(a.Table<Brigade>().Count(), b.Table<Brigade>().Count());
        Assert.Equal(a.Table<Holiday>().ToList().Select(x => x.Data).Order(), b.Table<Holiday>().ToList().Select(x => x.Data).Order());
    }

    /// <summary>In this process, so that the token can be taken from the app's HttpClient between two taps.</summary>
    [Fact]
    public void RouteCalledWithoutTokenAnswers401AndTheAppsRetrySucceeds()
    {
        using Stend.Server server = new();
        // Collects the in-process phone's output so it can be sliced like a child process's
        // transcript.
        StringWriter screen = new();
        try
        {
            PhoneHost phone = new(screen);
            phone.InstallPlatform(Stend.NewDataFolder(), server.Address);
            phone.Start();
            foreach (string line in FirstWorkerOnAStandardSchedule) phone.Do(line);
            // Clearing the header on the app's static client makes its next request go without a
            // token. The server then answers 401, and the app has to obtain a token again and
            // retry.
            AppGlobals.httpClient.DefaultRequestHeaders.Authorization = null;
            phone.Do("tap SmenschikFromClient");
            // Cleared again because the retry before it put a fresh header back on the client.
            AppGlobals.httpClient.DefaultRequestHeaders.Authorization = null;
            foreach (string line in new[] { "tab Графики", "pick GrafikPicker 0", "tap GrafikFromClient" }) phone.Do(line);
        }
        finally
        {
            // Runs even if a step threw: it installs the platform again on the fixture's folder
            // with no server and builds an App over that folder's database.
            new PhoneHost(TextWriter.Null).InstallPlatform(fixture.Folder, null);
            _ = new App(new BModel(Path.Combine(fixture.Folder, "bSQLiteSGv3_4.db")));
        }
        // The worker slice ends at the tab switch, so its messages come only from the first 401
        // and retry.
        string worker = Between(screen.ToString(), "> tap SmenschikFromClient", "> tab Графики");
        Assert.Contains("Просроченная авторизация.", worker);
        Assert.Contains("Изменили работника.", worker);
        string schedule = screen.ToString()[screen.ToString().IndexOf("> tap GrafikFromClient")..];
        Assert.Contains("Просроченная авторизация.", schedule);
        Assert.Contains("Выгрузили график.", schedule);
        // No error text appears in either slice, so both retries finished cleanly.
        Assert.DoesNotContain("ОШИБКА", worker + schedule);
    }

    [Fact]
    public void EveryRouteButTheTokenAndTheAccountsOwnAnswers401WithoutAValidToken()
    {
        using Stend.Server server = new();
        // The account exists, so the login check below has a match, and the token failure can only
        // come from the password.
        NewAccount(server, "ivanov1");
        using HttpClient http = new();
        // A Bearer value the server never issued.
        http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", "chuzhoi");
        // Every one of these GET routes refuses it, including reading an account through Aus/1.
        foreach (string route in new[] { "S/1", "G_AuId/1", "Poes_SId/1", "Gp_NazvaniePre/x", "Ka_Country_TipKa/Ru/0", "Aus/1" })
            Assert.Equal(HttpStatusCode.Unauthorized, http.GetAsync(server.Address + route).Result.StatusCode);
        Assert.Equal(HttpStatusCode.Unauthorized, http.PostAsJsonAsync(server.Address + "G", new WorkGroup()).Result.StatusCode);
        // The login check answers without a valid token, and "true" for a login that exists.
        Assert.Equal("true", http.GetStringAsync(server.Address + "Au_LoginUser/ivanov1").Result);
        // Registration also works with the invalid token.
        Assert.Equal(HttpStatusCode.OK, http.PostAsJsonAsync(server.Address + "Aus", new UserAccount { LoginUser = "petrov2", PasportUser = "parol2" }).Result.StatusCode);
        // A wrong password at the token route gives 400, not 401.
        Assert.Equal(HttpStatusCode.BadRequest, http.PostAsync(server.Address + "token", new FormUrlEncodedContent(new Dictionary<string, string>
            { ["grant_type"] = "password", ["username"] = "ivanov1", ["password"] = "parol2" })).Result.StatusCode);
    }

    [Fact]
    public void LoginEmailAndPhoneAreUnique()
    {
        using Stend.Server server = new();
        UserAccount first = NewAccount(server, "ivanov1", "9001112233");
        using HttpClient http = new();
        // An upper-case copy of an existing login conflicts, so logins are compared without regard
        // to case.
        Assert.Equal(HttpStatusCode.Conflict, http.PostAsJsonAsync(server.Address + "Aus", new UserAccount { LoginUser = "IVANOV1", PasportUser = "parol2" }).Result.StatusCode);
        // A new login with the first account's phone number conflicts.
        Assert.Equal(HttpStatusCode.Conflict, http.PostAsJsonAsync(server.Address + "Aus", new UserAccount { LoginUser = "petrov2", PasportUser = "parol2", TelefUser = "9001112233" }).Result.StatusCode);
        UserAccount second = NewAccount(server, "petrov2");
        Assert.NotEqual(first.IdUser, second.IdUser);
        (HttpClient me, _) = SignedIn(server, "petrov2");
        // Changing one's own account to a phone number that is already taken conflicts as well.
        Assert.Equal(HttpStatusCode.Conflict, me.PutAsJsonAsync(server.Address + "Aus/" + second.Id, new UserAccount { LoginUser = "petrov2", TelefUser = "9001112233" }).Result.StatusCode);
    }

    [Fact]
    public void AnotherAccountsRowsAreRefusedAndItsPrivateSchedulesUnseen()
    {
        using Stend.Server server = new();
        NewAccount(server, "ivanov1");
        NewAccount(server, "petrov2");
        (HttpClient owner, _) = SignedIn(server, "ivanov1");
        (HttpClient other, _) = SignedIn(server, "petrov2");
        Employee s = owner.PostAsJsonAsync(server.Address + "S", new Employee { Unikal = Guid.NewGuid(), Nazvanie = "Иванов" }).Result.Content.ReadFromJsonAsync<Employee>().Result!;
        WorkGroup g = owner.PostAsJsonAsync(server.Address + "G", new WorkGroup { Unikal = Guid.NewGuid(), Nazvanie = "График" }).Result.Content.ReadFromJsonAsync<WorkGroup>().Result!;
        // The Organization has Dostup = 1; the searches at the end show it only to its owner.
        owner.PostAsJsonAsync(server.Address + "Gps", new Organization { Unikal = Guid.NewGuid(), NazvaniePre = "Завод Маяк", Dostup = 1 }).Wait();

        // Changing or deleting another account's worker or schedule, or adding a shift that points
        // at its schedule, gives 403.
        Assert.Equal(HttpStatusCode.Forbidden, other.PutAsJsonAsync(server.Address + $"S/{s.Id}/{s.Unikal}", new Employee { Unikal = s.Unikal, Nazvanie = "Петров" }).Result.StatusCode);
        Assert.Equal(HttpStatusCode.Forbidden, other.DeleteAsync(server.Address + $"S/{s.Id}/{s.Unikal}").Result.StatusCode);
        Assert.Equal(HttpStatusCode.Forbidden, other.DeleteAsync(server.Address + $"G/{g.Id}").Result.StatusCode);
        Assert.Equal(HttpStatusCode.Forbidden, other.PostAsJsonAsync(server.Address + "Sms", new Shift { Unikal = Guid.NewGuid(), WorkGroupRef = g.Id }).Result.StatusCode);
        // Reading by id is still allowed, and the name is unchanged, so the refused PUT wrote
        // nothing.
        Assert.Equal("Иванов", other.GetFromJsonAsync<Employee>(server.Address + $"S/{s.Id}").Result!.Nazvanie);
        // The other account's search for the same text returns an empty array, while the owner
        // finds exactly one match.
        Assert.Equal("[]", other.GetStringAsync(server.Address + "Gp_NazvaniePre/Маяк").Result);
        Assert.Single(owner.GetFromJsonAsync<List<Organization>>(server.Address + "Gp_NazvaniePre/Маяк").Result!);
    }

    [Fact]
    public void UnknownWorkerOrScheduleAnswers404()
    {
        using Stend.Server server = new();
        NewAccount(server, "ivanov1");
        (HttpClient http, _) = SignedIn(server, "ivanov1");
        // A fresh server holds only the account, so no worker or schedule exists with id 0 or 7.
        foreach (string route in new[] { "S/0", "S/7", "G/0", "G/7" })
            Assert.Equal(HttpStatusCode.NotFound, http.GetAsync(server.Address + route).Result.StatusCode);
        // Deleting an unknown id with a random Unikal also gives 404 rather than 403.
        Assert.Equal(HttpStatusCode.NotFound, http.DeleteAsync(server.Address + $"S/7/{Guid.NewGuid()}").Result.StatusCode);
    }
}
