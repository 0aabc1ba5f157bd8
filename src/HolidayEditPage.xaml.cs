/*
 * Adds or edits one Holiday record for a chosen WorkGroup and keeps both the repository and the
 * in-memory AppGlobals collections in step. The constructor fills both pickers and, when given an
 * existing Holiday, loads its values and switches the page into edit mode. The button handler
 * checks the input and asks the user to confirm replacing other records on the same date. It then
 * sets Vichodnoi from the group's ShiftKindId and its DayOff weekdays, saves, stamps the group as
 * changed and raises the calendar redraw flag. All stored dates are written and parsed with the
 * ru-RU format.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using AldeNor.Clases;
using Scheduler.Models;


namespace AldeNor;

public partial class HolidayEditPage : ContentPage
{
    /// <summary>
    /// Refilled on every save with the DayNumber values of the group's DayOff rows; it is used only
    /// to test whether the chosen date falls on one of those weekdays.
    /// </summary>
    int[] VichodnieDniNedelnie;
    /// <summary>
    /// Current-culture format, used only to build the displayed "dd MMMM yyyy" text in names and
    /// alerts, never to store or parse.
    /// </summary>
    System.Globalization.DateTimeFormatInfo myDTFI =
        new System.Globalization.CultureInfo(
            System.Globalization.CultureInfo.CurrentCulture.Name).DateTimeFormat;

    System.Globalization.DateTimeFormatInfo my_en_US =
        new System.Globalization.CultureInfo("en-US").DateTimeFormat;
    /// <summary>
    /// Every stored date string (Data, Sozdan, Izmenen, Otschet) is written and parsed with this
    /// format, so changing it would stop existing records from parsing back.
    /// </summary>
    System.Globalization.DateTimeFormatInfo my_ru_Ru =
        new System.Globalization.CultureInfo("ru-RU").DateTimeFormat;
    /// <summary>
    /// True means the button adds a new record, false means it saves EditPr; the constructor clears
    /// it when an existing Holiday is passed in.
    /// </summary>
    bool SaveEditPr = true;

    /// <summary>
    /// Target of the add branch; as a field it keeps values from an earlier attempt if a save
    /// returns early and the user presses the button again.
    /// </summary>
    Holiday NewPr = new();
    Holiday EditPr = new();

    /// <summary>
    /// The pickers must be filled before any SelectedIndex is set from PrEditSave, because those
    /// indices refer to the picker items.
    /// </summary>
    public HolidayEditPage(Holiday PrEditSave)
	{

        InitializeComponent();
        GrafikPickerItemsSource();
        TipPickerItemsSource();

        if (PrEditSave != null) 
        { 
            Title = "Изменить "; 
        } 
        else
        { 
            Title = "Добавить"; 
        }
        if (PrEditSave != null)
        {

            EditPr = PrEditSave;
            // Data was stored with the ru-RU format, so it must be parsed with the same format to
            // restore the picker date.
            PrazdnikdatePicker.Date = DateTime.Parse(EditPr.Data, my_ru_Ru);
            // Kind is one-based and the picker index zero-based; for example, Kind 3 selects index
            // 2, "переносной рабочий".
            TipPicker.SelectedIndex = EditPr.Kind -1;
            PrazdnikOpisanie.Text = EditPr.Opisanie;
            WorkGroup g = AppGlobals.G_O.FirstOrDefault(x => x.WorkGroupKey == EditPr.WorkGroupId);
            // IndexOf returns -1 when no group matches, which leaves the picker with no selection,
            // and the save handler then stops at its "Не выбран график!" check.
            int i = AppGlobals.G_O.IndexOf(g);
            GrafikPicker.SelectedIndex = i;
            // The group is locked while editing, because the edit branch filters and saves by
            // EditPr.WorkGroupId and not by the picker.
            GrafikPicker.IsEnabled = false;
            SaveEditPr = false;
        }
    }

    private void GrafikPicker_SelectedIndexChanged(object sender, EventArgs e)
    {

    }

    /// <summary>
    /// Both branches follow the same order: validate, set the fields, resolve same-date conflicts,
    /// set Vichodnoi from the shift kind, persist, update the in-memory lists, then leave the page.
    /// </summary>
    private async void PrazdnikButtonAdd_Clicked(object sender, EventArgs e)
    {
        
        if (SaveEditPr) // сохранить день производственного календаря
        {
            //Проба на кошерность
            if (GrafikPicker.SelectedIndex == -1)
            {
                await DisplayAlert("Внимание!", "Не выбран график!", "OK");
                return;
            }

            // Rejects a date earlier than the group's Otschet date; for example, if Otschet is the
            // 10th of a month and the picked day is the 5th, the alert is shown and nothing is
            // saved.
            if (DateTime.Parse(((WorkGroup)GrafikPicker.SelectedItem).Otschet, my_ru_Ru) > PrazdnikdatePicker.Date)
            {
                // Only the alert wording differs between the three type indices; each case returns
                // without saving.
                if (TipPicker.SelectedIndex == 0)
                    await DisplayAlert("Внимание!", "Дата_начала_отслеживания_графика\n" + DateTime.Parse(((WorkGroup)GrafikPicker.SelectedItem).Otschet, my_ru_Ru).ToString("dd MMMM yyyy", myDTFI) + "\nбольше_даты_праздничного_дня\n" + PrazdnikdatePicker.Date.Value.ToString("dd MMMM yyyy", myDTFI), "OK");
                if (TipPicker.SelectedIndex == 1)
                    await DisplayAlert("Внимание!", "Дата_начала_отслеживания_графика\n" + DateTime.Parse(((WorkGroup)GrafikPicker.SelectedItem).Otschet, my_ru_Ru).ToString("dd MMMM yyyy", myDTFI) + "\nбольше_даты_нерабочего_дня \n" + PrazdnikdatePicker.Date.Value.ToString("dd MMMM yyyy", myDTFI), "OK");
                if (TipPicker.SelectedIndex == 2)
                    await DisplayAlert("Внимание!", "Дата_начала_отслеживания_графика\n" + DateTime.Parse(((WorkGroup)GrafikPicker.SelectedItem).Otschet, my_ru_Ru).ToString("dd MMMM yyyy", myDTFI) + "\nбольше_даты_рабочего_дня \n" + PrazdnikdatePicker.Date.Value.ToString("dd MMMM yyyy", myDTFI), "OK");
                return;
            }
            



            // A new Guid per save, so each added record gets its own Unikal value.
            NewPr.Unikal = Guid.NewGuid();
            NewPr.Sozdan = DateTime.Now.ToString(my_ru_Ru);
            NewPr.Izmenen = DateTime.Now.ToString(my_ru_Ru);
            NewPr.Data = PrazdnikdatePicker.Date.Value.ToString(my_ru_Ru);
            NewPr.Kind = TipPicker.SelectedIndex +1;
            // The name is the selected type text followed by the date in the current culture; the
            // day-off branches below may replace it with a version that contains " выходной ".
            NewPr.Nazvanie = TipPicker.SelectedItem + " " + PrazdnikdatePicker.Date.Value.ToString("dd MMMM yyyy", myDTFI);
            NewPr.Opisanie = PrazdnikOpisanie.Text;
            NewPr.IsOwn = 1;

            NewPr.WorkGroupId = ((WorkGroup)GrafikPicker.SelectedItem).WorkGroupKey;

            //Проба на кошерность
            IEnumerable<Holiday> PrList = App.BModelRepo.GetAllPr().Where(todoPr => todoPr.WorkGroupId == NewPr.WorkGroupId).Where(todoPr => DateTime.Parse(todoPr.Data, my_ru_Ru) == DateTime.Parse(NewPr.Data, my_ru_Ru));



            // Any same-date record for the group must be deleted with the user's consent;
            // cancelling aborts the whole save, so a group never gets a second record for a day
            // through this page.
            if (PrList.Count() != 0)
            {
                string s = "";
                foreach (Holiday pr in PrList)
                {
                    s += pr.Nazvanie + "\n";
                }
                if (await DisplayAlert("Внимание!", "Удалить_ранее_созданный " + "" + s, "Хорошо", "Отмена"))
                {
                    foreach (Holiday pr in PrList)
                    {
                        App.BModelRepo.DeletePr(pr);
                        AppGlobals.Pr_O.Remove(pr);
                    }
                }
                else
                {
                    await DisplayAlert("Внимание!", "Не создан день производственного календаря", "OK");
                    return;
                }
            } 

            
            // First throws if the selected group's WorkGroupKey is missing from GetAllG.
            IEnumerable<WorkGroup> GList = App.BModelRepo.GetAllG().Where(todoG => todoG.WorkGroupKey == NewPr.WorkGroupId);
            //Учёт шаблона графика
            
            // проба шаблона рабочая пятидневка пять дневка
            if (GList.First().ShiftKindId == 1)
            {
                if (await DisplayAlert("Внимание!", "Является ли праздничный день выходными днём для вашего графика?", "Хорошо", "Отмена"))
                {
                    NewPr.Vichodnoi = 1;
                    NewPr.Nazvanie = TipPicker.SelectedItem + " выходной " + PrazdnikdatePicker.Date.Value.ToString("dd MMMM yyyy", myDTFI);
                }
                else
                {
                    NewPr.Vichodnoi = 0;                   
                }
            } // проба шаблона рабочая пятидневка пять дневка
            //проба шаблона шестидневка и сменный график
            if (GList.First().ShiftKindId == 2 || GList.First().ShiftKindId == 3)
            {

                bool VichodnieDniNedelniePoisk = false;

                IEnumerable<DayOff> V_RLD = App.BModelRepo.GetAllV().Where(todoV => todoV.WorkGroupId == NewPr.WorkGroupId);

                // The array is sized by Count and then filled by a second pass over the same
                // deferred query.
                VichodnieDniNedelnie = new int[(V_RLD.Count())];
                int i = 0;
                foreach (var item in V_RLD)
                {
                    VichodnieDniNedelnie[i] = item.DayNumber;
                    i++;
                }
                
                for (int h = 0; h < VichodnieDniNedelnie.Length; h++)
                {
                    
                    // DayOfWeek casts to 0 for Sunday through 6 for Saturday, so a DayNumber of 6
                    // matches a Saturday date.
                    if ((int)DateTime.Parse(NewPr.Data, my_ru_Ru).DayOfWeek == VichodnieDniNedelnie[h])
                        VichodnieDniNedelniePoisk = true;
                }

                // A Kind 1 record on a weekday that is already in the DayOff set gets Vichodnoi 0
                // without asking. On any other weekday the user is asked, as in the ShiftKindId 1
                // case.
                if (NewPr.Kind == 1)      // праздничные дни выходные в рабочем графике
                {
                   if (VichodnieDniNedelniePoisk == false)
                   {
                        if (await DisplayAlert("Внимание!", "Является ли праздничный день выходными днём для вашего графика?", "Хорошо", "Отмена"))
                        {
                            NewPr.Vichodnoi = 1;
                            NewPr.Nazvanie = TipPicker.SelectedItem + " выходной " + PrazdnikdatePicker.Date.Value.ToString("dd MMMM yyyy", myDTFI);
                        }
                        else
                        {
                            NewPr.Vichodnoi = 0;
                        }
                   }
                    else
                    {
                        NewPr.Vichodnoi = 0;
                    }
                }
                // Kind 2 is refused on a weekday that is already in the DayOff set; otherwise it
                // is saved with Vichodnoi 1.
                if (NewPr.Kind == 2)
                {
                    if (VichodnieDniNedelniePoisk == true)
                    {
                        await DisplayAlert("Внимание!", "" + PrazdnikdatePicker.Date.Value.ToString("dd MMMM yyyy", myDTFI) + " является нерабочим днём недели", "OK");
                    return;
                    }
                    NewPr.Vichodnoi = 1;
                }
                // Kind 3 is refused unless the weekday is in the DayOff set, and then it is saved
                // with Vichodnoi 0.
                if (NewPr.Kind == 3)     
                {
                    if (VichodnieDniNedelniePoisk == false)
                    {
                        await DisplayAlert("Внимание!", "" + PrazdnikdatePicker.Date.Value.ToString("dd MMMM yyyy", myDTFI) + " является рабочим днём недели", "OK");
                    return;
                    }
                    NewPr.Vichodnoi = 0;
                }
            }
            //проба шаблона шестидневка и сменный график            
            
            App.BModelRepo.AddPrOb(NewPr); // добавить в базу день производственного календаря
            // Keeps the shared collection in step with the repository so other views see the new
            // record without reloading.
            AppGlobals.Pr_O.Add(NewPr);
            WorkGroup g = AppGlobals.G_O.FirstOrDefault(x => x.WorkGroupKey == ((WorkGroup)GrafikPicker.SelectedItem).WorkGroupKey);
            int o = AppGlobals.G_O.IndexOf(g);
            // Marks the group as changed; this stamp uses the current culture's default format,
            // not my_ru_Ru, and is then persisted through EditGOb.
            AppGlobals.G_O[o].Izmenen = DateTime.Now.ToString();
            App.BModelRepo.EditGOb(AppGlobals.G_O[o]);
            // Tells the calendar view to redraw on its next display.
            CalendarState.KalendarCanvasReset = true;

            await DisplayAlert("Внимание!", "Сохранили", "OK");
            await Navigation.PopAsync();
        }
        else // сохранить изменённый день производственного календаря
        {
            //Проба на кошерность
            if (GrafikPicker.SelectedIndex == -1)
            {
                await DisplayAlert("Внимание!", "Не выбран график!", "OK");
                return;
            }

            if (DateTime.Parse(((WorkGroup)GrafikPicker.SelectedItem).Otschet, my_ru_Ru) > PrazdnikdatePicker.Date)
            {
                if (TipPicker.SelectedIndex == 0)
                    await DisplayAlert("Внимание!", "Дата_начала_отслеживания_графика\n" + DateTime.Parse(((WorkGroup)GrafikPicker.SelectedItem).Otschet, my_ru_Ru).ToString("dd MMMM yyyy", myDTFI) + "\nбольше_даты_праздничного_дня\n" + PrazdnikdatePicker.Date.Value.ToString("dd MMMM yyyy", myDTFI), "OK");
                if (TipPicker.SelectedIndex == 1)
                    await DisplayAlert("Внимание!", "Дата_начала_отслеживания_графика\n" + DateTime.Parse(((WorkGroup)GrafikPicker.SelectedItem).Otschet, my_ru_Ru).ToString("dd MMMM yyyy", myDTFI) + "\nбольше_даты_нерабочего_дня \n" + PrazdnikdatePicker.Date.Value.ToString("dd MMMM yyyy", myDTFI), "OK");
                if (TipPicker.SelectedIndex == 2)
                    await DisplayAlert("Внимание!", "Дата_начала_отслеживания_графика\n" + DateTime.Parse(((WorkGroup)GrafikPicker.SelectedItem).Otschet, my_ru_Ru).ToString("dd MMMM yyyy", myDTFI) + "\nбольше_даты_рабочего_дня \n" + PrazdnikdatePicker.Date.Value.ToString("dd MMMM yyyy", myDTFI), "OK");
                return;
            }
            


            EditPr.Izmenen = DateTime.Now.ToString(my_ru_Ru);
            EditPr.Data = PrazdnikdatePicker.Date.Value.ToString(my_ru_Ru);
            EditPr.Kind = TipPicker.SelectedIndex+1;
            EditPr.Nazvanie = TipPicker.SelectedItem + " " + PrazdnikdatePicker.Date.Value.ToString("dd MMMM yyyy", myDTFI);
            EditPr.Opisanie = PrazdnikOpisanie.Text;
            EditPr.IsOwn = 1;

            // проверка на записи  производственного календаря
           IEnumerable<Holiday> PrList = App.BModelRepo.GetAllPr().Where(todoPr => todoPr.WorkGroupId == EditPr.WorkGroupId).Where(todoPr => DateTime.Parse(todoPr.Data, my_ru_Ru) == DateTime.Parse(EditPr.Data, my_ru_Ru)).Where(todoPr => todoPr.HolidayKey != EditPr.HolidayKey);

           // удаление записи 
            if (PrList.Count() != 0)
            {
                string s = "";
                foreach (Holiday pr in PrList)
                {
                    s += pr.Nazvanie + "\n";
                }
                if (await DisplayAlert("Внимание!", "Удалить_ранее_созданный " + "" + s, "Хорошо", "Отмена"))
                {
                    foreach (Holiday pr in PrList)
                    {
                        App.BModelRepo.DeletePr(pr);
                        AppGlobals.Pr_O.Remove(pr);
                    }
                }
                else
                {
                    await DisplayAlert("Внимание!", "Не создан день производственного календаря", "OK");
                    return;
                }
            }



            // Uses the edited record's own group, which cannot differ from the picker because the
            // picker was disabled in the constructor.
            IEnumerable<WorkGroup> GList = App.BModelRepo.GetAllG().Where(todoG => todoG.WorkGroupKey == EditPr.WorkGroupId);
            //Учёт шаблона графика
            
            // проба шаблона рабочая пятидневка пять дневка
            if (GList.First().ShiftKindId == 1)
            {
                if (await DisplayAlert("Внимание!", "Является ли праздничный день выходными днём для вашего графика?", "Хорошо", "Отмена"))
                {
                    EditPr.Vichodnoi = 1;
                    EditPr.Nazvanie = TipPicker.SelectedItem + " выходной " + PrazdnikdatePicker.Date.Value.ToString("dd MMMM yyyy", myDTFI);
                }
                else
                {
                    EditPr.Vichodnoi = 0;                   
                }
            } // проба шаблона рабочая пятидневка пять дневка
            //проба шаблона шестидневка и сменный график
            if (GList.First().ShiftKindId == 2 || GList.First().ShiftKindId == 3)
            {

                bool VichodnieDniNedelniePoisk = false;

                IEnumerable<DayOff> V_RLD = App.BModelRepo.GetAllV().Where(todoV => todoV.WorkGroupId == EditPr.WorkGroupId);

                VichodnieDniNedelnie = new int[(V_RLD.Count())];
                int i = 0;
                foreach (var item in V_RLD)
                {
                    VichodnieDniNedelnie[i] = item.DayNumber;
                    i++;
                }
                
                for (int h = 0; h < VichodnieDniNedelnie.Length; h++)
                {
                    
                    if ((int)DateTime.Parse(EditPr.Data, my_ru_Ru).DayOfWeek == VichodnieDniNedelnie[h])
                        VichodnieDniNedelniePoisk = true;
                }

                if (EditPr.Kind == 1)      // праздничные дни выходные в рабочем графике
                {
                    if (VichodnieDniNedelniePoisk == false)
                    {
                        if (await DisplayAlert("Внимание!", "Является ли праздничный день выходными днём для вашего графика?", "Хорошо", "Отмена"))
                        {
                            EditPr.Vichodnoi = 1;
                            EditPr.Nazvanie = TipPicker.SelectedItem + " выходной " + PrazdnikdatePicker.Date.Value.ToString("dd MMMM yyyy", myDTFI);
                        }
                        else
                        {
                            EditPr.Vichodnoi = 0;
                        }
                    }
                    else
                    {
                        EditPr.Vichodnoi = 0;
                    }
                }
                if (EditPr.Kind == 2) // переносной нерабочий день вЫходной
                {
                    if (VichodnieDniNedelniePoisk == true)
                    {
                        await DisplayAlert("Внимание!", "" + PrazdnikdatePicker.Date.Value.ToString("dd MMMM yyyy", myDTFI) + " является нерабочим днём недели", "OK");
                    return;
                    }
                    EditPr.Vichodnoi = 1;
                }
                if (EditPr.Kind == 3) // переносной рабочий день  НЕ выходной
                {
                    if (VichodnieDniNedelniePoisk == false)
                    {
                        await DisplayAlert("Внимание!", "" + PrazdnikdatePicker.Date.Value.ToString("dd MMMM yyyy", myDTFI) + " является рабочим днём недели", "OK");
                    return;
                    }
                    EditPr.Vichodnoi = 0;
                }
            }
            //проба шаблона шестидневка и сменный график

            App.BModelRepo.EditPr(EditPr);
            // Replaces the in-memory entry that has the same HolidayKey with the saved object.
            Holiday pr_1 = AppGlobals.Pr_O.FirstOrDefault(x => x.HolidayKey == EditPr.HolidayKey);
            int i_1 = AppGlobals.Pr_O.IndexOf(pr_1);
            AppGlobals.Pr_O[i_1] = EditPr;
            // Puts the page back into add mode before it is popped.
            GrafikPicker.IsEnabled = true;
            SaveEditPr = true;

            WorkGroup g = AppGlobals.G_O.FirstOrDefault(x => x.WorkGroupKey == ((WorkGroup)GrafikPicker.SelectedItem).WorkGroupKey);
            int o = AppGlobals.G_O.IndexOf(g);
            AppGlobals.G_O[o].Izmenen = DateTime.Now.ToString();
            App.BModelRepo.EditGOb(AppGlobals.G_O[o]);
            CalendarState.KalendarCanvasReset = true;
            

            await DisplayAlert("Внимание!", "Изменили", "OK");
            await Navigation.PopAsync();
        }
    }

    /// <summary>
    /// Binds the picker straight to the shared group collection, shows each group's Nazvanie and
    /// preselects the first entry.
    /// </summary>
    public void GrafikPickerItemsSource()
    {

        GrafikPicker.ItemsSource = AppGlobals.G_O;
        GrafikPicker.ItemDisplayBinding = new Binding("Nazvanie");
        GrafikPicker.HorizontalTextAlignment = TextAlignment.Center;
        if (GrafikPicker.Items != null) GrafikPicker.SelectedIndex = 0;
    }

    /// <summary>
    /// Item order defines the stored Kind (index + 1), so reordering or inserting items would
    /// change the meaning of Kind values already saved.
    /// </summary>
    public void TipPickerItemsSource()
    {
        TipPicker.Items.Clear();
        TipPicker.Items.Add("праздничный");
        TipPicker.Items.Add("переносной нерабочий");
        TipPicker.Items.Add("переносной рабочий");
        TipPicker.SelectedIndex = 0;
    }

    /// <summary>
    /// Colours the sample rectangle by type; the default case leaves the colour unchanged when
    /// nothing is selected (index -1).
    /// </summary>
    private void TipPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        switch (TipPicker.SelectedIndex)

        {
            case 0:

                TsvetRectangle.Fill = Colors.Red;
                break;           
            case 1:

                TsvetRectangle.Fill = Colors.Coral;
                break;
            case 2:

                TsvetRectangle.Fill = Colors.Maroon;
                break;            

            default:
                break;
        }
    }
}
