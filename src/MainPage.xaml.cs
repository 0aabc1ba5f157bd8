/*
 * Drives the main calendar screen. The constructor recreates the shared collections in AppGlobals
 * and, on first launch only, seeds the repository with three shift kinds and a fixed set of
 * standard shift patterns. It then starts a sign-in from saved preferences without waiting for it.
 * Month navigation goes through datePicker1, and its date-selected handler copies the date and the
 * selected Employee into CalendarState before redrawing the month and day canvases. Taps and
 * swipes on the day area change CalendarState.VremiaKalendar directly and redraw only the day
 * canvas.
 */
using AldeNor.Clases;
using Microsoft.Maui.Controls.Shapes;
using Scheduler.Models;
using System.Collections.ObjectModel;

namespace AldeNor;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MainPage : ContentPage
{
    //переменные календаря
    System.Globalization.DateTimeFormatInfo CurrentCultureFormat = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.Name).DateTimeFormat;
    System.Globalization.DateTimeFormatInfo EnglishFormat = new System.Globalization.CultureInfo("en-US").DateTimeFormat;
    /// <summary>
    /// Formats the creation and change stamps of the seeded patterns, so the stored strings use the
    /// Russian general date pattern whatever the device culture is.
    /// </summary>
    System.Globalization.DateTimeFormatInfo RuDateFormat = new System.Globalization.CultureInfo("ru-RU").DateTimeFormat;
    /// <summary>
    /// Every construction resets the globals below, so anything held in the replaced collections is
    /// dropped when a new MainPage is built.
    /// </summary>
    public MainPage()
	{
        // Must run before VchodAkkaunt, which is started at the end of the constructor and works
        // with the named controls such as the pickers.
        InitializeComponent();
        AppGlobals.Workers = new ObservableCollection<Employee>(); //Табель смещика
        AppGlobals.G_O = new ObservableCollection<WorkGroup>(); //Таблица графиков смещика
        // Read here from the repository; if seeding runs below, this value is read again after the
        // inserts, because this read happens before them.
        AppGlobals.Sh_O = App.BModelRepo.GetAllShOb(); //Графики типовые
        AppGlobals.B_O = new ObservableCollection<Brigade>(); //Подписка на смещиков Бистро
        AppGlobals.P_O = new ObservableCollection<Assignment>(); //Реестр рассылок

        // A stored address wins; the built-in default is used only when no value was ever saved
        // under this key.
        AppGlobals.UriHostApi = Preferences.Default.Get("UriHostApi", "https://calendar-host.example/api/");
        // Both flags start false on every construction of the page.
        AppGlobals.ReloadAkkaunt = false;
        AppGlobals.RegistrationAkkaunt = false;
        // Seeding is gated by a preference that is set to true only after the last insert. It
        // therefore runs once per install, unless preferences are cleared or a failure occurs
        // before the flag is written.
        if (!Microsoft.Maui.Storage.Preferences.Default.Get<bool>("ShabloniStandartnie", false)) { //Стандартные графики
            // Only keys 1, 2 and 3 count. The seeded patterns below refer to exactly these through
            // ShiftKindId.
            List<ShiftKind> sht = App.BModelRepo.GetAllSht().Where(todo => todo.ShiftKindKey == 1 || todo.ShiftKindKey == 2 || todo.ShiftKindKey == 3).ToList();
            // The three kinds are added only when none of them exists. If one or two already
            // exist, nothing is added, which leaves the set partial.
            if (sht.Count()==0) {
                ShiftKind Sht1 = new ShiftKind { ShiftKindKey = 1, Unikal = Guid.NewGuid(), Nazvanie = "скользящий", Opisanie = "Скользящие, они же непрерывные графики. Они обычно используются на непрерывных производствах, работающих в выходные недельные и праздничные дни. Выходные дни предоставляются по скользящему графику." };
                App.BModelRepo.AddSht(Sht1);
                Sht1 = new ShiftKind { ShiftKindKey = 2, Unikal = Guid.NewGuid(), Nazvanie = "сменный", Opisanie = "Сменные графики. В этих графиках сменные бригады поочерёдно работают в различные смены с предоставлением недельных выходных (например суббота и воскресенье) и праздничных дней." };
                App.BModelRepo.AddSht(Sht1);
                Sht1 = new ShiftKind { ShiftKindKey = 3, Unikal = Guid.NewGuid(), Nazvanie = "недельный", Opisanie = "Недельные графики. В этих графиках сменные бригады работают неделю в одну смену, другую неделю в другую смену и т. д. Обычно предоставляются недельные выходные и праздничные дни (возможно предоставление выходной недели)." };
                App.BModelRepo.AddSht(Sht1);
            }
            // Unlike the kinds, the patterns are inserted with no existence check. A rerun after
            // an interrupted seed adds again the patterns that were already written. Each gets a
            // fresh Guid and identical Sozdan and Izmenen stamps.
            ShiftPattern sms = new ShiftPattern { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "2 смены 4 бригады", Opisanie = "Железнодорожный график. Обычный 2-х сменный 4-х бригадный непрерывный 12-ти часовой график работы используется на предприятиях, использующих круглосуточную работу без остановки производства. Сменная бригада работает первые сутки в одну смену, затем сутки отдыха , после сутки в другую смену, затем сутки отдыха и т. д.", IsOwn = 0, DayCount = 4, KBrigad = 4, KSmen = 2, ShiftKindId = 1, Massiv = "1002210002100021" };
            App.BModelRepo.AddSh(sms);
            sms = new ShiftPattern { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "2 смены 4 бригады 2-й вариант", Opisanie = "Железнодорожный график. Ночная смена учитывается в отсыпной день. Обычный 2-х сменный 4-х бригадный непрерывный 12-ти часовой график работы используется на предприятиях, использующих круглосуточную работу без остановки производства. Сменная бригада работает первые сутки в одну смену, затем сутки отдыха , после сутки в другую смену, затем сутки отдыха и т. д.", IsOwn = 0, DayCount = 4, KBrigad = 4, KSmen = 2, ShiftKindId = 1, Massiv = "2010020110200102" };
            App.BModelRepo.AddSh(sms);
            sms = new ShiftPattern { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "2 смены 4 бригады обратный", Opisanie = "Железнодорожный график. С обратным чередованием бригад. Обычный 2-х сменный 4-х бригадный непрерывный 12-ти часовой график работы используется на предприятиях, использующих круглосуточную работу без остановки производства. Сменная бригада работает первые сутки в одну смену, затем сутки отдыха , после сутки в другую смену, затем сутки отдыха и т. д.", IsOwn = 0, DayCount = 4, KBrigad = 4, KSmen = 2, ShiftKindId = 1, Massiv = "1200200100120120" };
            App.BModelRepo.AddSh(sms);
            sms = new ShiftPattern { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "2 смены 4 бригады 2-й вариант обратный", Opisanie = "Железнодорожный график. С обратным чередованием бригад. Ночная смена учитывается в отсыпной день. Обычный 2-х сменный 4-х бригадный непрерывный 12-ти часовой график работы используется на предприятиях, использующих круглосуточную работу без остановки производства. Сменная бригада работает первые сутки в одну смену, затем сутки отдыха , после сутки в другую смену, затем сутки отдыха и т. д.", IsOwn = 0, DayCount = 4, KBrigad = 4, KSmen = 2, ShiftKindId = 1, Massiv = "2010010210200201" };
            App.BModelRepo.AddSh(sms);
            // In every seeded pattern, Massiv has DayCount × KBrigad characters: here 16 × 4 = 64,
            // and for the 4-day ones 4 × 4 = 16. Each digit also stays within 0..KSmen, here 0..3.
            sms = new ShiftPattern { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "3 смены 4 бригады", Opisanie = "Обычный 3-х сменный 4-х бригадный непрерывный 8-ми часовой график работы используется на предприятиях, использующих круглосуточную работу без остановки производства. Сменная бригада работает 4 суток в одну смену, затем 48 часов отдыха, после 4 суток в другую смену и т. д. Обычно используют дополнительные выходные дни(отгулы) для соответствия количества отработанного времени законодательству", IsOwn = 0, DayCount = 16, KBrigad = 4, KSmen = 3, ShiftKindId = 1, Massiv = "0132103212301203120302132013231023102301032130213021312031020132" };

            App.BModelRepo.AddSh(sms);
            sms = new ShiftPattern { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Сутки-трое", Opisanie = "Сутки-трое. Обычный 1 сменный 4-х бригадный непрерывный 24-ти часовой график работы используется на рабочих местах предприятиий без интенсивного физического или морального труда. Сменная бригада работает сутки, затем 3-е суток отдыха и т. д.", IsOwn = 0, DayCount = 4, KBrigad = 4, KSmen = 1, ShiftKindId = 1, Massiv = "1000010000100001" };
            App.BModelRepo.AddSh(sms);

            // Three characters for each of 3 brigades gives 9 characters, matching DayCount 3 and
            // KBrigad 3.
            sms = new ShiftPattern { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Сутки-двое", Opisanie = "Сутки-двое. Обычный 1 сменный 3-х бригадный непрерывный график работы используется на рабочих местах предприятиий без интенсивного физического или морального труда. Сменная бригада работает сутки, затем 2-е суток отдыха и т. д.", IsOwn = 0, DayCount = 3, KBrigad = 3, KSmen = 1, ShiftKindId = 1, Massiv = "010001100" };
            App.BModelRepo.AddSh(sms);

            // 15 days × 5 brigades = 75 characters, while the next two five-brigade patterns use
            // 10 days and 50 characters.
            sms = new ShiftPattern { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "3 смены 5 бригад", Opisanie = "Обычный 3-х сменный 5-ти бригадный непрерывный 8-ми или 6-ти часовой график работы используется на предприятиях с вредными условиями труда, использующих круглосуточную работу без остановки производства.", IsOwn = 0, DayCount = 15, KBrigad = 5, KSmen = 3, ShiftKindId = 1, Massiv = "301203002132001023010231020310200132100301203012301023010032130020310203120" };
            App.BModelRepo.AddSh(sms);          

            sms = new ShiftPattern { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "3 смены 5 бригад обратный", Opisanie = "Обычный 3-х сменный 5-ти бригадный непрерывный 8-ми или 6-ти часовой график работы с обратной очерёдностью смен используется на предприятиях с вредными условиями труда, использующих круглосуточную работу без остановки производства.", IsOwn = 0, DayCount = 10, KBrigad = 5, KSmen = 3, ShiftKindId = 1, Massiv = "30120031021300210230012302100320013023100230130021" };
            App.BModelRepo.AddSh(sms);
            sms = new ShiftPattern { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "3 смены 5 бригад «график 72»", Opisanie = "Обычный 3-х сменный 5-ти бригадный непрерывный 8-ми или 6-ти часовой график работы, используется на предприятиях с вредными условиями труда, использующих круглосуточную работу без остановки производства.", IsOwn = 0, DayCount = 10, KBrigad = 5, KSmen = 3, ShiftKindId = 1, Massiv = "20310230100310230102310200102310203102300203102310" };
            App.BModelRepo.AddSh(sms);

            sms = new ShiftPattern { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "2 через 2", Opisanie = "Две бригады сменяют друг друга поочерёдно через двое суток, 1 смена", IsOwn = 0, DayCount = 4, KBrigad = 2, KSmen = 1, ShiftKindId = 1, Massiv = "10100101" };
            App.BModelRepo.AddSh(sms);
            sms = new ShiftPattern { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "3 через 3", Opisanie = "Две бригады сменяют друг друга поочерёдно через трое суток, 1 смена", IsOwn = 0, DayCount = 6, KBrigad = 2, KSmen = 1, ShiftKindId = 1, Massiv = "101010010101" };
            App.BModelRepo.AddSh(sms);

            // Six brigades over 12 days give 72 characters, with three shifts, so the digits run
            // 0..3.
            sms = new ShiftPattern { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "3 через 3 шахтёрский, 3 смены 4 звена 2 дневных звена", Opisanie = "Шахтёрский, 3 через 3, 2 смены по 8 часов, 4 звена и 2 ремонтных звена в дневную смену", IsOwn = 0, DayCount = 12, KBrigad = 6, KSmen = 3, ShiftKindId = 1, Massiv = "301020301020301020010302010302010302103020103020103020030102030102030102" };
            App.BModelRepo.AddSh(sms);

            // ShiftKindId 2 links this pattern to the second seeded kind; the three patterns below
            // use kind 3, and all earlier ones use kind 1.
            sms = new ShiftPattern { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "2 смены 2 бригады.Сменный со смещением", Opisanie = "2 бригады работают в 2 смены и поочерёдно сменяют друг друга каждый день, предоставляются недельные выходные и праздничные дни.", IsOwn = 0, DayCount = 2, KBrigad = 2, KSmen = 2, ShiftKindId = 2, Massiv = "1221" };
            App.BModelRepo.AddSh(sms);

            // The smallest case: one day, one brigade and one shift, so Massiv is a single
            // character.
            sms = new ShiftPattern { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Дневной 1 смена. Недельный", Opisanie = "Обычный недельный 1-но сменный график. На этом графике работают абсолютное большинство офисных работников, дневных служб, руководящий состав предприятий и т. д.", IsOwn = 0, DayCount = 1, KBrigad = 1, KSmen = 1, ShiftKindId = 3, Massiv = "1" };
            App.BModelRepo.AddSh(sms);
            sms = new ShiftPattern { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Неделя в 2 смены. Недельный", Opisanie = "Недельный 2-х сменный 2-х бригадный график. Бригады работают неделю в одну смену, затем неделю в другую смену.", IsOwn = 0, DayCount = 2, KBrigad = 2, KSmen = 2, ShiftKindId = 3, Massiv = "1221" };
            App.BModelRepo.AddSh(sms);
            sms = new ShiftPattern { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Неделя через неделю. Недельный", Opisanie = "Недельный 1-но сменный 2-х бригадный график с предоставлением выходной недели.", IsOwn = 0, DayCount = 2, KBrigad = 2, KSmen = 1, ShiftKindId = 3, Massiv = "1001" };
            App.BModelRepo.AddSh(sms);

            // Reloads so the collection includes the patterns just inserted; the read at the top
            // of the constructor happened before them.
            AppGlobals.Sh_O = App.BModelRepo.GetAllShOb();
            
            // Written last, so an exception in any insert above leaves the flag false and seeding
            // runs again on the next launch.
            Microsoft.Maui.Storage.Preferences.Default.Set<bool>("ShabloniStandartnie", true);
        }
        // An async void call, so the constructor returns at the first await inside it. Sign-in,
        // picker filling and any navigation finish later on the UI thread.
        VchodAkkaunt();
    }
    /// <summary>
    /// Loaded fires once the page's visual tree is ready. The event source does not wait for the
    /// awaited restore, because the handler is async void.
    /// </summary>
    private async void ContentPage_Loaded(object sender, EventArgs e) //Восстановление телефонного смещика
    {
        await SmenschikBistro();
    }
    /// <summary>
    /// Runs on every appearance, including the return from other pages. The three steps are awaited
    /// one after another, so each starts only when the previous one completes.
    /// </summary>
    private async void ContentPage_Appearing(object sender, EventArgs e) //Обновление календаря и юзера + телефонного смещика после закрытия Смещиков
    {
        await RegistrationAdd();
        await UploadBistro();
        await PodpiskaBistro();
        // The full redraw happens only when another part of the program raised the flag. Clearing
        // it afterwards means later appearances skip the redraw until it is raised again.
        if (CalendarState.KalendarCanvasReset) { KalendarCanvasReset(); KalendarDenCanvasReset(); CalendarState.KalendarCanvasReset = false; }
    }
    /// <summary>
    /// The order matters here. The sign-in attempt comes first, then the header redraw, then both
    /// picker loads, and only after that the empty-data checks that may push a setup page.
    /// </summary>
    private async void VchodAkkaunt() //Вход недавно пользовавшегося akkauntom
    {
        // Sign-in is tried only when both saved values are non-empty; the empty-string defaults
        // mean nothing was saved. Otherwise the header text is set to the sign-in/registration
        // label.
        if (Microsoft.Maui.Storage.Preferences.Default.Get<string>("LoginUser", "") != "" & Microsoft.Maui.Storage.Preferences.Default.Get<string>("PasportUser", "") != "")
        {
            await AppGlobals.AuthentToken(Preferences.Default.Get<string>("LoginUser", ""), Microsoft.Maui.Storage.Preferences.Default.Get<string>("PasportUser", ""));
        }
        else { CalendarState.IdString = "Вход Регистрация"; }
        // Called after the sign-in branch either way, so the header canvas is drawn with whatever
        // IdString and account state resulted.
        IdCanvasReset();
        await SmeschikPickerItemsSource();
        // The checks that follow run after both loads complete. When the stored load counter
        // exceeds 1 and there are no employees, NESmenschiki is pushed. It gets the extra
        // arguments (null, false) only when G_O already has entries.
        await GrafikPickerItemsSource();
        //Запуск страницы крайних смещиков, если нет смещиков
        if (Preferences.Default.Get("SchetchikZagruzok", 0) > 1)
            if (AppGlobals.Workers.Count == 0 && AppGlobals.G_O.Count == 0)
                await Navigation.PushAsync(new NESmenschiki()); //New Empty Smenschik
            else if (AppGlobals.Workers.Count == 0 && AppGlobals.G_O.Count != 0) await Navigation.PushAsync(new NESmenschiki(null,false));
    }
    /// <summary>
    /// AddMonths clamps to the last valid day, so moving back from day 31 lands on day 30, 29 or 28
    /// of the previous month. The redraw is left to the picker's date-change handling.
    /// </summary>
    void NazadKalendarClicked(System.Object sender, System.EventArgs e) //Назад Календарь
    {
        datePicker1.Date = datePicker1.Date.Value.AddMonths(-1);
    }
    void VperedKalendarClicked(System.Object sender, System.EventArgs e)
    {
        // Same as the back button but one month forward; the same day clamping applies.
        datePicker1.Date = datePicker1.Date.Value.AddMonths(1);
    }
    /// <summary>
    /// Only taps in the leftmost 250 units of the account canvas respond. The sheet offers
    /// sign-in/registration when there is no Autor or Param is 10, and account data/sign-out when
    /// Param is 1. Any other Param leaves action empty. Pressing "Закрыть" returns a string that
    /// matches no case, so in both situations nothing happens.
    /// </summary>
    private async void TapIddrawable(object sender, TappedEventArgs e) // Аккаунт у вкладки Табель 
    {
        Microsoft.Maui.Graphics.Point? point = e.GetPosition((View)sender);
        if (point.Value.X <= 250)
        {
            string action = "";
            if (AppGlobals.Autor == null) action = await DisplayActionSheet("Аккаунт", "Закрыть", null, "Вход", "Регистрация");
            else if (AppGlobals.Autor.Param == 10) action = await DisplayActionSheet("Аккаунт", "Закрыть", null, "Вход", "Регистрация");
            else if (AppGlobals.Autor.Param == 1) action = await DisplayActionSheet("Аккаунт", "Закрыть", null, "Данные аккаунта", "Выход");
            switch (action)
            {
                case "Вход":
                    await Navigation.PushAsync(new Vchod());
                    break;
                case "Регистрация":
                    // Registration receives the current Autor only when its Param is 10; every
                    // other route opens it with null.
                    if (AppGlobals.Autor != null && AppGlobals.Autor.Param == 1) await Navigation.PushAsync(new Registration(null));
                    else if (AppGlobals.Autor != null && AppGlobals.Autor.Param == 10) await Navigation.PushAsync(new Registration(AppGlobals.Autor));
                    else await Navigation.PushAsync(new Registration(null));
                    break;
                case "Данные аккаунта":
                    await Navigation.PushAsync(new Registration(AppGlobals.Autor));
                    break;
                case "Выход":
                    // Called without await, so the sheet handler finishes right after the call.
                    AuthenticationClearBaza();
                    break;
            }

        }
    }
    /// <summary>
    /// Left and Up move one month forward, Right and Down one month back. As with the buttons, only
    /// the picker date is changed here.
    /// </summary>
    private async void SwipeKalendardrawable(object sender, SwipedEventArgs e)
    {
        switch (e.Direction)
        {
            case SwipeDirection.Left:
                datePicker1.Date = datePicker1.Date.Value.AddMonths(1);
                break;
            case SwipeDirection.Right:
                datePicker1.Date = datePicker1.Date.Value.AddMonths(-1);
                break;
            case SwipeDirection.Up:
                datePicker1.Date = datePicker1.Date.Value.AddMonths(1);
                break;
            case SwipeDirection.Down:
                datePicker1.Date = datePicker1.Date.Value.AddMonths(-1);
                break;

        }
    }
    /// <summary>
    /// Maps a tap on the month grid to a day number, with Monday as the first column. It stores
    /// that day and the selected employee in CalendarState, then redraws only the day canvas.
    /// </summary>
    private async void TapKalendardrawable(object sender, TappedEventArgs e) // Индикатор дня
    {
        Microsoft.Maui.Graphics.Point? point = e.GetPosition((View)sender);
        int nachaloMesiaca = 0;
        DateTime vr = CalendarState.VremiaKalendar;
        // The expression gives the first day of the month. DayOfWeek.ToString() yields the enum's
        // English names whatever the culture, so these string cases always match. The result is
        // the number of empty leading cells, for example 2 when the month starts on a Wednesday.
        switch (vr.AddDays(-vr.Day + 1).DayOfWeek.ToString())
        {
            case "Monday": nachaloMesiaca = 0; break;
            case "Tuesday": nachaloMesiaca = 1; break;
            case "Wednesday": nachaloMesiaca = 2; break;
            case "Thursday": nachaloMesiaca = 3; break;
            case "Friday": nachaloMesiaca = 4; break;
            case "Saturday": nachaloMesiaca = 5; break;
            case "Sunday": nachaloMesiaca = 6; break;
        }
        // Cell sizes and header height come from CalendarState, so they must match the values used
        // when the grid was drawn, or taps map to the wrong day.
        int vysota_Cheiki = CalendarState.VisotaStrokPD;
        int shirina_Cheiki = CalendarState.ShirinaIacheikiKalendarPD;
        int vysota_Shapki = CalendarState.VisotaShapkiPD;

        // The int cast truncates toward zero, so taps slightly left of the 5-unit margin or above
        // the header give column or row 0 instead of a negative number. The explicit X and Y
        // checks below reject them. Example: width 40, height 30, header 50, offset 2, tap at
        // (125, 115) gives column 3 and row 2. The day is then 2×7 + 3 − 2 + 1 = 16.
        int kod = (int)((point.Value.X - 5) / shirina_Cheiki);
        int kod1 = ((int)((point.Value.Y - vysota_Shapki - 2) / vysota_Cheiki)) * 7 + kod - nachaloMesiaca + 1;
        // Taps in leading blank cells give 0 or less: the first cell with offset 2 gives −1. Taps
        // past the month's end exceed DaysInMonth. Both are ignored, as are taps made when no
        // employee is selected.
        if (point.Value.X >= 5 && point.Value.Y >= vysota_Shapki + 2 && kod1 > 0 & kod1 <= DateTime.DaysInMonth(vr.Year, vr.Month) && SmeschikPicker.SelectedItem != null)
        {
            // Keeps the displayed year and month and replaces only the day; kod1 is already
            // checked to lie within the month.
            CalendarState.VremiaKalendar = new(CalendarState.VremiaKalendar.Year, CalendarState.VremiaKalendar.Month, kod1);
            CalendarState.SmencchikKalendar = (Employee)SmeschikPicker.SelectedItem;
            KalendarDenCanvasReset();
        }
    }
    /// <summary>
    /// Left moves one day forward and Right one day back. When that crosses a month edge, the
    /// picker is first moved by a month so the month grid follows. Up and Down are ignored.
    /// </summary>
    private async void SwipeKalendarDendrawable(object sender, SwipedEventArgs e)
    {
        switch (e.Direction)
        {
            case SwipeDirection.Left:
                // True only on the last day of the month; for example, day 30 of a 30-day month
                // plus one day is day 1 of the next month.
                if (CalendarState.VremiaKalendar.AddDays(1).Month != CalendarState.VremiaKalendar.Month)
                {
                    DateTime vr = CalendarState.VremiaKalendar;
                    // vr is captured before the picker changes, and VremiaKalendar is assigned
                    // after it. The neighbouring day therefore wins over any value set while the
                    // picker date changes.
                    datePicker1.Date = datePicker1.Date.Value.AddMonths(1);
                    CalendarState.VremiaKalendar = vr.AddDays(1);
                    CalendarState.SmencchikKalendar = (Employee)SmeschikPicker.SelectedItem;
                    KalendarDenCanvasReset();
                }
                else
                {
                    CalendarState.VremiaKalendar = CalendarState.VremiaKalendar.AddDays(1);
                    CalendarState.SmencchikKalendar = (Employee)SmeschikPicker.SelectedItem;
                    KalendarDenCanvasReset();
                }
                break;
            case SwipeDirection.Right:
                // True only on day 1, where stepping back reaches the last day of the previous
                // month, such as day 28, 29, 30 or 31.
                if (CalendarState.VremiaKalendar.AddDays(-1).Month != CalendarState.VremiaKalendar.Month) 
                {
                    DateTime vr = CalendarState.VremiaKalendar;
                    datePicker1.Date = datePicker1.Date.Value.AddMonths(-1);
                    CalendarState.VremiaKalendar = vr.AddDays(-1);
                    CalendarState.SmencchikKalendar = (Employee)SmeschikPicker.SelectedItem;
                    KalendarDenCanvasReset();
                }
                else
                {
                    CalendarState.VremiaKalendar = CalendarState.VremiaKalendar.AddDays(-1);
                    CalendarState.SmencchikKalendar = (Employee)SmeschikPicker.SelectedItem;
                    KalendarDenCanvasReset();
                }
                break;
            case SwipeDirection.Up:
                break;
            case SwipeDirection.Down:
                break;
        }
    }
    /// <summary>
    /// Acts only when an employee is selected; otherwise a date change leaves CalendarState
    /// untouched and draws nothing. The month canvas is redrawn before the day canvas, and both
    /// read the values assigned just above.
    /// </summary>
    void datePicker1DateSelected(System.Object sender, System.EventArgs e) //Календар выбор даты
    {
            if (SmeschikPicker.SelectedItem != null)
            {                
                CalendarState.VremiaKalendar = datePicker1.Date.Value;
                CalendarState.SmencchikKalendar = (Employee)SmeschikPicker.SelectedItem;
                KalendarCanvasReset();
                KalendarDenCanvasReset();
            }
    }
}
