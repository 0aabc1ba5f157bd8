/*
 * Publishes one locally stored work group to the server as a new Organization record, with its
 * shifts, units, holidays and days off posted as child records that carry the new record's server
 * Id. The constructor fills the four pickers and can preselect a group, and the predecessor picker
 * loads the author's existing server records. When the predecessor switch is on and a record is
 * picked, the form is filled from that record and the new record reuses its Preemnik value. Before
 * posting, the user can delete, archive or make private the server records that share that value.
 * Several requests react to HTTP 401 by clearing AppGlobals.Token and AppGlobals.Autor, signing in
 * again with the saved preferences, and retrying once.
 */
using Scheduler.Models;
using AldeNor.Clases;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using System.Globalization;
namespace AldeNor;

public partial class PublicG : ContentPage
{
    /// <summary>
    /// Formats dates for display in the device culture, through the long "D" pattern.
    /// </summary>
    private DateTimeFormatInfo myDTFI = new CultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat;
    /// <summary>
    /// Used only to parse the fixed end-date literal, whose month/day order needs en-US.
    /// </summary>
    private DateTimeFormatInfo my_en_US = new CultureInfo("en-US").DateTimeFormat;
    /// <summary>
    /// Every date written to or read from a record's string fields goes through ru-RU, so the same
    /// culture must be used both when writing and when parsing those strings back.
    /// </summary>
    private DateTimeFormatInfo my_ru_Ru = new CultureInfo("ru-RU").DateTimeFormat;

    public PublicG(WorkGroup GEditSave)
    {
        InitializeComponent();
        // The pickers must be filled before GrafikPicker.SelectedIndex is set below. The
        // predecessor load is async void and is not awaited, so it may finish after the
        // constructor returns.
        AktualPickerItemsSource();
        DostupPickerItemsSource();
        GrafikPickerItemsSource();
        PreemnikPickerItemsSource();

        if (GEditSave != null)
        {
            // Re-reads the group from the local repository by WorkGroupKey. If the repository has
            // no match, First() on the next line throws InvalidOperationException out of the
            // constructor.
            var GList = from todoG in App.BModelRepo.GetAllG() where todoG.WorkGroupKey == GEditSave.WorkGroupKey select todoG;
            WorkGroup s = AppGlobals.G_O.FirstOrDefault(x => x.WorkGroupKey == GList.First().WorkGroupKey);
            // IndexOf gives -1 when G_O holds no matching item, and setting SelectedIndex to -1
            // leaves the picker with no selection.
            int i = AppGlobals.G_O.IndexOf(s!);
            GrafikPicker.SelectedIndex = i;
        }
    }

    /// <summary>
    /// Builds the record from the form, handles predecessor records, checks the publish limit,
    /// posts the record and its children, then closes the page. Any exception in the try, including
    /// EnsureSuccessStatusCode failures, ends in the error alert. Records already posted or changed
    /// by then stay on the server.
    /// </summary>
    private async void GrafikButtonAdd_Clicked(object sender, EventArgs e)
    {
        if (AppGlobals.Autor == null) { await DisplayAlert("Ошибка!", "Вы не вошли в аккаунт.", "OK"); return; }
        if (GrafikPicker.SelectedItem == null) { await DisplayAlert("Ошибка!", "Выберите график!.", "OK"); return; }

        try
        {
            StringBuilder sb = new();
            var itemG = (WorkGroup)GrafikPicker.SelectedItem;
            // Aktual and Dostup take the picker indexes directly, so index 0 stores 0 and index 1
            // stores 1. The schedule shape fields (DenPoShab, KDnei, KBrigad, KSmen, Massiv,
            // ShiftKindId) are copied unchanged from the chosen WorkGroup.
            var itemGp = new Organization
            {
                AuId = AppGlobals.Autor.Id,
                Unikal = Guid.NewGuid(),
                Sozdan = DateTime.Now.ToString(my_ru_Ru),
                Izmenen = DateTime.Now.ToString(my_ru_Ru),
                NazvaniePre = NazvaniePreEntry.Text,
                NazvanieStr = NazvanieStrEntry.Text,
                NazvanieBri = NazvanieEntry.Text,
                Adress = AdressEntry.Text,
                Opisanie = GrafikOpisanie.Text,
                Aktual = GrafikAktualPicker.SelectedIndex,
                Dostup = GrafikDostupPicker.SelectedIndex,
                Preemnik = GrafikPreemnikPicker.SelectedItem != null && GrafikPreemnikSwitch.IsToggled ? ((Organization)GrafikPreemnikPicker.SelectedItem).Preemnik : Guid.NewGuid(),
                Avtor = AppGlobals.Autor.IdUser,
                Otschet = GrafikdatePickerNachalo.Date.Value.ToString(my_ru_Ru),
                Okonchan = DateTime.Parse("12/31/9999 11:59:59 PM", my_en_US).ToString(my_ru_Ru),
                DenPoShab = itemG.DenPoShab,
                ShNazvanie = itemG.ShNazvanie,
                ShOpisanie = itemG.ShOpisanie,
                KDnei = itemG.DayCount,
                KBrigad = itemG.KBrigad,
                KSmen = itemG.KSmen,
                Massiv = itemG.Massiv,
                ShiftKindId = itemG.ShiftKindId
            };

            // Runs the same condition used to pick Preemnik above, so the query asks for the
            // server records that share the value the new record will carry.
            if (GrafikPreemnikPicker.SelectedItem != null && GrafikPreemnikSwitch.IsToggled)
            {
                var uriGpPreemnik = new Uri(string.Format(AppGlobals.UriHostApi + "Gp_Preemnik/" + itemGp.Preemnik.ToString(), string.Empty));

                var responseGpPreemnik = await AppGlobals.httpClient.GetAsync(uriGpPreemnik);
                // On 401 the global token and author are cleared, a new token is requested with
                // the saved login and password preferences, and the GET is repeated once. The
                // second response is used whatever its status.
                if (responseGpPreemnik.StatusCode == System.Net.HttpStatusCode.Unauthorized) { AppGlobals.Token = null; AppGlobals.Autor = null; await AppGlobals.AuthentToken(Preferences.Default.Get("LoginUser", ""), Preferences.Default.Get("PasportUser", "")); responseGpPreemnik = await AppGlobals.httpClient.GetAsync(uriGpPreemnik); await DisplayAlert("Отлично!", "Просроченная авторизация.\n Повторная отправка данных", "OK"); }

                if (responseGpPreemnik.IsSuccessStatusCode)
                {
                    var contentGpPreemnik = await responseGpPreemnik.Content.ReadAsStringAsync();
                    var ListGpServer = JsonSerializer.Deserialize<List<Organization>>(contentGpPreemnik, AppGlobals.options);
                    // With an empty list no prompt appears.
                    if (ListGpServer!.Count() != 0)
                    {
                        // DisplayAlert with two buttons returns true for the first button.
                        // Declining deletion leads to the two separate archive and private prompts
                        // instead.
                        if (await DisplayAlert("Внимание!", "Удалить приемники этого графика?", "Хорошо", "Отмена"))
                        {
                            foreach (var itemGpPreemnik in ListGpServer)
                            {
                                // Each record is deleted by its server Id. Only successful
                                // deletions are added to the summary shown at the end.
                                var responseGpAktualDelete = await AppGlobals.httpClient.DeleteAsync(AppGlobals.UriHostApi + "Gps/" + itemGpPreemnik.Id.ToString());
                                if (responseGpAktualDelete.StatusCode == System.Net.HttpStatusCode.Unauthorized) { AppGlobals.Token = null; AppGlobals.Autor = null; await AppGlobals.AuthentToken(Preferences.Default.Get("LoginUser", ""), Preferences.Default.Get("PasportUser", "")); responseGpAktualDelete = await AppGlobals.httpClient.DeleteAsync(AppGlobals.UriHostApi + "Gps/" + itemGpPreemnik.Id.ToString()); await DisplayAlert("Отлично!", "Просроченная авторизация.\n Повторная отправка данных", "OK"); }
                                if (responseGpAktualDelete.IsSuccessStatusCode)
                                {
                                    sb.Append("Удалили график " + itemGpPreemnik.NazvanieBri + "\n");
                                }
                            }
                        }
                        else
                        {
                            if (await DisplayAlert("Внимание!", "Сделать приемники этого графика архивными?", "Хорошо", "Отмена"))
                            {
                                foreach (var itemGpPreemnik in ListGpServer)
                                {
                                    var uriGpAktual = new Uri(string.Format(AppGlobals.UriHostApi + "Gps/" + itemGpPreemnik.Id.ToString(), string.Empty));

                                    // Sets Aktual to 1, the value the Aktual picker's second item
                                    // stands for, and PUTs the whole record back.
                                    itemGpPreemnik.Aktual = 1;
                                    // Serialized with default options, unlike the deserialization,
                                    // which uses AppGlobals.options.
                                    var jsonObjectContentGpAktual = JsonSerializer.Serialize(itemGpPreemnik);
                                    var contentGpAktual = new StringContent(jsonObjectContentGpAktual, Encoding.UTF8, "application/json");

                                    var responseGpAktualDelete = await AppGlobals.httpClient.PutAsync(uriGpAktual, contentGpAktual);
                                    if (responseGpAktualDelete.StatusCode == System.Net.HttpStatusCode.Unauthorized) { AppGlobals.Token = null; AppGlobals.Autor = null; await AppGlobals.AuthentToken(Preferences.Default.Get("LoginUser", ""), Preferences.Default.Get("PasportUser", "")); responseGpAktualDelete = await AppGlobals.httpClient.PutAsync(uriGpAktual, contentGpAktual); await DisplayAlert("Отлично!", "Просроченная авторизация.\n Повторная отправка данных", "OK"); }
                                    if (responseGpAktualDelete.IsSuccessStatusCode)
                                    {
                                        sb.Append("Изменили график " + itemGpPreemnik.NazvanieBri + " на архивный\n");
                                    }
                                }
                            }

                            // Asked independently of the archive prompt, so the user can accept
                            // both, either or neither.
                            if (await DisplayAlert("Внимание!", "Сделать приемники этого графика недоступными для пользователей? Согласны?", "Хорошо", "Отмена"))
                            {
                                foreach (var itemGpPreemnik in ListGpServer)
                                {
                                    var uriGpAktual = new Uri(string.Format(AppGlobals.UriHostApi + "Gps/" + itemGpPreemnik.Id.ToString(), string.Empty));

                                    // These are the same objects changed in the archive loop, so
                                    // when both prompts are accepted, this PUT sends Aktual = 1
                                    // together with Dostup = 1.
                                    itemGpPreemnik.Dostup = 1;
                                    var jsonObjectContentGpAktual = JsonSerializer.Serialize(itemGpPreemnik);
                                    var contentGpAktual = new StringContent(jsonObjectContentGpAktual, Encoding.UTF8, "application/json");

                                    var responseGpAktualDelete = await AppGlobals.httpClient.PutAsync(uriGpAktual, contentGpAktual);
                                    if (responseGpAktualDelete.StatusCode == System.Net.HttpStatusCode.Unauthorized) { AppGlobals.Token = null; AppGlobals.Autor = null; await AppGlobals.AuthentToken(Preferences.Default.Get("LoginUser", ""), Preferences.Default.Get("PasportUser", "")); responseGpAktualDelete = await AppGlobals.httpClient.PutAsync(uriGpAktual, contentGpAktual); await DisplayAlert("Отлично!", "Просроченная авторизация.\n Повторная отправка данных", "OK"); }
                                    if (responseGpAktualDelete.IsSuccessStatusCode)
                                    {
                                        sb.Append("Изменили график " + itemGpPreemnik.NazvanieBri + " на приватный\n");
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Counts the author's published records. This request has no 401 retry, and if it
            // fails the limit check is skipped and publishing continues. It runs after the
            // predecessor changes above, so those stay applied when the limit stops the post.
            var httpResponseMessageSchetchik = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "int_Gp_AuId/" + AppGlobals.Autor.Id.ToString());
            if (httpResponseMessageSchetchik.IsSuccessStatusCode)
            {
                var resultSchetchik = JsonSerializer.Deserialize<int>(await httpResponseMessageSchetchik.Content.ReadAsStringAsync(), AppGlobals.options);
                // The limit comes from the "SchetchikPublikGrafik" preference, 20 when unset. For
                // example, a count of 20 against the default stops the post, while 19 lets it go
                // ahead.
                if (resultSchetchik >= Preferences.Default.Get("SchetchikPublikGrafik", 20))
                {
                    await DisplayAlert("Не Отлично!", "Не прошла операция. \n Превышение лимита количества выгруженных публичных графиков. - " + Preferences.Default.Get("SchetchikPublikGrafik", 20).ToString() + "\n Загрузите версию приложения - Про", "OK");
                    return;
                }
            }

            var uriGp = new Uri(string.Format(AppGlobals.UriHostApi + "Gps", string.Empty));

            // Id 0 lets the server assign one. AuId is read again because the 401 handling may
            // have replaced AppGlobals.Autor since the record was built.
            itemGp.Id = 0;
            itemGp.AuId = AppGlobals.Autor.Id;

            var jsonObjectContent = JsonSerializer.Serialize(itemGp);
            var content = new StringContent(jsonObjectContent, Encoding.UTF8, "application/json");

            var responseGpPost = await AppGlobals.httpClient.PostAsync(uriGp, content);
            // Throws HttpRequestException on a non-success status, so no child records are posted
            // for a failed parent.
            responseGpPost.EnsureSuccessStatusCode();
            var resultGpPost = await responseGpPost.Content.ReadAsStringAsync();
            var gppd = await responseGpPost.Content.ReadFromJsonAsync<Organization>();
            // The server-assigned Id is the OrganizationId of every child below, so it must be set
            // before the child loops.
            itemGp.Id = gppd!.Id;

            var uriSmp = new Uri(string.Format(AppGlobals.UriHostApi + "Smps", string.Empty));
            // Local shifts belong to the group through WorkGroupId matching its WorkGroupKey. The
            // other three child loops follow the same pattern.
            var ListSmp = from todoSm in App.BModelRepo.GetAllSm() where todoSm.WorkGroupId == itemG.WorkGroupKey select todoSm;
            foreach (var itemSm in ListSmp)
            {
                // Each child gets a new Unikal and timestamps. The content fields are copied from
                // the local item, with DayNumber stored as Den.
                var itemSmp = new OrganizationShift
                {
                    Id = 0,
                    Unikal = Guid.NewGuid(),
                    Sozdan = DateTime.Now.ToString(my_ru_Ru),
                    Izmenen = DateTime.Now.ToString(my_ru_Ru),
                    Nazvanie = itemSm.Nazvanie,
                    NazvanieKrat = itemSm.NazvanieKrat,
                    Tsvet = itemSm.Tsvet,
                    Den = itemSm.DayNumber,
                    Nachalo = itemSm.Nachalo,
                    NachaloGal = itemSm.NachaloGal,
                    Konets = itemSm.Konets,
                    KonetsGal = itemSm.KonetsGal,
                    Nomer = itemSm.Nomer,
                    Pereriv = itemSm.Pereriv,
                    PererivNachalo = itemSm.PererivNachalo,
                    Instruktag = itemSm.Instruktag,
                    InstruktagNachalo = itemSm.InstruktagNachalo,
                    OrganizationId = itemGp.Id
                };
                var jsonObjectContentSmp = JsonSerializer.Serialize(itemSmp);
                var contentSmp = new StringContent(jsonObjectContentSmp, Encoding.UTF8, "application/json");

                var responsePost = await AppGlobals.httpClient.PostAsync(uriSmp, contentSmp);
                // A failed child post throws to the catch. The parent and any children posted
                // before it remain on the server.
                responsePost.EnsureSuccessStatusCode();
                var resultPost = await responsePost.Content.ReadAsStringAsync();
                var gp = await responsePost.Content.ReadFromJsonAsync<OrganizationShift>();
                itemSmp.Id = gp!.Id;
            }

            var uriBp = new Uri(string.Format(AppGlobals.UriHostApi + "Bps", string.Empty));
            var ListBrigada = from todoB in App.BModelRepo.GetAllB() where todoB.WorkGroupId == itemG.WorkGroupKey select todoB;
            foreach (var itemB in ListBrigada)
            {
                var itemBp = new OrganizationUnit
                {
                    Id = 0,
                    Unikal = Guid.NewGuid(),
                    Sozdan = DateTime.Now.ToString(my_ru_Ru),
                    Izmenen = DateTime.Now.ToString(my_ru_Ru),
                    Nazvanie = itemB.Nazvanie,
                    Nomer = itemB.Nomer,
                    OrganizationId = itemGp.Id
                };
                var jsonObjectContentBp = JsonSerializer.Serialize(itemBp);
                var contentBp = new StringContent(jsonObjectContentBp, Encoding.UTF8, "application/json");

                var responsePost = await AppGlobals.httpClient.PostAsync(uriBp, contentBp);
                responsePost.EnsureSuccessStatusCode();
                var resultPost = await responsePost.Content.ReadAsStringAsync();
                var gp = await responsePost.Content.ReadFromJsonAsync<OrganizationUnit>();
                itemBp.Id = gp!.Id;
            }

            var uriPrp = new Uri(string.Format(AppGlobals.UriHostApi + "Prps", string.Empty));
            var ListPriznak = from todoB in App.BModelRepo.GetAllPr() where todoB.WorkGroupId == itemG.WorkGroupKey select todoB;
            foreach (var itemPr in ListPriznak)
            {
                // The local holiday's Kind is stored as Tip.
                var itemPrp = new OrganizationHoliday
                {
                    Id = 0,
                    Unikal = Guid.NewGuid(),
                    Sozdan = DateTime.Now.ToString(my_ru_Ru),
                    Izmenen = DateTime.Now.ToString(my_ru_Ru),
                    Data = itemPr.Data,
                    Tip = itemPr.Kind,
                    Nazvanie = itemPr.Nazvanie,
                    Opisanie = itemPr.Opisanie,
                    Vichodnoi = itemPr.Vichodnoi,
                    OrganizationId = itemGp.Id
                };
                var jsonObjectContentPrp = JsonSerializer.Serialize(itemPrp);
                var contentPrp = new StringContent(jsonObjectContentPrp, Encoding.UTF8, "application/json");

                var responsePost = await AppGlobals.httpClient.PostAsync(uriPrp, contentPrp);
                responsePost.EnsureSuccessStatusCode();
                var resultPost = await responsePost.Content.ReadAsStringAsync();
                var gp = await responsePost.Content.ReadFromJsonAsync<OrganizationHoliday>();
                itemPrp.Id = gp!.Id;
            }

            var uriVp = new Uri(string.Format(AppGlobals.UriHostApi + "Vps", string.Empty));
            var ListVihodnoi = from todoB in App.BModelRepo.GetAllV() where todoB.WorkGroupId == itemG.WorkGroupKey select todoB;
            foreach (var itemV in ListVihodnoi)
            {
                // Only the day number is carried over for each day off.
                var itemVp = new OrganizationDayOff
                {
                    Id = 0,
                    Unikal = Guid.NewGuid(),
                    Sozdan = DateTime.Now.ToString(my_ru_Ru),
                    Izmenen = DateTime.Now.ToString(my_ru_Ru),
                    DayNumber = itemV.DayNumber,
                    OrganizationId = itemGp.Id
                };
                var jsonObjectContentVp = JsonSerializer.Serialize(itemVp);
                var contentVp = new StringContent(jsonObjectContentVp, Encoding.UTF8, "application/json");

                var responsePost = await AppGlobals.httpClient.PostAsync(uriVp, contentVp);
                responsePost.EnsureSuccessStatusCode();
                var resultPost = await responsePost.Content.ReadAsStringAsync();
                var gp = await responsePost.Content.ReadFromJsonAsync<OrganizationDayOff>();
                itemVp.Id = gp!.Id;
            }

            // Appends the posted record, now holding its server Id, to the shared list of the
            // author's published records.
            AppGlobals.Gp_O_AuId.Add(itemGp);

            // Otschet is parsed back with ru-RU, the culture it was written in, then shown as a
            // long date in the device culture.
            sb.Append("Опубликовали график - \nСтруктурное подразделение - " + itemGp.NazvanieStr + "\nНазвание сменных бригад - " + itemGp.NazvanieBri + "\nДата начала графика - " + DateTime.Parse(itemGp.Otschet, my_ru_Ru).Date.ToString("D", myDTFI));
            await DisplayAlert("Отлично!", sb.ToString(), "OK");
            // The page closes only when every post has succeeded.
            await Navigation.PopAsync();
        }
        catch (Exception ex)
        {
            await DisplayAlert("Не Отлично!", "Не прошла операция " + ex.Message, "OK");
        }
    }

    private void GrafikPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Item positions equal the stored Aktual values, 0 and 1, which the save and the predecessor
    /// handler both rely on.
    /// </summary>
    public void AktualPickerItemsSource()
    {
        GrafikAktualPicker.Items.Add("Действующий");
        GrafikAktualPicker.Items.Add("Архивный");
        GrafikAktualPicker.SelectedIndex = 0;
    }

    /// <summary>
    /// Item positions equal the stored Dostup values, 0 and 1.
    /// </summary>
    public void DostupPickerItemsSource()
    {
        GrafikDostupPicker.Items.Add("Общедоступный");
        GrafikDostupPicker.Items.Add("Приватный");
        GrafikDostupPicker.SelectedIndex = 0;
    }

    /// <summary>
    /// Binds directly to the shared AppGlobals.G_O list, which the constructor also indexes into to
    /// preselect a group.
    /// </summary>
    public async void GrafikPickerItemsSource()
    {
        GrafikPicker.ItemsSource = AppGlobals.G_O;
        GrafikPicker.ItemDisplayBinding = new Binding("Nazvanie");
        GrafikPicker.HorizontalTextAlignment = TextAlignment.Center;
    }

    /// <summary>
    /// Loads the author's server records as predecessor candidates. A null AppGlobals.Autor throws
    /// inside the try and ends in the alert.
    /// </summary>
    public async void PreemnikPickerItemsSource()
    {
        try
        {
            var uriGp_AuId = new Uri(string.Format(AppGlobals.UriHostApi + "Gp_AuId/" + AppGlobals.Autor.Id.ToString(), string.Empty));
            var httpResponseMessage = await AppGlobals.httpClient.GetAsync(uriGp_AuId);
            // Same one-time 401 retry as in the save handler, without the notice alert.
            if (httpResponseMessage.StatusCode == System.Net.HttpStatusCode.Unauthorized) { AppGlobals.Token = null; AppGlobals.Autor = null; await AppGlobals.AuthentToken(Preferences.Default.Get("LoginUser", ""), Preferences.Default.Get("PasportUser", "")); httpResponseMessage = await AppGlobals.httpClient.GetAsync(uriGp_AuId); }


            if (httpResponseMessage.IsSuccessStatusCode)
            {
                var contentGpMess = await httpResponseMessage.Content.ReadAsStringAsync();
                var resultGpMess = JsonSerializer.Deserialize<List<Organization>>(contentGpMess, AppGlobals.options);

                GrafikPreemnikPicker.Items.Clear();
                if (resultGpMess != null)
                {
                    GrafikPreemnikPicker.ItemsSource = resultGpMess;
                    GrafikPreemnikPicker.ItemDisplayBinding = new Binding("NazvanieBri");
                    GrafikPreemnikPicker.HorizontalTextAlignment = TextAlignment.Center;
                    // Selecting index 0 raises GrafikPreemnikPicker_SelectedIndexChanged. That
                    // handler only fills the form when the switch is on.
                    GrafikPreemnikPicker.SelectedIndex = 0;
                }
            }
        }
        catch (Exception ex)
        {
            await DisplayAlert("Не Отлично!", "Не прошла операция " + ex.Message, "OK");
        }
    }

    /// <summary>
    /// Shows a summary of the picked predecessor and copies its fields into the form, so a new
    /// record built from it starts with the same header values.
    /// </summary>
    private void GrafikPreemnikPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Cleared first, so the label is empty whenever there is no selection or the switch is
        // off.
        GrafikPreemnikLabel.Text = "";
        if (GrafikPreemnikPicker.SelectedItem != null && GrafikPreemnikSwitch.IsToggled)
        {
            StringBuilder sb = new();
            sb.Append("Название предприятия - " + ((Organization)GrafikPreemnikPicker.SelectedItem).NazvaniePre + "\nСтруктурное подразделение - " + ((Organization)GrafikPreemnikPicker.SelectedItem).NazvanieStr + "\nНазвание сменных бригад - " + ((Organization)GrafikPreemnikPicker.SelectedItem).NazvanieBri + "\nДата начала графика - " + DateTime.Parse(((Organization)GrafikPreemnikPicker.SelectedItem).Otschet, my_ru_Ru).Date.ToString("D", myDTFI) + "\nАктуальность графика - ");
            // Aktual or Dostup values other than 0 and 1 add no text after their caption.
            if (((Organization)GrafikPreemnikPicker.SelectedItem).Aktual == 0)
            {
                sb.Append("Действующий \n");
            }
            else if (((Organization)GrafikPreemnikPicker.SelectedItem).Aktual == 1)
            {
                sb.Append("Архивный \n");
            }

            sb.Append("Доступность графика - ");
            if (((Organization)GrafikPreemnikPicker.SelectedItem).Dostup == 0)
            {
                sb.Append("Общедоступный \n");
            }
            else if (((Organization)GrafikPreemnikPicker.SelectedItem).Dostup == 1)
            {
                sb.Append("Приватный \n");
            }

            sb.Append("Описание графика - " + ((Organization)GrafikPreemnikPicker.SelectedItem).Opisanie + "\n");
            sb.Append("Опубликован - " + DateTime.Parse(((Organization)GrafikPreemnikPicker.SelectedItem).Sozdan, my_ru_Ru).Date.ToString("D", myDTFI) + "\n");
            GrafikPreemnikLabel.Text = sb.ToString();

            NazvaniePreEntry.Text = ((Organization)GrafikPreemnikPicker.SelectedItem).NazvaniePre;
            NazvanieStrEntry.Text = ((Organization)GrafikPreemnikPicker.SelectedItem).NazvanieStr;
            NazvanieEntry.Text = ((Organization)GrafikPreemnikPicker.SelectedItem).NazvanieBri;
            AdressEntry.Text = ((Organization)GrafikPreemnikPicker.SelectedItem).Adress;
            GrafikOpisanie.Text = ((Organization)GrafikPreemnikPicker.SelectedItem).Opisanie;
            // Otschet is parsed with ru-RU to match how it was written.
            GrafikdatePickerNachalo.Date = DateTime.Parse(((Organization)GrafikPreemnikPicker.SelectedItem).Otschet, my_ru_Ru);
            // Values other than 0 and 1 leave the Aktual and Dostup pickers as they were.
            if (((Organization)GrafikPreemnikPicker.SelectedItem).Aktual == 0)
            {
                GrafikAktualPicker.SelectedIndex = 0;
            }
            else if (((Organization)GrafikPreemnikPicker.SelectedItem).Aktual == 1)
            {
                GrafikAktualPicker.SelectedIndex = 1;
            }

            if (((Organization)GrafikPreemnikPicker.SelectedItem).Dostup == 0)
            {
                GrafikDostupPicker.SelectedIndex = 0;
            }
            else if (((Organization)GrafikPreemnikPicker.SelectedItem).Dostup == 1)
            {
                GrafikDostupPicker.SelectedIndex = 1;
            }
        }
    }

    /// <summary>
    /// Shows or hides the predecessor controls and keeps the form in step with the switch.
    /// </summary>
    private void GrafikPreemnikSwitch_Toggled(object sender, ToggledEventArgs e)
    {
        if (GrafikPreemnikSwitch.IsToggled == true)
        {
            GrafikPreemnikPicker.IsVisible = true;
            GrafikPreemnikLabel.IsVisible = true;
            if (GrafikPreemnikPicker.SelectedItem != null)
            {
                // Setting -1 and then 0 forces SelectedIndexChanged to fire even when index 0 was
                // already selected, so the form refills now that the switch is on. This always
                // reselects the first item, not the earlier choice.
                GrafikPreemnikPicker.SelectedIndex = -1;
                GrafikPreemnikPicker.SelectedIndex = 0;
            }
        }
        else if (GrafikPreemnikSwitch.IsToggled != true)
        {
            GrafikPreemnikPicker.IsVisible = false;
            GrafikPreemnikLabel.IsVisible = false;
            if (GrafikPreemnikPicker.SelectedItem != null)
            {
                // Clearing the selection fires the changed handler, which only empties the label.
                // The lines below then reset the entries, the start date and both pickers to their
                // defaults.
                GrafikPreemnikPicker.SelectedIndex = -1;
                NazvaniePreEntry.Text = "";
                NazvanieStrEntry.Text = "";
                NazvanieEntry.Text = "";
                AdressEntry.Text = "";
                GrafikOpisanie.Text = "";
                GrafikdatePickerNachalo.Date = DateTime.Now;
                GrafikAktualPicker.SelectedIndex = 0;
                GrafikDostupPicker.SelectedIndex = 0;
            }
        }
    }
}
