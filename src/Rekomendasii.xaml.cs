/*
 * Fills and drives a page for recommending the app, a worker or a schedule by SMS or email. The
 * constructor fills three pickers: a fixed list of four recommendation kinds, the signed-in
 * author's Employee records, and the author's Organization schedules. The author's records merge
 * local repository rows with rows fetched from the server, and the schedules come from the server.
 * The selected kind's index decides which of the two data pickers is visible and which message
 * text each send handler builds from the selected item or the author's IdUser. A contact picker
 * can fill the phone and email entries, cutting the phone to its last ten digits so it passes
 * IsTelefon. Both send handlers validate their entry first and then open the platform compose
 * screen rather than sending the message themselves.
 */
using System.Net.Mail;
using System.Text;
using System.Text.RegularExpressions;
using Scheduler.Models;
namespace AldeNor;
public partial class Rekomendasii : ContentPage
{
    //Формат календаря для русского языка
    System.Globalization.DateTimeFormatInfo myDTFI = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.Name).DateTimeFormat;
    System.Globalization.DateTimeFormatInfo my_en_US = new System.Globalization.CultureInfo("en-US").DateTimeFormat;
    /// <summary>
    /// Parses the Sozdan strings when ordering local records, so the ordering reads day-month-year
    /// text the same way whatever the device culture is.
    /// </summary>
    System.Globalization.DateTimeFormatInfo my_ru_Ru = new System.Globalization.CultureInfo("ru-RU").DateTimeFormat;
    public Rekomendasii()
    {
        // Must come first, because the three loaders below touch pickers that exist only after the
        // XAML is loaded.
        InitializeComponent();
        // The two async void loaders after this one return at their first await, so the
        // constructor finishes before server data arrives and their pickers fill in later.
        RemendasiiViborPickerItemsSource();
        SmeschikPickerItemsSource();
        GrafikPickerItemsSource();


    }

  
    /// <summary>
    /// The four items are added in a fixed order, and their indexes 0–3 are the case values in
    /// RemendasiiViborPicker_SelectedIndexChanged, Sms_Clicked and EmailBtn_Clicked. Reordering or
    /// inserting an item means changing all three switches.
    /// </summary>
    public void RemendasiiViborPickerItemsSource()
    {
        RemendasiiViborPicker.Items.Clear();
        RemendasiiViborPicker.Items.Add("Рекомендовать программу");
        RemendasiiViborPicker.Items.Add("Рекомендовать работника");
        RemendasiiViborPicker.Items.Add("Рекомендовать график");
        RemendasiiViborPicker.Items.Add("Рекомендовать свой Id для подписки");
        if(RemendasiiViborPicker.Items != null)
        {
            RemendasiiViborPicker.SelectedIndex = 0;
        }

    }
    //Список записей для рекоменд
    public async void SmeschikPickerItemsSource()
    {
        // Collects the author's Employee records: local rows first, ordered by creation date, then
        // server rows not already present. With no signed-in author the method does nothing and
        // the picker stays empty.
        List<Employee> ListSClient = new List<Employee>();

        //Добавление записей в коллекцию
        if (Clases.AppGlobals.Autor != null)
        {
            // Sozdan must be a date string DateTime.Parse accepts in ru-RU format. The query is
            // lazy, so the parse runs when the foreach below enumerates it, which is before the
            // try block.
            IOrderedEnumerable<Employee> SListClientV  = App.BModelRepo.GetAllS().
                 Where(todoS => todoS.UserAccountId == Clases.AppGlobals.Autor.Id).OrderBy(todoS => DateTime.Parse(todoS.Sozdan, my_ru_Ru));
            foreach (var item in SListClientV)
            {
                ListSClient.Add(item);
            }
            try
            {
                // Requests the author's records from the "S_AuId/" endpoint with the author's Id
                // appended.
                HttpResponseMessage responseHttp = await Clases.AppGlobals.httpClient.GetAsync(Clases.AppGlobals.UriHostApi + "S_AuId/" + Clases.AppGlobals.Autor.Id.ToString());
                if (responseHttp.IsSuccessStatusCode)
                {
                    List<Employee> response = System.Text.Json.JsonSerializer.
                        Deserialize<List<Employee>>(await responseHttp.Content.ReadAsStringAsync(), Clases.AppGlobals.options);
                    if (response != null)
                    {
                        // Except uses Employee's default equality to skip server rows that match
                        // local ones. It enumerates SListClientV again, so the repository query
                        // and sort run a second time.
                        foreach (var item in response.Except(SListClientV))
                        {
                            ListSClient.Add(item);
                        }
                    }
                }
            }
            catch (Exception ex )
            {
               
                // After the alert the method carries on, so the picker still receives whatever
                // local rows were collected.
                await DisplayAlert("Не Отлично!", "Не прошла операция " + ex.Message, "OK");
            }
           
            if(ListSClient != null)
            {
                // Nazvanie is the text shown for each entry, and the same property is read when
                // building the worker recommendation text.
                SmenschikiViborPicker.ItemsSource = ListSClient;
                SmenschikiViborPicker.ItemDisplayBinding = new Binding("Nazvanie");
                SmenschikiViborPicker.HorizontalTextAlignment = TextAlignment.Center;
                SmenschikiViborPicker.SelectedIndex = 0;
            }
           
        }
    }
    //Список графиков для рекоменд
    public async void GrafikPickerItemsSource()
    {
        // Without a signed-in author there is no Id to query, so the picker is left untouched.
        if (Clases.AppGlobals.Autor == null)
            return;
        try
        {
            Uri uriSQL = new Uri(string.Format(Clases.AppGlobals.UriHostApi + "Gp_AuId/" + Clases.AppGlobals.Autor.Id.ToString(), string.Empty));
            HttpResponseMessage? responseHttp = await Clases.AppGlobals.httpClient.GetAsync(uriSQL);
            // A non-success status is ignored without an alert, which leaves the picker as it was.
            if (responseHttp.IsSuccessStatusCode)
            {
                List<Organization>? response = System.Text.Json.JsonSerializer.
                    Deserialize<List<Organization>>(await responseHttp.Content.ReadAsStringAsync(), Clases.AppGlobals.options);

                PublicGViborPicker.Items.Clear();
                if (response != null)
                {
                    // Each entry is shown by NazvanieBri, and NazvaniePre is read only when the
                    // schedule message is composed.
                    PublicGViborPicker.ItemsSource = response;
                    PublicGViborPicker.ItemDisplayBinding = new Binding("NazvanieBri");
                    PublicGViborPicker.HorizontalTextAlignment = TextAlignment.Center;
                    PublicGViborPicker.SelectedIndex = 0;
                }
            }

           
        }
        catch (Exception ex)
        {
            await DisplayAlert("Не Отлично!", "Не прошла операция " + ex.Message, "OK");
        }
        
      }
    #region Изменения ComponentEscData
    private void RemendasiiViborPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Index 1 needs a worker, so only the employee picker shows, and index 2 needs a schedule,
        // so only the schedule picker shows. Indexes 0 and 3 build their text without a picked
        // item, so both pickers are hidden.
        switch (RemendasiiViborPicker.SelectedIndex)
        {
            case 0:
                SmenschikiViborPicker.IsVisible = false;
                PublicGViborPicker.IsVisible = false;
                break;
            case 1:
                SmenschikiViborPicker.IsVisible = true;
                PublicGViborPicker.IsVisible = false;
                break;
            case 2:
                SmenschikiViborPicker.IsVisible = false;
                PublicGViborPicker.IsVisible = true;
                break;
            case 3:
                SmenschikiViborPicker.IsVisible = false;
                PublicGViborPicker.IsVisible = false;
                break;
            default:
                break;
        }
    }
    #endregion
    #region Отправка СМС
    /// <summary>
    /// Runs two checks in order: the entry must not be empty, then it must be exactly ten digits.
    /// Only after both pass does it build the text for the selected kind and open the SMS composer.
    /// </summary>
    private async void Sms_Clicked(object sender, EventArgs e)
    {
        if (TelephoneSms.Text == "" || TelephoneSms.Text == null)
        {
            await DisplayAlert("Не Отлично!", "Введите номер телефона.", "OK");
            return;
        }
        if (IsTelefon(TelephoneSms.Text) == false)
        {
            await DisplayAlert("Не Отлично!", " Не верный формат номера телефона.", "OK");
            return;
        }
        try
        {
            if (Microsoft.Maui.ApplicationModel.Communication.Sms.Default.IsComposeSupported)
            {

                // Prefixes "8" to the ten validated digits, for example "9001234567" becomes the
                // recipient "89001234567".
                string[] recipients = new[] { TelephoneSms.Text.ToString().Insert(0, "8") };
                string text = "";
                switch (RemendasiiViborPicker.SelectedIndex)
                {
                    case 0:
                        text = "Отправитель сего сообщения предлагает скачать программу - Сменный график - https://www.rustore.ru/catalog/app/com.Selvodor.aldenor. Программа для тех кто работает по сменному графику.";
                        break;
                    case 1:
                        // If no worker is selected, the handler returns without an alert and
                        // nothing is composed.
                        if (SmenschikiViborPicker.SelectedItem == null) 
                        { return; }
                        text = "Отправитель сего сообщения предлагает скачать программу - Сменный график - https://www.rustore.ru/catalog/app/com.Selvodor.aldenor, зарегистрироваться и вам будет доступен календарь работника - " + ((Employee)SmenschikiViborPicker.SelectedItem).Nazvanie;
                        break;

                    case 2:
                        if (PublicGViborPicker.SelectedItem == null)
                        { return; }
                        text = "Отправитель сего сообщения предлагает скачать график работы сменных бригад - " + ((Organization)PublicGViborPicker.SelectedItem).NazvanieBri + ". \nПредприятия - " + ((Organization)PublicGViborPicker.SelectedItem).NazvaniePre + ". \nДля этого необходимо скачать программу - Сменный график - https://www.rustore.ru/catalog/app/com.Selvodor.aldenor, На странице График - Список нажать на кнопку Поиск на сервере. \nВведите название предприятия и в списке выбрать свой график. \nНажимаем - Скачать.";
                        break;
                    case 3:
                        // Case 3 puts the author's IdUser into the text, so it needs a signed-in
                        // author and shows an error otherwise.
                        if(Clases.AppGlobals.Autor == null)
                        {
                            await DisplayAlert("Ошибка!", "Вы не вошли в аккаунт.", "OK");
                            return;
                        }
                        text = "Отправитель сего сообщения предлагает свой Id для офоррмления подписки. \nId - " +
                            Clases.AppGlobals.Autor.IdUser + " \nДля этого необходимо скачать программу - Сменный график - https://www.rustore.ru/catalog/app/com.Selvodor.aldenor, На странице Настройки - Подписки. \nОформите подписку своего работника на пользователя с Id - " +
                            Clases.AppGlobals.Autor.IdUser + " \n";
                        break;
                    default:
                        break;
                }
                var message = new Microsoft.Maui.ApplicationModel.Communication.SmsMessage(text, recipients);
                // Only opens the platform SMS screen with the text and recipient filled in; the
                // user still has to send it.
                await Microsoft.Maui.ApplicationModel.Communication.Sms.Default.ComposeAsync(message);
            }
            else
            {

                await DisplayAlert("Внимание!", "Не поддерживаются СМС", "OK");
            }
        }
        catch (Exception ex)
        {
            _ = ex;
            // Any exception while building or composing ends in this generic alert, and the
            // exception itself is discarded.
            await DisplayAlert("Не Отлично!", "Не удалось отправить сообщение по указанному адресу " + TelephoneSms.Text, "OK");
        }
    }
    #endregion
    #region Отправка EMAIL
    /// <summary>
    /// Follows the same flow as Sms_Clicked. It checks the email entry is not empty and passes
    /// IsEmail, then builds a subject and body from the selected kind and opens the email composer.
    /// </summary>
    private async void EmailBtn_Clicked(object sender, EventArgs e)
    {
        if (EmailAdress.Text == "" || EmailAdress.Text == null)
        {
            await DisplayAlert("Не Отлично!", "Введите Email.", "OK");
            return;
        }
        if (IsEmail(EmailAdress.Text) == false)
        {
            await DisplayAlert("Не Отлично!", " Не верный формат Email.", "OK");
            return;
        }
        try
        {
            if (Microsoft.Maui.ApplicationModel.Communication.Email.Default.IsComposeSupported)
            {
                string subject = "";
                string text = "";
                switch (RemendasiiViborPicker.SelectedIndex)
                {
                    case 0:
                        subject = "Скачай программу - Сменный график";
                        text = "Отправитель сего письма предлагает скачать программу - Сменный график. Программа для тех кто работает по сменному графику.";
                        break;
                    case 1:
                        // A missing worker selection returns silently, the same as in the SMS
                        // handler.
                        if (SmenschikiViborPicker.SelectedItem == null)
                        { return; }
                        subject = "Оформи подписку на календарь работника - " + ((Employee)SmenschikiViborPicker.SelectedItem).Nazvanie;
                        text = "Отправитель сего письма предлагает оформить подписку на календарь работника - " + ((Employee)SmenschikiViborPicker.SelectedItem).Nazvanie + ". \nДля этого необходимо скачать программу - Сменный график, зарегистрироваться и передать свой Id отправителю этого сообщения. \nПосле создания подписки автором у вас при запуске программы появится запрос на подтверждение подписки. \nНажимаем - Да.";
                        break;
                    case 2:
                        if (PublicGViborPicker.SelectedItem == null)
                        { return; }
                        subject = "Скачай график работы сменных бригад -." + ((Organization)PublicGViborPicker.SelectedItem).NazvanieBri ;
                        text = "Отправитель сего письма предлагает скачать график работы сменных бригад - " + ((Organization)PublicGViborPicker.SelectedItem).NazvanieBri + ". \nПредприятия - " + ((Organization)PublicGViborPicker.SelectedItem).NazvaniePre + ". \nДля этого необходимо скачать программу - Сменный график, На странице График - Список нажать на кнопку Поиск на сервере. \nВведите название предприятия и в списке выбрать свой график. \nНажимаем - Скачать.";
                        break;
                    case 3:
                        // The subject and body both embed IdUser, so a signed-in author is
                        // required.
                        if (Clases.AppGlobals.Autor == null)
                        {
                            await DisplayAlert("Ошибка!", "Вы не вошли в аккаунт.", "OK");
                            return;
                        }
                        subject = "Оформи подписку для пользователя с Id - " +
                            Clases.AppGlobals.Autor.IdUser;
                        text = "Отправитель сего сообщения предлагает свой Id для оформления подписки. \nId - "+
                            Clases.AppGlobals.Autor.IdUser+" \nДля этого необходимо скачать программу - Сменный график, На странице Настройки - Подписки. \nОформите подписку своего работника на пользователя с Id - "+
                            Clases.AppGlobals.Autor.IdUser+" \n" ;
                        break;  
                    default:
                        break;
                }
                // The body is sent as plain text, and the only recipient is the entry's text
                // exactly as typed.
                var message = new Microsoft.Maui.ApplicationModel.Communication.EmailMessage
                {
                    Subject = subject,
                    Body = text,
                    BodyFormat = Microsoft.Maui.ApplicationModel.Communication.EmailBodyFormat.PlainText,
                    To = new List<string> { EmailAdress.Text }
                };
                await Microsoft.Maui.ApplicationModel.Communication.Email.Default.ComposeAsync(message);
            }
            else
            {

                await DisplayAlert("Внимание!", "Не поддерживаются Email", "OK");
            }
        }
        catch (Exception ex)
        {
            _ = ex;
            await DisplayAlert("Не Отлично!", "Не удалось отправить сообщение по указанному адресу " + EmailAdress.Text, "OK");
        }
    }
    #endregion

    /// <summary>
    /// Lets the user pick a device contact and copies that contact's first phone and first email
    /// into the two entries.
    /// </summary>
    private async void PodpiskiButtonContact_Clicked(object sender, EventArgs e)
    {
        StringBuilder convertPhones = new StringBuilder();
        string convertEmails = "";
        try
         {
            Microsoft.Maui.ApplicationModel.Communication.Contact? contact = await Microsoft.Maui.ApplicationModel.Communication.Contacts.PickContactAsync();
            // When the picker is dismissed the method returns before the final assignments, so the
            // entries keep their current text.
            if (contact is null)
                return;
            _ = contact.Id;
            _ = contact.NamePrefix;
            _ = contact.GivenName;
            _ = contact.MiddleName;
            _ = contact.FamilyName;
            _ = contact.NameSuffix;
            _ = contact.DisplayName;
            _ = contact.DisplayName;
            List<Microsoft.Maui.ApplicationModel.Communication.ContactPhone> phone = contact.Phones;
            List<Microsoft.Maui.ApplicationModel.Communication.ContactEmail> email = contact.Emails;

            if (phone.Count > 0)
            {
                // Joins every run of digits in the first phone's string form. For example, "+7
                // (900) 123-45-67" yields "79001234567".
                string testPhone = phone.FirstOrDefault().ToString();
                Regex regex = new Regex(@"\d+");
                foreach (Match match in regex.Matches(testPhone))
                    convertPhones.Append(match.Groups[0].ToString());
                
            }
            if (email.Count > 0)
            {
                // Only the first email is used; any further addresses on the contact are ignored.
                convertEmails = email.FirstOrDefault().ToString();
               
            }
        }
        catch (Exception ex)
        {
            _ = ex;
            // Every failure in this block is reported as a missing contacts permission, whatever
            // the real cause.
            await DisplayAlert("Ошибка!", "Не получилось выбрать контакт! \nУ приложения нет разрешения работы с контактами.\nВыделите иконку приложения - О приложении - Разрешения - Контакты - Разрешить.", "OK");
            return;
        }
        // Keeps only the last ten digits, so "79001234567" becomes "9001234567" and fits
        // IsTelefon. Shorter strings are kept whole, and a contact with no phone empties the
        // entry.
        TelephoneSms.Text = convertPhones.Length > 10 ? convertPhones.ToString().Remove(0, convertPhones.Length - 10) : convertPhones.ToString();
        // A picked contact with no email clears the email entry.
        EmailAdress.Text = convertEmails;
    }

    #region Проверка email
    /// <summary>
    /// Accepts exactly ten characters, each 0–9. Spaces, a plus sign or an eleven-digit number with
    /// a leading 8 are all rejected.
    /// </summary>
    public bool IsTelefon(string input)
    {
        bool flag = false;
        if (Regex.IsMatch(input, @"^[0-9]{10}$"))
            flag = true;
        return flag;
    }
    public bool IsEmail(string input)
    {
        string emailD = input.Trim();
        if (emailD.EndsWith("."))
        {
            return false;
        }
        try
        {
            // Создаем объект класса, представняющую адрес
            var addr = new MailAddress(input);

            // MailAddress позволяет свободный формат, поэтому нужно сравнить строку
            return addr.Address == emailD;
        }
        catch
        {

            // Если возникло исключение, то переданная строка неверна
            return false;
        }
    }

    /// <summary>
    /// Opens a fixed address in the system-preferred browser. Any failure is caught and dropped
    /// without telling the user.
    /// </summary>
    private async void BrowserBtn_Clicked(object sender, EventArgs e)
    {
        try
        {

            Uri uri = new Uri("https://vk.com");
            await Microsoft.Maui.ApplicationModel.Browser.Default.OpenAsync(uri, Microsoft.Maui.ApplicationModel.BrowserLaunchMode.SystemPreferred);
        }
        catch (Exception)
            {}
    }


    #endregion

}
