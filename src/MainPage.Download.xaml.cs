#if ANDROID
using Android.App;
using Android.OS;
#endif
using Color = Microsoft.Maui.Graphics.Color;
using System.Data;
using System.Data.Common;
using Microsoft.Maui.Graphics;
using Font = Microsoft.Maui.Font;
using System.ComponentModel.DataAnnotations;
using System.Text;
using System.Text.Json;
using System.Net.Http;
using System.Net.Http.Json;
using Scheduler.Models;
using static System.Runtime.InteropServices.JavaScript.JSType;
using System.Net.Security;
#if ANDROID
using Android.OS.Storage;
#endif
using static AldeNor.Clases.AppGlobals;
using AldeNor.Clases;
using System.Collections.Generic;
namespace AldeNor;
public partial class MainPage : ContentPage
{

    public async Task  GrafikPickerItemsSource()
    {
        AppGlobals.G_O.Clear();
        System.Collections.Generic.IEnumerable<Scheduler.Models.WorkGroup> GList = App.BModelRepo.GetAllG().Where(todoG => todoG.UserAccountId == 0).OrderBy(todoG => DateTime.Parse(todoG.Sozdan, RuDateFormat));

        foreach (Scheduler.Models.WorkGroup s in GList)

        {
            AppGlobals.G_O.Add(s);

        }

        if (AppGlobals.Autor != null)
        {
            System.Collections.Generic.IEnumerable<Scheduler.Models.WorkGroup> GListClientV = App.BModelRepo.GetAllG().Where(todoG => todoG.UserAccountId == AppGlobals.Autor.Id).OrderBy(todoG => DateTime.Parse(todoG.Sozdan, RuDateFormat));

            foreach (WorkGroup s in GListClientV)

            {
                AppGlobals.G_O.Add(s);

            }
            try
            {
                HttpResponseMessage response = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "G_AuId/" + AppGlobals.Autor.Id.ToString());

                if (response.IsSuccessStatusCode == true)
                {
                    var dV = await response.Content.ReadAsStringAsync();
                    System.Collections.Generic.List<Scheduler.Models.WorkGroup> dataGList = System.Text.Json.JsonSerializer.Deserialize<List<Scheduler.Models.WorkGroup>>(dV, AppGlobals.options);

                    if (dataGList != null)
                    {
                        System.Collections.Generic.IEnumerable<Scheduler.Models.WorkGroup> GListEC = dataGList.Except(GListClientV);

                        foreach (Scheduler.Models.WorkGroup itemG in GListEC)
                        {

                            if (App.BModelRepo.GetAllG().Where(todoG => todoG.Id == itemG.Id).Count() == 0)
                            {
                                Scheduler.Models.WorkGroup P = itemG;
                                App.BModelRepo.AddGOb(P);
                                AppGlobals.G_O.Add(P);

                                Scheduler.Models.WorkGroup ZaprosGForIdG = App.BModelRepo.GetAllG().FirstOrDefault(x => x.Id == itemG.Id);
                                StringBuilder sb = new StringBuilder();

                                sb.Append("Добавляем график " + itemG.Nazvanie + "\n" +
                                    " Id - " + itemG.Id.ToString() + " IdG - " + itemG.WorkGroupKey.ToString() + "\n" +
                                    "Новый IdG - " + ZaprosGForIdG.WorkGroupKey.ToString() + "\n");

                                response = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "Sm_GId/" + itemG.Id.ToString());

                                if (response.IsSuccessStatusCode == true)
                                {
                                    List<Scheduler.Models.Shift> dataSmList = System.Text.Json.JsonSerializer.Deserialize<List<Scheduler.Models.Shift>>(await response.Content.ReadAsStringAsync(), AppGlobals.options);
                                    sb.Append("Нашлось " + dataSmList.Count().ToString() + " смен на сервере\n");
                                    sb.Append("Нашлось совпадений для добавления \n");

                                    foreach (Scheduler.Models.Shift itemSm in dataSmList)
                                    {
                                        sb.Append(itemSm.ShiftKey.ToString() + "\n");
                                    }
                                    foreach (Scheduler.Models.Shift itemSm in dataSmList)
                                    {
                                        itemSm.WorkGroupId = ZaprosGForIdG.WorkGroupKey;
                                        App.BModelRepo.AddSmAsyncOb(itemSm);

                                    }
                                }

                                response = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "B_GId/" + itemG.Id.ToString());

                                if (response.IsSuccessStatusCode == true)
                                {
                                    List<Scheduler.Models.Brigade> dataBList = System.Text.Json.JsonSerializer.Deserialize<List<Scheduler.Models.Brigade>>(await response.Content.ReadAsStringAsync(), AppGlobals.options);
                                    sb.Append("Нашлось " + dataBList.Count().ToString() + " бригад на сервере\n");
                                    sb.Append("Нашлось совпадений для добавления \n");

                                    foreach (Scheduler.Models.Brigade itemB in dataBList)
                                    {
                                        sb.Append(itemB.BrigadeKey.ToString() + "\n");
                                    }
                                    foreach (Scheduler.Models.Brigade itemB in dataBList)
                                    {
                                        itemB.WorkGroupId = ZaprosGForIdG.WorkGroupKey;
                                        App.BModelRepo.AddBAsyncOb(itemB);
                                    }
                                }

                                response = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "Pr_GId/" + itemG.Id.ToString());

                                if (response.IsSuccessStatusCode == true)
                                {
                                    List<Scheduler.Models.Holiday> dataPrList = System.Text.Json.JsonSerializer.Deserialize<List<Scheduler.Models.Holiday>>(await response.Content.ReadAsStringAsync(), AppGlobals.options);
                                    sb.Append("Нашлось " + dataPrList.Count().ToString() + " праздников на сервере\n");
                                    sb.Append("Нашлось совпадений для добавления \n");

                                    foreach (Scheduler.Models.Holiday itemPr in dataPrList)
                                    {
                                        sb.Append(itemPr.HolidayKey.ToString() + "\n");
                                    }
                                    foreach (Scheduler.Models.Holiday itemPr in dataPrList)
                                    {
                                        itemPr.WorkGroupId = ZaprosGForIdG.WorkGroupKey;
                                        App.BModelRepo.AddPrAsyncOb(itemPr);
                                    }
                                }

                                response = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "V_GId/" + itemG.Id.ToString());

                                if (response.IsSuccessStatusCode == true)
                                {
                                    List<Scheduler.Models.DayOff> dataVList = System.Text.Json.JsonSerializer.Deserialize<List<Scheduler.Models.DayOff>>(await response.Content.ReadAsStringAsync(), AppGlobals.options);
                                    sb.Append("Нашлось " + dataVList.Count().ToString() + " выходных на сервере\n");
                                    sb.Append("Нашлось совпадений для добавления \n");

                                    foreach (Scheduler.Models.DayOff itemV in dataVList)
                                    {
                                        sb.Append(itemV.DayOffKey.ToString() + "\n");
                                    }
                                    foreach (Scheduler.Models.DayOff itemV in dataVList)
                                    {
                                        itemV.WorkGroupId = ZaprosGForIdG.WorkGroupKey;
                                        App.BModelRepo.AddVAsyncOb(itemV);
                                    }
                                }
                            }
                        }
                    }
                }
               
            }
            catch (Exception e)
            {
                await DisplayAlert("Не Отлично!", "Не прошла операция " + e.Message, "OK");

            }
        }
    }
    void IdCanvasReset()
    {
        IdCanvas.Invalidate();
    }
    void KalendarCanvasReset()
    {
        KalendarCanvas.Invalidate();
    }
    void KalendarDenCanvasReset()
    {
        KalendarDenCanvas.Invalidate();
    }
    private async void SmenschikFromServer_Clicked(System.Object sender, System.EventArgs e)
    {
        int SmeschikPickerSelectedIndex = SmeschikPicker.SelectedIndex;
        if (AppGlobals.Autor == null)
        {
            await DisplayAlert("Ошибка!", "Вы не вошли в аккаунт.", "OK");
            return;
        }
        else
        {
            if (SmeschikPicker.SelectedItem == null)
            {
                await DisplayAlert("Ошибка!", "Выберите работника!.", "OK");
                return;
            }
            if (((Scheduler.Models.Employee)SmeschikPicker.SelectedItem).Id == 0)
            {
                await DisplayAlert("Ошибка!", "Работник не выгружен на сервер!.", "OK");
                return;
            }
            if (((Scheduler.Models.Employee)SmeschikPicker.SelectedItem).IsOwn == 0)
            {
                await DisplayAlert("Ошибка!", "Работник является демонстрационным. Не загружаем!.", "OK");
                return;
            }

            await SmenschikDownload((Scheduler.Models.Employee)SmeschikPicker.SelectedItem);
            SmeschikPicker.SelectedIndex = SmeschikPickerSelectedIndex;
        }
    }
    async Task SmenschikDownload(Scheduler.Models.Employee SSelected)
    {
        KalendarActivityIndicator.IsRunning = true;
        try
        {
            var uriS = new Uri(string
               .Format(AppGlobals.UriHostApi + "S/" + SSelected.Id.ToString(), string.Empty));

            var responseS = await AppGlobals.httpClient.GetAsync(uriS);

            if (responseS.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                AppGlobals.Token = null;
                AppGlobals.Autor = null;

                await AppGlobals.AuthentToken(Preferences.Default.Get("LoginUser", ""), Preferences.Default.Get("PasportUser", ""));

                responseS = await AppGlobals.httpClient.GetAsync(uriS);

                await DisplayAlert("Отлично!", "Просроченная авторизация.\n Повторная отправка данных", "OK");
            }

            if (responseS.IsSuccessStatusCode == true)
            {
                var data = await responseS.Content.ReadAsStringAsync();
                Scheduler.Models.Employee? dataS = await responseS.Content.ReadFromJsonAsync<Scheduler.Models.Employee>();

                if (dataS == null)
                {
                    return;
                }
                else
                {
                    Scheduler.Models.Employee ZaprosS = App.BModelRepo.GetAllS().FirstOrDefault(x => x.Id == dataS.Id);

                    if (ZaprosS != null)
                    {
                        //Only Edit item if it already exists

                        Scheduler.Models.Employee EditS = dataS;

                        App.BModelRepo.EditS_IdOb(EditS);

                        Scheduler.Models.Employee ZaprosSForIdS = App.BModelRepo.GetAllS().FirstOrDefault(x => x.Id == EditS.Id);

                        Scheduler.Models.Employee zaprosSForSpisok = AppGlobals.Workers.FirstOrDefault(x => x.Id == dataS.Id);
                        int index = AppGlobals.Workers.IndexOf(zaprosSForSpisok);
                        AppGlobals.Workers[index] = dataS;
                        AppGlobals.Workers[index].EmployeeKey = ZaprosSForIdS.EmployeeKey;

                        //Загружаем графики работника
                        HttpResponseMessage response = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "G_SId/" + ZaprosS.Id.ToString());
                        if (response.IsSuccessStatusCode == true)
                        {
                            var jsonG = await response.Content.ReadAsStringAsync();
                            List<Scheduler.Models.WorkGroup> dataGsT = System.Text.Json.JsonSerializer.Deserialize<List<Scheduler.Models.WorkGroup>>(jsonG, AppGlobals.options);

                            IEnumerable<Scheduler.Models.WorkGroup> dataGs = dataGsT.Distinct();
                            if (dataGs != null)
                            {
                                foreach (Scheduler.Models.WorkGroup itemG in dataGs)
                                {
                                    Scheduler.Models.WorkGroup reqG = App.BModelRepo.GetAllG().FirstOrDefault(x => x.Id == itemG.Id);

                                    if (reqG != null)
                                    {
                                        if (reqG.Izmenen != itemG.Izmenen)
                                        {
                                            Scheduler.Models.WorkGroup tgObnovitG = await GObnovit.IzmenenGFromServer(itemG, EditS);
                                        }
                                    }
                                    else
                                    {
                                        Scheduler.Models.WorkGroup tgObnovitG = await GObnovit.DobavitGFromServer(itemG, EditS);
                                    }
                                }
                            }
                        }
                        //Загружаем переводы на график

                        response = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "P_SId/" + dataS.Id.ToString());
                        if (response.IsSuccessStatusCode == true)
                        {
                            StringBuilder sbP = new StringBuilder();
                            var jsonP = await response.Content.ReadAsStringAsync();
                            List<Scheduler.Models.Assignment> dataPs = System.Text.Json.JsonSerializer.Deserialize<List<Scheduler.Models.Assignment>>(jsonP, AppGlobals.options);

                            sbP.Append("Нашлось " + dataPs.Count().ToString() + " переводов на график на сервере\n");

                            IEnumerable<Scheduler.Models.Assignment> PPList = App.BModelRepo.GetAllP().Where(todoP => todoP.EmployeeId == ZaprosS.EmployeeKey);
                            List<Scheduler.Models.Assignment> PeropodKalendar = new List<Scheduler.Models.Assignment>();

                            foreach (Assignment itemP in PPList)
                            {
                                PeropodKalendar.Add(itemP);
                            }
                            List<Scheduler.Models.Assignment> peropodobnov = new List<Scheduler.Models.Assignment>();
                            List<Scheduler.Models.Assignment> uzz = new List<Scheduler.Models.Assignment>();

                            sbP.Append("Нашлось совпадений P для редактирования у клиента \n");
                            foreach (Assignment itemPCLient in PeropodKalendar)
                            {
                                foreach (Assignment itemPServer in dataPs)
                                {
                                    if (itemPCLient.Id == itemPServer.Id)
                                    {
                                        peropodobnov.Add(itemPServer);
                                        uzz.Add(itemPCLient);
                                        sbP.Append(itemPCLient.AssignmentKey.ToString() + "\n");
                                    }
                                }
                            }
                            sbP.Append("Нашлось совпадений P для удаления на сервере \n");
                            List<Scheduler.Models.Assignment> peropoddel = new List<Scheduler.Models.Assignment>();
                            IEnumerable<Scheduler.Models.Assignment> PPListEC = PeropodKalendar.Except(uzz);
                            foreach (Assignment itemP in PPListEC)
                            {

                                peropoddel.Add(itemP);
                                sbP.Append(itemP.AssignmentKey.ToString() + "\n");

                            }
                            IEnumerable<Scheduler.Models.Assignment> PPListE = dataPs.Except(peropodobnov);
                            List<Scheduler.Models.Assignment> perod = new List<Scheduler.Models.Assignment>();
                            sbP.Append("Нашлось совпадений P для добавления у клиента \n");
                            foreach (Scheduler.Models.Assignment itemPServer in PPListE)
                            {
                                itemPServer.EmployeeId = ZaprosSForIdS.EmployeeKey;
                                if (itemPServer.Kind == 0)
                                {
                                    Scheduler.Models.Brigade P = App.BModelRepo.GetAllB().FirstOrDefault(x => x.Id == itemPServer.BrigadeRef);
                                    itemPServer.BrigadeId = P.BrigadeKey;
                                }
                                else
                                {
                                    itemPServer.BrigadeId = 0;
                                }

                                perod.Add(itemPServer);
                                sbP.Append(itemPServer.AssignmentKey.ToString() + "\n");
                            }

                            foreach (Assignment itemP in peropodobnov)
                            {
                                itemP.EmployeeId = ZaprosSForIdS.EmployeeKey;
                                if (itemP.Kind == 0)
                                {
                                    Scheduler.Models.Brigade P = App.BModelRepo.GetAllB().FirstOrDefault(x => x.Id == itemP.BrigadeRef);
                                    itemP.BrigadeId = P.BrigadeKey;
                                }
                                else
                                {
                                    itemP.BrigadeId = 0;
                                }
                                App.BModelRepo.EditP_UnikalOb(itemP);
                            }

                            foreach (Assignment itemP in peropoddel)
                            {

                                App.BModelRepo.DeletePOb(itemP);
                            }
                            foreach (Assignment itemP in perod)
                            {

                                App.BModelRepo.AddPOb(itemP);
                            }
                        }

                        //Загружаем смещения
                        response = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "Smo_SId/" + dataS.Id.ToString());
                        if (response.IsSuccessStatusCode == true)
                        {
                            StringBuilder sbP = new StringBuilder();
                            var jsonSmo = await response.Content.ReadAsStringAsync();
                            List<Scheduler.Models.ScheduledShift> dataSmos = System.Text.Json.JsonSerializer.Deserialize<List<Scheduler.Models.ScheduledShift>>(jsonSmo, AppGlobals.options);

                            sbP.Append("Нашлось " + dataSmos.Count().ToString() + " смен особых на сервере\n");

                            IEnumerable<Scheduler.Models.ScheduledShift> smoSKalendar = App.BModelRepo.GetAllSmo().Where(todoSmo => todoSmo.EmployeeId == ZaprosS.EmployeeKey);
                            List<Scheduler.Models.ScheduledShift> smoKalendar = new List<Scheduler.Models.ScheduledShift>();

                            foreach (ScheduledShift itemSmo in smoSKalendar)
                            {
                                smoKalendar.Add(itemSmo);
                            }
                            List<Scheduler.Models.ScheduledShift> smoobnov = new List<Scheduler.Models.ScheduledShift>();
                            List<Scheduler.Models.ScheduledShift> smozz = new List<Scheduler.Models.ScheduledShift>();

                            sbP.Append("Нашлось совпадений Smo для редактирования у клиента \n");

                            foreach (ScheduledShift itemSmoCLient in smoKalendar)
                            {
                                foreach (ScheduledShift itemSmoServer in dataSmos)
                                {
                                    if (itemSmoCLient.Id == itemSmoServer.Id)
                                    {
                                        smoobnov.Add(itemSmoServer);
                                        smozz.Add(itemSmoCLient);
                                        sbP.Append(itemSmoCLient.ScheduledShiftKey.ToString() + "\n");
                                    }
                                }
                            }
                            sbP.Append("Нашлось совпадений Smo для удаления на сервере \n");
                            List<Scheduler.Models.ScheduledShift> smodel = new List<Scheduler.Models.ScheduledShift>();
                            IEnumerable<Scheduler.Models.ScheduledShift> smoSListEC = smoKalendar.Except(smozz);
                            foreach (ScheduledShift itemSmo in smoSListEC)
                            {
                                smodel.Add(itemSmo);
                                sbP.Append(itemSmo.ScheduledShiftKey.ToString() + "\n");
                            }
                            IEnumerable<Scheduler.Models.ScheduledShift> smoSListE = dataSmos.Except(smoobnov);
                            List<Scheduler.Models.ScheduledShift> smod = new List<Scheduler.Models.ScheduledShift>();
                            sbP.Append("Нашлось совпадений Smo для добавления у клиента \n");
                            foreach (ScheduledShift itemSmoServer in smoSListE)
                            {
                                itemSmoServer.EmployeeId = ZaprosSForIdS.EmployeeKey;
                                smod.Add(itemSmoServer);
                                sbP.Append(itemSmoServer.ScheduledShiftKey.ToString() + "\n");
                            }

                            foreach (ScheduledShift itemSmo in smoobnov)
                            {
                                itemSmo.EmployeeId = ZaprosSForIdS.EmployeeKey;
                                App.BModelRepo.EditSmo_UnikalOb(itemSmo);
                            }
                            foreach (ScheduledShift itemSmo in smodel)
                            {
                                App.BModelRepo.DeleteSmoOb(itemSmo);
                            }
                            foreach (ScheduledShift itemSmo in smod)
                            {
                                App.BModelRepo.AddSmoOb(itemSmo);
                            }
                        }
                    }
                    else
                    {
                        Scheduler.Models.Employee ZaprosSForIdS = dataS;

                        App.BModelRepo.AddSOb(ZaprosSForIdS);
                        Scheduler.Models.Employee zaprosSForSpisok = AppGlobals.Workers.FirstOrDefault(x => x.Id == dataS.Id);
                        int index = AppGlobals.Workers.IndexOf(zaprosSForSpisok);
                        AppGlobals.Workers[index] = dataS;

                        Scheduler.Models.Employee GrafSozdWindow1_IdS = App.BModelRepo.GetAllS().FirstOrDefault(x => x.Id == dataS.Id);

                        //Загружаем графики работника
                        HttpResponseMessage response = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "G_SId/" + dataS.Id.ToString());
                        if (response.IsSuccessStatusCode == true)
                        {
                            var jsonG = await response.Content.ReadAsStringAsync();
                            List<Scheduler.Models.WorkGroup> dataGsT = System.Text.Json.JsonSerializer.Deserialize<List<Scheduler.Models.WorkGroup>>(jsonG, AppGlobals.options);

                            IEnumerable<Scheduler.Models.WorkGroup> dataGs = dataGsT.Distinct();
                            if (dataGs != null)
                            {
                                foreach (Scheduler.Models.WorkGroup itemG in dataGs)
                                {
                                    Scheduler.Models.WorkGroup reqG = App.BModelRepo.GetAllG().FirstOrDefault(x => x.Id == itemG.Id);

                                    if (reqG != null)
                                    {
                                        if (reqG.Izmenen != itemG.Izmenen)
                                        {
                                            Scheduler.Models.WorkGroup tgObnovitG = await GObnovit.IzmenenGFromServer(itemG, ZaprosSForIdS);
                                        }
                                    }
                                    else
                                    {
                                        Scheduler.Models.WorkGroup tgObnovitG = await GObnovit.DobavitGFromServer(itemG, ZaprosSForIdS);
                                    }
                                }
                            }
                        }
                        //Загружаем переводы на график

                        response = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "P_SId/" + dataS.Id.ToString());
                        if (response.IsSuccessStatusCode == true)
                        {
                            StringBuilder sbP = new StringBuilder();
                            var jsonP = await response.Content.ReadAsStringAsync();
                            List<Scheduler.Models.Assignment> dataPs = System.Text.Json.JsonSerializer.Deserialize<List<Scheduler.Models.Assignment>>(jsonP, AppGlobals.options);

                            sbP.Append("Нашлось " + dataPs.Count().ToString() + " переводов на график на сервере\n");

                            List<Scheduler.Models.Assignment> perod = new List<Scheduler.Models.Assignment>();
                            sbP.Append("Нашлось совпадений P для добавления у клиента \n");
                            foreach (Scheduler.Models.Assignment itemPServer in dataPs)
                            {
                                itemPServer.EmployeeId = GrafSozdWindow1_IdS.EmployeeKey;
                                if (itemPServer.Kind == 0)
                                {
                                    Scheduler.Models.Brigade P = App.BModelRepo.GetAllB().FirstOrDefault(x => x.Id == itemPServer.BrigadeRef);
                                    itemPServer.BrigadeId = P.BrigadeKey;
                                }
                                else
                                {
                                    itemPServer.BrigadeId = 0;
                                }

                                perod.Add(itemPServer);
                                sbP.Append(itemPServer.AssignmentKey.ToString() + "\n");
                            }

                            foreach (Assignment itemP in perod)
                            {

                                App.BModelRepo.AddPOb(itemP);
                            }
                        }

                        //Загружаем смещения
                        response = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "Smo_SId/" + dataS.Id.ToString());
                        if (response.IsSuccessStatusCode == true)
                        {
                            StringBuilder sbP = new StringBuilder();
                            var jsonSmo = await response.Content.ReadAsStringAsync();
                            List<Scheduler.Models.ScheduledShift> dataSmos = System.Text.Json.JsonSerializer.Deserialize<List<Scheduler.Models.ScheduledShift>>(jsonSmo, AppGlobals.options);

                            sbP.Append("Нашлось " + dataSmos.Count().ToString() + " смен особых на сервере\n");

                            List<Scheduler.Models.ScheduledShift> smod = new List<Scheduler.Models.ScheduledShift>();
                            sbP.Append("Нашлось совпадений Smo для добавления у клиента \n");
                            foreach (ScheduledShift itemSmoServer in dataSmos)
                            {
                                itemSmoServer.EmployeeId = GrafSozdWindow1_IdS.EmployeeKey;
                                smod.Add(itemSmoServer);
                                sbP.Append(itemSmoServer.ScheduledShiftKey.ToString() + "\n");
                            }

                            foreach (ScheduledShift itemSmo in smod)
                            {
                                App.BModelRepo.AddSmoOb(itemSmo);
                            }
                        }
                    }
                }



            }
            else
            {
                KalendarActivityIndicator.IsRunning = false;
                if (responseS.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    return;
                }
                await DisplayAlert("Ошибка!", "Нет такого работника в серверной базе.", "OK");
                return;
            }

        }
        catch (Exception ex)
        {
            await DisplayAlert("Не Отлично!", "Не прошла операция " + ex.Message, "OK");
        }
        KalendarActivityIndicator.IsRunning = false;
    }
}
