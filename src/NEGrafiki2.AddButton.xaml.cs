/*
 * Handles the schedule template part of this page: choosing the template day for a standard
 * pattern, sizing and redrawing the three canvases, and saving a schedule through App.BModelRepo.
 * The save handler branches first on PerevodGrafikiPicker and then on SaveEditG. Under index 0,
 * true creates a new work group and false updates EditG; index 1 only creates. Each branch
 * validates the form, then writes the work group before its shifts, brigades and days off, since
 * those children take its WorkGroupKey. The children come from the arrays in PlanData and pass
 * through the page's SmMassiv, BMassiv and VMassiv fields.
 */
using System;
using System.Collections.Generic;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Graphics;
using System.Linq;
using AldeNor.Clases;
using Scheduler.Models;


namespace AldeNor;

public partial class NEGrafiki2 : ContentPage
{
    //Стандартные шаблоны графиков
    //-----Блок описания действий при выборе стандартного шаблона------------------
    private void PickerDenPoShabStandart_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Runs when the standard template day changes. The item text is one of the "1".."DayCount"
        // strings built below; it is parsed back to an int and also used as PlanData.Smeschenie.
        // Then the canvas heights are recomputed and the template and shift canvases redrawn. A
        // null item changes nothing.
        if (PickerDenPoShabStandart.SelectedItem != null)
        {
            Grafik.DenPoShab = int.Parse(PickerDenPoShabStandart.SelectedItem.ToString());
            PlanData.Smeschenie = Grafik.DenPoShab;
            ShabloniCanvasHeight();
            ShablonGrafikCanvasReset();
            SmeniGrafikCanvasReset();
        }
    }
    /// <summary>
    /// Fills the standard day picker with the day numbers 1 to DayCount of the given pattern, so
    /// DayCount 4 gives "1", "2", "3", "4". DenPoShabString is cleared first, so numbers from an
    /// earlier pattern do not remain. When DayCount is 0 the list is only cleared, and the picker's
    /// source and selection are left as they were.
    /// </summary>
    public void DenPoShabPickerStandartItemsSource(ShiftPattern Shablon)
    {
        //-----Блок описания действий при выборе стандартного шаблона------------------
        DenPoShabString.Clear();
        if (Shablon.DayCount != 0)
        {
            for (int i = 1; i <= Shablon.DayCount; i++)
            {
                DenPoShabString.Add(i.ToString());
            }
            PickerDenPoShabStandart.ItemsSource = DenPoShabString;
            // Selecting index 0 starts on day 1; when this changes the index, the handler above
            // applies that day.
            PickerDenPoShabStandart.SelectedIndex = 0;
        }
    }

    public void ProKalendarStranaPickerItemsSource()
    {
    }

    //Функции для работы с холстом
    public void ShabloniCanvasHeight()
    {
        // The template canvas gets one row more than KBrigad, each VisotaStrokGrafik + 3 high,
        // plus 3. For example, KBrigad 4 and a row height of 20 give 5 × 23 + 3 = 118. The shift
        // canvas gets KSmen rows of VisotaStrokSravnenie + 20, plus 30; 2 shifts at 15 give 2 × 35
        // + 30 = 100.
        ShablonGrafikCanvas.HeightRequest = (PlanData.ShablonGrafik.KBrigad + 1) * (VisotaStrokGrafik + 3) + 3; ;
        SmeniGrafikCanvas.HeightRequest = PlanData.ShablonGrafik.KSmen * (VisotaStrokSravnenie + 20) + 30;
        VichodnieGrafikCanvas.HeightRequest = 60;
        // ShiftKindId 1 hides the days-off canvas, so the layout holds only the template and shift
        // canvases with a 5-unit gap. With the numbers above that is 118 + 5 + 100 = 223, and the
        // shift canvas starts at y 123.
        if (Grafik.ShiftKindId == 1)
        {
            ShablonGrafikAbsoluteLayout2.HeightRequest = ShablonGrafikCanvas.HeightRequest + 5 + SmeniGrafikCanvas.HeightRequest;
            ShablonGrafikAbsoluteLayout2.SetLayoutBounds(SmeniGrafikCanvas, new Rect(0, ShablonGrafikCanvas.HeightRequest + 5, 400, SmeniGrafikCanvas.HeightRequest));
            VichodnieGrafikCanvas.IsVisible = false;
        }
        else
        {
            // Otherwise the 60-high days-off canvas is shown 5 units below the shift canvas. With
            // the numbers above it sits at y 228, and the layout is 288 high.
            ShablonGrafikAbsoluteLayout2.HeightRequest = ShablonGrafikCanvas.HeightRequest + 5 + SmeniGrafikCanvas.HeightRequest + 5 + VichodnieGrafikCanvas.HeightRequest;
            ShablonGrafikAbsoluteLayout2.SetLayoutBounds(SmeniGrafikCanvas, new Rect(0, ShablonGrafikCanvas.HeightRequest + 5, 400, SmeniGrafikCanvas.HeightRequest));
            VichodnieGrafikCanvas.IsVisible = true;
            ShablonGrafikAbsoluteLayout2.SetLayoutBounds(VichodnieGrafikCanvas, new Rect(0, ShablonGrafikCanvas.HeightRequest + 5 + SmeniGrafikCanvas.HeightRequest + 5, 400, 60));
        }
    }
    /// <summary>
    /// Invalidate makes the GraphicsView draw again through its drawable, so each of these helpers
    /// refreshes one canvas after its data changes.
    /// </summary>
    private void ShablonGrafikCanvasReset()
    {
        this.ShablonGrafikCanvas.Invalidate();
    }
    private void SmeniGrafikCanvasReset()
    {
        this.SmeniGrafikCanvas.Invalidate();
    }
    private void VichodnieGrafikCanvasReset()
    {
        this.VichodnieGrafikCanvas.Invalidate();
    }

    private void PerevodPrKalendarSwitch_Toggled(object sender, ToggledEventArgs e)
    {
    }

    //Кнопка справка: форма с инструкцией как понимать и создавать графики по шаблону
    private async void SpravkaToolbarItem_Clicked(object sender, EventArgs e)
    {
        await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync("https://schedule-help.example/examples");
    }



    //Кнопка плюс-добавление графика, проверка заполняемых полей, добавление данных, закрытие окна.
    private async void GrafikButtonAdd_Clicked(object sender, EventArgs e)
    {
        // Index 0 saves from the PerevodTipPerevodNew section and its PickerDenPoShabNew. Index 1
        // saves from PickerDenPoShabStandart. Any other index saves nothing.
        if (PerevodGrafikiPicker.SelectedIndex == 0)
        {
            // SaveEditG true creates a new work group from Grafik; false writes the form into
            // EditG and reconciles its stored children.
            if (SaveEditG)
            {
                if (GrafikNazvanie.Text == null || GrafikNazvanie.Text == "")
                {
                    await DisplayAlert("Внимание!", "Введите название графика!", "OK");
                    return;
                }
                // Names must be unique among the stored work groups; the comparison is an exact,
                // case-sensitive string match.
                if (App.BModelRepo.GetAllG().Where(todoG => todoG.Nazvanie == GrafikNazvanie.Text).Any())
                {
                    await DisplayAlert("Внимание!", "График с таким названием уже существует!", "OK");
                    return;
                }
                if (PerevodGrafikPickerNew.SelectedIndex == -1)
                {
                    await DisplayAlert("Внимание!", "Выберите шаблон графика!", "OK");
                    return;
                }
                if (PickerDenPoShabNew.SelectedIndex == -1)
                {
                    await DisplayAlert("Внимание!", "Выберите сутки по шаблону!", "OK");
                    return;
                }
                // Days off are checked only when ShiftKindId is not 1. If every slot of
                // PlanData.VMassivGrafik is null, the user must confirm saving without weekly days
                // off, and Отмена aborts the save.
                if (Grafik.ShiftKindId != 1)
                {
                    bool Vih = false;
                    foreach (DayOff k in PlanData.VMassivGrafik)
                    {
                        if (k != null) { Vih = true; }
                    }
                    if (!Vih)
                    {
                        if (!await DisplayAlert("Внимание!", "В вашем графике не указаны недельные выходные дни. \n График будет без недельных выходных?", "Да", "Отмена"))
                        { return; }
                    }
                }
                // The header fields are filled from the form. DenPoShab is parsed from the picker
                // text, which the checks above guarantee is selected.
                NewG = Grafik;
                NewG.Unikal = System.Guid.NewGuid();
                NewG.Sozdan = DateTime.Now.ToString(RuDateFormat);
                NewG.Izmenen = DateTime.Now.ToString(RuDateFormat);
                NewG.Nazvanie = GrafikNazvanie.Text;
                NewG.Opisanie = GrafikOpisanie.Text;
                NewG.Otschet = datePickerNachaloNew.Date.Value.ToString(RuDateFormat);
                NewG.IsOwn = 1;
                NewG.DenPoShab = int.Parse(PickerDenPoShabNew.SelectedItem.ToString());
                // The work group goes into the repository and into the in-memory AppGlobals.G_O
                // list before any child row is written.
                App.BModelRepo.AddG(NewG);
                AppGlobals.G_O.Add(NewG);
                // The stored record is found again by its fresh Unikal GUID, so the WorkGroupKey
                // the repository holds can be copied into each child. The filter runs on each
                // First() call, and First() throws if no record carries that GUID.
                IEnumerable<WorkGroup> todoG = App.BModelRepo.GetAllG().Where(todoG => todoG.Unikal == NewG.Unikal);

                // Array.Clone is shallow, so the Shift objects stamped here are the same instances
                // held in PlanData.SmMassivGrafik. Each non-null cell gets a new GUID, the work
                // group key and timestamps before AddSm.
                SmMassiv = (Shift[,])PlanData.SmMassivGrafik.Clone();
                for (int i = 0; i < SmMassiv.GetLength(0); i++)
                {
                    for (int j = 0; j < SmMassiv.GetLength(1); j++)
                    {
                        if (SmMassiv[i, j] != null)
                        {
                            SmMassiv[i, j].Unikal = System.Guid.NewGuid(); SmMassiv[i, j].WorkGroupId = todoG.First().WorkGroupKey;
                            SmMassiv[i, j].Sozdan = DateTime.Now.ToString(RuDateFormat);
                            SmMassiv[i, j].Izmenen = DateTime.Now.ToString(RuDateFormat);
                            App.BModelRepo.AddSm(SmMassiv[i, j]);
                        }
                    }
                }
                // Brigades follow the same pattern, with one record per non-null slot.
                BMassiv = (Brigade[])PlanData.BMassivGrafik.Clone();
                for (int i = 0; i < BMassiv.GetLength(0); i++)
                {
                    if (BMassiv[i] != null)
                    {
                        BMassiv[i].Unikal = System.Guid.NewGuid();  BMassiv[i].WorkGroupId = todoG.First().WorkGroupKey;
                        BMassiv[i].Sozdan = DateTime.Now.ToString(RuDateFormat);
                        BMassiv[i].Izmenen = DateTime.Now.ToString(RuDateFormat);
                        App.BModelRepo.AddB(BMassiv[i]);
                    }
                }
                // Days off are written only when ShiftKindId is not 1, matching the check above.
                if (Grafik.ShiftKindId != 1)
                {
                    VMassiv = (DayOff[])PlanData.VMassivGrafik.Clone();
                    for (int i = 0; i < VMassiv.GetLength(0); i++)
                    {
                        if (VMassiv[i] != null)
                        {
                            VMassiv[i].Unikal = System.Guid.NewGuid(); VMassiv[i].WorkGroupId = todoG.First().WorkGroupKey;
                            VMassiv[i].Sozdan = DateTime.Now.ToString(RuDateFormat);
                            VMassiv[i].Izmenen = DateTime.Now.ToString(RuDateFormat);
                            App.BModelRepo.AddV(VMassiv[i]);
                        }
                    }
                }
                AppGlobals.G_Add = true;
                // The confirmation is awaited before Navigation.PopAsync, so the page closes only
                // after the user dismisses it.
                await DisplayAlert("Отлично!", "Добавили график " + NewG.Nazvanie, "OK"); await Navigation.PopAsync();
            }
            else
            {


                // The edit path checks only the name and the day picker. EditG's name is not
                // compared with other work groups, and the template picker is not required.
                if (GrafikNazvanie.Text == null || GrafikNazvanie.Text == "")
                {
                    await DisplayAlert("Внимание!", "Введите название графика!", "OK");
                    return;
                }

                if (PickerDenPoShabNew.SelectedIndex == -1)
                {
                    await DisplayAlert("Внимание!", "Выберите сутки по шаблону!", "OK");
                    return;
                }
                if (Grafik.ShiftKindId != 1)
                {
                    bool Vih = false;
                    foreach (DayOff k in PlanData.VMassivGrafik)
                    {
                        if (k != null) { Vih = true; }
                    }
                    if (!Vih)
                    {
                        if (!await DisplayAlert("Внимание!", "В вашем графике не указаны недельные выходные дни. \n График будет без недельных выходных?", "Да", "Отмена"))
                        { return; }
                    }
                }
                // Only the name, description, start date, day and change time of EditG come from
                // the form; Unikal and Sozdan are not touched here.
                EditG.Nazvanie = GrafikNazvanie.Text;
                EditG.Opisanie = GrafikOpisanie.Text;
                EditG.Otschet = datePickerNachaloNew.Date.Value.ToString(RuDateFormat);
                EditG.DenPoShab = int.Parse(PickerDenPoShabNew.SelectedItem.ToString());
                EditG.Izmenen = DateTime.Now.ToString(RuDateFormat);
                App.BModelRepo.EditGOb(EditG);
                //Заменить график в списке
                WorkGroup Got = AppGlobals.G_O.FirstOrDefault(x => x.WorkGroupKey == EditG.WorkGroupKey);
                // The entry of AppGlobals.G_O with EditG's WorkGroupKey is replaced in place by
                // EditG, keeping its position. The key must be present in the list, because a null
                // Got gives IndexOf -1.
                int I = AppGlobals.G_O.IndexOf(Got);
                AppGlobals.G_O[I] = EditG;

                //ИЗМЕНЕНИЯ В СМЕНАХ
                //Получить все сохранённые смены графика
                List<Shift> todoSmOld = new List<Shift>();
                // The stored shifts are those whose WorkGroupId equals EditG's key. The edited
                // shifts are every non-null cell of PlanData.SmMassivGrafik.
                foreach (Shift todoSm in App.BModelRepo.GetAllSm().Where(todoSm => todoSm.WorkGroupId == EditG.WorkGroupKey))
                {
                    todoSmOld.Add(todoSm);
                }
                //Получить все смены в классе
                List<Shift> todoSmNew = new List<Shift>();
                SmMassiv = (Shift[,])PlanData.SmMassivGrafik.Clone();
                for (int i = 0; i < SmMassiv.GetLength(0); i++)
                {
                    for (int j = 0; j < SmMassiv.GetLength(1); j++)
                    {
                        if (SmMassiv[i, j] != null)
                        {
                            todoSmNew.Add(SmMassiv[i, j]);
                        }
                    }
                }
                //Найти смены для переименования
                List<Shift> todoSmIzmenenie = new List<Shift>();
                List<Shift> todoSmIzmenenieStaroe = new List<Shift>();
                // Stored and edited shifts are paired by ShiftKey. Example: stored keys 5, 6 and
                // 7, and an array holding shifts keyed 6 and 7 plus a new one whose key matches
                // none. That gives edits for 6 and 7, a delete for 5 and an add for the new shift.
                foreach (Shift SmStaroe in todoSmOld)
                {
                    foreach (Shift SmNOvoe in todoSmNew)
                    {
                        if (SmStaroe.ShiftKey == SmNOvoe.ShiftKey)
                        {
                            todoSmIzmenenie.Add(SmNOvoe);
                            todoSmIzmenenieStaroe.Add(SmStaroe);
                        }
                    }
                }
                //Найти смены для удаления
                List<Shift> todoSmUdalenie = new List<Shift>();
                // Except uses the element type's default equality and returns distinct elements,
                // so an object listed twice is deleted or added once.
                foreach (Shift SmStaroe in todoSmOld.Except(todoSmIzmenenieStaroe))
                {
                    todoSmUdalenie.Add(SmStaroe);
                }
                //Найти смены для добавления
                List<Shift> todoSmDopolnitelnoe = new List<Shift>();
                foreach (Shift SmNovoe in todoSmNew.Except(todoSmIzmenenie))
                {
                    todoSmDopolnitelnoe.Add(SmNovoe);
                }

                //Произвести изменения
                foreach (Shift SmIzm in todoSmIzmenenie)
                {
                    // Matched shifts are saved from the array's objects, so the edited values
                    // overwrite the stored ones.
                    SmIzm.Izmenen = DateTime.Now.ToString(RuDateFormat);
                    App.BModelRepo.EditSmAsyncOb(SmIzm);
                }

                foreach (Shift SmUd in todoSmUdalenie)
                {
                    App.BModelRepo.DeleteSmAsyncOb(SmUd);
                }

                foreach (Shift SmDop in todoSmDopolnitelnoe)
                {
                    // Each new shift gets a GUID, timestamps and both links to EditG: WorkGroupId
                    // from its key and WorkGroupRef from its Id.
                    SmDop.Unikal = System.Guid.NewGuid();
                    SmDop.Sozdan = DateTime.Now.ToString(RuDateFormat);
                    SmDop.Izmenen = DateTime.Now.ToString(RuDateFormat);
                    SmDop.WorkGroupId = EditG.WorkGroupKey; SmDop.WorkGroupRef = EditG.Id;
                    App.BModelRepo.AddSmAsyncOb(SmDop);
                }




                //ИЗМЕНЕНИЯ В БРИГАДАХ
                //Получить все сохранённые бригады графика
                List<Brigade> todoBOld = new List<Brigade>();
                // Brigades go through the same reconciliation, paired by BrigadeKey instead of
                // ShiftKey.
                foreach (Brigade todoB in App.BModelRepo.GetAllB().Where(todoB => todoB.WorkGroupId == EditG.WorkGroupKey))
                {
                    todoBOld.Add(todoB);
                }
                //Получить все бригады из класса
                List<Brigade> todoBNew = new List<Brigade>();
                BMassiv = (Brigade[])PlanData.BMassivGrafik.Clone();
                for (int i = 0; i < BMassiv.GetLength(0); i++)
                {
                    if (BMassiv[i] != null)
                    {
                        todoBNew.Add(BMassiv[i]);
                    }
                }
                //Найти бригады для переименования
                List<Brigade> todoBIzmenenie = new List<Brigade>();
                List<Brigade> todoBIzmenenieStaroe = new List<Brigade>();
                foreach (Brigade BStaroe in todoBOld)
                {
                    foreach (Brigade BNOvoe in todoBNew)
                    {
                        if (BStaroe.BrigadeKey == BNOvoe.BrigadeKey)
                        {
                            todoBIzmenenie.Add(BNOvoe);
                            todoBIzmenenieStaroe.Add(BStaroe);
                        }
                    }
                }
                //Найти бригады для удаления
                List<Brigade> todoBUdalenie = new List<Brigade>();
                foreach (Brigade BStaroe in todoBOld.Except(todoBIzmenenieStaroe))
                {
                    todoBUdalenie.Add(BStaroe);
                }
                //Найти бригады для добавления
                List<Brigade> todoBDopolnitelnoe = new List<Brigade>();
                foreach (Brigade BNovoe in todoBNew.Except(todoBIzmenenie))
                {
                    todoBDopolnitelnoe.Add(BNovoe);
                }

                //Произвести изменения
                foreach (Brigade BIzm in todoBIzmenenie)
                {
                    BIzm.Izmenen = DateTime.Now.ToString(RuDateFormat);
                    App.BModelRepo.EditBAsyncOb(BIzm);
                }

                foreach (Brigade BUd in todoBUdalenie)
                {
                    App.BModelRepo.DeleteBAsyncOb(BUd);
                }

                foreach (Brigade BDop in todoBDopolnitelnoe)
                {
                    BDop.Unikal = System.Guid.NewGuid();
                    BDop.Sozdan = DateTime.Now.ToString(RuDateFormat);
                    BDop.Izmenen = DateTime.Now.ToString(RuDateFormat);
                    BDop.WorkGroupId = EditG.WorkGroupKey; BDop.WorkGroupRef = EditG.Id;
                    App.BModelRepo.AddBAsyncOb(BDop);
                }




                //ИЗМЕНЕНИЯ В ВЫХОДНЫХ
                //Получить все сохранённые выходные графика
                List<DayOff> todoVOld = new List<DayOff>();
                foreach (DayOff todoV in App.BModelRepo.GetAllV().Where(todoV => todoV.WorkGroupId == EditG.WorkGroupKey))
                {
                    todoVOld.Add(todoV);
                }
                //Получить выходные из класса
                VMassiv = (DayOff[])PlanData.VMassivGrafik.Clone();
                if (todoVOld.Count() == VMassiv.GetLength(0))
                {
                    bool[] todoVOver = new bool[VMassiv.GetLength(0)];
                    for (int i = 0; i < todoVOver.GetLength(0); i++) { todoVOver[i] = false; }

                    foreach (DayOff VStaroe in todoVOld)
                    {
                        for (int i = 0; i < VMassiv.GetLength(0); i++)
                        {
                            if (VMassiv[i] != null) { if (VStaroe.DayNumber == VMassiv[i].DayNumber) { todoVOver[i] = true; } }
                        }
                    }
                    for (int i = 0; i < todoVOver.GetLength(0); i++)
                    {
                        if (!todoVOver[i]) { App.BModelRepo.DeleteVAsyncOb(todoVOld[i]); }
                    }
                }
                // Every stored day off of EditG is deleted, and each non-null slot of the array is
                // added again as a new record with a fresh GUID. Unlike the create path, this runs
                // whatever ShiftKindId is.
                foreach (DayOff VStaroe in todoVOld)
                {
                    App.BModelRepo.DeleteVAsyncOb(VStaroe);
                }
                for (int i = 0; i < VMassiv.GetLength(0); i++)
                {
                    if (VMassiv[i] != null)
                    {
                        VMassiv[i].Unikal = System.Guid.NewGuid();
                        VMassiv[i].Sozdan = DateTime.Now.ToString(RuDateFormat);
                        VMassiv[i].Izmenen = DateTime.Now.ToString(RuDateFormat);
                        VMassiv[i].WorkGroupId = EditG.WorkGroupKey; VMassiv[i].WorkGroupRef = EditG.Id;
                        App.BModelRepo.AddVAsyncOb(VMassiv[i]);
                    }
                }

                // This flag is raised only on the edit path; the create paths raise
                // AppGlobals.G_Add instead.
                CalendarState.KalendarCanvasReset = true;
                await DisplayAlert("Отлично!", "Изменили график " + EditG.Nazvanie, "OK");

                await Navigation.PopAsync();
            }
        }
        else if (PerevodGrafikiPicker.SelectedIndex == 1)
        {
            // The standard mode only creates; with SaveEditG false nothing is saved.
            if (SaveEditG)
            {
                //Проверить дублируется ли название графика и переименовать в случае чего
                bool povtor = true;
                // A taken name is numbered instead of rejected. If "Name" exists, the loop tries
                // "Name2", then "Name3", each time appending the counter to the original
                // Grafik.Nazvanie, and keeps the first free one. The rename happens before the
                // checks below, so it stays on Grafik even if the save is then aborted.
                int solveProb = 1;
                string DD = Grafik.Nazvanie;
                while (povtor)
                {
                    if (App.BModelRepo.GetAllG().Where(todoG => todoG.Nazvanie == DD).Any())
                    {
                        povtor = true;
                        solveProb++;
                        DD = Grafik.Nazvanie + solveProb;
                    }
                    else
                    {
                        povtor = false;
                        Grafik.Nazvanie = DD;
                    }
                }

                // Only the standard section's day picker is checked here; there is no name or
                // template check.
                if (PickerDenPoShabStandart.SelectedIndex == -1)
                {
                    await DisplayAlert("Внимание!", "Выберите сутки по шаблону!", "OK");
                    return;
                }

                if (Grafik.ShiftKindId != 1)
                {
                    bool Vih = false;
                    foreach (DayOff k in PlanData.VMassivGrafik)
                    {
                        if (k != null) { Vih = true; }
                    }
                    if (!Vih)
                    {
                        if (!await DisplayAlert("Внимание!", "В вашем графике не указаны недельные выходные дни. \n График будет без недельных выходных?", "Да", "Отмена"))
                        { return; }
                    }
                }
                // Unlike the custom create path, Unikal, Sozdan, Izmenen, Otschet, Opisanie and
                // IsOwn are not set here. The lookup below therefore finds the stored record by
                // the Unikal that Grafik already carries.
                NewG = Grafik;
                NewG.DenPoShab = int.Parse(PickerDenPoShabStandart.SelectedItem.ToString());
                App.BModelRepo.AddG(NewG);
                AppGlobals.G_O.Add(NewG);
                IEnumerable<WorkGroup> todoG = App.BModelRepo.GetAllG().Where(todoG => todoG.Unikal == NewG.Unikal);

                // From here the children are written as in the custom create path.
                SmMassiv = (Shift[,])PlanData.SmMassivGrafik.Clone();
                for (int i = 0; i < SmMassiv.GetLength(0); i++)
                {
                    for (int j = 0; j < SmMassiv.GetLength(1); j++)
                    {
                        if (SmMassiv[i, j] != null)
                        {
                            SmMassiv[i, j].Unikal = System.Guid.NewGuid(); SmMassiv[i, j].WorkGroupId = todoG.First().WorkGroupKey;
                            SmMassiv[i, j].Sozdan = DateTime.Now.ToString(RuDateFormat);
                            SmMassiv[i, j].Izmenen = DateTime.Now.ToString(RuDateFormat);
                            App.BModelRepo.AddSm(SmMassiv[i, j]);
                        }
                    }
                }
                BMassiv = (Brigade[])PlanData.BMassivGrafik.Clone();
                for (int i = 0; i < BMassiv.GetLength(0); i++)
                {
                    if (BMassiv[i] != null)
                    {
                        BMassiv[i].Unikal = System.Guid.NewGuid(); BMassiv[i].WorkGroupId = todoG.First().WorkGroupKey;
                        BMassiv[i].Sozdan = DateTime.Now.ToString(RuDateFormat);
                        BMassiv[i].Izmenen = DateTime.Now.ToString(RuDateFormat);
                        App.BModelRepo.AddB(BMassiv[i]);
                    }
                }
                if (Grafik.ShiftKindId != 1)
                {
                    VMassiv = (DayOff[])PlanData.VMassivGrafik.Clone();
                    for (int i = 0; i < VMassiv.GetLength(0); i++)
                    {
                        if (VMassiv[i] != null)
                        {
                            VMassiv[i].Unikal = System.Guid.NewGuid(); VMassiv[i].WorkGroupId = todoG.First().WorkGroupKey;
                            VMassiv[i].Sozdan = DateTime.Now.ToString(RuDateFormat);
                            VMassiv[i].Izmenen = DateTime.Now.ToString(RuDateFormat);
                            App.BModelRepo.AddV(VMassiv[i]);
                        }
                    }
                }
                AppGlobals.G_Add = true;
                await DisplayAlert("Отлично!", "Добавили график " + NewG.Nazvanie, "OK");
                await Navigation.PopAsync();
            }
        }
    }
}
