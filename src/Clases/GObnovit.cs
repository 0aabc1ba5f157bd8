using System.Text.Json;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Scheduler.Models;
using System.Net.Http;
using System.Net.Http.Json;

namespace AldeNor.Clases
{
    public class GObnovit
    {
        //Изменение записи G
        public static async Task<WorkGroup> IzmenenGFromServer(WorkGroup itemG, Employee EditS = null)
        {
            WorkGroup EditG = itemG;
            // приводим ref в соответствие
            App.BModelRepo.EditG_IdOb(EditG);
            WorkGroup ZaprosGForIdG = App.BModelRepo.GetAllG().FirstOrDefault(x => x.Id == EditG.Id);

            if (EditS == null || EditS.UserAccountId == 0 || EditS.UserAccountId == AppGlobals.Autor.Id)// є дані в таблиці Г з заголовкого документу,
                                                                              //робимо рівні поля з поточним рядком в обох ОЗП
                                                                              //це для показу в документі, якщо тот Г вже крутиться
            {
                WorkGroup itemGO = AppGlobals.G_O.FirstOrDefault(x => x.Id == itemG.Id);

                int indexGO = AppGlobals.G_O.IndexOf(itemGO);
                if (indexGO != -1)
                {
                    AppGlobals.G_O[indexGO] = ZaprosGForIdG;
                }

            }


            //Обновляем таблицу Sm - всю, что есть на сервере по IdG

            HttpResponseMessage responseSm2 = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "Sm_GId/" + itemG.Id.ToString());

            if (responseSm2.IsSuccessStatusCode) // если удачно переняты данные для Sm по parentG.IdG
            {
                List<Shift> SmsServerToParentG = JsonSerializer.Deserialize<List<Shift>>(await responseSm2.Content.ReadAsStringAsync(), AppGlobals.options);

                IEnumerable<Shift> SmsClient =
                    App.BModelRepo.GetAllSm().Where(todo => todo.WorkGroupRef == itemG.Id);

                List<Shift> SmsClientToParentG = new List<Shift>();
                foreach (Shift itemSm in SmsClient) { SmsClientToParentG.Add(itemSm); }


                //создаем списки, которые будем сравнивать 
                List<Shift> ListSmServer = new List<Shift>();
                List<Shift> ListSmClient = new List<Shift>();

                foreach (Shift itemClient in SmsClientToParentG)
                {

                    foreach (Shift itemServer in SmsServerToParentG)
                    {
                        if (itemClient.Id == itemServer.Id)
                        {
                            ListSmServer.Add(itemServer);
                            ListSmClient.Add(itemClient);
                        }

                    }

                }


                //если в окне появляются новые услуги, то они появятся в ListClient
                List<Shift> ListSmDelete = new List<Shift>();
                IEnumerable<Shift> ListSmDeleteIE = SmsClientToParentG.Except(ListSmClient);
                foreach (Shift itemSmDel in ListSmDeleteIE) { ListSmDelete.Add(itemSmDel); }


                //если в окне вдруг исчезает услуга, то она изчезнет в ListServer
                List<Shift> ListSmNew = new List<Shift>();
                IEnumerable<Shift> ListSmNewIE = SmsServerToParentG.Except(ListSmServer);
                foreach (Shift itemSmNew in ListSmNewIE) { ListSmNew.Add(itemSmNew); }




                //в лист ListServer сливаем все, что было на сервере
                //в лист Client сливаем, что пользователь ввел в окне

                foreach (Shift item in ListSmServer)
                {
                    item.WorkGroupId = ZaprosGForIdG.WorkGroupKey;
                    App.BModelRepo.EditSm_UnikalOb(item);

                }

                // cразу вносим найденные сервером В окне пользователя Удаленные в серверной таблице записи таблицы Sm
                // Хотя можно и не вносить
                foreach (Shift item in ListSmDelete)
                {
                    App.BModelRepo.DeleteSmOb(item);
                }

                foreach (Shift itemNew in ListSmNew)
                {
                    itemNew.WorkGroupId = ZaprosGForIdG.WorkGroupKey;

                    App.BModelRepo.AddSmOb(itemNew);

                }


            } // IsSuccessStatusCode - если упешно принятый список для parentG.Id

            //Обновляем таблицу B

            HttpResponseMessage responseB4 = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "B_GId/" + itemG.Id.ToString());
            if (responseB4.IsSuccessStatusCode) // если удачно переняты данные для B по parentG.Id
            {

                List<Brigade> BsServerToParentG = JsonSerializer.Deserialize<List<Brigade>>(await responseB4.Content.ReadAsStringAsync(), AppGlobals.options);

                IEnumerable<Brigade> BsClient =
                    App.BModelRepo.GetAllB().Where(todo => todo.WorkGroupRef == itemG.Id);

                List<Brigade> BsClientToParentG = new List<Brigade>();
                foreach (Brigade itemB in BsClient) { BsClientToParentG.Add(itemB); }


                //создаем списки, которые будем сравнивать 
                List<Brigade> ListBServer = new List<Brigade>();
                List<Brigade> ListBClient = new List<Brigade>();

                foreach (Brigade itemClient in BsClientToParentG)
                {

                    foreach (Brigade itemServer in BsServerToParentG)
                    {
                        if (itemClient.Id == itemServer.Id)
                        {
                            ListBServer.Add(itemServer);
                            ListBClient.Add(itemClient);
                        }

                    }

                }


                //если в окне появляются новые участники, то они появятся в ListClient
                List<Brigade> ListBDelete = new List<Brigade>();
                IEnumerable<Brigade> ListBDeleteIE = BsClientToParentG.Except(ListBClient);
                foreach (Brigade itemBDel in ListBDeleteIE) { ListBDelete.Add(itemBDel); }


                //если в окне вдруг исчезает участик, то он изчезнет в ListServer
                List<Brigade> ListBNew = new List<Brigade>();
                IEnumerable<Brigade> ListBNewIE = BsServerToParentG.Except(ListBServer);
                foreach (Brigade itemBNew in ListBNewIE) { ListBNew.Add(itemBNew); }




                //в лист ListServer сливаем все, что было на сервере
                //в лист Client сливаем, что пользователь ввел в окне

                foreach (Brigade item in ListBServer)
                {
                    item.WorkGroupId = ZaprosGForIdG.WorkGroupKey;
                    App.BModelRepo.EditB_UnikalOb(item);

                }

                // cразу вносим найденные сервером В окне пользователя Удаленные в серверной таблице записи таблицы B
                // Хотя можно и не вносить
                foreach (Brigade item in ListBDelete)
                {
                    App.BModelRepo.DeleteBOb(item);
                }

                foreach (Brigade itemNew in ListBNew)
                {
                    itemNew.WorkGroupId = ZaprosGForIdG.WorkGroupKey;

                    App.BModelRepo.AddBOb(itemNew);

                }



            } // IsSuccessStatusCode - если упешно принятый список для parentG.Id - обновление таблицы B

            //Обновляем таблицу Pr

            HttpResponseMessage responsePr4 = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "Pr_GId/" + itemG.Id.ToString());
            if (responsePr4.IsSuccessStatusCode) // если удачно переняты данные для Pr по parentG.Id
            {

                List<Holiday> PrsServerToParentG = JsonSerializer.Deserialize<List<Holiday>>(await responsePr4.Content.ReadAsStringAsync(), AppGlobals.options);

                IEnumerable<Holiday> PrsClient =
                    App.BModelRepo.GetAllPr().Where(todo => todo.WorkGroupRef == itemG.Id);

                List<Holiday> PrsClientToParentG = new List<Holiday>();
                foreach (Holiday itemPr in PrsClient) { PrsClientToParentG.Add(itemPr); }


                //создаем списки, которые будем сравнивать 
                List<Holiday> ListPrServer = new List<Holiday>();
                List<Holiday> ListPrClient = new List<Holiday>();

                foreach (Holiday itemClient in PrsClientToParentG)
                {

                    foreach (Holiday itemServer in PrsServerToParentG)
                    {
                        if (itemClient.Id == itemServer.Id)
                        {
                            ListPrServer.Add(itemServer);
                            ListPrClient.Add(itemClient);
                        }

                    }

                }


                //если в окне появляются новые участники, то они появятся в ListClient
                List<Holiday> ListPrDelete = new List<Holiday>();
                IEnumerable<Holiday> ListPrDeleteIE = PrsClientToParentG.Except(ListPrClient);
                foreach (Holiday itemPrDel in ListPrDeleteIE) { ListPrDelete.Add(itemPrDel); }


                //если в окне вдруг исчезает участик, то он изчезнет в ListServer
                List<Holiday> ListPrNew = new List<Holiday>();
                IEnumerable<Holiday> ListPrNewIE = PrsServerToParentG.Except(ListPrServer);
                foreach (Holiday itemPrNew in ListPrNewIE) { ListPrNew.Add(itemPrNew); }




                //в лист ListServer сливаем все, что было на сервере
                //в лист Client сливаем, что пользователь ввел в окне

                foreach (Holiday item in ListPrServer)
                {
                    item.WorkGroupId = ZaprosGForIdG.WorkGroupKey;
                    App.BModelRepo.EditPr_UnikalOb(item);

                }

                // cразу вносим найденные сервером В окне пользователя Удаленные в серверной таблице записи таблицы Pr
                // Хотя можно и не вносить
                foreach (Holiday item in ListPrDelete)
                {
                    App.BModelRepo.DeletePrOb(item);
                }

                foreach (Holiday itemNew in ListPrNew)
                {
                    itemNew.WorkGroupId = ZaprosGForIdG.WorkGroupKey;

                    App.BModelRepo.AddPrOb(itemNew);

                }


            } // IsSuccessStatusCode - если упешно принятый список для parentG.Id - обновление таблицы Pr

            //Обновляем таблицу V

            HttpResponseMessage responseV4 = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "V_GId/" + itemG.Id.ToString());
            if (responseV4.IsSuccessStatusCode) // если удачно переняты данные для V по parentG.Id
            {

                List<DayOff> VsServerToParentG = JsonSerializer.Deserialize<List<DayOff>>(await responseV4.Content.ReadAsStringAsync(), AppGlobals.options);

                IEnumerable<DayOff> VsClient =
                    App.BModelRepo.GetAllV().Where(todo => todo.WorkGroupRef == itemG.Id);

                List<DayOff> VsClientToParentG = new List<DayOff>();
                foreach (DayOff itemV in VsClient) { VsClientToParentG.Add(itemV); }


                //создаем списки, которые будем сравнивать 
                List<DayOff> ListVServer = new List<DayOff>();
                List<DayOff> ListVClient = new List<DayOff>();

                foreach (DayOff itemClient in VsClientToParentG)
                {

                    foreach (DayOff itemServer in VsServerToParentG)
                    {
                        if (itemClient.Id == itemServer.Id)
                        {
                            ListVServer.Add(itemServer);
                            ListVClient.Add(itemClient);
                        }

                    }

                }


                //если в окне появляются новые участники, то они появятся в ListClient
                List<DayOff> ListVDelete = new List<DayOff>();
                IEnumerable<DayOff> ListVDeleteIE = VsClientToParentG.Except(ListVClient);
                foreach (DayOff itemVDel in ListVDeleteIE) { ListVDelete.Add(itemVDel); }


                //если в окне вдруг исчезает участик, то он изчезнет в ListServer
                List<DayOff> ListVNew = new List<DayOff>();
                IEnumerable<DayOff> ListVNewIE = VsServerToParentG.Except(ListVServer);
                foreach (DayOff itemVNew in ListVNewIE) { ListVNew.Add(itemVNew); }




                //в лист ListServer сливаем все, что было на сервере
                //в лист Client сливаем, что пользователь ввел в окне

                foreach (DayOff item in ListVServer)
                {
                    item.WorkGroupId = ZaprosGForIdG.WorkGroupKey;
                    App.BModelRepo.EditV_UnikalOb(item);

                }

                // cразу вносим найденные сервером В окне пользователя Удаленные в серверной таблице записи таблицы V
                // Хотя можно и не вносить
                foreach (DayOff item in ListVDelete)
                {
                    App.BModelRepo.DeleteVOb(item);
                }

                foreach (DayOff itemNew in ListVNew)
                {
                    itemNew.WorkGroupId = ZaprosGForIdG.WorkGroupKey;

                    App.BModelRepo.AddVOb(itemNew);

                }
            }
            return ZaprosGForIdG;
        }


        //Добавление записи G
        public static async Task<WorkGroup> DobavitGFromServer(WorkGroup itemG, Employee EditS = null)
        {   //вносим в локальную БД запись G - для AuId полного смысла не будет, будет получем позже после синхронизации с сервером
            //т.к. запись по умолчанию AuId равна 0
            WorkGroup EditG = itemG;
            App.BModelRepo.AddGOb(EditG);

            if (EditS == null || EditS.UserAccountId == 0 || EditS.UserAccountId == AppGlobals.Autor.Id)// в поточному автора -рер знайдено відповідність G, яке вводимо
                AppGlobals.G_O.Add(itemG);// то добавим вградении G до списка ОЗП G_O


            //получаем G с полями AuId и IdG - по нему будем получать данные из дочерних таблиц Sm B Pr V

            WorkGroup ZaprosGForIdG = App.BModelRepo.GetAllG().FirstOrDefault(x => x.Id == EditG.Id);

            HttpResponseMessage responseSm2 = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "Sm_GId/" + itemG.Id.ToString());
            if (responseSm2.IsSuccessStatusCode) // если удачно переняты данные для Sm по parentG.IdG
            {

                List<Shift> Sms = JsonSerializer.Deserialize<List<Shift>>(await responseSm2.Content.ReadAsStringAsync(), AppGlobals.options);

                //все условия Sm по данному parentG GO IdG получены у провайдера
                //вносим их в БД

                foreach (Shift itemSm in Sms)
                {
                    itemSm.WorkGroupId = ZaprosGForIdG.WorkGroupKey;

                    App.BModelRepo.AddSmOb(itemSm);
                }


            } // IsSuccessStatusCode - если упешно принятый список для parentG.Id 

            HttpResponseMessage responseB4 = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "B_GId/" + itemG.Id.ToString());
            if (responseB4.IsSuccessStatusCode) // если удачно переняты данные для Gid для B 
            {

                List<Brigade> Bs = JsonSerializer.Deserialize<List<Brigade>>(await responseB4.Content.ReadAsStringAsync(), AppGlobals.options);

                //все условия По parentG  IdG получены у провайдера
                //вносим их в БД

                foreach (Brigade itemB in Bs)
                {
                    itemB.WorkGroupId = ZaprosGForIdG.WorkGroupKey;

                    App.BModelRepo.AddBOb(itemB);
                }


            } // IsSuccessStatusCode - если упешно принятый список для parentG.Id 

            HttpResponseMessage responsePr4 = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "Pr_GId/" + itemG.Id.ToString());
            if (responsePr4.IsSuccessStatusCode) // если удачно переняты данные для Pr для G 
            {

                List<Holiday> Prs = JsonSerializer.Deserialize<List<Holiday>>(await responsePr4.Content.ReadAsStringAsync(), AppGlobals.options);

                //все условия Pr по данному parentG  IdG получены у провайдера
                //вносим их в БД

                foreach (Holiday itemPr in Prs)
                {
                    itemPr.WorkGroupId = ZaprosGForIdG.WorkGroupKey;

                    App.BModelRepo.AddPrOb(itemPr);
                }


            } // IsSuccessStatusCode - если упешно принятый список для parentG.Id - добавление Pr

            HttpResponseMessage responseV4 = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "V_GId/" + itemG.Id.ToString());
            if (responseV4.IsSuccessStatusCode) // если удачно переняты данные для V по parentG.Id
            {

                List<DayOff> Vs = JsonSerializer.Deserialize<List<DayOff>>(await responseV4.Content.ReadAsStringAsync(), AppGlobals.options);

                //все условия V по данному parentG  IdG получены у провайдера
                //вносим их в БД

                foreach (DayOff itemV in Vs)
                {
                    itemV.WorkGroupId = ZaprosGForIdG.WorkGroupKey;

                    App.BModelRepo.AddVOb(itemV);
                }


            } // IsSuccessStatusCode - если упешно принятый список для parentG.Id - добавление V
            return ZaprosGForIdG;
        }


        //Изменение записи G
        public static async Task IzmenenGFromClient(WorkGroup itemG, WorkGroup dataGPut)
        {
            //сначала внесем изменения в Глав таблицу Gs

            Uri uriGPut = new Uri(string.Format(AppGlobals.UriHostApi + $"G/{itemG.Id}", string.Empty));


            StringContent contentGPut = new StringContent(JsonSerializer.Serialize(itemG), Encoding.UTF8, "application/json");

            HttpResponseMessage responseGPut = await AppGlobals.httpClient.PutAsync(uriGPut, contentGPut);


            //теперь по IdG  найдем условия в таблице Sms вычислим, какие есть у нас (они будут Except) и внесем ниже


            //если изменился код Г - его Id - то его надо сохранить во всех дочерних таблицах G-ое - Sm B Pr V
            // в каждую запись в IdG записать его новый Id
            IEnumerable<Shift> SmsIG = App.BModelRepo.GetAllSm().Where(todo => todo.WorkGroupId == itemG.WorkGroupKey);
            foreach (Shift itemSm in SmsIG)
            {
                itemSm.WorkGroupRef = dataGPut.Id;
                //, при этом (может быть) меняем IdG узла
                App.BModelRepo.EditSmOb(itemSm);



            }

            IEnumerable<Brigade> BsIG = App.BModelRepo.GetAllB().Where(todo => todo.WorkGroupId == itemG.WorkGroupKey);
            foreach (Brigade itemB in BsIG)
            {
                itemB.WorkGroupRef = dataGPut.Id;
                //, при этом (может быть) меняем GId узла
                App.BModelRepo.EditBOb(itemB);



            }

            IEnumerable<Holiday> PrsIG = App.BModelRepo.GetAllPr().Where(todo => todo.WorkGroupId == itemG.WorkGroupKey);
            foreach (Holiday itemPr in PrsIG)
            {
                itemPr.WorkGroupRef = dataGPut.Id;
                //, при этом (может быть) меняем IdG узла
                App.BModelRepo.EditPrOb(itemPr);
            }

            IEnumerable<DayOff> VsIG = App.BModelRepo.GetAllV().Where(todo => todo.WorkGroupId == itemG.WorkGroupKey);
            foreach (DayOff itemV in VsIG)
            {
                itemV.WorkGroupRef = dataGPut.Id;
                //, при этом (может быть) меняем IdG узла
                App.BModelRepo.EditVOb(itemV);
            }

            HttpResponseMessage responseSm3 = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "Sm_GId/" + dataGPut.Id);
            //если сервер вернул данные
            if (responseSm3.IsSuccessStatusCode)
            {
                List<Shift> SmsServerToDataGPut = JsonSerializer.Deserialize<List<Shift>>(await responseSm3.Content.ReadAsStringAsync(), AppGlobals.options);

                //в переменную SmsClient присваиваем все данные из БД клиента
                IEnumerable<Shift> SmsClient =
                    App.BModelRepo.GetAllSm().Where(todo => todo.WorkGroupId == itemG.WorkGroupKey);

                //из БД клиента создаем список, с которым работать проще
                List<Shift> SmsClientToDataGPut = new List<Shift>();
                foreach (Shift itemSm in SmsClient) { SmsClientToDataGPut.Add(itemSm); }


                //создаем списки, которые будем сравнивать 
                List<Shift> ListSmServer = new List<Shift>();
                List<Shift> ListSmClient = new List<Shift>();

                foreach (Shift itemServer in SmsServerToDataGPut)
                {

                    foreach (Shift itemClient in SmsClientToDataGPut)
                    {
                        if (itemClient.Id == itemServer.Id)
                        {
                            ListSmServer.Add(itemServer);
                            ListSmClient.Add(itemClient);
                        }

                    }

                }


                //записи сервера, которых уже нет у клиента, удаляются на сервере
                List<Shift> ListSmDelete = new List<Shift>();
                IEnumerable<Shift> ListSmDeleteIE = SmsServerToDataGPut.Except(ListSmServer);
                foreach (Shift itemSmDel in ListSmDeleteIE) { ListSmDelete.Add(itemSmDel); }


                //новые записи клиента передаются на сервер
                List<Shift> ListSmNew = new List<Shift>();
                IEnumerable<Shift> ListSmNewIE = SmsClientToDataGPut.Except(ListSmClient);
                foreach (Shift itemSmNew in ListSmNewIE) { ListSmNew.Add(itemSmNew); }

                //в лист ListServer сливаем все, что было на сервере
                //в лист Client сливаем, что пользователь ввел в окне
                foreach (Shift item in ListSmClient)
                {

                    var content = new StringContent(JsonSerializer.Serialize(item), Encoding.UTF8, "application/json");
                    var response = await AppGlobals.httpClient.PutAsync(AppGlobals.UriHostApi + "Sms/" + item.Id, content);

                }

                // cразу удаляем на сервере записи таблицы Sm, удаленные клиентом
                foreach (Shift item in ListSmDelete)
                {

                    HttpResponseMessage response = await AppGlobals.httpClient.DeleteAsync(AppGlobals.UriHostApi + "Sms/" + item.Id);



                }

                foreach (Shift itemSm in ListSmNew)
                {
                    itemSm.Id = 0;
                    var content = new StringContent(JsonSerializer.Serialize(itemSm), Encoding.UTF8, "application/json");

                    HttpResponseMessage response = await AppGlobals.httpClient.PostAsync(AppGlobals.UriHostApi + "Sms/", content);
                    if (!response.IsSuccessStatusCode) continue;

                    Shift SmServer = await response.Content.ReadFromJsonAsync<Shift>();
                    //таблица Sm - вненсенение записей локально по решению клиента

                    itemSm.Id = SmServer.Id;


                    App.BModelRepo.EditSmOb(itemSm);

                }





            }

            //для B
            HttpResponseMessage responseB5 = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "B_GId/" + dataGPut.Id);
            //если сервер вернул данные
            if (responseB5.IsSuccessStatusCode)
            {
                List<Brigade> BsServerToDataGPut = JsonSerializer.Deserialize<List<Brigade>>(await responseB5.Content.ReadAsStringAsync(), AppGlobals.options);

                //в переменную BsClient присваиваем все данные из БД клиента
                IEnumerable<Brigade> BsClient =
                    App.BModelRepo.GetAllB().Where(todo => todo.WorkGroupId == itemG.WorkGroupKey);

                //из БД клиента создаем список, с которым работать проще
                List<Brigade> BsClientToDataGPut = new List<Brigade>();
                foreach (Brigade itemB in BsClient) { BsClientToDataGPut.Add(itemB); }


                //создаем списки, которые будем сравнивать 
                List<Brigade> ListBServer = new List<Brigade>();
                List<Brigade> ListBClient = new List<Brigade>();

                foreach (Brigade itemServer in BsServerToDataGPut)
                {

                    foreach (Brigade itemClient in BsClientToDataGPut)
                    {
                        if (itemClient.Id == itemServer.Id)
                        {
                            ListBServer.Add(itemServer);
                            ListBClient.Add(itemClient);
                        }

                    }

                }


                //записи сервера, которых уже нет у клиента, удаляются на сервере
                List<Brigade> ListBDelete = new List<Brigade>();
                IEnumerable<Brigade> ListBDeleteIE = BsServerToDataGPut.Except(ListBServer);
                foreach (Brigade itemBDel in ListBDeleteIE) { ListBDelete.Add(itemBDel); }


                //новые записи клиента передаются на сервер
                List<Brigade> ListBNew = new List<Brigade>();
                IEnumerable<Brigade> ListBNewIE = BsClientToDataGPut.Except(ListBClient);
                foreach (Brigade itemBNew in ListBNewIE) { ListBNew.Add(itemBNew); }

                //в лист ListServer сливаем все, что было на сервере
                //в лист Client сливаем, что пользователь ввел в окне
                foreach (Brigade item in ListBClient)
                {

                    var content = new StringContent(JsonSerializer.Serialize(item), Encoding.UTF8, "application/json");
                    var response = await AppGlobals.httpClient.PutAsync(AppGlobals.UriHostApi + "B/" + item.Id, content);

                }

                // cразу удаляем на сервере записи таблицы B, удаленные клиентом
                foreach (Brigade item in ListBDelete)
                {

                    HttpResponseMessage response = await AppGlobals.httpClient.DeleteAsync(AppGlobals.UriHostApi + "B/" + item.Id);

                }

                //если в таблице B были добавлены новые записи
                foreach (var itemB in ListBNew)
                {
                    itemB.Id = 0;//для того, чтобы в серверной БД он значение по умолчанию установил
                    var content = new StringContent(JsonSerializer.Serialize(itemB), Encoding.UTF8, "application/json");

                    HttpResponseMessage response = await AppGlobals.httpClient.PostAsync(AppGlobals.UriHostApi + "B/", content);
                    if (!response.IsSuccessStatusCode) continue;

                    Brigade BServer = await response.Content.ReadFromJsonAsync<Brigade>();
                    //таблица B - вненсенение записей локально по решению клиента

                    itemB.Id = BServer.Id;


                    App.BModelRepo.EditBOb(itemB);
                    //так, если записи в таблице B добавлялись в оперативку , то срабатывать должна оперативка





                    //вверху из серверной взяли записи таблицы B, в таки записи таблицы P, которые внесены позже, указывают на старый IdB, которого
                    //теперь может и не быть в серверной таблице B
                    //поэтому в записях P проставляем новый Id записи B

                    foreach (Assignment itemP in App.BModelRepo.GetAllP().Where(todo => todo.BrigadeId == itemB.BrigadeKey))
                    {
                        itemP.BrigadeRef = BServer.Id;
                        App.BModelRepo.EditPOb(itemP);
                    }

                }





            }


            //Pr
            HttpResponseMessage responsePr5 = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "Pr_GId/" + dataGPut.Id);
            //если сервер вернул данные
            if (responsePr5.IsSuccessStatusCode)
            {
                List<Holiday> PrsServerToDataGPut = JsonSerializer.Deserialize<List<Holiday>>(await responsePr5.Content.ReadAsStringAsync(), AppGlobals.options);

                //в переменную PrsClient присваиваем все данные из БД клиента
                IEnumerable<Holiday> PrsClient =
                    App.BModelRepo.GetAllPr().Where(todo => todo.WorkGroupId == itemG.WorkGroupKey);

                //из БД клиента создаем список, с которым работать проще
                List<Holiday> PrsClientToDataGPut = new List<Holiday>();
                foreach (Holiday itemPr in PrsClient) { PrsClientToDataGPut.Add(itemPr); }


                //создаем списки, которые будем сравнивать 
                List<Holiday> ListPrServer = new List<Holiday>();
                List<Holiday> ListPrClient = new List<Holiday>();

                foreach (Holiday itemServer in PrsServerToDataGPut)
                {

                    foreach (Holiday itemClient in PrsClientToDataGPut)
                    {
                        if (itemClient.Id == itemServer.Id)
                        {
                            ListPrServer.Add(itemServer);
                            ListPrClient.Add(itemClient);
                        }

                    }

                }


                //записи сервера, которых уже нет у клиента, удаляются на сервере
                List<Holiday> ListPrDelete = new List<Holiday>();
                IEnumerable<Holiday> ListPrDeleteIE = PrsServerToDataGPut.Except(ListPrServer);
                foreach (Holiday itemPrDel in ListPrDeleteIE) { ListPrDelete.Add(itemPrDel); }


                //новые записи клиента передаются на сервер
                List<Holiday> ListPrNew = new List<Holiday>();
                IEnumerable<Holiday> ListPrNewIE = PrsClientToDataGPut.Except(ListPrClient);
                foreach (Holiday itemPrNew in ListPrNewIE) { ListPrNew.Add(itemPrNew); }

                //в лист ListServer сливаем все, что было на сервере
                //в лист Client сливаем, что пользователь ввел в окне
                foreach (Holiday item in ListPrClient)
                {

                    var content = new StringContent(JsonSerializer.Serialize(item), Encoding.UTF8, "application/json");
                    var response = await AppGlobals.httpClient.PutAsync(AppGlobals.UriHostApi + "Prs/" + item.Id, content);

                }

                // cразу удаляем на сервере записи таблицы Prs, удаленные клиентом
                foreach (Holiday item in ListPrDelete)
                {

                    HttpResponseMessage response = await AppGlobals.httpClient.DeleteAsync(AppGlobals.UriHostApi + "Prs/" + item.Id);


                }

                foreach (Holiday itemPr in ListPrNew)
                {
                    itemPr.Id = 0;
                    var content = new StringContent(JsonSerializer.Serialize(itemPr), Encoding.UTF8, "application/json");

                    HttpResponseMessage response = await AppGlobals.httpClient.PostAsync(AppGlobals.UriHostApi + "Prs/", content);
                    if (!response.IsSuccessStatusCode) continue;

                    Holiday PrServer = await response.Content.ReadFromJsonAsync<Holiday>();
                    //таблица Prs - вненсенение записей локально по решению клиента

                    itemPr.Id = PrServer.Id;


                    App.BModelRepo.EditPrOb(itemPr);



                }





            }
            //V
            HttpResponseMessage responseV5 = await AppGlobals.httpClient.GetAsync(AppGlobals.UriHostApi + "V_GId/" + dataGPut.Id);
            //если сервер вернул данные
            if (responseV5.IsSuccessStatusCode)
            {
                List<DayOff> VsServerToDataGPut = JsonSerializer.Deserialize<List<DayOff>>(await responseV5.Content.ReadAsStringAsync(), AppGlobals.options);

                //в переменную VsClient присваиваем все данные из БД клиента
                IEnumerable<DayOff> VsClient =
                    App.BModelRepo.GetAllV().Where(todo => todo.WorkGroupId == itemG.WorkGroupKey);

                //из БД клиента создаем список, с которым работать проще
                List<DayOff> VsClientToDataGPut = new List<DayOff>();
                foreach (DayOff itemV in VsClient) { VsClientToDataGPut.Add(itemV); }


                //создаем списки, которые будем сравнивать 
                List<DayOff> ListVServer = new List<DayOff>();
                List<DayOff> ListVClient = new List<DayOff>();

                foreach (DayOff itemServer in VsServerToDataGPut)
                {

                    foreach (DayOff itemClient in VsClientToDataGPut)
                    {
                        if (itemClient.Id == itemServer.Id)
                        {
                            ListVServer.Add(itemServer);
                            ListVClient.Add(itemClient);
                        }

                    }

                }


                //записи сервера, которых уже нет у клиента, удаляются на сервере
                List<DayOff> ListVDelete = new List<DayOff>();
                IEnumerable<DayOff> ListVDeleteIE = VsServerToDataGPut.Except(ListVServer);
                foreach (DayOff itemVDel in ListVDeleteIE) { ListVDelete.Add(itemVDel); }


                //новые записи клиента передаются на сервер
                List<DayOff> ListVNew = new List<DayOff>();
                IEnumerable<DayOff> ListVNewIE = VsClientToDataGPut.Except(ListVClient);
                foreach (DayOff itemVNew in ListVNewIE) { ListVNew.Add(itemVNew); }

                //в лист ListServer сливаем все, что было на сервере
                //в лист Client сливаем, что пользователь ввел в окне
                foreach (DayOff item in ListVClient)
                {

                    var content = new StringContent(JsonSerializer.Serialize(item), Encoding.UTF8, "application/json");
                    var response = await AppGlobals.httpClient.PutAsync(AppGlobals.UriHostApi + "V/" + item.Id, content);

                }

                // cразу удаляем на сервере записи таблицы V, удаленные клиентом
                foreach (DayOff item in ListVDelete)
                {

                    HttpResponseMessage response = await AppGlobals.httpClient.DeleteAsync(AppGlobals.UriHostApi + "V/" + item.Id);


                }

                foreach (DayOff itemV in ListVNew)
                {
                    itemV.Id = 0;
                    var content = new StringContent(JsonSerializer.Serialize(itemV), Encoding.UTF8, "application/json");

                    HttpResponseMessage response = await AppGlobals.httpClient.PostAsync(AppGlobals.UriHostApi + "V/", content);
                    if (!response.IsSuccessStatusCode) continue;

                    DayOff VServer = await response.Content.ReadFromJsonAsync<DayOff>();
                    //таблица V - вненсенение записей локально по решению клиента

                    itemV.Id = VServer.Id;


                    App.BModelRepo.EditVOb(itemV);

                }
            }





        }


        //Добавление записи G 
        public static async Task DobavitGFromClient(WorkGroup itemG)
        {

            Uri uriGPostAsync = new Uri(string.Format(AppGlobals.UriHostApi + "G", string.Empty));

            itemG.Id = 0;
            itemG.UserAccountId = AppGlobals.Autor.Id;

            var contentGPostAync = new StringContent(JsonSerializer.Serialize(itemG), Encoding.UTF8, "application/json");


            //при добавлении записи нам нужны AuId и G.IdG, причем AuId для вставки в список дата гридоф - а G.IdG для всех
            // последующих вставок

            HttpResponseMessage responseGPost = await AppGlobals.httpClient.PostAsync(uriGPostAsync, contentGPostAync);//вставили и получили запись обратно, но в ней не все поля дублируются
            responseGPost.EnsureSuccessStatusCode();
            await responseGPost.Content.ReadAsStringAsync();
            WorkGroup EditG = await responseGPost.Content.ReadFromJsonAsync<WorkGroup>();

            WorkGroup EditGAsyncG = App.BModelRepo.GetAllG().FirstOrDefault(x => x.WorkGroupKey == itemG.WorkGroupKey);

            EditGAsyncG.UserAccountId = EditG.UserAccountId;
            EditGAsyncG.Id = EditG.Id;
            // теперь получить все обратные параметры G можно по EditGAsync.IdG

            // после получения EditG - нужно обновить поля вроде Id и AuId
            // это один и тот же объект - в разделах App.BModelRepo и PG.G_O
            App.BModelRepo.EditGAsyncOb(EditGAsyncG);


            WorkGroup itemGO = AppGlobals.G_O.FirstOrDefault(x => x.WorkGroupKey == EditGAsyncG.WorkGroupKey);
            int indexGO = AppGlobals.G_O.IndexOf(itemGO);
            AppGlobals.G_O[indexGO] = EditGAsyncG;

            //по EditGAsyncG.IdG - вставим во все дочерние запросы id Главной в коде G



            IEnumerable<Shift> Sms4 = App.BModelRepo.GetAllSm().Where(todo => todo.WorkGroupId == EditGAsyncG.WorkGroupKey);

            foreach (Shift itemSm in Sms4)
            {
                //можно делать апдейт долговременный, т.к. пункт Добавить G обропаться должен будет всегда
                itemSm.WorkGroupRef = EditG.Id;
                //, при этом (может быть) меняем IdG узла
                App.BModelRepo.EditSmOb(itemSm);



            }

            IEnumerable<Brigade> Bs4 = App.BModelRepo.GetAllB().Where(todo => todo.WorkGroupId == EditGAsyncG.WorkGroupKey);

            foreach (Brigade itemB in Bs4)
            {
                itemB.WorkGroupRef = EditG.Id;
                //, при этом (может быть) меняем IdG узла
                App.BModelRepo.EditBOb(itemB);



            }

            IEnumerable<Holiday> Prs4 = App.BModelRepo.GetAllPr().Where(todo => todo.WorkGroupId == EditGAsyncG.WorkGroupKey);

            foreach (Holiday itemPr in Prs4)
            {
                itemPr.WorkGroupRef = EditG.Id;
                //, при этом (может быть) меняем IdG узла
                App.BModelRepo.EditPrOb(itemPr);
            }


            IEnumerable<DayOff> Vs4 = App.BModelRepo.GetAllV().Where(todo => todo.WorkGroupId == EditGAsyncG.WorkGroupKey);

            foreach (DayOff itemV in Vs4)
            {
                itemV.WorkGroupRef = EditG.Id;
                //, при этом (может быть) меняем IdG узла
                App.BModelRepo.EditVOb(itemV);
            }


            //! - добавление записей в дочерние таблицы
            //если записи добавлялись в таблицу Sm

            Uri uriSm = new Uri(string.Format(AppGlobals.UriHostApi + "Sms", string.Empty));

            //выбираем записи Sm с нужным IdG
            IEnumerable<Shift> ListSm = App.BModelRepo.GetAllSm().Where(todo => todo.WorkGroupId == itemG.WorkGroupKey);

            foreach (Shift item in ListSm)
            {
                //отдельно выбранную запись обнуляем - вдруг в ней пользователь по ошибке написал какой то ID
                item.Id = 0;

                var content = new StringContent(JsonSerializer.Serialize(item), Encoding.UTF8, "application/json");

                HttpResponseMessage response = await AppGlobals.httpClient.PostAsync(uriSm, content);
                if (!response.IsSuccessStatusCode) continue;
                await response.Content.ReadAsStringAsync();

                Shift EditSm = await response.Content.ReadFromJsonAsync<Shift>();
                //таблица Sm - вненсенение записей локально по решению клиента

                item.Id = EditSm.Id;


                App.BModelRepo.EditSmOb(item);
            }

            //! - добавление записей в дочерние таблицы
            //если записи добавлялись в таблицу B


            Uri uriB = new Uri(string.Format(AppGlobals.UriHostApi + "B", string.Empty));

            //выбираем записи B с нужным IdG
            IEnumerable<Brigade> ListB = App.BModelRepo.GetAllB().Where(todo => todo.WorkGroupId == itemG.WorkGroupKey);//это значит - берем ВСЕ записи с нужным G

            foreach (Brigade item in ListB)
            {
                //отдельно выбранную запись обнуляем - вдруг в ней пользователь по ошибке написал какой то ID
                item.Id = 0;

                var content = new StringContent(JsonSerializer.Serialize(item), Encoding.UTF8, "application/json");

                HttpResponseMessage response = await AppGlobals.httpClient.PostAsync(uriB, content);
                if (!response.IsSuccessStatusCode) continue;

                Brigade EditB = await response.Content.ReadFromJsonAsync<Brigade>();
                //таблица B - вненсенение записей локально по решению клиента

                item.Id = EditB.Id;


                App.BModelRepo.EditBOb(item);



                //вверху мы в серверную таблицу B добавляем строку с новым Id
                // тут мы переходим в таблицу P - для последующих записей вносим новый Id записи B

                foreach (Assignment itemP in App.BModelRepo.GetAllP().Where(todo => todo.BrigadeId == item.BrigadeKey))
                {
                    itemP.BrigadeRef = EditB.Id;
                    App.BModelRepo.EditPOb(itemP);
                }
            }


            //! - добавление записей в дочерние таблицы
            //если записи добавлялись в таблицу Pr


            Uri uriPr = new Uri(string.Format(AppGlobals.UriHostApi + "Prs", string.Empty));

            //выбираем записи Pr с нужным IdG
            IEnumerable<Holiday> ListPr = App.BModelRepo.GetAllPr().Where(todo => todo.WorkGroupId == itemG.WorkGroupKey);

            foreach (Holiday item in ListPr)
            {
                //отдельно выбранную запись обнуляем - вдруг в ней пользователь по ошибке написал какой то ID
                item.Id = 0;

                var content = new StringContent(JsonSerializer.Serialize(item), Encoding.UTF8, "application/json");

                HttpResponseMessage response = await AppGlobals.httpClient.PostAsync(uriPr, content);
                if (!response.IsSuccessStatusCode) continue;
                await response.Content.ReadAsStringAsync();

                Holiday EditPr = await response.Content.ReadFromJsonAsync<Holiday>();
                //таблица Pr - вненсенение записей локально по решению клиента

                item.Id = EditPr.Id;


                App.BModelRepo.EditPrOb(item);

            }

            //! - добавление записей в дочерние таблицы
            //если записи добавлялись в таблицу V


            Uri uriV = new Uri(string.Format(AppGlobals.UriHostApi + "V", string.Empty));

            //выбираем записи V с нужным IdG
            IEnumerable<DayOff> ListV = App.BModelRepo.GetAllV().Where(todo => todo.WorkGroupId == itemG.WorkGroupKey);

            foreach (DayOff item in ListV)
            {
                //отдельно выбранную запись обнуляем - вдруг в ней пользователь по ошибке написал какой то ID
                item.Id = 0;

                var content = new StringContent(JsonSerializer.Serialize(item), Encoding.UTF8, "application/json");

                HttpResponseMessage response = await AppGlobals.httpClient.PostAsync(uriV, content);
                if (!response.IsSuccessStatusCode) continue;
                await response.Content.ReadAsStringAsync();

                DayOff EditV = await response.Content.ReadFromJsonAsync<DayOff>();
                //таблица V - вненсенение записей локально по решению клиента

                item.Id = EditV.Id;


                App.BModelRepo.EditVOb(item);

            }
        }




    }
}
