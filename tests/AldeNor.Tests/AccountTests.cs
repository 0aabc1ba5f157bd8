/*
 * Each test starts its own Stend.Server and a fresh data folder, runs the phone app through a
 * Stend.Phone script, and then checks three things: the printed output, the preferences file, and
 * the account the server returns over HTTP. Tests set up state before a run by writing the
 * preferences JSON or creating the SQLite tables directly. Account signs in through the token
 * endpoint and reads the account back. NewAccount posts an account straight to the server, and the
 * Id it gets back also shows how many accounts exist. InOrder checks that printed lines appear in
 * sequence, and Lines splices the shared Fields steps into a script.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using Scheduler.Models;
using SQLite;

namespace AldeNor.Tests;

/// <summary>The first-launch account, registration, account data and sign-out, against the server's replacement.</summary>
public class AccountTests
{
    static string PrefsFile(string folder) => Path.Combine(folder, "preferences.json");
    /// <summary>
    /// The whole file is replaced with the object's serialized properties, so any key the object
    /// lacks is absent; tests pass anonymous objects to preset counters and credentials.
    /// </summary>
    static void SetPrefs(string folder, object prefs) => File.WriteAllText(PrefsFile(folder), JsonSerializer.Serialize(prefs));

    /// <summary>The account as the server holds it, signed in with its login and password (null if they don't sign in).</summary>
    static UserAccount? Account(Stend.Server server, string login, string password)
    {
        using HttpClient http = new();
        // The password grant is sent as form fields, with the path appended directly to the server
        // address.
        HttpResponseMessage r = http.PostAsync(server.Address + "token", new FormUrlEncodedContent(new Dictionary<string, string>
            { ["grant_type"] = "password", ["username"] = login, ["password"] = password })).Result;
        // A refused sign-in returns null instead of throwing, which lets the limit test assert
        // that an account was never created.
        if (!r.IsSuccessStatusCode) return null;
        // Blocking on Result keeps every helper synchronous; the token supplies both the bearer
        // string and the UserId used in the next request.
        TokenAut token = r.Content.ReadFromJsonAsync<TokenAut>().Result!;
        // The bearer header is set on the same client before the GET, so the account request is
        // authorized with the token just issued.
        http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token.access_token);
        return http.GetFromJsonAsync<UserAccount>(server.Address + "Aus/" + token.UserId).Result;
    }

    /// <summary>An account made on the server by someone else (another phone).</summary>
    static UserAccount NewAccount(Stend.Server server, string login, int param = 1, string? telef = null)
    {
        using HttpClient http = new();
        // A fresh Unikal makes each call a distinct account; the password matches the one in
        // Fields and in the later sign-ins, so Account can sign in as it.
        UserAccount au = new() { Unikal = Guid.NewGuid(), LoginUser = login, PasportUser = "pass1234", EmailUser = login + "@mail.ru", TelefUser = telef, Param = param };
        // The server's copy is returned because only it carries the assigned Id, which tests
        // compare to count how many accounts exist.
        return http.PostAsJsonAsync(server.Address + "Aus", au).Result.Content.ReadFromJsonAsync<UserAccount>().Result!;
    }

    /// <summary>Each part is found in the output after the one before.</summary>
    static void InOrder(string output, params string[] parts)
    {
        // at is the search start and moves past the end of each match, so parts must appear in the
        // given order without overlapping.
        int at = 0;
        foreach (string part in parts)
        {
            int i = output.IndexOf(part, at, StringComparison.Ordinal);
            // The failure message names the missing part and the position where the search began.
            Assert.True(i >= 0, "нет «" + part + "» после позиции " + at);
            at = i + part.Length;
        }
    }

    /// <summary>
    /// Four steps fill the registration form with a valid login, password, email and phone; later
    /// sign-ins use these same login and password values.
    /// </summary>
    static readonly string[] Fields = { "type UserLogin ivanov1", "type UserPasport pass1234", "type UserEmail ivanov@mail.ru", "type UserTelefon 9001234567" };
    /// <summary>
    /// Each string[] argument is spliced in place and any other argument is cast to string, so
    /// anything else throws; for example, Lines("back", Fields) gives five steps.
    /// </summary>
    static string[] Lines(params object[] parts) => parts.SelectMany(p => p as string[] ?? new[] { (string)p }).ToArray();

    [Fact]
    public void FirstLaunchCreatesAnAccountAndTheNextSignsInWithIt()
    {
        using Stend.Server server = new();
        string folder = Stend.NewDataFolder();
        string first = Stend.Phone(folder, server.Address, "back", "draw IdCanvas");
        Assert.Contains("СТАРТ: Добавить (NESmenschiki)", first);
        // First launch stores a generated login and password in preferences, and the test uses
        // them to sign in on the server.
        string login = Stend.Preference(folder, "LoginUser");
        UserAccount au = Account(server, login, Stend.Preference(folder, "PasportUser"))!;
        // The account made on first launch has Param 10, while registering through the form (next
        // test) leaves it at 1.
        Assert.Equal(10, au.Param);
        Assert.Contains($"\"Id - {au.IdUser} - Регистрация\"", first);
        // The registration counter is 1 after first launch and is still 1 after the second launch.
        Assert.Equal("1", Stend.Preference(folder, "SchetchikRegistratsii"));

        string second = Stend.Phone(folder, server.Address, "back", "draw IdCanvas");
        Assert.Contains($"\"Id - {au.IdUser} - Регистрация\"", second);
        Assert.Equal(login, Stend.Preference(folder, "LoginUser"));
        Assert.Equal("1", Stend.Preference(folder, "SchetchikRegistratsii"));
        // The next posted account gets au.Id + 1 only if the second launch created no account of
        // its own.
        Assert.Equal(au.Id + 1, NewAccount(server, "drugoi").Id); // на сервере по-прежнему один аккаунт телефона
        Assert.DoesNotContain("ОШИБКА", first + second);
    }

    [Fact]
    public void RegistrationOfTheFirstLaunchAccountMakesItParam1()
    {
        using Stend.Server server = new();
        string folder = Stend.NewDataFolder();
        // Each answer step comes before the tap that raises the prompt it answers.
        string output = Stend.Phone(folder, server.Address, Lines("back", "answer Регистрация", "tap IdCanvas 10 10", Fields, "tap ButtonRegist", "draw IdCanvas"));
        UserAccount au = Account(server, "ivanov1", "pass1234")!;
        // Registering changes the first-launch account in place: it keeps Id 1, and Param drops
        // from 10 to 1.
        Assert.Equal((1, 1, "ivanov@mail.ru", "9001234567"), (au.Id, au.Param, au.EmailUser, au.TelefUser));
        // The message says the user's data was changed, not that a user was registered, because an
        // account already existed.
        InOrder(output, "ПЕРЕХОД: Изменить (Registration)", "Изменили данные пользователя Id - " + au.IdUser, $"\"Id - {au.IdUser}\" @");
        Assert.Equal("ivanov1", Stend.Preference(folder, "LoginUser"));
        Assert.DoesNotContain("ОШИБКА", output);
    }

    [Fact]
    public void NewRegistrationWhenNobodyIsSignedIn()
    {
        using Stend.Server server = new();
        string folder = Stend.NewDataFolder();
        // With a launch counter already set, the canvas shows the sign-in and registration prompt
        // instead of an account.
        SetPrefs(folder, new { SchetchikZagruzok = 1 }); // не первый запуск: аккаунт сам не создаётся
        string output = Stend.Phone(folder, server.Address, Lines("back", "draw IdCanvas", "answer Регистрация", "tap IdCanvas 10 10", Fields, "tap ButtonRegist", "draw IdCanvas"));
        UserAccount au = Account(server, "ivanov1", "pass1234")!;
        Assert.Equal(1, au.Param);
        InOrder(output, "\"Вход Регистрация\"", "ПЕРЕХОД: Регистрация (Registration)", "Зарегистрировали пользователя Id - " + au.IdUser, $"\"Id - {au.IdUser}\" @");
        // Registering from the signed-out state takes the counter from absent to 1.
        Assert.Equal("1", Stend.Preference(folder, "SchetchikRegistratsii"));
        Assert.DoesNotContain("ОШИБКА", output);
    }

    [Fact]
    public void AccountDataShowsTheAccountAndSavesChangedEmailAndPhone()
    {
        using Stend.Server server = new();
        // The account exists on the server with a phone number before the app runs, and the
        // preferences then sign the phone in as it.
        NewAccount(server, "petrov1", telef: "9001112233");
        string folder = Stend.NewDataFolder();
        SetPrefs(folder, new { SchetchikZagruzok = 1, LoginUser = "petrov1", PasportUser = "pass1234" });
        // The second show checks that the form, reopened from Настройки through ButtonUser, shows
        // the values that were just saved.
        string output = Stend.Phone(folder, server.Address, "back", "answer Данные аккаунта", "tap IdCanvas 10 10", "show",
            "type UserEmail novyi@mail.ru", "type UserTelefon 9007654321", "tap ButtonRegist", "tab Настройки", "tap ButtonUser", "show");
        InOrder(output, "МЕНЮ: Аккаунт [Данные аккаунта | Выход]", "Entry UserLogin: petrov1", "Entry UserEmail: petrov1@mail.ru", "Entry UserTelefon: 9001112233",
            "Изменили данные пользователя", "ВКЛАДКА: Настройки", "ПЕРЕХОД: Изменить (Registration)", "Entry UserEmail: novyi@mail.ru", "Entry UserTelefon: 9007654321");
        UserAccount au = Account(server, "petrov1", "pass1234")!;
        // The changed email and phone reach the server, not just the form.
        Assert.Equal(("novyi@mail.ru", "9007654321"), (au.EmailUser, au.TelefUser));
        Assert.DoesNotContain("ОШИБКА", output);
    }

    [Fact]
    public void SignOutForgetsTheAccountAndSignInBringsItsWorkerBack()
    {
        using Stend.Server server = new();
        string folder = Stend.NewDataFolder();
        // Adding the worker raises three prompts, answered OK, OK and нет. The first-launch
        // account is then registered, and Выход signs it out.
        string signOut = Stend.Phone(folder, server.Address, Lines(
            "type SmenschikNazvanie Иванов", "switch PerevodSwitchPervod on", "pick PerevodGrafikiPicker 1",
            "answer OK", "answer OK", "answer нет", "tap SmenschikButtonAdd",
            "answer Регистрация", "tap IdCanvas 10 10", Fields, "tap ButtonRegist",
            "answer Выход", "tap IdCanvas 10 10", "draw IdCanvas", "tab Настройки", "tap ButtonUser"));
        InOrder(signOut, "Добавили работника.", "ОТВЕТ: Выход", "\"Вход Регистрация\"", "Вы не вошли в аккаунт");
        // Signing out sets the stored login and password to empty strings instead of removing
        // them.
        Assert.Equal(("", ""), (Stend.Preference(folder, "LoginUser"), Stend.Preference(folder, "PasportUser")));
        // No workers or work groups are left: the ones added while signed in belonged to the
        // account and were removed on sign-out.
        using (SQLiteConnection db = new(Path.Combine(folder, "bSQLiteSGv3_4.db")))
            Assert.Equal(0, db.Table<Employee>().Count() + db.Table<WorkGroup>().Count());

        // Signing in again with the same credentials brings the worker back into the picker.
        string signIn = Stend.Phone(folder, server.Address, "back", "answer Вход", "tap IdCanvas 10 10",
            "type UserLogin ivanov1", "type UserPasport pass1234", "tap ButtonLogin", "show");
        UserAccount au = Account(server, "ivanov1", "pass1234")!;
        Assert.Contains("Picker SmeschikPicker: [Иванов] из 1: Иванов", signIn);
        using (SQLiteConnection db = new(Path.Combine(folder, "bSQLiteSGv3_4.db")))
        {
            // Single also fails on duplicates, so the restored worker and group must each appear
            // exactly once and carry the account's Id.
            Assert.Equal(au.Id, db.Table<Employee>().Single().UserAccountId);
            Assert.Equal(au.Id, db.Table<WorkGroup>().Single().UserAccountId);
        }
        Assert.DoesNotContain("ОШИБКА", signOut + signIn);
    }

    [Fact]
    public void RegistrationChecksEachFieldAndATakenLogin()
    {
        using Stend.Server server = new();
        // This login is taken on the server before the phone tries to register with it.
        NewAccount(server, "zaniat1");
        string folder = Stend.NewDataFolder();
        // ButtonRegist is tapped after each field is filled or corrected, so the checks report one
        // at a time, in field order: empty, then bad format, for login, password, email and phone;
        // the last step switches to the taken login.
        string output = Stend.Phone(folder, server.Address, "back", "answer Регистрация", "tap IdCanvas 10 10",
            "tap ButtonRegist", "type UserLogin ab", "tap ButtonRegist", "type UserLogin ivanov1",
            "tap ButtonRegist", "type UserPasport пароль", "tap ButtonRegist", "type UserPasport pass1234",
            "tap ButtonRegist", "type UserEmail ivanov@", "tap ButtonRegist", "type UserEmail ivanov@mail.ru",
            "tap ButtonRegist", "type UserTelefon 12345", "tap ButtonRegist", "type UserTelefon 9001234567",
            "type UserLogin zaniat1", "tap ButtonRegist");
        InOrder(output, "Введите логин.", "Логин должен содержать латинские буквы и цифры", "Введите пароль.", "Пароль должен содержать латинские буквы и цифры",
            "Введите Email.", "Не верный формат Email.", "Введите номер телефона.", "Не верный формат номера телефона.", "zaniat1\nУже зарегистрирован на сервере");
        // Every attempt was refused, so nothing was saved, and the first-launch account keeps
        // Param 10.
        Assert.DoesNotContain("Изменили данные", output);
        Assert.Equal(10, Account(server, Stend.Preference(folder, "LoginUser"), Stend.Preference(folder, "PasportUser"))!.Param);
    }

    [Fact]
    public void FourRegistrationsFromThePhoneAreTheLimit()
    {
        using Stend.Server server = new();
        string folder = Stend.NewDataFolder();
        // The counter starts at the limit of four.
        SetPrefs(folder, new { SchetchikRegistratsii = 4 });
        string output = Stend.Phone(folder, server.Address, Lines("draw IdCanvas", "answer Регистрация", "tap IdCanvas 10 10", Fields, "tap ButtonRegist"));
        const string limit = "Превышение лимита количества зарегистрированных пользователей из приложения. - 4";
        // The limit message appears twice: first at launch, where the first-launch account is
        // refused, and again when ButtonRegist is tapped.
        InOrder(output, limit, "\"Вход Регистрация\"", "ПЕРЕХОД: Регистрация (Registration)", limit);
        Assert.Null(Account(server, "ivanov1", "pass1234"));
        // The server gives Id 1 to the next account, which shows the phone made none; the counter
        // stays at 4.
        Assert.Equal(1, NewAccount(server, "drugoi").Id); // телефон не создал ни одного аккаунта
        Assert.Equal("4", Stend.Preference(folder, "SchetchikRegistratsii"));
    }

    [Fact]
    public void SignOutRemovesOnlyAccountLinkedWorkersAndSchedules()
    {
        using Stend.Server server = new();
        // The server holds this account, and the preferences below sign the phone in as it before
        // launch.
        UserAccount au = NewAccount(server, "petrov1");
        string folder = Stend.NewDataFolder();
        SetPrefs(folder, new { SchetchikZagruzok = 1, LoginUser = "petrov1", PasportUser = "pass1234" });
        string dbFile = Path.Combine(folder, "bSQLiteSGv3_4.db");
        using (SQLiteConnection db = new(dbFile))
        {
            // The tables are created before the app starts so that rows can be inserted into them.
            db.CreateTable<Employee>(); db.CreateTable<Assignment>(); db.CreateTable<ScheduledShift>();
            db.CreateTable<WorkGroup>(); db.CreateTable<Shift>(); db.CreateTable<Brigade>();
            // свой (аккаунта), чужой (подписка на работника другого аккаунта) и местный, у каждого свой перевод
            foreach ((string name, int owner) in new[] { ("Свой", au.Id), ("Чужой", 99), ("Местный", 0) })
            {
                // All three workers have IsOwn = 1; only UserAccountId tells them apart.
                Employee s = new() { Unikal = Guid.NewGuid(), Nazvanie = name, Sozdan = "01.12.2026 10:00:00", Otschet = "01.12.2026", IsOwn = 1, UserAccountId = owner };
                db.Insert(s);
                // Child rows are inserted after their parent and point to it through EmployeeKey,
                // as read back after Insert; the same holds for WorkGroupKey below.
                db.Insert(new Assignment { Unikal = Guid.NewGuid(), EmployeeId = s.EmployeeKey, Opisanie = name });
                db.Insert(new ScheduledShift { Unikal = Guid.NewGuid(), EmployeeId = s.EmployeeKey, Opisanie = name });
            }
            foreach ((string name, int owner) in new[] { ("Свой график", au.Id), ("Местный график", 0) })
            {
                WorkGroup g = new() { Unikal = Guid.NewGuid(), Nazvanie = name, Sozdan = "01.12.2026 10:00:00", Otschet = "01.12.2026", UserAccountId = owner };
                db.Insert(g);
                db.Insert(new Shift { Unikal = Guid.NewGuid(), WorkGroupId = g.WorkGroupKey, Nazvanie = name });
                db.Insert(new Brigade { Unikal = Guid.NewGuid(), WorkGroupId = g.WorkGroupKey, Nazvanie = name });
            }
        }
        // Before sign-out the picker lists two workers, Местный and Свой; afterwards it lists only
        // Местный.
        string output = Stend.Phone(folder, server.Address, "show", "answer Выход", "tap IdCanvas 10 10", "show");
        InOrder(output, "из 2: Местный; Свой", "ОТВЕТ: Выход", "из 1: Местный\n");
        using (SQLiteConnection db = new(dbFile))
        {
            // Only the rows with UserAccountId 0 survive, each with its child rows; both other
            // workers and the account's group are deleted, along with their children.
            Assert.Equal("Местный", db.Table<Employee>().Single().Nazvanie);
            Assert.Equal("Местный", db.Table<Assignment>().Single().Opisanie);
            Assert.Equal("Местный", db.Table<ScheduledShift>().Single().Opisanie);
            Assert.Equal("Местный график", db.Table<WorkGroup>().Single().Nazvanie);
            Assert.Equal("Местный график", db.Table<Shift>().Single().Nazvanie);
            Assert.Equal("Местный график", db.Table<Brigade>().Single().Nazvanie);
        }
        Assert.DoesNotContain("ОШИБКА", output);
    }
}
