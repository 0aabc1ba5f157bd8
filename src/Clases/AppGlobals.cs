/*
 * Static state shared between pages: one HttpClient with the server base address, case-insensitive
 * JSON options, the signed-in token and account, page-to-page flags and selections, and observable
 * lists the pages bind to. AuthentToken signs in with a password grant and puts the bearer token
 * on the shared client's default headers. It then loads the account by the returned user id.
 * Token, Autor, the stored credentials and the ID caption are updated only when every step
 * succeeds.
 */
using System.Collections.ObjectModel;
using System.Net.Http.Headers;
using System.Text.Json;
using Scheduler.Models;

namespace AldeNor.Clases
{
    /// <summary>
    /// Общие данные приложения: связь с сервером, аккаунт, списки и выбор страниц
    /// </summary>
    public static class AppGlobals
    {
        /// <summary>
        /// One client for the whole app, so the Authorization header set in AuthentToken applies to
        /// every later request made through it.
        /// </summary>
        public static HttpClient httpClient = new HttpClient();
        public static string UriHostApi = "https://calendar-host.example/api/";
        /// <summary>
        /// Server JSON may use any letter case for property names.
        /// </summary>
        public static JsonSerializerOptions options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
        public static TokenAut? Token;
        public static UserAccount? Autor;

        /// <summary>
        /// Flags set by one page and read by another; MainPage, for example, runs RegistrationAdd
        /// only while RegistrationAkkaunt is true and clears it afterwards.
        /// </summary>
        public static bool RegistrationAkkaunt, ReloadAkkaunt, P_Smo_Upload, G_Add, SravnenieVibor;
        public static int SmUpload;
        public static Employee? S_Select, SmencchikAdd, SmencchikUpload;
        public static WorkGroup? G_Select;

        public static ObservableCollection<Employee> Workers = new ObservableCollection<Employee>();
        public static ObservableCollection<WorkGroup> G_O = new ObservableCollection<WorkGroup>();
        public static ObservableCollection<ShiftPattern> Sh_O = new ObservableCollection<ShiftPattern>();
        public static ObservableCollection<Brigade> B_O = new ObservableCollection<Brigade>();
        public static ObservableCollection<Assignment> P_O = new ObservableCollection<Assignment>();
        public static ObservableCollection<ScheduledShift> Smo_O = new ObservableCollection<ScheduledShift>();
        public static ObservableCollection<Holiday> Pr_O = new ObservableCollection<Holiday>();
        public static List<Booking> PoList = new List<Booking>();
        public static ObservableCollection<Booking> Po_O_Spisok = new ObservableCollection<Booking>();
        public static ObservableCollection<Organization> Gp_O = new ObservableCollection<Organization>();
        public static ObservableCollection<Organization> Gp_O_AuId = new ObservableCollection<Organization>();
        public static List<Employee> SmencchikiSravnenieVibor = new List<Employee>();

        /// <summary>
        /// Авторизация на сервере: токен, аккаунт, сохранение логина и пароля. При неудаче Autor не меняется.
        /// </summary>
        public static async Task AuthentToken(string login, string password)
        {
            // Missing credentials return at once, leaving Token and Autor as they were.
            if (string.IsNullOrEmpty(login) || string.IsNullOrEmpty(password)) return;
            try
            {
                HttpResponseMessage response = await httpClient.PostAsync(UriHostApi + "token", new FormUrlEncodedContent(new Dictionary<string, string>
                    { ["grant_type"] = "password", ["username"] = login, ["password"] = password }));
                if (!response.IsSuccessStatusCode) return;
                TokenAut? token = JsonSerializer.Deserialize<TokenAut>(await response.Content.ReadAsStringAsync(), options);
                if (string.IsNullOrEmpty(token?.access_token)) return;
                // Set before the account request because that request uses it; it stays set even
                // if a later step returns early.
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token.access_token);
                response = await httpClient.GetAsync(UriHostApi + "Aus/" + token.UserId);
                if (!response.IsSuccessStatusCode) return;
                UserAccount? au = JsonSerializer.Deserialize<UserAccount>(await response.Content.ReadAsStringAsync(), options);
                if (au == null) return;
                // Fills a missing password on the account with the one just used.
                au.PasportUser ??= password;
                Token = token;
                Autor = au;
                Preferences.Default.Set("LoginUser", login);
                Preferences.Default.Set("PasportUser", password);
                // Param 1 gives a plain Id caption and 10 adds the registration note; any other
                // value leaves the caption unchanged.
                if (au.Param == 1) CalendarState.IdString = "Id - " + au.IdUser;
                else if (au.Param == 10) CalendarState.IdString = "Id - " + au.IdUser + " - Регистрация";
            }
            catch (Exception) { }
        }
    }
}
