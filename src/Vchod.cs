/*
 * Validates the sign-in fields in a fixed order (login empty, login format, password empty,
 * password format), and the first failure shows an alert and stops, so authentication runs only
 * when both pass. The result of AuthentToken is read afterwards from AppGlobals.Autor. A null
 * Autor or Param 10 resets CalendarState.IdString, and otherwise RegistrationAkkaunt is set and
 * the page is popped.
 */
using System.Text.RegularExpressions;

namespace AldeNor
{
    public partial class Vchod : ContentPage
    {
        public Vchod()
        {
            InitializeComponent();
        }
        private async void ButtonLogin_Clicked(object sender, EventArgs e)
        {
            // Whitespace-only text passes this check, but trims to "", which the format check then
            // rejects for having fewer than 4 characters.
            if (UserLogin.Text is "" or null)
            {
                await DisplayAlert("Не Отлично!", "Введите логин.", "OK");
                return;
            }
            else if (!IsLogin(UserLogin.Text.Trim()))
            {
                await DisplayAlert("Не Отлично!", "Логин должен содержать латинские буквы и цифры и иметь длинну от 4 до 16 символов", "OK");
                return;
            }

            if (UserPasport.Text is "" or null)
            {
                await DisplayAlert("Не Отлично!", "Введите пароль.", "OK");
                return;
            }
            else if (!IsPassword(UserPasport.Text.Trim()))
            {
                await DisplayAlert("Не Отлично!", "Пароль должен содержать латинские буквы и цифры и иметь длинну от 4 до 16 символов.", "OK");
                return;
            }
            await Clases.AppGlobals.AuthentToken(UserLogin.Text.Trim(), UserPasport.Text.Trim());
            // AuthentToken returns nothing used here, so success is judged only by the shared
            // Autor value after the await.
            if (Clases.AppGlobals.Autor == null)
            {
                await DisplayAlert("Ошибка!", "Не удалось войти в аккаунт.", "OK");
                CalendarState.IdString = "Вход Регистрация";
            }
            else if (Clases.AppGlobals.Autor.Param == 10)
            {
                await DisplayAlert("Ошибка!", "Не удалось войти в аккаунт.", "OK");
                CalendarState.IdString = "Вход Регистрация";
            }
            else
            {
                Clases.AppGlobals.RegistrationAkkaunt = true;
                await Navigation.PopAsync();
            }
        }
        public bool IsLogin(string input)
        {
            bool availability = false;
            // The anchors force the whole string to match: "user01" passes, while "usr" (too
            // short) and Cyrillic letters fail.
            string pattern = @"^[a-zA-Z0-9]{4,16}$";
            if (Regex.IsMatch(input, pattern))
            {
                availability = true;
            }
            return availability;
        }
        public bool IsPassword(string input)
        {
            bool availability = false;
            string pattern = @"^[a-zA-Z0-9]{4,16}$";
            if (Regex.IsMatch(input, pattern))
            {
                availability = true;
            }
            return availability;
        }
    }
}
