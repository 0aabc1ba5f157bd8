/*
 * Searches a remote API for schedules by a name prefix and copies the chosen ones, with their
 * related records, into the local repository. The search handler fills the shared AppGlobals.Gp_O
 * list and binds it to GrafikiCollectionView. The add handler reads that view's selection. For
 * each item it stores a new local WorkGroup, then fetches shifts, brigades, holidays and days off
 * by the remote Id and stores them linked to the new group's key. Clearing the search box empties
 * Gp_O and the selection.
 */
using System.Globalization;
using System.Text;
using System.Text.Json;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Storage;
using AldeNor;
using Scheduler.Models;

namespace AldeNor;

public partial class GrafikPoisk : ContentPage
{
    DateTimeFormatInfo myDTFI = new CultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat;
    DateTimeFormatInfo my_en_US = new CultureInfo("en-US").DateTimeFormat;
    /// <summary>
    /// Used to stamp the Sozdan and Izmenen fields as ru-RU formatted strings rather than DateTime
    /// values.
    /// </summary>
    DateTimeFormatInfo my_ru_Ru = new CultureInfo("ru-RU").DateTimeFormat;
    public GrafikPoisk()
    {
        InitializeComponent();
    }
    private void GrafikiListViev_ItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
    }
    

    /// <summary>
    /// Imports each selected remote schedule as a local WorkGroup plus four kinds of child records,
    /// then shows one summary alert listing the imported names.
    /// </summary>
    private async void GrafikiButtonAdd_Clicked(object sender, EventArgs e)
    {
        // Runs only when a search has filled Gp_O and the selection is not null; an empty
        // selection still passes, and the alert then shows only the header line.
        if (AldeNor.Clases.AppGlobals.Gp_O.Count() != 0 && GrafikiCollectionView.SelectedItems != null)

        {
            try
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.Append("Загрузили графики \n");
                // Selected items come from Gp_O, so each one is cast to Organization; a failed
                // cast would land in the catch below.
                foreach (Organization itemG in GrafikiCollectionView.SelectedItems)
                {
                    // A fresh Guid in Unikal is the only handle used afterwards to find this group
                    // again in the repository. The name joins NazvaniePre and NazvanieBri with a
                    // space, so "A" and "B" become "A B". IsOwn is set to 2 here and on every
                    // child record below.
                    WorkGroup NewG = new WorkGroup()
                    {

                        Unikal = Guid.NewGuid(),
                        Sozdan = DateTime.Now.ToString(my_ru_Ru),
                        Izmenen = DateTime.Now.ToString(my_ru_Ru),

                        Nazvanie = itemG.NazvaniePre + " " + itemG.NazvanieBri,
                        Opisanie = itemG.Opisanie,
                        Otschet = itemG.Otschet,
                        IsOwn = 2,
                        Avtor = itemG.Avtor,
                        DenPoShab = itemG.DenPoShab,
                        ShiftPatternId = 0,
                        ShNazvanie = itemG.ShNazvanie,
                        ShOpisanie = itemG.ShOpisanie,
                        DayCount = itemG.KDnei,
                        KBrigad = itemG.KBrigad,
                        KSmen = itemG.KSmen,
                        Massiv = itemG.Massiv,
                        ShiftKindId = itemG.ShiftKindId
                    };

                    // The group is saved before any child request, so it stays stored even if a
                    // later request or mapping throws.
                    App.BModelRepo.AddG(NewG);
                    AldeNor.Clases.AppGlobals.G_O.Add(NewG);
                    // Where is deferred, so the filter reruns at every First() call below; First
                    // throws if no stored group carries the new Guid, and the catch then reports
                    // it.
                    IEnumerable<WorkGroup> GListR = App.BModelRepo.GetAllG().
                        Where(todoG => todoG.Unikal == NewG.Unikal);
                    //Smp
                    HttpResponseMessage responseSmp_GpId = await AldeNor.Clases.AppGlobals.httpClient.GetAsync(AldeNor.Clases.AppGlobals.UriHostApi + "Smp_GpId/" + itemG.Id.ToString());


                    // A 401 means the token has expired: the token and author are cleared, a new
                    // token is requested, and the same request is retried once.
                    if (responseSmp_GpId.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        AldeNor.Clases.AppGlobals.Token=null;
                        AldeNor.Clases.AppGlobals.Autor = null;
                        // Credentials come from Preferences and default to empty strings when they
                        // are not stored.
                        await AldeNor.Clases.AppGlobals.AuthentToken(Preferences.Default.Get("LoginUser", ""), Preferences.Default.Get("PasportUser", ""));
                        responseSmp_GpId = await AldeNor.Clases.AppGlobals.httpClient.GetAsync(AldeNor.Clases.AppGlobals.UriHostApi + "Smp_GpId/" + itemG.Id.ToString());
                        // The alert appears after the retry whether or not the retry succeeded.
                        await DisplayAlert("Отлично!", "Просроченная авторизация.\n Повторная отправка данных", "OK");
                    }


                    if (responseSmp_GpId.IsSuccessStatusCode)
                    {
                        string rez = await responseSmp_GpId.Content.ReadAsStringAsync();
                        List<OrganizationShift> List_Smp = JsonSerializer.Deserialize<List<OrganizationShift>>(rez, AldeNor.Clases.AppGlobals.options);
                        foreach (OrganizationShift sm in List_Smp)
                        {
                            // Maps a remote shift onto a local Shift tied to the new group's key;
                            // Den becomes DayNumber, and null Pereriv or Instruktag values become
                            // 0.
                            Shift newSm = new Shift()
                            {
                                Unikal = Guid.NewGuid(),
                                Sozdan = DateTime.Now.ToString(my_ru_Ru),
                                Izmenen = DateTime.Now.ToString(my_ru_Ru),
                                Nazvanie = sm.Nazvanie,
                                NazvanieKrat = sm.NazvanieKrat,
                                Tsvet = sm.Tsvet,
                                DayNumber = sm.Den,
                                Nachalo = sm.Nachalo,
                                NachaloGal = sm.NachaloGal,
                                Konets = sm.Konets,
                                KonetsGal = sm.KonetsGal,
                                Nomer = sm.Nomer,
                                IsOwn = 2,
                                WorkGroupId = GListR.First().WorkGroupKey,
                                Pereriv = (sm.Pereriv ?? 0),
                                PererivNachalo = sm.PererivNachalo,
                                Instruktag = (sm.Instruktag ?? 0),
                                InstruktagNachalo=sm.InstruktagNachalo
                                
                            };
                            App.BModelRepo.AddSm(newSm);

                        }
                    }
                    //Bp
                    HttpResponseMessage responseB = await AldeNor.Clases.AppGlobals.httpClient.GetAsync(AldeNor.Clases.AppGlobals.UriHostApi + "Bp_GpId/" + itemG.Id.ToString());
                    // This request has no 401 retry; any non-success status simply skips brigades
                    // for this schedule.
                    if (responseB.IsSuccessStatusCode)
                    {
                        string rez = await responseB.Content.ReadAsStringAsync();
                        List<OrganizationUnit> List_B = JsonSerializer.Deserialize<List<OrganizationUnit>>(rez, AldeNor.Clases.AppGlobals.options);
                        foreach (OrganizationUnit sm in List_B)
                        {
                            // Each brigade keeps only its name and number, plus the new group's
                            // key.
                            Brigade newSm = new Brigade()
                            {
                                Unikal = Guid.NewGuid(),
                                Sozdan = DateTime.Now.ToString(my_ru_Ru),
                                Izmenen = DateTime.Now.ToString(my_ru_Ru),
                                Nazvanie = sm.Nazvanie,

                                WorkGroupId = GListR.First().WorkGroupKey,
                                IsOwn = 2,
                                Nomer = sm.Nomer

                            };
                            App.BModelRepo.AddB(newSm);

                        }
                    }
                    //Pr
                    HttpResponseMessage responsePrp = await AldeNor.Clases.AppGlobals.httpClient.GetAsync(AldeNor.Clases.AppGlobals.UriHostApi + "Prp_GpId/" + itemG.Id.ToString());
                    if (responsePrp.IsSuccessStatusCode)
                    {
                        string rez = await responsePrp.Content.ReadAsStringAsync();
                        List<OrganizationHoliday> List_Pr = JsonSerializer.Deserialize<List<OrganizationHoliday>>(rez, AldeNor.Clases.AppGlobals.options);
                        foreach (OrganizationHoliday sm in List_Pr)
                        {
                            // A null Tip becomes Kind 0 and a null Vichodnoi becomes 0.
                            Holiday newSm = new Holiday()
                            {
                                Unikal = Guid.NewGuid(),
                                Sozdan = DateTime.Now.ToString(my_ru_Ru),
                                Izmenen = DateTime.Now.ToString(my_ru_Ru),
                                Data = sm.Data,
                                Kind = (sm.Tip ?? 0),
                                Nazvanie = sm.Nazvanie,
                                Opisanie = sm.Opisanie,
                                IsOwn = 2,
                                WorkGroupId = GListR.First().WorkGroupKey,
                                Vichodnoi = (sm.Vichodnoi ?? 0)


                            };
                            App.BModelRepo.AddPr(newSm);
                        }

                    }
                    //Vp
                    HttpResponseMessage responseVp = await AldeNor.Clases.AppGlobals.httpClient.GetAsync(AldeNor.Clases.AppGlobals.UriHostApi + "Vp_GpId/" + itemG.Id.ToString());
                    if (responseVp.IsSuccessStatusCode)
                    {
                        string rez = await responseVp.Content.ReadAsStringAsync();
                        List<OrganizationDayOff> List_Vp = JsonSerializer.Deserialize<List<OrganizationDayOff>>(rez, AldeNor.Clases.AppGlobals.options);
                        foreach (OrganizationDayOff sm in List_Vp)
                        {
                            // A day off keeps only its day number, with null becoming 0, plus the
                            // new group's key.
                            DayOff newSm = new DayOff()
                            {
                                Unikal = Guid.NewGuid(),
                                Sozdan = DateTime.Now.ToString(my_ru_Ru),
                                Izmenen = DateTime.Now.ToString(my_ru_Ru),
                                DayNumber = (sm.DayNumber ?? 0),
                                IsOwn = 2,
                                WorkGroupId = GListR.First().WorkGroupKey,
                            };
                            App.BModelRepo.AddV(newSm);
                        }

                    }
                    // Names are added to the summary only after all four child requests for that
                    // schedule have finished.
                    stringBuilder.Append(itemG.NazvaniePre + " " + itemG.NazvanieBri + "\n");
                }
                await DisplayAlert("Отлично!", stringBuilder.ToString(), "OK");



            }
            catch (Exception ex)
            {
                // Any exception stops the loop, so the remaining selected schedules are not
                // imported; records already saved are not removed.
                await DisplayAlert("Не Отлично!", "Не прошла операция " + ex.Message, "OK");
            }
        }




    }

    /// <summary>
    /// Queries the server for schedules matching the typed prefix and republishes them through the
    /// shared Gp_O list.
    /// </summary>
    private async void NazvaniePrePoisk_SearchButtonPressed(object sender, EventArgs e)
    {
        try
        {






            // The search text is appended to the URL path without encoding.
            HttpResponseMessage responseGp_NazvaniePre = await AldeNor.Clases.AppGlobals.httpClient.GetAsync(AldeNor.Clases.AppGlobals.UriHostApi + "Gp_NazvaniePre/" + NazvaniePrePoisk.Text);


            // Same re-authentication flow as in the add handler: clear the token and author, log
            // in again, retry once, then notify.
            if (responseGp_NazvaniePre.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                AldeNor.Clases.AppGlobals.Token = null;
                AldeNor.Clases.AppGlobals.Autor = null;
                await AldeNor.Clases.AppGlobals.AuthentToken(Preferences.Default.Get("LoginUser", ""), Preferences.Default.Get("PasportUser", ""));
                responseGp_NazvaniePre = await AldeNor.Clases.AppGlobals.httpClient.GetAsync(AldeNor.Clases.AppGlobals.UriHostApi + "Gp_NazvaniePre/" + NazvaniePrePoisk.Text);
                await DisplayAlert("Отлично!", "Просроченная авторизация.\n Повторная отправка данных", "OK");
            }




            if (responseGp_NazvaniePre.IsSuccessStatusCode)
            {
                string rezGp_NazvaniePre = await responseGp_NazvaniePre.Content.ReadAsStringAsync();
                List<Organization> List_Gp = JsonSerializer.Deserialize<List<Organization>>(rezGp_NazvaniePre, AldeNor.Clases.AppGlobals.options);
                if (rezGp_NazvaniePre == null)
                {
                    await DisplayAlert("Ошибка!", "Нет таких графиков в серверной базе.", "OK");
                    return;
                }
                // Gp_O is cleared and refilled in place, so the same shared list instance that the
                // add handler checks is the one rebound to the view.
                AldeNor.Clases.AppGlobals.Gp_O.Clear();
                foreach (Organization todoG in List_Gp)
                {
                    AldeNor.Clases.AppGlobals.Gp_O.Add(todoG);
                }
                GrafikiCollectionView.ItemsSource = AldeNor.Clases.AppGlobals.Gp_O;
            }
            else
            {
                // On a failed status the previous results are dropped, so the add handler's
                // Count() guard then blocks importing.
                AldeNor.Clases.AppGlobals.Gp_O.Clear();
                await DisplayAlert("Ошибка!", "Нет таких графиков в серверной базе.", "OK");
            }




        }
        catch (Exception ex)
        {
            await DisplayAlert("Не Отлично!", "Не прошла операция " + ex.Message, "OK");
        }

    }

    /// <summary>
    /// When the box is emptied, the shared results and the view's selection are cleared. This makes
    /// the add handler's guard fail until a new search is run; only an exact empty string triggers
    /// it.
    /// </summary>
    private void NazvaniePrePoisk_TextChanged(object sender, TextChangedEventArgs e)
    {
        if (NazvaniePrePoisk.Text == "")
        {
            AldeNor.Clases.AppGlobals.Gp_O.Clear();
            GrafikiCollectionView.SelectedItems = null;
        }
    }
}
