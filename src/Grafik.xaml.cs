/*
 * A MAUI page that shows the chosen WorkGroup as a week view on GrafikCanvas and a single-day view
 * on GrafikDenCanvas, both driven by shared state in CalendarState. Picker selection, date
 * changes, taps and swipes all write the chosen day (VremiaGrafik) and WorkGroup (GrafikGrafik)
 * into CalendarState and then invalidate the canvases so they redraw. The download and upload
 * buttons sync the selected WorkGroup with the server API through AppGlobals.httpClient. On a 401
 * they clear the token, sign in again with the stored credentials and retry once. The toolbar
 * action sheet opens the related pages and runs the local and server delete flow.
 */
using Microsoft.Maui.Controls;

namespace AldeNor;
using Scheduler.Models;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using AldeNor.Clases;
using AldeNor.Drawables;
using static Microsoft.Maui.Controls.Button;

using Microsoft.Maui;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;

using Microsoft.Maui.Layouts;

public partial class Grafik : ContentPage
{
    /// <summary>
    /// Both values are copied from CalendarState once, when the page is built. The tap hit-test and
    /// the canvas height calculations read these copies, so later changes in CalendarState do not
    /// reach this page.
    /// </summary>
    int VisotaStrokGrafik = CalendarState.VisotaStrokGrafikPD;
    int VisotaStrokSravnenie = CalendarState.VisotaStrokSravneniePD;

    public Grafik()
    {
        // InitializeComponent must run before GrafikPickerItemsSource, because that method uses
        // the named controls GrafikPicker and datePicker2.
        InitializeComponent();
        GrafikPickerItemsSource();
    }
    #region Событи
    private void ContentPage_Appearing(object sender, EventArgs e) //список графиков заполняется после входа в аккаунт: выбрать основной график
    {
        // Setting SelectedIndex to -1 before refilling means a later assignment of the same index
        // still counts as a change, so SelectedIndexChanged runs and the canvases are redrawn.
        if (CalendarState.GrafikGrafik == null) { GrafikPicker.SelectedIndex = -1; GrafikPickerItemsSource(); }
    }
    private void NazadGrafik_Clicked(object sender, EventArgs e)
    {
        // Moves the week start back seven days; the redraw comes from the picker's date-selected
        // handler, not from here.
        datePicker2.Date = datePicker2.Date.Value.AddDays(-7);
    }

    private void VperedGrafik_Clicked(object sender, EventArgs e)
    {
        datePicker2.Date = datePicker2.Date.Value.AddDays(+7);
    }

    /// <summary>
    /// Up and Left swipes both move the week forward by seven days, while Down and Right swipes
    /// move it back.
    /// </summary>
    private async void SwipeGrafikdrawable(object sender, SwipedEventArgs e)
    {
        switch (e.Direction)
        {
            case SwipeDirection.Up:
                datePicker2.Date = datePicker2.Date.Value.AddDays(+7);
                break;
            case SwipeDirection.Down:
                datePicker2.Date = datePicker2.Date.Value.AddDays(-7);
                break;
            case SwipeDirection.Left:
                datePicker2.Date = datePicker2.Date.Value.AddDays(+7);
                break;
            case SwipeDirection.Right:
                datePicker2.Date = datePicker2.Date.Value.AddDays(-7);
                break;

        }

    }

    private async void TapGrafikdrawable(object sender, TappedEventArgs e)
    {
        // The tap position is taken relative to the tapped element, so X is measured from the
        // canvas's left edge.
        var s = e.GetPosition((Element)sender);
        // The X coordinate is mapped to a day offset: a leading area of VisotaStrokGrafik*3+3 is
        // removed, then the rest is divided by column width VisotaStrokGrafik+3. With 30 and
        // x=200, (200-93)/33=3.24 truncates to 3. With x=80, -0.39 truncates toward zero to 0,
        // while x=50 gives -1, the day before the week start.
        var v = (int)((s.Value.X - VisotaStrokGrafik * 3 - 3) / (VisotaStrokGrafik + 3));
        CalendarState.VremiaGrafik = datePicker2.Date.Value.AddDays(v);
        // The WorkGroup is stored before the invalidate so the day canvas draws the current picker
        // item.
        CalendarState.GrafikGrafik = (WorkGroup)GrafikPicker.SelectedItem;
        GrafikDenCanvasReset();
    }


    /// <summary>
    /// A horizontal swipe on the day canvas moves the selected day by one. When the day already
    /// lies outside the shown week, the swipe moves the whole week instead. Example: week starts on
    /// day D and VremiaGrafik is D+6; swiping left makes it D+7, and the next left swipe turns the
    /// week to start at D+7.
    /// </summary>
    private async void SwipeGrafikDendrawable(object sender, SwipedEventArgs e)
    {
        switch (e.Direction)
        {
            case SwipeDirection.Left:
                // Paging forward leaves VremiaGrafik as it is. The date change also passes through
                // datePicker2_DateSelected, which sets VremiaGrafik to the new picker date
                // whenever a WorkGroup is selected.
                if (CalendarState.VremiaGrafik >= datePicker2.Date.Value.AddDays(+7))
                {
                    datePicker2.Date = datePicker2.Date.Value.AddDays(+7);
                    CalendarState.GrafikGrafik = (WorkGroup)GrafikPicker.SelectedItem;
                    GrafikCanvasReset();
                    GrafikDenCanvasReset();
                }
                else
                {
                    CalendarState.VremiaGrafik = CalendarState.VremiaGrafik.AddDays(1);
                    CalendarState.GrafikGrafik = (WorkGroup)GrafikPicker.SelectedItem;
                    GrafikDenCanvasReset();
                }
                break;
            case SwipeDirection.Right:
                // Paging back fires only once the day has gone before the week start, for example
                // after a right swipe from D to D-1.
                if (CalendarState.VremiaGrafik < datePicker2.Date)
                {
                    datePicker2.Date = datePicker2.Date.Value.AddDays(-7);
                    CalendarState.GrafikGrafik = (WorkGroup)GrafikPicker.SelectedItem;
                    GrafikCanvasReset();
                    GrafikDenCanvasReset();
                }
                else
                {
                    CalendarState.VremiaGrafik = CalendarState.VremiaGrafik.AddDays(-1);
                    CalendarState.GrafikGrafik = (WorkGroup)GrafikPicker.SelectedItem;
                    GrafikDenCanvasReset();
                }
                break;
            // Vertical swipes on the day canvas are ignored.
            case SwipeDirection.Up:
                break;
            case SwipeDirection.Down:
                break;

        }
    }

    /// <summary>
    /// Runs whenever the picker's selection changes, including when it is set from code in
    /// GrafikPickerItemsSource and after a download.
    /// </summary>
    private void GrafikPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (GrafikPicker.SelectedItem != null)
        {

            // Button rules: IsOwn 0 disables both buttons, and UserAccountId 0 allows only upload.
            // Both are enabled only when UserAccountId equals the signed-in Autor.Id; any other
            // owner disables both.
            if (((WorkGroup)GrafikPicker.SelectedItem).IsOwn == 0) { GrafikFromServer.IsEnabled = false; GrafikFromClient.IsEnabled = false; }
            else if (((WorkGroup)GrafikPicker.SelectedItem).UserAccountId == 0) { GrafikFromServer.IsEnabled = false; GrafikFromClient.IsEnabled = true; }
            else if (AppGlobals.Autor != null && ((WorkGroup)GrafikPicker.SelectedItem).UserAccountId == AppGlobals.Autor.Id)
            {
                GrafikFromServer.IsEnabled = true; GrafikFromClient.IsEnabled = true;
            }
            else { GrafikFromServer.IsEnabled = false; GrafikFromClient.IsEnabled = false; }



            CalendarState.VremiaGrafik = datePicker2.Date.Value;
            CalendarState.GrafikGrafik = (WorkGroup)GrafikPicker.SelectedItem;
            // The selection is also published to AppGlobals.G_Select, which the delete flow clears
            // when that WorkGroup is removed.
            AppGlobals.G_Select = (WorkGroup)GrafikPicker.SelectedItem;
            // DenGrafikPredvaritelnii is built from the selected WorkGroup; only ShablonKBrigad
            // and ZaprosNePustoi are used here, to size the canvases.
            var BView = new DenGrafikPredvaritelnii(CalendarState.GrafikGrafik);

            // When ZaprosNePustoi is false, the heights stay as they were and only the redraws
            // below run.
            if (BView.ZaprosNePustoi == true)
            {


                // Each of ShablonKBrigad+1 rows gets VisotaStrokGrafik+3. Example: ShablonKBrigad
                // 4 and VisotaStrokGrafik 30 give 5*33+3=168.
                GrafikCanvas.HeightRequest = (BView.ShablonKBrigad + 1) * (VisotaStrokGrafik + 3) + 3;
                // Each row in the day canvas gets VisotaStrokSravnenie+20, plus 10 overall. With 4
                // and 20 this is 5*40+10=210.
                GrafikDenCanvas.HeightRequest = (BView.ShablonKBrigad + 1) * (VisotaStrokSravnenie + 20) + 10;
                GrafikAbsoluteLayout.HeightRequest = (BView.ShablonKBrigad + 1) * (VisotaStrokGrafik + 3) + 3 + (BView.ShablonKBrigad + 1) * (VisotaStrokSravnenie + 20) + 10;
                // The day canvas is placed 5 below the week canvas, at y=168+5=173 in the example,
                // with a fixed width of 400.
                GrafikAbsoluteLayout.SetLayoutBounds(GrafikDenCanvas, new Rect(0, (BView.ShablonKBrigad + 1) * (VisotaStrokGrafik + 3) + 3 + 5, 400, (BView.ShablonKBrigad + 1) * (VisotaStrokSravnenie + 20)+10));
            }
            GrafikCanvasReset();
            GrafikDenCanvasReset();
            ButtonCanvasGrafik();
        }
    }

    private void datePicker2_DateSelected(object sender, DateChangedEventArgs e)
    {
        // Date changes are ignored until a WorkGroup is selected, so the canvases are never drawn
        // without one.
        if (GrafikPicker.SelectedIndex != -1)
        {

            CalendarState.VremiaGrafik = datePicker2.Date.Value;
            CalendarState.GrafikGrafik = (WorkGroup)GrafikPicker.SelectedItem;
            GrafikCanvasReset();
            GrafikDenCanvasReset();
            ButtonCanvasGrafik();
        }

    }


    #endregion

    #region Picers, сбросывание с сервера, фон, поиск нужных строк
    /// <summary>
    /// Binds the picker to AppGlobals.G_O and picks the starting item. If the GrafikOsnovnoi
    /// preference is set, the item with that WorkGroupKey is selected. If the preference is empty,
    /// index 0 is selected. If the key is set but not found, the selection is left unchanged.
    /// Setting SelectedIndex triggers SelectedIndexChanged, which does the drawing.
    /// </summary>
    public async void GrafikPickerItemsSource()
    {
        GrafikPicker.ItemsSource = AppGlobals.G_O;
        GrafikPicker.ItemDisplayBinding = new Binding("Nazvanie");
        GrafikPicker.HorizontalTextAlignment = TextAlignment.Center;

        if (GrafikPicker.Items != null)
        {

            if (Preferences.Default.Get("GrafikOsnovnoi", "") != "")
            {

                // The key is first looked up in the repository by its string form, then matched in
                // G_O by WorkGroupKey. A key found in the repository but absent from G_O selects
                // nothing.
                IEnumerable<WorkGroup> GList = App.BModelRepo.GetAllG().Where(todoG => todoG.WorkGroupKey.ToString() == Preferences.Default.Get("GrafikOsnovnoi", ""));
                if (GList.Count() != 0)
                {
                    var D3 = AppGlobals.G_O.FirstOrDefault(x => x.WorkGroupKey == GList.First().WorkGroupKey);
                    if (D3 != null) { int index = (AppGlobals.G_O.IndexOf(D3)); GrafikPicker.SelectedIndex = index; }
                }
            }
            else
            {
                GrafikPicker.SelectedIndex = 0;
            }

        }


    }
    private void GrafikCanvasReset()
    {
        // Invalidate only asks the GraphicsView to redraw; the drawing itself happens in its
        // drawable.
        GrafikCanvas.Invalidate();
    }
    private void GrafikDenCanvasReset()
    {
        GrafikDenCanvas.Invalidate();
    }
    public void ButtonCanvasGrafik()
    {
    }




    private void ButtonGrafikOnClick(object sender, EventArgs eventArgs)
    {
    }



    /// <summary>
    /// Replaces the local copy of the selected WorkGroup with the server version. The guards run in
    /// order: signed in, item selected, IsOwn not 0, and Id not 0. Each guard alerts and returns
    /// before the activity indicator starts.
    /// </summary>
    private async void GrafikFromServer_Clicked(object sender, EventArgs e)
    {
        if (AppGlobals.Autor == null)
        {
            await this.DisplayAlert("Ошибка!", "Вы не вошли в аккаунт.", "OK");
            return;
        }
        if (GrafikPicker.SelectedItem == null)
        {
            await this.DisplayAlert("Ошибка!", "Выберите график!.", "OK");
            return;
        }
        if (((WorkGroup)GrafikPicker.SelectedItem).IsOwn == 0)
        {
            await this.DisplayAlert("Ошибка!", "График является демонстрационным. Не загружаем!.", "OK");
            return;
        }
        if (((WorkGroup)GrafikPicker.SelectedItem).Id == 0)
        {
            await this.DisplayAlert("Ошибка!", "График не выгружен на сервер!.", "OK");
            return;
        }
        try
        {
            // The index is saved so the picker can be put back on the same position once the
            // update finishes.
            int BuferSelectedIndex = GrafikPicker.SelectedIndex;
            KalendarActivityIndicator.IsRunning = true;
            WorkGroup itemG = (WorkGroup)GrafikPicker.SelectedItem;
            var uriG = new Uri(string.Format(AppGlobals.UriHostApi + "G/" + itemG.Id.ToString(), string.Empty));
            HttpResponseMessage responseG = await AppGlobals.httpClient.GetAsync(uriG);
            // On 401 the session is cleared and rebuilt from the LoginUser and PasportUser
            // preferences, then the GET is retried once. The alert shows whatever the retry's
            // result; a failed retry makes EnsureSuccessStatusCode throw into the catch.
            if (responseG.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                AppGlobals.Token = null;
                AppGlobals.Autor = null;
                await AppGlobals.AuthentToken(Preferences.Default.Get("LoginUser", ""), Preferences.Default.Get("PasportUser", ""));
                responseG = await AppGlobals.httpClient.GetAsync(uriG);
                await this.DisplayAlert("Отлично!", "Просроченная авторизация.\n Повторная отправка данных", "OK");
            }
            responseG.EnsureSuccessStatusCode();

            // The update runs only when the repository holds a row with the same Id; otherwise the
            // call ends with no alert.
            var GObn = App.BModelRepo.GetAllG().FirstOrDefault(x => x.Id == itemG.Id);
            if (GObn != null)
            {

                await GObnovit.IzmenenGFromServer(await responseG.Content.ReadFromJsonAsync<WorkGroup>());
                // KalendarCanvasReset is a shared flag that tells the calendar view its data
                // changed.
                CalendarState.KalendarCanvasReset = true;
                await this.DisplayAlert("Отлично!", "Изменили график. ", "OK");
            GrafikPicker.SelectedIndex = BuferSelectedIndex;
            }

        }
        catch (Exception ex)
        {
            await this.DisplayAlert("Не Отлично!", "Не прошла операция " + ex.Message, "OK");

        }
        // This runs after both success and the catch, so the indicator always stops once it has
        // been started.
        KalendarActivityIndicator.IsRunning = false;
    }

    /// <summary>
    /// Uploads the selected WorkGroup. A GET by Id decides the path: if it succeeds and Izmenen
    /// differs, the server copy is updated with IzmenenGFromClient. If it fails with anything but
    /// 401, the WorkGroup is added with DobavitGFromClient, subject to the upload limit.
    /// </summary>
    private async void GrafikFromClient_Clicked(object sender, EventArgs e)
    {
        if (AppGlobals.Autor == null)
        {
            await this.DisplayAlert("Ошибка!", "Вы не вошли в аккаунт.", "OK");
            return;
        }
        if (GrafikPicker.SelectedItem == null)
        {
            await this.DisplayAlert("Ошибка!", "Выберите график!.", "OK");
            return;
        }
        if (((WorkGroup)GrafikPicker.SelectedItem).IsOwn == 0)
        {
            await this.DisplayAlert("Ошибка!", "График является демонстрационным. Не выгружаем!.", "OK");
            return;
        }
        KalendarActivityIndicator.IsRunning = true;
        try
        {
            WorkGroup itemG = (WorkGroup)GrafikPicker.SelectedItem;
            var uriG = new Uri(string.Format(AppGlobals.UriHostApi + "G/" + itemG.Id.ToString(), string.Empty));
            HttpResponseMessage responseG = await AppGlobals.httpClient.GetAsync(uriG);

            if (responseG.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                AppGlobals.Token = null;
                AppGlobals.Autor = null;
                await AppGlobals.AuthentToken(Preferences.Default.Get("LoginUser", ""), Preferences.Default.Get("PasportUser", ""));
                responseG = await AppGlobals.httpClient.GetAsync(uriG);
                await this.DisplayAlert("Отлично!", "Просроченная авторизация.\n Повторная отправка данных", "OK");
            }
            if (responseG.IsSuccessStatusCode)
            {
                var strRespG = await responseG.Content.ReadAsStringAsync();
                WorkGroup GPO = await responseG.Content.ReadFromJsonAsync<WorkGroup>();
                if (GPO != null)
                {
                    // Equal Izmenen values send nothing, yet the success alert below is still
                    // shown.
                    if (GPO.Izmenen != itemG.Izmenen)
                    {
                        await GObnovit.IzmenenGFromClient(itemG, GPO);
                    }
                }


            }
            else
            {
                // A second 401 after the retry ends quietly, with no alert.
                if (responseG.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    KalendarActivityIndicator.IsRunning = false;
                    return;
                }
                else
                {
                // Fetches the number of WorkGroups this account has already uploaded, to check it
                // against the limit before adding.
                var responseStr = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "int_G_AuId/" + AppGlobals.Autor.Id);

                if (responseStr.IsSuccessStatusCode)
                {
                    var strRespSt = await responseStr.Content.ReadAsStringAsync();

                    int responseStrCout = JsonSerializer.Deserialize<int>(strRespSt, AppGlobals.options);
                    // The limit comes from the SchetchikVigruzraGrafik preference, which defaults
                    // to 10. A count of 10 against the default stops the upload. If the count
                    // request fails, the check is skipped and the add goes ahead.
                    if (responseStrCout >= Preferences.Default.Get("SchetchikVigruzraGrafik", 10))
                    {
                        await this.DisplayAlert("Не Отлично!", "Не прошла операция. \n Превышение лимита количества выгруженных графиков. - " + Preferences.Default.Get("SchetchikVigruzraGrafik", 10).ToString() + "\n Загрузите версию приложения - Про", "OK");
                        KalendarActivityIndicator.IsRunning = false;
                        return;
                    }
                }
                    await GObnovit.DobavitGFromClient(itemG);
                }
            }
            await this.DisplayAlert("Отлично!", "Выгрузили график. ", "OK");

        }
        catch (Exception ex)
        {
            await this.DisplayAlert("Не Отлично!", "Не прошла операция " + ex.Message, "OK");

        }
        KalendarActivityIndicator.IsRunning = false;
    }
    #endregion

    async void GrafikToolbarItem_Clicked(object sender, EventArgs e)
    {
        // With at least one WorkGroup the full menu is offered; otherwise only the add, server
        // search and templates entries appear. The cancel text matches no case, so closing the
        // sheet does nothing.
        if (GrafikPicker.Items.Count() > 0)
        {
            string action = await
            DisplayActionSheet("Действия с графиком", "Закрыть", null,
            "Список графиков",
            "Добавить",
            "Изменить",
            "Удалить",
            "Производственный календарь",
            "Поиск на сервере",
            "Опубликовать график",
            "Мои опубликованные графики",
            "Шаблоны для графиков");
            switch (action)
            {
                case "Список графиков":
                    await Navigation.PushAsync(new Grafiki());
                    break;
                case "Добавить":
                    await Navigation.PushAsync(new NEGrafiki2());
                    break;
                case "Изменить":

                    if (GrafikPicker.SelectedItem != null)
                    {
                        await Navigation.PushAsync(new NEGrafiki2((WorkGroup)GrafikPicker.SelectedItem));

                    }
                    else await this.DisplayAlert("Внимание!", "Выберите график для изменения!", "OK");
                    break;
                case "Производственный календарь":
                    if (GrafikPicker.SelectedItem != null)
                    {
                        await Navigation.PushAsync(new Prazdniki(((WorkGroup)GrafikPicker.SelectedItem).WorkGroupKey));

                    }
                    else await this.DisplayAlert("Внимание!", "Выберите график для производственного календаря!", "OK");
                    break;

                // Deletion asks for confirmation twice. The server delete is offered only when
                // UserAccountId is not 0. If the user is not signed in, or the server call throws,
                // the method returns before the local delete. A declined server delete, or a
                // non-success response, still lets the local delete run.
                case "Удалить":
                    if (GrafikPicker.SelectedItem != null)
                    {
                        WorkGroup itemSm = (WorkGroup)GrafikPicker.SelectedItem;

                        if (await this.DisplayAlert("Внимание!", "Удалить график " + itemSm.Nazvanie + " ? ", "Хорошо", "Отмена"))
                        {
                            if (itemSm.UserAccountId != 0)
                            {
                                if (await this.DisplayAlert("Внимание!", "Удалить график " + itemSm.Nazvanie + " на сервере ? ", "Хорошо", "Отмена"))
                                {
                                    if (AppGlobals.Autor == null)
                                    {
                                        await this.DisplayAlert("Внимание!", "Вы не вошли в аккаунт!", "OK");
                                        return;
                                    }
                                    try
                                    {
                                        HttpResponseMessage responseDel = await AppGlobals.httpClient.DeleteAsync(AppGlobals.UriHostApi + "G/" + itemSm.Id.ToString());
                                        if (responseDel.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                                        {
                                            AppGlobals.Token = null;
                                            AppGlobals.Autor = null;
                                            await AppGlobals.AuthentToken(Preferences.Default.Get("LoginUser", ""), Preferences.Default.Get("PasportUser", ""));
                                            responseDel = await AppGlobals.httpClient.DeleteAsync(AppGlobals.UriHostApi + "G/" + itemSm.Id.ToString());
                                        }
                                        if (responseDel.IsSuccessStatusCode)
                                        {
                                            await this.DisplayAlert("Хорошо!", "Удалили на сервере!", "OK");
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        await this.DisplayAlert("Не Отлично!", "Не прошла операция " + ex.Message, "OK");
                                        return;
                                    }
                                }
                            }
                            // If the deleted WorkGroup was saved as the main one, the preference
                            // is cleared so GrafikPickerItemsSource falls back to index 0.
                            if (Preferences.Default.Get("GrafikOsnovnoi", "") == itemSm.WorkGroupKey.ToString())
                            {
                                Preferences.Default.Set("GrafikOsnovnoi", "");
                            }
                            if (AppGlobals.G_Select != null && AppGlobals.G_Select.WorkGroupKey == itemSm.WorkGroupKey)
                            {
                                AppGlobals.G_Select = null;
                            }
                            // The item is removed from both the repository and the picker's source
                            // list, and the calendar is flagged for a redraw.
                            App.BModelRepo.DeleteGOb(itemSm);
                            AppGlobals.G_O.Remove(itemSm);
                            CalendarState.KalendarCanvasReset = true;
                        }
                    }
                    else await this.DisplayAlert("Внимание!", "Выберите график для удаления!", "OK");
                    break;
                case "Поиск на сервере":
                    await Navigation.PushAsync(new GrafikPoisk());
                    break;
                case "Опубликовать график":
                    if (GrafikPicker.SelectedItem != null)
                    {
                        await Navigation.PushAsync(new PublicG((WorkGroup)GrafikPicker.SelectedItem));
                    }
                    else await this.DisplayAlert("Внимание!", "Выберите график для опубликования!", "OK");
                    break;
                case "Мои опубликованные графики":
                    await Navigation.PushAsync(new PublicGrafik());
                    break;
                case "Шаблоны для графиков":
                    await Navigation.PushAsync(new Shabloni());
                    break;

            }

        }
        else
        {
            string action = await
             DisplayActionSheet("Действия с графиком", "Закрыть", null,
             "Добавить",
             "Поиск на сервере",
             "Шаблоны для графиков");
            switch (action)
            {
                case "Добавить":
                    await Navigation.PushAsync(new NEGrafiki2());
                    break;
                case "Поиск на сервере":
                    await Navigation.PushAsync(new GrafikPoisk());
                    break;
                case "Шаблоны для графиков":
                    await Navigation.PushAsync(new Shabloni());
                    break;
            }



        }
    }

    private async void SpravkaToolbarItem_Clicked(object sender, EventArgs e)
    {
        // Opens the help page in the system browser through Launcher.
        await Launcher.OpenAsync("https://app-help.example/Grafiki");
    }
}
