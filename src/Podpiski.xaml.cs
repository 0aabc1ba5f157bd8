/*
 * Shows a chosen worker's bookings, which it loads from a web API into the shared
 * AppGlobals.Po_O_Spisok collection, and lets the user add, edit or delete them. Choosing a worker
 * in the picker starts the load. The toolbar action sheet either opens the NEPodpiski page or
 * deletes the selected booking on the server and then reloads the list. When a request returns
 * Unauthorized, the stored token and author are cleared, the app signs in again with the
 * credentials saved in Preferences, and the same request is sent once more. Loading needs a
 * signed-in author, and the worker must have no linked account (UserAccountId 0) or be linked to
 * that author.
 */
using System.Text.Json;
using System.Net;
using System.Net.Http;
using Microsoft.Maui.Storage;
using Scheduler.Models;
using AldeNor.Clases;
using Font = Microsoft.Maui.Font;
using System.Text.Json.Nodes;

namespace AldeNor;

public partial class Podpiski : ContentPage
{
    private System.Globalization.DateTimeFormatInfo myDTFI = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.Name).DateTimeFormat;
    System.Globalization.DateTimeFormatInfo my_en_US = new System.Globalization.CultureInfo("en-US").DateTimeFormat;
    bool SaveEditSmo = true;
    Booking NewPo = new Booking();
    /// <summary>
    /// Holds the booking taken from the list just before the list's selection is cleared, so it can
    /// still be passed to the edit page.
    /// </summary>
    Booking EditPo = new Booking();

    public Podpiski()
    {
        // The picker can only be filled after InitializeComponent has created the controls.
        InitializeComponent();
        // Устанавливаем наполнение для Picker.
        SmeschikPickerItemsSource();
    }
    //===========================================SmeschikPicker=========
    private void SmeschikPicker_SelectedIndexChanged(object sender, EventArgs e) //selectedindexchanged
    {//Список Booking находятся на сервере по выбранному работнику.
        // The load runs on every change of selection. Because the method is async void, this
        // handler returns before the request finishes.
        PodpiskiiListItemsSource();
    }//=======SmeschikPicker_SelectedIndexChanged  Получение Po_O_Spisok и отображение в коллекции==========
    //===============реализация=================
    //---------список работников из таблицы Employee---------------
    public void SmeschikPickerItemsSource() // устанавливаем источник выбора для Picker
    {
        // The picker uses the global worker list itself as its source, so it shows the same
        // objects that AppGlobals holds.
        SmeschikPicker.ItemsSource = AppGlobals.Workers;//<< Это может быть свойство объекта или
                                            // непосредственно ссылка на связанный список.
        SmeschikPicker.ItemDisplayBinding = new Binding("Nazvanie");//<< Это свойство, связанное со свойством объекта Employee, 
                                                                    // по которому Picker получает информацию для отображения.
        SmeschikPicker.HorizontalTextAlignment = TextAlignment.Center;
        // Preselects the worker that matches AppGlobals.S_Select by EmployeeKey and falls back to
        // index 0. For example, a match on the third worker gives index 2. A change of
        // SelectedIndex raises SelectedIndexChanged, which in turn triggers the first load.
        if (SmeschikPicker.Items != null)
            if (AppGlobals.S_Select != null)
            {
                var selectS = AppGlobals.Workers.FirstOrDefault(x => x.EmployeeKey == AppGlobals.S_Select.EmployeeKey);
                if (selectS != null)
                {
                    int index = AppGlobals.Workers.IndexOf(selectS);
                    // AppGlobals.Workers содержит список объектов, и мы ищем объект, у которого EmployeeKey равен AppGlobals.S_Select.EmployeeKey
                    SmeschikPicker.SelectedIndex = index;
                }
                else
                {
                    SmeschikPicker.SelectedIndex = 0;
                }
            }
            else
            {
                SmeschikPicker.SelectedIndex = 0;
            }
    }//=================SmeschikPickerItemsSource============
    //-------------список подписки из сервера--------------
    public async void PodpiskiiListItemsSource()  // устанавливаем источник подписок выбранного работника из сервера
    {//AppGlobals.S_Select - выбранный
        // An index of -1 means no worker is selected, and then nothing happens.
        if (SmeschikPicker.SelectedIndex != -1)
        {
            // The list is cleared here so that bookings loaded earlier are not left on screen
            // while no one is signed in.
            if (AppGlobals.Autor == null)
            {
                AppGlobals.Po_O_Spisok.Clear();
                await DisplayAlert("Ошибка!", "Вы не вошли в свой аккаунт.", "OK");
                return;
            }
            // Both conditions must hold to refuse the load. With UserAccountId 0 the load goes
            // ahead. With 5 and Autor.Id 5 it goes ahead. With 5 and Autor.Id 7 the list is
            // cleared and the method stops.
            if (((Employee)SmeschikPicker.SelectedItem).UserAccountId != 0 & ((Employee)SmeschikPicker.SelectedItem).UserAccountId != AppGlobals.Autor.Id)
            {
                AppGlobals.Po_O_Spisok.Clear();
                await DisplayAlert("Ошибка!", "Работник зарегистрирован под другим аккаунтом. \nВы сами являетесь подписчиком.", "OK");
                return;
            }
            try
            {
                // The route takes the worker's Id, not its EmployeeKey.
                var responsePo_SId = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "Poes_SId/" + ((Employee)SmeschikPicker.SelectedItem).Id.ToString());
                if (responsePo_SId.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // Clears the old token and author, then signs in again with the saved login
                    // and password, which default to empty strings. The request is retried once,
                    // and the alert appears whatever the retry returns. The retry's response then
                    // goes through the same success check below.
                    AppGlobals.Token = null;
                    AppGlobals.Autor = null;
                    await AppGlobals.AuthentToken(Microsoft.Maui.Storage.Preferences.Default.Get<string>("LoginUser", ""), Microsoft.Maui.Storage.Preferences.Default.Get<string>("PasportUser", ""));
                    responsePo_SId = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "Poes_SId/" + ((Employee)SmeschikPicker.SelectedItem).Id.ToString());
                    await DisplayAlert("Отлично!", "Просроченная авторизация.\n Повторная отправка данных", "OK");
                }
                if (responsePo_SId.IsSuccessStatusCode)
                {
                    string strPo = await responsePo_SId.Content.ReadAsStringAsync();
                    // Deserialized with the shared AppGlobals.options so the JSON maps onto
                    // Booking the same way as everywhere else.
                    List<Booking> restorePo = JsonSerializer.Deserialize<List<Booking>>(strPo, AppGlobals.options);
                    if (strPo == null) return;
                    {
                        // The global collection is cleared and refilled in place, so every holder
                        // of that reference sees the new bookings. The list view is then pointed
                        // at it.
                        AppGlobals.Po_O_Spisok.Clear();
                        foreach (Booking po in restorePo)
                        {
                            AppGlobals.Po_O_Spisok.Add(po);
                        }
                        PodpiskiListViev.ItemsSource = AppGlobals.Po_O_Spisok;
                    }
                }
                else
                {
                    // Any status that is not a success, including a retry that still fails, is
                    // reported as the worker having no bookings, and the list is emptied.
                    AppGlobals.Po_O_Spisok.Clear();
                    await DisplayAlert("Ошибка!", "Нет подписок для " + ((Employee)SmeschikPicker.SelectedItem).Nazvanie + " в серверной базе.", "OK");
                }
            }
            catch (Exception ex)
            {
                // A network or parsing exception only shows its message and leaves the current
                // list as it is.
                await DisplayAlert("Не Отлично!", "Не прошла операция " + ex.Message, "OK");
            }
        }
    }//===============PodpiskiiListItemsSource  Получение Po_O_Spisok===========
    //-------------ToolBar меню--------------------
    private async void SpravkaToolbarItem_Clicked(object sender, EventArgs e)
    {
        await Launcher.OpenAsync("https://help-portal.example/Nastroiki");
    }//====================
    private async void PodpiskiToolbarItem_Clicked(object sender, EventArgs e)
    {
        // The action sheet returns the text of the tapped button. Tapping "Закрыть" or dismissing
        // the sheet falls through to default, which does nothing.
        string action = await DisplayActionSheet("Действия с подпиской", "Закрыть", null,
new string[] { "Добавить", "Изменить", "Удалить", "Справка" });
        switch (action)
        {
            case "Добавить":
                if (SmeschikPicker.SelectedItem != null)
                {
                    // A null booking opens NEPodpiski to add a new one, pre-filled with the
                    // selected worker when there is one.
                    await Navigation.PushAsync(new NEPodpiski(null, (Employee)SmeschikPicker.SelectedItem));
                }
                else
                {
                    await Navigation.PushAsync(new NEPodpiski(null, null));
                }
                break;
            case "Изменить":
                if (PodpiskiListViev.SelectedItem != null)
                {
                    // The selected booking is saved into EditPo before the selection is cleared,
                    // since clearing it first would lose the booking.
                    EditPo = (Booking)PodpiskiListViev.SelectedItem;
                    PodpiskiListViev.SelectedItem = null;
                    await Navigation.PushAsync(new NEPodpiski(EditPo, (Employee)SmeschikPicker.SelectedItem));
                }
                else
                {
                    await DisplayAlert("Внимание!", "Выберите подписку для изменения!", "OK");
                }
                break;
            case "Удалить":
                if (PodpiskiListViev.SelectedItem != null)
                {
                    if (await DisplayAlert("Внимание!", "Удалить подписку?", "Хорошо", "Отмена"))
                    {
                        try
                        {
                        // Sends DELETE to Poes/{Id} for the selected booking. On Unauthorized it
                        // signs in again and resends the request once, as in the load.
                        HttpResponseMessage response = await AppGlobals.httpClient.DeleteAsync(AppGlobals.UriHostApi + "Poes/" + ((Booking)PodpiskiListViev.SelectedItem).Id.ToString());
                        if (response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            AppGlobals.Token = null;
                            AppGlobals.Autor = null;
                            await AppGlobals.AuthentToken(Microsoft.Maui.Storage.Preferences.Default.Get<string>("LoginUser", ""), Microsoft.Maui.Storage.Preferences.Default.Get<string>("PasportUser", ""));
                            response = await AppGlobals.httpClient.DeleteAsync(AppGlobals.UriHostApi + "Poes/" + ((Booking)PodpiskiListViev.SelectedItem).Id.ToString());
                            await DisplayAlert("Отлично!", "Просроченная авторизация.\n Повторная отправка данных", "OK");
                        }
                        if (response.IsSuccessStatusCode)
                        {
                            // Reloads the worker's list from the server after a successful delete.
                            // The call is not awaited, so the alert can appear before the list has
                            // refreshed.
                            PodpiskiiListItemsSource();
                            await DisplayAlert("Отлично!", "Удалили подписку для  !", "OK");
                        }
                        else
                        {
                            await DisplayAlert("Не Отлично!", "Не прошла операция " + response.StatusCode.ToString(), "OK");
                        }
                        }
                        catch (Exception ex)
                        {
                            await DisplayAlert("Не Отлично!", "Не прошла операция " + ex.Message, "OK");
                        }
                    }
                }
                else
                {
                    await DisplayAlert("Внимание!", "Выберите подписку для удаления!", "OK");
                }
                break;
            case "Справка":
                // Opens the same help page as the help toolbar item, in the system browser.
                await Launcher.OpenAsync("https://help-portal.example/Nastroiki");
                break;
            default:
                break;
        }
    }//============
}//==============Podpiski  Управление подписками работника================
