/*
 * Lets the user compute statistics either for one employee or for a schedule and brigade pair,
 * over a calendar month or a chosen date range. The constructor fills the pickers, and choosing a
 * schedule reloads the brigades that belong to it into ListB, which feeds BrigadaPicker. Picker
 * selections switch which controls are visible. Vichislit_Clicked checks the range, writes the
 * period, the break flag and the chosen target into the static CalendarState, and then invalidates
 * StatistikaCanvas so that it redraws.
 */
using Scheduler.Models;

namespace AldeNor;

public partial class Statistika : ContentPage
{
    System.Globalization.DateTimeFormatInfo myDTFI = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.Name).DateTimeFormat;
    System.Globalization.DateTimeFormatInfo my_en_US = new System.Globalization.CultureInfo("en-US").DateTimeFormat;
    /// <summary>
    /// Every date string below is parsed with this ru-RU format, so PoList dates are read day
    /// first.
    /// </summary>
    System.Globalization.DateTimeFormatInfo my_ru_Ru = new System.Globalization.CultureInfo("ru-RU").DateTimeFormat;

    /// <summary>
    /// Backs BrigadaPicker and is refilled in place. A List&lt;T&gt; raises no change
    /// notifications, so BrigadaPickerItemsSource has to reassign ItemsSource after each refill.
    /// </summary>
    List<Brigade> ListB = new List<Brigade>();

    public Statistika()
    {
        InitializeComponent();

        ViborPickerItemsSource();

        ViborPeriodPicker.Items.Add("Месяц");
        ViborPeriodPicker.Items.Add("Период");
        // Index 0 is month mode, which shows MesiatsPeriod. Index 1 is range mode, which shows
        // ViborPeriod.
        ViborPeriodPicker.SelectedIndex = 0;

        SmeschikPickerItemsSource();
        // Called last because selecting the first schedule is what loads the brigade list.
        GrafikPickerItemsSource();
    }

    private void ViborPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Index 0 shows only the employee picker, and index 1 shows the schedule and brigade
        // pickers. Any other index, such as -1, leaves visibility as it is.
        switch (ViborPicker.SelectedIndex)
        {
            case 0:
                SmeschikPicker.IsVisible = true;
                GrafikPicker.IsVisible = false;
                BrigadaPicker.IsVisible = false;
                break;
            case 1:
                SmeschikPicker.IsVisible = false;
                GrafikPicker.IsVisible = true;
                BrigadaPicker.IsVisible = true;
                break;
        }
    }
    public void ViborPickerItemsSource()
    {
        // Clearing first keeps repeat calls from duplicating the two entries.
        ViborPicker.Items.Clear();
        ViborPicker.Items.Add("Вычислить работника");
        ViborPicker.Items.Add("Вычислить график");
        if (ViborPicker.Items != null) ViborPicker.SelectedIndex = 0;
    }
    private void ViborPeriodPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        switch (ViborPeriodPicker.SelectedIndex)
        {
            case 0:
                MesiatsPeriod.IsVisible = true;
                ViborPeriod.IsVisible = false;
                break;
            case 1:
                MesiatsPeriod.IsVisible = false;
                ViborPeriod.IsVisible = true;
                break;
        }
    }

    private void datePickerMesiats_DateSelected(object sender, DateChangedEventArgs e)
    {

    }

    private void datePickerNachalo_DateSelected(object sender, DateChangedEventArgs e)
    {

    }

    private void datePickerKonets_DateSelected(object sender, DateChangedEventArgs e)
    {

    }

    private async void Vichislit_Clicked(object sender, EventArgs e)
    {
        if (ViborPeriodPicker.SelectedIndex == 0)
        {
            // This moves back to day 1 of the chosen month. For day 17, AddDays(-17 + 1) gives day
            // 1.
            CalendarState.VremiaStatistikaNachalo = datePickerMesiats.Date.Value.AddDays(-datePickerMesiats.Date.Value.Day + 1);
            // This is the last day of the same month. For a 30-day month, day 1 plus one month
            // minus one day gives day 30.
            CalendarState.VremiaStatistikaKonets = CalendarState.VremiaStatistikaNachalo.AddMonths(1).AddDays(-1);
        }
        else if (ViborPeriodPicker.SelectedIndex == 1)
        {
            // Equal dates pass and give a one-day period. On error the method returns before any
            // CalendarState field changes.
            if (datePickerNachalo.Date > datePickerKonets.Date)
            {
                await DisplayAlert("Ошибка!", "Дата начала больше даты окончания!", "OK");
                return;
            }
            else
            {
                CalendarState.VremiaStatistikaNachalo = datePickerNachalo.Date.Value;
                CalendarState.VremiaStatistikaKonets = datePickerKonets.Date.Value;
            }
        }

        if (PererivCheckBox.IsChecked)
        {
            CalendarState.PererivStatistika = true;
        }
        else
        {
            CalendarState.PererivStatistika = false;
        }

        if (ViborPicker.SelectedIndex == 0)
        {
            // With no employee selected, only the period and break flag are updated and the canvas
            // is not redrawn.
            if (SmeschikPicker.SelectedItem != null)
            {
                CalendarState.SmencchikGrafikStatistika = true;
                CalendarState.SmencchikStatistika = (Employee)SmeschikPicker.SelectedItem;
                // The PoList bounds are looked up only when there is a logged-in author and the
                // selected employee is a different account. Otherwise both bounds stay at
                // 01.01.0001, which is DateTime.MinValue.
                if (Clases.AppGlobals.Autor != null && ((Employee)SmeschikPicker.SelectedItem).UserAccountId != Clases.AppGlobals.Autor.Id)
                {
                    if (Clases.AppGlobals.PoList.Count() != 0)
                    {
                        CalendarState.VremiaStatistikaPoNachalo = DateTime.Parse("01.01.0001 00:00:00", my_ru_Ru);
                        CalendarState.VremiaStatistikaPoKonets = DateTime.Parse("01.01.0001 00:00:00", my_ru_Ru);
                        // The loop does not stop at a match, so the last matching entry wins. If
                        // nothing matches, both bounds stay at MinValue.
                        foreach (var i in Clases.AppGlobals.PoList)
                        {
                            if (i.EmployeeId == ((Employee)SmeschikPicker.SelectedItem).Id)
                            {
                                CalendarState.VremiaStatistikaPoNachalo = DateTime.Parse(i.NachaloKalendar, my_ru_Ru);
                                CalendarState.VremiaStatistikaPoKonets = DateTime.Parse(i.KonetsKalendar, my_ru_Ru);
                            }
                        }
                    }
                    else
                    {
                        CalendarState.VremiaStatistikaPoNachalo = DateTime.Parse("01.01.0001 00:00:00", my_ru_Ru);
                        CalendarState.VremiaStatistikaPoKonets = DateTime.Parse("01.01.0001 00:00:00", my_ru_Ru);
                    }
                }
                else
                {
                    CalendarState.VremiaStatistikaPoNachalo = DateTime.Parse("01.01.0001 00:00:00", my_ru_Ru);
                    CalendarState.VremiaStatistikaPoKonets = DateTime.Parse("01.01.0001 00:00:00", my_ru_Ru);
                }
                KalendarCanvasReset();
            }
        }
        else if (ViborPicker.SelectedIndex == 1)
        {
            // Both a schedule and a brigade must be selected; otherwise nothing is stored and no
            // redraw happens.
            if (GrafikPicker.SelectedItem != null & BrigadaPicker.SelectedItem != null)
            {
                CalendarState.SmencchikGrafikStatistika = false;
                CalendarState.GrafikStatistika = (WorkGroup)GrafikPicker.SelectedItem;
                CalendarState.BrigadaStatistika = (Brigade)BrigadaPicker.SelectedItem;
                KalendarCanvasReset();
            }
        }
    }
    public void SmeschikPickerItemsSource()
    {
        SmeschikPicker.ItemsSource = Clases.AppGlobals.Workers;
        // Items are displayed by their Nazvanie property, and the first item is then selected.
        SmeschikPicker.ItemDisplayBinding = new Binding("Nazvanie");
        SmeschikPicker.HorizontalTextAlignment = TextAlignment.Center;
        if (SmeschikPicker.Items != null) SmeschikPicker.SelectedIndex = 0;
    }
    public void GrafikPickerItemsSource()
    {
        GrafikPicker.ItemsSource = Clases.AppGlobals.G_O;
        GrafikPicker.ItemDisplayBinding = new Binding("Nazvanie");
        GrafikPicker.HorizontalTextAlignment = TextAlignment.Center;
        if (GrafikPicker.Items != null) GrafikPicker.SelectedIndex = 0;
    }
    public void BrigadaPickerItemsSource()
    {
        BrigadaPicker.ItemsSource = ListB;
        BrigadaPicker.ItemDisplayBinding = new Binding("Nazvanie");
        BrigadaPicker.HorizontalTextAlignment = TextAlignment.Center;
        // ItemsSource is reassigned after each refill, which makes the picker show the new
        // contents of ListB.
        if (BrigadaPicker.Items != null) BrigadaPicker.SelectedIndex = 0;
    }
    private void KalendarCanvasReset()
    {
        StatistikaCanvas.Invalidate();
    }

    private void SmeschikPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (SmeschikPicker.SelectedItem != null)
        {
            // Selecting an employee copies the range pickers' dates into the statistics period,
            // even in month mode. It also sets SmencchikKalendar, not the SmencchikStatistika
            // field that Vichislit_Clicked uses.
            CalendarState.VremiaStatistikaNachalo = datePickerNachalo.Date.Value;
            CalendarState.VremiaStatistikaKonets = datePickerKonets.Date.Value;
            CalendarState.SmencchikKalendar = (Employee)SmeschikPicker.SelectedItem;
        }
    }

    private void GrafikPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        // SelectedIndex is -1 when no schedule is chosen, so there is no key to filter by.
        if (GrafikPicker.SelectedIndex != -1)
        {
            // Keeps the brigades whose WorkGroupId equals the selected schedule's WorkGroupKey.
            // ListB is then refilled in place, and the picker is rebound with its first brigade
            // selected.
            IEnumerable<Brigade> newList = App.BModelRepo.GetAllB().Where(todoB => todoB.WorkGroupId == ((WorkGroup)GrafikPicker.SelectedItem).WorkGroupKey);
            ListB.Clear();
            foreach (Brigade i in newList)
            {
                ListB.Add(i);
            }
            BrigadaPickerItemsSource();
        }
    }
}
