/*
 * A page that registers a new user account on the server or edits an existing one, depending on
 * whether the constructor receives an account. The button handler first checks the four input
 * fields with the IsLogin, IsPassword, IsEmail and IsTelefon helpers. A new account is checked for
 * a taken login, email and phone through GET endpoints that return a JSON boolean, then sent by
 * POST. An edited account only re-checks values that differ from the snapshot taken when the page
 * opened, then is sent by PUT. On success the login and password are stored in Preferences, a
 * shared registration counter is raised, AppGlobals.RegistrationAkkaunt is set and the page is
 * popped.
 */
namespace AldeNor;

using System.CodeDom.Compiler;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Json;
using System.Runtime.InteropServices.JavaScript;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using AldeNor.Clases;
using Scheduler.Models;

public partial class Registration : ContentPage
{
    System.Globalization.DateTimeFormatInfo myDTFI = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.Name).DateTimeFormat;
    System.Globalization.DateTimeFormatInfo my_en_US = new System.Globalization.CultureInfo("en-US").DateTimeFormat;
    /// <summary>
    /// The Russian culture's date format is what the handler uses to write the Sozdan and Izmenen
    /// timestamps, so their text does not depend on the device culture.
    /// </summary>
    System.Globalization.DateTimeFormatInfo my_ru_Ru = new System.Globalization.CultureInfo("ru-RU").DateTimeFormat;

    /// <summary>
    /// True means a new registration; the constructor sets it to false when an account is passed
    /// in, which switches the handler to the edit branch.
    /// </summary>
    private bool SaveEditAu = true;
    private UserAccount NewAu = new UserAccount();
    /// <summary>
    /// In edit mode the constructor stores the passed account here, and the handler writes the
    /// edited field values into it before sending it by PUT.
    /// </summary>
    private UserAccount EditAu = new UserAccount();
    /// <summary>
    /// Holds the login, email and phone as they were when the page opened. They are copied field by
    /// field into a separate object, so writes to EditAu do not change them. The handler compares
    /// against them to skip uniqueness checks for values the user left alone.
    /// </summary>
    private UserAccount LastAu = new UserAccount();

    /// <summary>
    /// A null argument sets up registration mode. A non-null argument sets up edit mode, and the
    /// form is filled from the account only when its Param is 1.
    /// </summary>
    public Registration(UserAccount AuEditSave)
    {
        InitializeComponent();
        if (AuEditSave != null)
        {
            LastAu.LoginUser= AuEditSave.LoginUser;
            LastAu.EmailUser = AuEditSave.EmailUser;
            LastAu.TelefUser = AuEditSave.TelefUser;

            Title = "Изменить";
            ButtonRegist.Text = "Изменить";
        }
        else
        {
            Title = "Регистрация";
            ButtonRegist.Text = "Регистрация";
        }
        if (AuEditSave != null)
        {
            EditAu = AuEditSave;
            // For any other Param value the page still runs in edit mode, but the inputs start
            // empty and the user must type every field.
            if (AuEditSave.Param == 1)
            {
                UserLogin.Text = EditAu.LoginUser;
                UserPasport.Text = EditAu.PasportUser;
                UserEmail.Text = EditAu.EmailUser;
                UserTelefon.Text = EditAu.TelefUser;
                // The login field is locked, so in the usual edit the trimmed login equals
                // LastAu.LoginUser and the server login check is skipped.
                UserLogin.IsEnabled = false;
            }
            SaveEditAu = false;
        }
    }

    /// <summary>
    /// Each failed step shows an alert and returns at once, so only one problem is reported per
    /// click; the network part then runs in either the registration or the edit branch.
    /// </summary>
    private async void ButtonRegist_Clicked(object sender, EventArgs e)
    {
        //*******************Проверки начало************************

        if (UserLogin.Text == "" || UserLogin.Text == null) { await DisplayAlert("Не Отлично!", "Введите логин.", "OK"); return; }
        // The null/empty test on the line above runs first so that Trim is never called on null;
        // the check itself works on the trimmed text.
        if (!IsLogin(UserLogin.Text.Trim())) { await DisplayAlert("Не Отлично!", "Логин должен содержать латинские буквы и цифры и иметь длинну от 4 до 16 символов", "OK"); return; }

        if (UserPasport.Text == "" || UserPasport.Text == null) { await DisplayAlert("Не Отлично!", "Введите пароль.", "OK"); return; }
        if (!IsPassword(UserPasport.Text.Trim())) { await DisplayAlert("Не Отлично!", "Пароль должен содержать латинские буквы и цифры и иметь длинну от 4 до 16 символов.", "OK"); return; }

        if (UserEmail.Text == "" || UserEmail.Text == null) { await DisplayAlert("Не Отлично!", "Введите Email.", "OK"); return; }
        if (!IsEmail(UserEmail.Text.Trim())) { await DisplayAlert("Не Отлично!", " Не верный формат Email.", "OK"); return; }

        if (UserTelefon.Text == "" || UserTelefon.Text == null) { await DisplayAlert("Не Отлично!", "Введите номер телефона.", "OK"); return; }
        if (!IsTelefon(UserTelefon.Text.Trim())) { await DisplayAlert("Не Отлично!", " Не верный формат номера телефона.", "OK"); return; }
        //*******************Проверки конец***************************
        bool PrvilnostProverka;

        if (SaveEditAu)
        {
            // The counter defaults to 0 when it has never been stored; once it reaches 4, no new
            // registration is attempted.
            if (Preferences.Get("SchetchikRegistratsii", 0) >= 4)
            {
                await DisplayAlert("Не Отлично!", "Не прошла операция. \n Превышение лимита количества зарегистрированных пользователей из приложения. - " + Preferences.Get("SchetchikRegistratsii", 0).ToString() +    "\n Загрузите версию приложения - Про", "OK"); return;
            }
            KalendarActivityIndicator.IsRunning = true;

            // This local NewAu is the account that gets sent; it gets a fresh Guid, identical
            // creation and change timestamps and Param 1.
            UserAccount NewAu = new UserAccount()
            {
                Unikal = Guid.NewGuid(),
                LoginUser = UserLogin.Text.Trim(),
                PasportUser = UserPasport.Text.Trim(),
                EmailUser = UserEmail.Text.Trim(),
                TelefUser = UserTelefon.Text.Trim(),
                Sozdan = System.DateTime.Now.ToString(my_ru_Ru),
                Izmenen = System.DateTime.Now.ToString(my_ru_Ru),
                Param = 1
               
            };



            // Any exception thrown by a request, by deserialization or by navigation is caught,
            // kept in exError and flagged by s, then reported with its message after the try
            // block.
            int s = 0;
            Exception exError = null;
            try
            {

                PrvilnostProverka = false;
                // The login goes into the path unescaped; the checks above limit it to ASCII
                // letters and digits. A body of true means the login is taken, and a non-success
                // status stops the whole registration.
                HttpResponseMessage HttpLoginUser = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "Au_LoginUser/" + NewAu.LoginUser);
                if (HttpLoginUser.IsSuccessStatusCode)
                {
                    var content = await HttpLoginUser.Content.ReadAsStringAsync();
                    bool DanLoginUser = JsonSerializer.Deserialize<bool>(content, AppGlobals.options);
                    if (DanLoginUser == true)
                    {
                        PrvilnostProverka = false;
                        await DisplayAlert("Не Отлично!", "Пользователь с логином  -  \n " + NewAu.LoginUser + "\nУже зарегистрирован на сервере", "OK");
                        KalendarActivityIndicator.IsRunning = false;
                        return;
                    }
                    else
                    {
                        PrvilnostProverka = true;
                    }


                }
                else
                {
                    await DisplayAlert("Не Отлично!", "Не прошла операция ", "OK");
                    KalendarActivityIndicator.IsRunning = false;
                    return;
                }

                // проверка мыла отдельно
                HttpResponseMessage HttpEmailUser = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "Au_EmailUser/" + Uri.EscapeDataString(NewAu.EmailUser));
                // Unlike the login check, a non-success status here does not stop registration;
                // the flow goes on with PrvilnostProverka still true from the login check.
                if (HttpEmailUser.IsSuccessStatusCode)
                {
                    var content1 = await HttpEmailUser.Content.ReadAsStringAsync();
                    bool DanEmailUser = JsonSerializer.Deserialize<bool>(content1, AppGlobals.options);
                    if (DanEmailUser == true)
                    {
                        await DisplayAlert("Не Отлично!", "Пользователь с Email -  \n " + NewAu.EmailUser + "\nУже зарегистрирован на сервере", "OK");
                        PrvilnostProverka = false;
                        KalendarActivityIndicator.IsRunning = false;
                        return;
                    }
                    else
                    {
                        PrvilnostProverka = true;
                    }
                }



                // The phone is ten digits after validation, so it is used in the path without
                // escaping. A failed status is passed over here in the same way as for email.
                HttpResponseMessage HttpTelefUser = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "Au_TelefUser/" + NewAu.TelefUser);
                if (HttpTelefUser.IsSuccessStatusCode)
                {
                    var content2 = await HttpTelefUser.Content.ReadAsStringAsync();
                    bool telefUser1 = JsonSerializer.Deserialize<bool>(content2, AppGlobals.options);
                    if (telefUser1 == true)
                    {
                        await DisplayAlert("Не Отлично!", "Пользователь с номером телефона -  \n " + NewAu.TelefUser + "\nУже зарегистрирован на сервере", "OK");
                        PrvilnostProverka = false;
                        KalendarActivityIndicator.IsRunning = false;
                        return;
                    }
                    else
                    {
                        PrvilnostProverka = true;
                    }
                }

                // This is reached only after the login check has set the flag to true; every
                // branch that sets it to false has already returned.
                if (PrvilnostProverka)
                {
                    ButtonRegist.IsEnabled = false;
                    // The format string has no placeholders, so string.Format returns the
                    // concatenated address unchanged.
                    var uri = new Uri(string.Format(AppGlobals.UriHostApi + "Aus", string.Empty));
                    var Json = JsonSerializer.Serialize<UserAccount>(NewAu);
                    var content = new StringContent(Json, Encoding.UTF8, "application/json");
                    HttpResponseMessage response = await AppGlobals.httpClient.PostAsync(uri, content);
                    if (response.IsSuccessStatusCode)
                    {
                        // The account returned by the server is read back, and its IdUser is what
                        // the success alert shows.
                        UserAccount PostNewAu = await response.Content.ReadFromJsonAsync<UserAccount>();
                        Preferences.Set("LoginUser", PostNewAu.LoginUser);
                        Preferences.Set("PasportUser", PostNewAu.PasportUser);
                        // With the limit check above, four successful registrations from this
                        // device block the next one.
                        Preferences.Set("SchetchikRegistratsii", Preferences.Get("SchetchikRegistratsii", 0) + 1);
                        AppGlobals.RegistrationAkkaunt = true;
                        await DisplayAlert("Отлично!", "Зарегистрировали пользователя Id - " + PostNewAu.IdUser + "\nEmail -  " + PostNewAu.EmailUser, "OK");
                        ButtonRegist.IsEnabled = true;
                        // Returns to the page that opened this one; the button is re-enabled first
                        // in case navigation fails.
                        await Navigation.PopAsync();
                    }
                    else
                    {
                        ButtonRegist.IsEnabled = true;
                        await DisplayAlert("Не Отлично!", "Не прошла операция ", "OK");
                    }

                }

            }
            catch (Exception ex)
            {
                exError = ex;
                s = 1;
            }
            if (s == 1)
            {
                ButtonRegist.IsEnabled = true;
                await DisplayAlert("Не Отлично!", "Не прошла операция " + exError.Message, "OK");
            }
            // Reached on every path that did not return early, so the busy indicator is always
            // cleared there.
            KalendarActivityIndicator.IsRunning = false;
        }
        else
        {
            // The edit fields are written into EditAu before the server checks. If a check then
            // rejects a value, EditAu keeps the rejected values after the early return.
            KalendarActivityIndicator.IsRunning = true;
            EditAu.LoginUser = UserLogin.Text.Trim();
            EditAu.PasportUser = UserPasport.Text.Trim();
            EditAu.EmailUser = UserEmail.Text.Trim();
            EditAu.TelefUser = UserTelefon.Text.Trim();
            EditAu.Izmenen = System.DateTime.Now.ToString(my_ru_Ru);

            int s = 0;
            Exception exError = null;
            try
            {
              
                PrvilnostProverka = true;

                // Only changed values are checked. For example, if the user changes just the
                // phone, only the Au_TelefUser request is made. Without this, an unchanged login
                // would be reported as already registered, because it belongs to the user.
                if (UserLogin.Text.Trim() != LastAu.LoginUser)
                {
                    HttpResponseMessage HttpLoginUser = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "Au_LoginUser/" + EditAu.LoginUser);
                    if (HttpLoginUser.IsSuccessStatusCode)
                    {
                        var content = await HttpLoginUser.Content.ReadAsStringAsync();
                        bool DanLoginUser = JsonSerializer.Deserialize<bool>(content, AppGlobals.options);
                        if (DanLoginUser == true)
                        {
                            PrvilnostProverka = false;
                            await DisplayAlert("Не Отлично!", "Пользователь с логином  -  \n " + EditAu.LoginUser + "\nУже зарегистрирован на сервере", "OK");
                            KalendarActivityIndicator.IsRunning = false;
                            return;
                        }
                        else
                        {
                            PrvilnostProverka = true;
                        }
                    }
                    else
                    {
                        await DisplayAlert("Не Отлично!", "Не прошла операция ", "OK");
                        KalendarActivityIndicator.IsRunning = false;
                        return;
                    }
                }



                // As in registration, a non-success status on the email check is passed over
                // rather than stopping the edit.
                if (UserEmail.Text.Trim() != LastAu.EmailUser)
                {
                    HttpResponseMessage HttpEmailUser = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "Au_EmailUser/" + Uri.EscapeDataString(EditAu.EmailUser));
                    if (HttpEmailUser.IsSuccessStatusCode)
                    {
                        var content1 = await HttpEmailUser.Content.ReadAsStringAsync();
                        bool DanEmailUser = JsonSerializer.Deserialize<bool>(content1, AppGlobals.options);
                        if (DanEmailUser == true)
                        {
                            await DisplayAlert("Не Отлично!", "Пользователь с Email -  \n " + EditAu.EmailUser + "\nУже зарегистрирован на сервере", "OK");
                            PrvilnostProverka = false;
                            KalendarActivityIndicator.IsRunning = false;
                            return;
                        }
                        else
                        {
                            PrvilnostProverka = true;
                        }
                    }
                }


                if (UserTelefon.Text.Trim() != LastAu.TelefUser)
                {
                    HttpResponseMessage HttpTelefUser = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "Au_TelefUser/" + EditAu.TelefUser);
                    if (HttpTelefUser.IsSuccessStatusCode)
                    {
                        var content2 = await HttpTelefUser.Content.ReadAsStringAsync();
                        bool telefUser1 = JsonSerializer.Deserialize<bool>(content2, AppGlobals.options);
                        if (telefUser1 == true)
                        {
                            await DisplayAlert("Не Отлично!", "Пользователь с номером телефона -  \n " + EditAu.TelefUser + "\nУже зарегистрирован на сервере", "OK");
                            PrvilnostProverka = false;
                            KalendarActivityIndicator.IsRunning = false;
                            return;
                        }
                        else
                        {
                            PrvilnostProverka = true;
                        }
                    }
                }
                EditAu.LoginUser = UserLogin.Text.Trim();
                EditAu.PasportUser = UserPasport.Text.Trim();
                EditAu.EmailUser = UserEmail.Text.Trim();
                EditAu.TelefUser = UserTelefon.Text.Trim();

                // An account with Param 10 is switched back to 1 before it is sent.
                if (EditAu.Param == 10)
                {
                    EditAu.Param = 1;
                }


                if (PrvilnostProverka)
                {
                    ButtonRegist.IsEnabled = false;
                    // The PUT address uses the account's Id, while the success alert shows IdUser.
                    var uri = new Uri(string.Format(AppGlobals.UriHostApi + "Aus/" + EditAu.Id, string.Empty));

                    var Json = JsonSerializer.Serialize<UserAccount>(EditAu);
                    var content = new StringContent(Json, Encoding.UTF8, "application/json");
                    HttpResponseMessage response = await AppGlobals.httpClient.PutAsync(uri, content);
                    // A non-success status falls through to the generic failure alert below, with
                    // the button re-enabled.
                    if (response.IsSuccessStatusCode)
                    {
                        Preferences.Set("LoginUser", EditAu.LoginUser);
                        Preferences.Set("PasportUser", EditAu.PasportUser);
                        // Edits also raise the registration counter, so they count toward the
                        // limit of four checked in registration mode.
                        Preferences.Set("SchetchikRegistratsii", Preferences.Get("SchetchikRegistratsii", 0) + 1);
                        AppGlobals.RegistrationAkkaunt = true;
                        

                        await DisplayAlert("Отлично!", "Изменили данные пользователя Id - " + EditAu.IdUser + "\nEmail -  " + EditAu.EmailUser + "\nНомер телефона -  " + EditAu.TelefUser, "OK");
                        ButtonRegist.IsEnabled = true;
                        KalendarActivityIndicator.IsRunning = false;
                        await Navigation.PopAsync();
                        return;
                    }

 
                }
                ButtonRegist.IsEnabled = true;
                KalendarActivityIndicator.IsRunning = false;
                await DisplayAlert("Не Отлично!", "Не прошла операция ", "OK");
            }
            catch (Exception ex)
            {
                exError = ex;
                s = 1;
            }
            if (s == 1)
            {
                ButtonRegist.IsEnabled = true;
                KalendarActivityIndicator.IsRunning = false;
                await DisplayAlert("Не Отлично!", "Не прошла операция " + exError.Message, "OK");
            }
            KalendarActivityIndicator.IsRunning = false;
        }

    }

    /// <summary>
    /// Accepts only 4 to 16 ASCII letters or digits: "abc" fails on length, "user_1" fails on the
    /// underscore, "user1" passes.
    /// </summary>
    public bool IsLogin(string input)
    {
        bool result = false;
        string pattern = @"^[a-zA-Z0-9]{4,16}$";
        if (Regex.IsMatch(input, pattern))
        {
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Uses the same rule as the login: 4 to 16 ASCII letters or digits, so symbols and non-Latin
    /// letters make it fail.
    /// </summary>
    public bool IsPassword(string input)
    {
        bool result = false;
        string pattern = @"^[a-zA-Z0-9]{4,16}$";
        if (Regex.IsMatch(input, pattern))
        {
            result = true;
        }
        return result;
    }
    public bool IsEmail(string input)
    {
        //проверяем или формат мыла  xxx@xxx.xxx
        string tt = input.Trim();
        if (tt.EndsWith(".")) { return false; }// клдет если мыло окангивается точкой
        try
        {
            // The untrimmed input is parsed here. The caller already passes trimmed text, so the
            // comparison below normally sees the same string.
            var addr = new System.Net.Mail.MailAddress(input);
            return addr.Address == tt;
        }
        catch
        {
            return false;
        }
    }
    /// <summary>
    /// Requires exactly ten digits and nothing else: "0123456789" passes, while an eleven-digit
    /// number, a leading "+" or any spaces fail.
    /// </summary>
    public bool IsTelefon(string input)
    {
        bool result = false;
        string pattern = @"^[0-9]{10}$";
        if (Regex.IsMatch(input, pattern))
        {
            result = true;
        }
        return result;
    }
}
