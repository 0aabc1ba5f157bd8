/*
 * Fills the pickers of a schedule-planning page and reacts to their selections. The list-fill
 * methods bind each picker to its source collection and show the Nazvanie property. Each one also
 * preselects the first entry. When a template picker changes, its value is written into PlanData
 * and Grafik. The two template canvases are then resized or invalidated, so their drawables
 * repaint with the new values. ShabloniCanvasHeight sizes both canvases from the brigade and shift
 * counts of PlanData.ShablonGrafik. It stacks the shift canvas below the template canvas inside
 * ShablonGrafikAbsoluteLayout2.
 */
using AldeNor.Clases;
using Scheduler.Models;

namespace AldeNor;

public partial class NESmenschiki : ContentPage
{
    #region shablonPickers

    private void PerevodBrigadaPickerStandart_SelectedIndexChanged(object? sender, EventArgs e)
    {
        if(PerevodBrigadaPickerStandart.SelectedItem != null)
        {
            // SelectedIndex is zero-based, so adding 1 stores a brigade number that starts at 1;
            // for example, index 2 stores brigade 3.
            PlanData.BrigadaShablon=PerevodBrigadaPickerStandart.SelectedIndex+1;
            
            // Both canvases are repainted because the chosen brigade affects what each one draws.
            ShablonGrafikCanvasReset();
             SmeniGrafikCanvasReset();



        }    
    }


    private void PickerDenPoShabStandart_SelectedIndexChanged(object? sender, EventArgs e)
    {
        if (PickerDenPoShabStandart.SelectedItem != null)
        {
            // The items are the strings "1" to DayCount built by
            // DenPoShabPickerStandartItemsSource, so each one parses as a whole number.
            Grafik.DenPoShab = int.Parse(PickerDenPoShabStandart.SelectedItem.ToString());

            // The chosen day is also kept in PlanData as its offset value.
            PlanData.Smeschenie = Grafik.DenPoShab;

                // Sizes are recalculated before the invalidations below, so the repaint uses the
                // current layout.
                ShabloniCanvasHeight();

            ShablonGrafikCanvasReset();
                    SmeniGrafikCanvasReset();

        }
    }



    #endregion shablonPickers
    /// <summary>
    /// Binds the picker to AppGlobals.G_O and shows each item's Nazvanie.
    /// </summary>
    public void GrafikPickerItemsSource()//засыпает список графиков
    {

        PerevodGrafikPicker.ItemsSource = AppGlobals.G_O;
        PerevodGrafikPicker.ItemDisplayBinding = new Binding("Nazvanie");
        PerevodGrafikPicker.HorizontalTextAlignment = TextAlignment.Center;
        if (PerevodGrafikPicker.Items.Count() != 0)
        {
            PerevodGrafikiPicker.SelectedIndex = 0;

            PerevodGrafikPicker.SelectedIndex = 0;
        }

        else
        {
            PerevodGrafikiPicker.SelectedIndex = 1;
        }




    }

    public void BrigadaPickerItemsSource()//засыпает список бригад
    {

        PerevodBrigadaPicker.ItemsSource = AppGlobals.B_O;
        PerevodBrigadaPicker.ItemDisplayBinding = new Binding("Nazvanie");
        PerevodBrigadaPicker.HorizontalTextAlignment = TextAlignment.Center;
        if (PerevodBrigadaPicker.Items != null)
        {
            PerevodBrigadaPicker.SelectedIndex = 0;
        }

    }

    public void GrafikPickerStandartItemsSource()
    {
        PerevodGrafikPickerStandart.HorizontalTextAlignment = TextAlignment.Center;

        // Clearing first keeps repeated calls from adding the fixed entries twice.
        PerevodGrafikPickerStandart.Items.Clear();

        PerevodGrafikPickerStandart.Items.Add("2 смены 4 бригады, день ночь отсыпной выходной");
        PerevodGrafikPickerStandart.Items.Add("2 смены 4 бригады, день ночь отсыпной выходной, обратный");
        PerevodGrafikPickerStandart.Items.Add("Дневной 1 смена. 5/2");
        PerevodGrafikPickerStandart.Items.Add("3 смены 4 бригады");
        PerevodGrafikPickerStandart.Items.Add("Сутки-трое, 1 смена 4 бригады");
        PerevodGrafikPickerStandart.Items.Add("Сутки-двое, 1 смена 3 бригады");
        PerevodGrafikPickerStandart.Items.Add("3 смены 5 бригад");
        PerevodGrafikPickerStandart.Items.Add("3 смены 5 бригад обратный");
        PerevodGrafikPickerStandart.Items.Add("3 смены 5 бригад «график 72»");
        PerevodGrafikPickerStandart.Items.Add("2 через 2, 1 смена 2 бригады");
        PerevodGrafikPickerStandart.Items.Add("3 через 3, 1 смена 2 бригады");
        PerevodGrafikPickerStandart.Items.Add("3 через 3 шахтёрский, 3 смены 4 звена 2 дневных звена");
        PerevodGrafikPickerStandart.Items.Add("2 смены 2 бригады, сменный со смещением");
        // The last of the 14 entries, at index 13, is the option for building a custom schedule.
        PerevodGrafikPickerStandart.Items.Add("Здесь нет моего графика, создать свой график");

        if (PerevodGrafikPickerStandart.Items != null)
        {
            PerevodGrafikPickerStandart.SelectedIndex = 0;
        }
    }

    public void BrigadaPickerStandartItemsSource()//засыпает список бригад
    {

        // The source is the page's BStMassiv collection rather than the global brigade list.
        PerevodBrigadaPickerStandart.ItemsSource = BStMassiv;
        PerevodBrigadaPickerStandart.ItemDisplayBinding = new Binding("Nazvanie");
        PerevodBrigadaPickerStandart.HorizontalTextAlignment = TextAlignment.Center;
        if (PerevodBrigadaPickerStandart.Items != null)
        {
            PerevodBrigadaPickerStandart.SelectedIndex = 0;
        }

    }

    /// <summary>
    /// Builds the strings "1" to DayCount; for example, DayCount 8 gives "1" to "8". When DayCount
    /// is 0, the picker keeps its previous source and selection.
    /// </summary>
    public void DenPoShabPickerStandartItemsSource(ShiftPattern Shablon)
    {
        
        DenPoShabString.Clear();

        if (Shablon.DayCount != 0)
        {
            for (int i = 1; i <= Shablon.DayCount; i++)
            {
                DenPoShabString.Add(i.ToString());
            }




            PickerDenPoShabStandart.ItemsSource = DenPoShabString;
            PickerDenPoShabStandart.SelectedIndex = 0;
        }

    }

    public void ShabloniCanvasHeight()
    {
                // With KBrigad 4 and VisotaStrokGrafik 20, the height is (4+1)*(20+3)+3 = 118. The
                // extra row is added on top of one row per brigade.
                ShablonGrafikCanvas.HeightRequest = ((PlanData.ShablonGrafik.KBrigad + 1) * (VisotaStrokGrafik + 3) + 3);

                // With KSmen 2 and VisotaStrokSravnenie 20, the height is 2*(20+20)+30 = 110.
                SmeniGrafikCanvas.HeightRequest = (PlanData.ShablonGrafik.KSmen * (VisotaStrokSravnenie + 20) + 30);

                // The layout holds both canvases plus a 5-unit gap. With the numbers above, that
                // is 118+5+(2*40+40) = 243.
                ShablonGrafikAbsoluteLayout2.HeightRequest = (((PlanData.ShablonGrafik.KBrigad + 1) * (VisotaStrokGrafik + 3) + 3) + 5+(PlanData.ShablonGrafik.KSmen* (VisotaStrokSravnenie + 20) + 40));

                // Places the shift canvas 5 units below the template canvas; with the numbers
                // above it sits at y 123, 400 wide and 120 high.
                ShablonGrafikAbsoluteLayout2.SetLayoutBounds(SmeniGrafikCanvas, new Rect(0, (((PlanData.ShablonGrafik.KBrigad + 1) * (VisotaStrokGrafik + 3) + 3)+5), 400, ((PlanData.ShablonGrafik.KSmen) * (VisotaStrokSravnenie + 20) + 40)));
    }





    #region ShabloniCanvasRefresh
    private void ShablonGrafikCanvasReset()
    {
        // Invalidate only requests a repaint; the canvas's drawable does the actual drawing.
        ShablonGrafikCanvas.Invalidate();
       
        
    }

    private void SmeniGrafikCanvasReset()
    {
        SmeniGrafikCanvas.Invalidate();
        
    }
    #endregion



    #region ProКалендарь
    void  PerevodPrKalendarSwitch_Toggled(System.Object sender,Microsoft.Maui.Controls.ToggledEventArgs e)
    {
    }
    #endregion

    #region ProКСтраны
    public void ProKalendarStranaPickerItemsSource()
    {
    }

    #endregion ProКСтраны
    #region Otkrit_spravku
    async void SpravkaToolbarItem_Clicked(System.Object sender,System.EventArgs e)
    {
       //Поддержка!

        await Launcher.OpenAsync("https://help.example/Bistro");
    }
    #endregion Otkrit_spravku

}
