/*
 * Pushes one local Employee and its related records to the web API through AppGlobals.httpClient,
 * showing KalendarActivityIndicator while it works. A GET on S/{Id} picks the path: a worker the
 * server returns is updated with PUT, and otherwise a new one is created with POST after a
 * per-account limit check. On both paths the local Assignment and ScheduledShift rows get the
 * server Id in EmployeeRef, related work groups are added or updated through GObnovit, and
 * assignments are reconciled with the server list by Id. Any exception ends in a single alert.
 */
using System;
using System.Linq;
using AldeNor.Clases;
using Scheduler.Models;

using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text;
using System.Net;
using System.Text.Encodings.Web;
using System.Text.Unicode;
using System.Collections.Generic;

namespace AldeNor;

public partial class MainPage : ContentPage
{

    /// <summary>
    /// ZaprosS.Id is the server key tried first, EmployeeKey selects the local related rows, and
    /// Unikal goes into the PUT address and the work group query.
    /// </summary>
    public async Task SmenschikUpload(Employee ZaprosS)
    {
        KalendarActivityIndicator.IsRunning=true;//отображвет крутилку ожидания
		
        try
        {//пробуем

            //для подключения к серверу для проверки авторизации
            Uri uriS = new Uri(string.Format(AppGlobals.UriHostApi + "S/" + ZaprosS.Id, string.Empty));
            var responseS = await AppGlobals.httpClient.GetAsync(uriS);
            // A 401 clears the cached token and signed-in account, signs in again, and repeats the
            // same GET once. The alert is shown whether or not the retry succeeds.
            if (responseS.StatusCode == HttpStatusCode.Unauthorized)//если нет авторизации, получаем токен
            {
                AppGlobals.Token = null;
                AppGlobals.Autor = null;
                // The credentials come from the LoginUser and PasportUser preferences, which are
                // empty strings when unset.
                await AppGlobals.AuthentToken(Preferences.Default.Get<string>("LoginUser", ""), Preferences.Default.Get<string>("PasportUser", ""));
                //и пробуем выполнить запрос ещё раз
                responseS = await AppGlobals.httpClient.GetAsync(uriS);
                await DisplayAlert("Отлично!", "Просроченная авторизация.\n Повторная отправка данных", "OK");
            }

            //если авторизация норм
            if (responseS.IsSuccessStatusCode)
            {
                // By default HttpClient buffers the response content, so it can be read as a
                // string and then read again as JSON. The Employee it yields supplies the server
                // Id used below.
                var respcontent = await responseS.Content.ReadAsStringAsync();
                Employee? dataSPut = await responseS.Content.ReadFromJsonAsync<Employee>();

                // If the body deserializes to null, this branch does nothing more: no update and
                // no message.
                if (dataSPut != null)//если есть соответствие на сервере
                {
                    //запрос на редактирование
                    var content = new StringContent(JsonSerializer.Serialize(ZaprosS), Encoding.UTF8, "application/json");
                    // The PUT goes to S/{Id}/{Unikal} with the whole local Employee as JSON. A
                    // failed PUT stops the upload before any related record is touched.
                    Uri uri = new Uri(string.Format(AppGlobals.UriHostApi + "S/" + ZaprosS.Id + "/" + ZaprosS.Unikal, string.Empty));
                    var response = await AppGlobals.httpClient.PutAsync(uri, content);
                    if (!response.IsSuccessStatusCode)
                    {
                        await DisplayAlert("Не Отлично!", "Не прошла операция \n неудачная попытка изменения", "OK");
                        return;
                    }

                    //G ----------------------------------------
                    //проблема в том, что SId предыдущего выгрузчка никогда не обновлялся и при обновлении у нас будет старый
                    //решение - раз информация наша и совершенно точно обновлена, то берем и обновляем все данные соответствия

                    var S_Update = dataSPut;
                    //обновляем P
                    var ListPUpdate = from item in App.BModelRepo.GetAllP().Where(x => x.EmployeeId == ZaprosS.EmployeeKey) select item;
                    // Every local Assignment and ScheduledShift whose EmployeeId equals
                    // EmployeeKey gets the server Id in EmployeeRef and is saved, so the group
                    // join and the uploads below see the server key.
                    foreach (var item in ListPUpdate)
                    {
                        item.EmployeeRef = S_Update.Id;
                        App.BModelRepo.EditPOb(item);
                    }
                    //обновляем Smoes
                    var ListSmoUpdate = from item in App.BModelRepo.GetAllSmo().Where(x => x.EmployeeId == ZaprosS.EmployeeKey) select item;
                    foreach (var item in ListSmoUpdate)
                    {
                        item.EmployeeRef = S_Update.Id;
                        App.BModelRepo.EditSmoOb(item);
                    }

                    //обновляем G
                    var ListGUpdate = (from SGP in App.BModelRepo.GetAllS().Where(x => x.Unikal == ZaprosS.Unikal)
                                       join P in App.BModelRepo.GetAllP() on SGP.Id equals P.EmployeeRef
                                       where P.Kind == 0//не д.о.
                                       where P.Kind == 0//не подработка
                                       join B in App.BModelRepo.GetAllB() on P.BrigadeRef equals B.Id
                                       join G in App.BModelRepo.GetAllG() on B.WorkGroupRef equals G.Id
                                       select G).Distinct();
                    // Walks from every local Employee sharing this Unikal, to their Kind 0
                    // assignments by EmployeeRef, to the brigade in BrigadeRef, to that brigade's
                    // WorkGroupRef group. Distinct drops repeats that compare equal.
                    if (ListGUpdate != null)
                    { 
                    foreach (WorkGroup itemG in ListGUpdate)
                    {
                        //запрос на сервер на проверку, если G с таким Favtor
                        var uriG = new Uri(string.Format(AppGlobals.UriHostApi + "G/" + itemG.Id, string.Empty));
                        // GET G/{Id} shows whether the group is on the server. On success, a
                        // different Izmenen value hands the local and server copies to
                        // GObnovit.IzmenenGFromClient, and an equal value leaves the group alone.
                        var responseG = await AppGlobals.httpClient.GetAsync(uriG);
                        if (responseG.IsSuccessStatusCode)
                        {
                            //если есть, то провереяем дату изменения
                            var respcontentG = await responseG.Content.ReadAsStringAsync();
                            WorkGroup? dataG = await responseG.Content.ReadFromJsonAsync<WorkGroup>();
                            //если дата изменения не совпадает, то отдельно запускаем заканчиваем выгрузку по работнику
                            if (dataG != null)
                                if (dataG.Izmenen != itemG.Izmenen)
                                {
                                    await GObnovit.IzmenenGFromClient(itemG,dataG);
                                }
                        }
                        else//если нет, добавля запись в таблицу G
                        {
                                //ограничение - не более SchetchikVigruzraGrafik=10 выгруженных графиков
                                var responseCountGrafik = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "int_G_AuId/" + $"{AppGlobals.Autor.Id}");
                                // Before a group is added, int_G_AuId/{Autor.Id} returns how many
                                // groups this account has uploaded. At or above the
                                // SchetchikVigruzraGrafik preference (10 when unset) the whole
                                // method returns, leaving the assignments and shifts below unsent.
                                // For example, a count of 10 stops and 9 adds. If the count
                                // request fails, the group is added anyway.
                                if (responseCountGrafik.IsSuccessStatusCode)
                                {
                                    var cont = await responseCountGrafik.Content.ReadAsStringAsync();
                                    int count = JsonSerializer.Deserialize<int>(cont, AppGlobals.options);
                                    if (count >= Preferences.Default.Get<int>("SchetchikVigruzraGrafik", 10))
                                    {
                                        await DisplayAlert("Не Отлично!", "Не прошла операция. \n Превышение лимита количества выгруженных графиков. - " + Preferences.Default.Get<int>("SchetchikVigruzraGrafik", 10) + "\n Загрузите версию приложения - Про", "OK");
                                        return;
                                    }
                                }

                                await GObnovit.DobavitGFromClient(itemG);
                        }



                    }
                    }
                    //P ----------------------------------------
                    //запрос на редактирование P из списка по SId изначально загруженным
                    //для проверки нет ли записи РАСШИРЕНИЯ которых мы не загрузили изначально 
                    var responseP = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "P_SId/" + $"{dataSPut.Id}");
                    // Assignment reconciliation starts only when GET P_SId/{server Id} succeeds.
                    // Otherwise no assignment is sent.
                    if (responseP.IsSuccessStatusCode)
                    {
                        //если есть записи, начинаем их сравнить, чтобы выяснить кого редактировать, у кого удалять, а кого добавлят
                        var respcontentP = await responseP.Content.ReadAsStringAsync();
                        StringBuilder sbP = new StringBuilder();
                        List<Assignment>? responsePList = JsonSerializer.Deserialize<List<Assignment>>(respcontentP, AppGlobals.options);
                        sbP.Append("Нашлось " + responsePList.Count() + " переводов на график на сервере\n");

                        // Only Kind 0 assignments of this worker take part in the comparison with
                        // the server list.
                        var ListP = from item in App.BModelRepo.GetAllP().Where(x => x.EmployeeId == ZaprosS.EmployeeKey)
                                    where item.Kind == 0//не тип переменный График (д.о. не учитываем)
                                    select item;
                        //делаем список из запроса
                        var ListPList = new List<Assignment>();
                        foreach (Assignment item in ListP)
                        {
                            ListPList.Add(item);
                        }

                        //создаем список для редактирвания на сервере
                        var ListPPut = new List<Assignment>();
                        var ListPPutAfter = new List<Assignment>();
                        sbP.Append("Нашлось совпадений P для редактирования у клиента \n");
                        // Pairs are found by equal Id in a nested loop. The server object goes
                        // into ListPPutAfter because Except below removes by equality, and
                        // instances taken from responsePList itself are certain to match.
                        if (responsePList != null)
                            foreach (Assignment itemS in responsePList)
                                foreach (Assignment item in ListPList)
                                    if (item.Id == itemS.Id)//сравниваем по Id которое не меняется
                                    {
                                        ListPPut.Add(item);
                                        ListPPutAfter.Add(itemS);//чтобы понять, что нам удалять после
                                        sbP.Append(item.AssignmentKey + "\n");
                                    }

                        //создаем список для удалениия на сервере
                        var ListPDelete = new List<Assignment?>();
                        // Server rows left unpaired are deleted on the server. Example: with
                        // server Ids 5 and 7 and local Kind 0 Ids 5 and 9, row 5 is paired and
                        // sent by PUT, 7 is deleted and 9 is posted as new.
                        var ListPDeleteNet = responsePList.Except(ListPPutAfter);
                        sbP.Append("Нашлось совпадений P для удаления на сервере \n");
                        if (ListPDeleteNet != null)
                            foreach (var ItemPDelete in ListPDeleteNet)
                            {
                                ListPDelete.Add(ItemPDelete);
                                sbP.Append(ItemPDelete.AssignmentKey + "\n");
                            }

                        //создаем список для добавления на сервер
                        var ListPNew = new List<Assignment>();
                        // Local rows left unpaired are new to the server. They take the server
                        // worker Id in EmployeeRef before posting.
                        var ListPNewClient = ListPList.Except(ListPPut);
                        sbP.Append("Нашлось совпадений P для добавления у клиента \n");
                        if (ListPNewClient != null)
                            foreach (var ItemPNew in ListPNewClient)
                            {
                                ItemPNew.EmployeeRef = dataSPut.Id;
                                if (ItemPNew.Kind != 0)//не тип переменный График (д.о. не учитываем)
                                    ItemPNew.BrigadeRef = 0;//на всякий случай убираем БРИГАДУ потому что она по новой добавится
                                ListPNew.Add(ItemPNew);
                                sbP.Append(ItemPNew.AssignmentKey + "\n");
                            }

                        //редактируем изменившиеся переводы
                        foreach (Assignment itemP in ListPPut)
                        {
                            var content_p_put = new StringContent(JsonSerializer.Serialize(itemP), Encoding.UTF8, "application/json");
                            // Each paired row is sent with PUT to P/{Id}, overwriting the server
                            // copy with the local one.
                            await AppGlobals.httpClient.PutAsync(AppGlobals.UriHostApi + "P/" + itemP.Id, content_p_put);
                        }

                        //удаляем лишние переводы
                        foreach (Assignment? itemP in ListPDelete)
                        {
                            // Server-only rows are deleted by their Id.
                            await AppGlobals.httpClient.DeleteAsync(AppGlobals.UriHostApi + "P/" + itemP.Id);
                        }


                        //добавляем новые переводы
                        foreach (Assignment itemP in ListPNew)
                        {
                            // Id is reset to 0 before the POST so the server assigns the key. The
                            // returned Id is then saved into the local row with EditPOb, so the
                            // next upload pairs this row instead of posting it again.
                            itemP.Id = 0;

                            //отправляем P
                            var content_p = new StringContent(JsonSerializer.Serialize(itemP), Encoding.UTF8, "application/json");
                            var responsePS = await AppGlobals.httpClient.PostAsync(AppGlobals.UriHostApi + "P/", content_p);
                            Assignment? contP = await responsePS.Content.ReadFromJsonAsync<Assignment>();
                            itemP.Id = contP.Id;
                            App.BModelRepo.EditPOb(itemP);

                        }


                    }//если есть записи P


                    //Smoes ----------------------------------------
                    //запрос на редактирование Smoes из списка по SId изначально загруженным
                    //для проверки нет ли записи РАСШИРЕНИЯ которых мы не загрузили изначально 
                    var responseSmoes = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "Smo_SId/" + $"{dataSPut.Id}");
                    // Special shifts go through the same pair, delete and post steps, using
                    // Smo_SId/{Id} and the Smoes/ endpoint, with no Kind filter and no BrigadeRef
                    // change.
                    if (responseSmoes.IsSuccessStatusCode)
                    {
                        //если есть записи, начинаем их сравнить, чтобы выяснить кого редактировать, у кого удалять, а кого добавлят
                        var respcontentSmo = await responseSmoes.Content.ReadAsStringAsync();
                        StringBuilder sbP = new StringBuilder();
                        List<ScheduledShift>? responseSmoList = JsonSerializer.Deserialize<List<ScheduledShift>>(respcontentSmo, AppGlobals.options);
                        sbP.Append("Нашлось " + responseSmoList.Count() + " смен особых на сервере\n");

                        var ListSmo = from item in App.BModelRepo.GetAllSmo().Where(x => x.EmployeeId == ZaprosS.EmployeeKey)
                                      select item;
                        //делаем список из запроса
                        var ListSmoList = new List<ScheduledShift>();
                        foreach (ScheduledShift item in ListSmo)
                        {
                            ListSmoList.Add(item);
                        }

                        //создаем списки для редактирвания на сервере
                        var ListSmoPut = new List<ScheduledShift>();
                        var ListSmoPutAfter = new List<ScheduledShift>();
                        sbP.Append("Нашлось совпадений Smo для редактирования у клиента \n");
                        if (responseSmoList != null)
                            foreach (ScheduledShift itemS in responseSmoList)
                                foreach (ScheduledShift item in ListSmoList)
                                    if (item.Id == itemS.Id)//сравниваем по Id которое не меняется
                                    {
                                        ListSmoPut.Add(item);
                                        ListSmoPutAfter.Add(itemS);//чтобы понять, что нам удалять после
                                        sbP.Append(item.ScheduledShiftKey + "\n");
                                    }

                        //создаем списки для удалениия на сервере
                        var ListSmoDelete = new List<ScheduledShift>();
                        var ListSmoDeleteNet = responseSmoList.Except(ListSmoPutAfter);
                        sbP.Append("Нашлось совпадений Smo для удаления на сервере \n");
                        if (ListSmoDeleteNet != null)
                            foreach (var ItemSmoDelete in ListSmoDeleteNet)
                            {
                                ListSmoDelete.Add(ItemSmoDelete);
                                sbP.Append(ItemSmoDelete.ScheduledShiftKey + "\n");
                            }

                        //создаем списки для добавления на сервер
                        var ListSmoNew = new List<ScheduledShift>();
                        var ListSmoNewClient = ListSmoList.Except(ListSmoPut);
                        sbP.Append("Нашлось совпадений Smo для добавления у клиента \n");
                        if (ListSmoNewClient != null)
                            foreach (var ItemSmoNew in ListSmoNewClient)
                            {
                                // New shifts also take the server worker Id in EmployeeRef.
                                ItemSmoNew.EmployeeRef = dataSPut.Id;
                                ListSmoNew.Add(ItemSmoNew);
                                sbP.Append(ItemSmoNew.ScheduledShiftKey + "\n");
                            }

                        //редактируем изменившиеся смены
                        foreach (ScheduledShift itemS in ListSmoPut)
                        {
                            var content_Smo_put = new StringContent(JsonSerializer.Serialize(itemS), Encoding.UTF8, "application/json");
                            await AppGlobals.httpClient.PutAsync(AppGlobals.UriHostApi + "Smoes/" + itemS.Id, content_Smo_put);
                        }


                        //удаляем лишние смены
                        foreach (ScheduledShift? itemS in ListSmoDelete)
                        {
                            await AppGlobals.httpClient.DeleteAsync(AppGlobals.UriHostApi + "Smoes/" + itemS.Id);
                        }


                        //добавляем новые смены
                        foreach (ScheduledShift itemSmo in ListSmoNew)
                        {
                            // As with assignments, the key is left to the server and the returned
                            // Id is written back to the local shift with EditSmoOb.
                            itemSmo.Id = 0;

                            //отправляем смену
                            var content_Smo = new StringContent(JsonSerializer.Serialize(itemSmo), Encoding.UTF8, "application/json");
                            var responseSmo = await AppGlobals.httpClient.PostAsync(AppGlobals.UriHostApi + "Smoes/", content_Smo);
                            ScheduledShift? AddSmo = await responseSmo.Content.ReadFromJsonAsync<ScheduledShift>();
                            itemSmo.Id = AddSmo.Id;
                            App.BModelRepo.EditSmoOb(itemSmo);

                        }


                    }//если есть записи Smoes

                    // Reached only when no group limit check returned early above.
                    await DisplayAlert("Отлично!", "Изменили работника. ", "OK");

                }//Есил S соответствует

            }
            else
            {//если запись на сервере уже удалена
                // A 401 that is still there after the retry ends the method here without creating
                // anything.
                if (responseS.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return;
                }

                //ограничение - не более SchetchikVigruzraRabotnik=5 выгруженных работников
                var responseCountRabotnik = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "int_S_AuId/" + $"{AppGlobals.Autor.Id}");
                // Creation is limited per account. int_S_AuId/{Autor.Id} gives the number of
                // uploaded workers, and at or above the SchetchikVigruzraRabotnik preference (5
                // when unset) the spinner is stopped and nothing is posted. For example, 5
                // uploaded workers with the default block a sixth. A failed count request does not
                // block.
                if (responseCountRabotnik.IsSuccessStatusCode)
                {
                    var cont = await responseCountRabotnik.Content.ReadAsStringAsync();
                    int count = JsonSerializer.Deserialize<int>(cont, AppGlobals.options);
                    if (count >= Preferences.Default.Get<int>("SchetchikVigruzraRabotnik", 5))
                    {
                        await DisplayAlert("Не Отлично!", "Не прошла операция. \n Превышение лимита количества выгруженных работников. - " + Preferences.Default.Get<int>("SchetchikVigruzraRabotnik", 5) + "\n Загрузите версию приложения - Про", "OK");
                        KalendarActivityIndicator.IsRunning = false;
                        return;
                    }
                }

                //добавляем запись
                Uri uri = new Uri(string.Format(AppGlobals.UriHostApi + "S", string.Empty));
                // Id 0 lets the server choose the key. UserAccountId ties the new worker to the
                // signed-in account, which the transfer menu later compares with
                // AppGlobals.Autor.Id.
                ZaprosS.Id = 0;
                ZaprosS.UserAccountId = AppGlobals.Autor.Id;

                var content = new StringContent(JsonSerializer.Serialize(ZaprosS), Encoding.UTF8, "application/json");
                var response = await AppGlobals.httpClient.PostAsync(uri, content);

                //если такая операция не привела к ошибкам
                if (response.IsSuccessStatusCode)
                {
                    var respcontent = await response.Content.ReadAsStringAsync();
                    // The local Employee with the same EmployeeKey takes the server Id and
                    // UserAccountId and is saved through EditSOb.
                    Employee? dataSPost = await response.Content.ReadFromJsonAsync<Employee>();

                    //обновляем в S присвоеный сервером Id
                    Employee? EditS = App.BModelRepo.GetAllS().FirstOrDefault(x => x.EmployeeKey == ZaprosS.EmployeeKey);
                    //а также если у нас в моей таблице запись вдруг не соответствует (был добавлен новый ранее)

                    EditS.Id = dataSPost.Id;
                    EditS.UserAccountId = dataSPost.UserAccountId;
                    App.BModelRepo.EditSOb(EditS);

                    // AppGlobals.Workers is updated by position: the first entry with the same
                    // EmployeeKey is replaced by the saved object.
                    Employee? NotUpdate = AppGlobals.Workers.FirstOrDefault(item => item.EmployeeKey == ZaprosS.EmployeeKey);
                    int IndexNot = AppGlobals.Workers.IndexOf(NotUpdate);
                    AppGlobals.Workers[IndexNot] = EditS;


                    //обновляем P
                    var ListPUpdate = from item in App.BModelRepo.GetAllP().Where(x => x.EmployeeId == ZaprosS.EmployeeKey) select item;
                    // Same EmployeeRef rewrite as on the update path, now with the newly created
                    // Id.
                    foreach (var item in ListPUpdate)
                    {
                        item.EmployeeRef = dataSPost.Id;
                        App.BModelRepo.EditPOb(item);
                    }
                    //обновляем Smoes
                    var ListSmoUpdate = from item in App.BModelRepo.GetAllSmo().Where(x => x.EmployeeId == ZaprosS.EmployeeKey) select item;
                    foreach (var item in ListSmoUpdate)
                    {
                        item.EmployeeRef = dataSPost.Id;
                        App.BModelRepo.EditSmoOb(item);
                    }

                    //добавляем G
                    //обновляем G
                    var ListGUpdate = (from SGP in App.BModelRepo.GetAllS().Where(x => x.Unikal == ZaprosS.Unikal)
                                       join P in App.BModelRepo.GetAllP() on SGP.Id equals P.EmployeeRef
                                       where P.Kind == 0//не д.о.
                                       where P.Kind == 0//не подработка
                                       join B in App.BModelRepo.GetAllB() on P.BrigadeRef equals B.Id
                                       join G in App.BModelRepo.GetAllG() on B.WorkGroupRef equals G.Id
                                       select G).Distinct();
                    // Group handling repeats the update path, including the limit check that can
                    // end the whole method.
                    if (ListGUpdate != null)
                    {
                        foreach (WorkGroup itemG in ListGUpdate)
                        {
                            //запрос на сервер на проверку, если G с таким Favtor
                            var uriG = new Uri(string.Format(AppGlobals.UriHostApi + "G/" + itemG.Id, string.Empty));
                            var responseG = await AppGlobals.httpClient.GetAsync(uriG);
                            if (responseG.IsSuccessStatusCode)
                            {
                                //если есть, то провереяем дату изменения
                                var respcontentG = await responseG.Content.ReadAsStringAsync();
                                WorkGroup? dataG = await responseG.Content.ReadFromJsonAsync<WorkGroup>();
                                //если дата изменения не совпадает, то отдельно запускаем заканчиваем выгрузку по работнику
                                if (dataG != null)
                                    if (dataG.Izmenen != itemG.Izmenen)
                                    {
                                        await GObnovit.IzmenenGFromClient(itemG, dataG);
                                    }
                            }
                            else//если нет, добавля запись в таблицу G
                            {

                                //ограничение - не более SchetchikVigruzraGrafik=10 выгруженных графиков
                                var responseCountGrafik = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "int_G_AuId/" + $"{AppGlobals.Autor.Id}");
                                if (responseCountGrafik.IsSuccessStatusCode)
                                {
                                    var cont = await responseCountGrafik.Content.ReadAsStringAsync();
                                    int count = JsonSerializer.Deserialize<int>(cont, AppGlobals.options);
                                    if (count >= Preferences.Default.Get<int>("SchetchikVigruzraGrafik", 10))
                                    {
                                        await DisplayAlert("Не Отлично!", "Не прошла операция. \n Превышение лимита количества выгруженных графиков. - " + Preferences.Default.Get<int>("SchetchikVigruzraGrafik", 10) + "\n Загрузите версию приложения - Про", "OK");
                                        return;
                                    }
                                }

                                await GObnovit.DobavitGFromClient(itemG);
                            }



                        }
                    }

                    //P ----------------------------------------
                    //создаем запись для переводов в таблице P
                    var responseP = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "P_SId/" + $"{dataSPost.Id}");
                    if (responseP.IsSuccessStatusCode)
                    {
                        //если есть записи, начинаем их сравнить, чтобы выяснить кого редактировать, у кого удалять, а кого добавлят
                        var respcontentP = await responseP.Content.ReadAsStringAsync();
                        StringBuilder sbP = new StringBuilder();
                        List<Assignment>? responsePList = JsonSerializer.Deserialize<List<Assignment>>(respcontentP, AppGlobals.options);
                        sbP.Append("Нашлось " + responsePList.Count() + " переводов на график на сервере\n");

                        // The filter Kind < 3 && Kind == 0 keeps only Kind 0 rows, the same set as
                        // on the update path.
                        var ListP = from item in App.BModelRepo.GetAllP().Where(x => x.EmployeeId == ZaprosS.EmployeeKey).Where(s => (s.Kind < 3 && s.Kind == 0))
                                    select item;//берем все записи, кроме д.о. переменных
                                                //делаем список из запроса
                        var ListPList = new List<Assignment>();
                        foreach (Assignment item in ListP)
                        {
                            ListPList.Add(item);
                        }

                        //создаем список для редактирвания на сервере
                        var ListPPut = new List<Assignment>();
                        var ListPPutAfter = new List<Assignment>();
                        sbP.Append("Нашлось совпадений P для редактирования у клиента \n");
                        if (responsePList != null)
                            foreach (Assignment itemS in responsePList)
                                foreach (Assignment item in ListPList)
                                    if (item.Id == itemS.Id)//сравниваем по Id которое не меняется
                                    {
                                        ListPPut.Add(item);
                                        ListPPutAfter.Add(itemS);//чтобы понять, что нам удалять после
                                        sbP.Append(item.AssignmentKey + "\n");
                                    }

                        //создаем список для удалениия на сервере
                        var ListPNew = new List<Assignment?>();
                        var ListPNewNet = responsePList.Except(ListPPutAfter);
                        sbP.Append("Нашлось совпадений P для удаления на сервере \n");
                        if (ListPNewNet != null)
                            foreach (var ItemPNew in ListPNewNet)
                            {
                                ListPNew.Add(ItemPNew);
                                sbP.Append(ItemPNew.AssignmentKey + "\n");
                            }

                        //создаем список для добавления на сервер
                        var ListPDelete = new List<Assignment>();
                        var ListPDeleteNew = ListPList.Except(ListPPut);
                        sbP.Append("Нашлось совпадений P для добавления у клиента \n");
                        if (ListPDeleteNew != null)
                            foreach (var ItemPDeleteBot in ListPDeleteNew)
                            {
                                // Local-only rows get the new server Id in EmployeeRef, and rows
                                // with a nonzero Kind lose their BrigadeRef.
                                ItemPDeleteBot.EmployeeRef = dataSPost.Id;
                                if (ItemPDeleteBot.Kind != 0)
                                    ItemPDeleteBot.BrigadeRef = 0;//на всякий случай убираем БРИГАДУ потому что она по новой добавится
                                ListPDelete.Add(ItemPDeleteBot);
                                sbP.Append(ItemPDeleteBot.AssignmentKey + "\n");
                            }

                        //редактируем изменившиеся переводы
                        foreach (Assignment itemP in ListPPut)
                        {
                            var content_p_put = new StringContent(JsonSerializer.Serialize(itemP), Encoding.UTF8, "application/json");
                            await AppGlobals.httpClient.PutAsync(AppGlobals.UriHostApi + "P/" + itemP.Id, content_p_put);
                        }

                        //удаляем лишние переводы
                        foreach (Assignment? itemP in ListPNew)
                        {
                            await AppGlobals.httpClient.DeleteAsync(AppGlobals.UriHostApi + "P/" + itemP.Id);
                        }


                        //добавляем новые переводы
                        foreach (Assignment itemP in ListPDelete)
                        {
                            // The key is left to the server and the returned Id is saved locally,
                            // as on the update path.
                            itemP.Id = 0;

                            //отправляем P
                            var content_p = new StringContent(JsonSerializer.Serialize(itemP), Encoding.UTF8, "application/json");
                            var responsePS = await AppGlobals.httpClient.PostAsync(AppGlobals.UriHostApi + "P/", content_p);
                            Assignment? contP = await responsePS.Content.ReadFromJsonAsync<Assignment>();
                            itemP.Id = contP.Id;
                            App.BModelRepo.EditPOb(itemP);

                        }

                    }//если есть записи P

                    //Smoes----------------------------------------

                    //добавляем новые Smoes от этого клиента
                    Uri uriSmo = new Uri(string.Format(AppGlobals.UriHostApi + "Smoes", string.Empty));
                    // Every local shift of the worker is posted to Smoes without comparing against
                    // the server, and each keeps its current Id in the JSON. EmployeeRef > 0
                    // passes the rows given the new server Id just above, provided that Id is
                    // positive.
                    var ListSmoes = from item in App.BModelRepo.GetAllSmo().Where(x => x.EmployeeId == ZaprosS.EmployeeKey) where item.EmployeeRef > 0 select item;
                    foreach (ScheduledShift itemSmo in ListSmoes)
                    {
                        var contentSmo = new StringContent(JsonSerializer.Serialize(itemSmo), Encoding.UTF8, "application/json");
                        var responseSmo = await AppGlobals.httpClient.PostAsync(uriSmo, contentSmo);
                        var respcontentSmo = await responseSmo.Content.ReadAsStringAsync();
                        ScheduledShift? contP = await responseSmo.Content.ReadFromJsonAsync<ScheduledShift>();
                        // The server's Id replaces the local one and is saved with EditSmoOb.
                        itemSmo.Id = contP.Id;
                        App.BModelRepo.EditSmoOb(itemSmo);
                    }



                }
                else
                {
                    // A failed POST of the worker stops here, before any related record is
                    // changed.
                    await DisplayAlert("Не Отлично!", "Не прошла операция. \n Неудачная попытка добавления", "OK");
                    return;
                }

                await DisplayAlert("Отлично!", "Добавили работника. ", "OK");
            }

        }//пробуем
        catch (Exception ex)
        {
            // Any exception on either path ends here with its message, for example an
            // HttpRequestException from a failed connection. Changes already made on the server or
            // locally are not undone.
            await DisplayAlert("Не Отлично!", "Не прошла операция " + ex.Message, "OK");
        }

		// Stops the spinner started at the top once the try block completes or the catch has run.
		KalendarActivityIndicator.IsRunning=false;//останавлывает крутилку ожидания
    }//SmenschikUpload
}
