/*
 * Shows a comparison of chosen employees on two canvases: an upper chart for the week that starts
 * at the date picker's date, and a lower chart for the single day held in
 * CalendarState.VremiaSravnenie. When the page appears and AppGlobals.SravnenieVibor is set, it
 * copies the selection into CalendarState, builds matching start and end lists of subscription
 * windows, sizes the canvases and redraws them. Buttons and swipes on the upper chart move the
 * picker by whole weeks. Taps and swipes on the day chart move the selected day, crossing into the
 * next or previous week at the edges.
 */
using System.Globalization;
using AldeNor.Clases;
using Scheduler.Models;

namespace AldeNor;

public partial class Sravnenie : ContentPage
{
    DateTimeFormatInfo myDTFI = new CultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat;
    DateTimeFormatInfo my_en_US = new CultureInfo("en-US").DateTimeFormat;
    /// <summary>
    /// The ru-RU format is used for every parse below, so day.month.year strings read the same
    /// whatever the device culture is.
    /// </summary>
    DateTimeFormatInfo my_ru_Ru = new CultureInfo("ru-RU").DateTimeFormat;

    /// <summary>
    /// These row heights are read once when the page is created, so later changes in CalendarState
    /// do not reach this page.
    /// </summary>
    int VisotaStrokGrafik = CalendarState.VisotaStrokGrafikPD;
    int VisotaStrokSravnenie = CalendarState.VisotaStrokSravneniePD;

    public Sravnenie()
	{
		InitializeComponent();
	}

    /// <summary>
    /// Runs on every appearance, but the tables are rebuilt only when the flag is set. The flag is
    /// cleared at the end, so coming back without a new selection skips the rebuild.
    /// </summary>
    private void ContentPage_Appearing(object sender, EventArgs e)  //При пересчёте
    {


        if (AppGlobals.SravnenieVibor == true) //Если сравнительная таблица изменена, то заново её рисуем, при переход из другой старницы
        {
            // The three lists are cleared and refilled together, one entry per employee. Index i
            // in both time lists therefore belongs to employee i.
            CalendarState.SmencchikiSravnenie.Clear();
            CalendarState.VremiaSravneniePoNachalo.Clear();
            CalendarState.VremiaSravneniePoKonets.Clear();




            foreach (var x in AppGlobals.SmencchikiSravnenieVibor) //Перезаполнение из AppGlobals
            {
                CalendarState.SmencchikiSravnenie.Add(x);
                if (x.UserAccountId == 0)
                {
                    // Rows with account 0, rows of the current author, and every row when there is
                    // no author get an empty window: the minimum date for both start and end.
                    CalendarState.VremiaSravneniePoNachalo.Add(DateTime.Parse("01.01.0001 00:00:00", my_ru_Ru));
                    CalendarState.VremiaSravneniePoKonets.Add(DateTime.Parse("01.01.0001 00:00:00", my_ru_Ru));
                }
                else if (AppGlobals.Autor == null || x.UserAccountId == AppGlobals.Autor.Id)
                {
                    CalendarState.VremiaSravneniePoNachalo.Add(DateTime.Parse("01.01.0001 00:00:00", my_ru_Ru));
                    CalendarState.VremiaSravneniePoKonets.Add(DateTime.Parse("01.01.0001 00:00:00", my_ru_Ru));
                }
                else if (x.UserAccountId != AppGlobals.Autor.Id)
                {
                    if (AppGlobals.PoList.Count() != 0)
                    {
                        // A placeholder is added first, and [^1] overwrites that just-added entry
                        // with a matching booking. If several bookings match, the last one wins.
                        // If none match, the window stays empty.
                        CalendarState.VremiaSravneniePoNachalo.Add(DateTime.Parse("01.01.0001 00:00:00", my_ru_Ru));
                        CalendarState.VremiaSravneniePoKonets.Add(DateTime.Parse("01.01.0001 00:00:00", my_ru_Ru));
                        foreach (Booking pp in AppGlobals.PoList) //у каждого работника одна запись окна подписки, без подписки - пустое окно
                        {

                            if (pp.EmployeeId == x.Id)
                            {
                                // A booking string that cannot be parsed throws here and stops the
                                // rebuild.
                                CalendarState.VremiaSravneniePoNachalo[^1] = DateTime.Parse(pp.NachaloKalendar, my_ru_Ru);
                                CalendarState.VremiaSravneniePoKonets[^1] = DateTime.Parse(pp.KonetsKalendar, my_ru_Ru);

                            }
                        }
                    }
                    else
                    {
                        CalendarState.VremiaSravneniePoNachalo.Add(DateTime.Parse("01.01.0001 00:00:00", my_ru_Ru));
                        CalendarState.VremiaSravneniePoKonets.Add(DateTime.Parse("01.01.0001 00:00:00", my_ru_Ru));
                    }
                }


            }

            if (CalendarState.SmencchikiSravnenie.Count() != 0)
            {
                // A rebuild resets the selected day to the picker's date.
                CalendarState.VremiaSravnenie = datePicker3.Date.Value;

                // There is one row more than there are employees. With 2 employees and a row
                // height of 30 this gives 3*(30+3)+3 = 102.
                SravnenieCanvas.HeightRequest = (CalendarState.SmencchikiSravnenie.Count() + 1) * (VisotaStrokGrafik + 3) + 3;
                SravnenieDenCanvas.HeightRequest = (CalendarState.SmencchikiSravnenie.Count() + 1) * (VisotaStrokSravnenie + 20);
                SravnenieAbsoluteLayout.HeightRequest = (CalendarState.SmencchikiSravnenie.Count() + 1) * (VisotaStrokGrafik + 3) + 3 + (CalendarState.SmencchikiSravnenie.Count() + 1) * (VisotaStrokSravnenie + 20);
                // Places the day canvas 5 units below the bottom of the upper canvas, with a fixed
                // width of 400.
                SravnenieAbsoluteLayout.SetLayoutBounds(SravnenieDenCanvas, new Rect(0, (CalendarState.SmencchikiSravnenie.Count() + 1) * (VisotaStrokGrafik + 3) + 3 + 5, 400, (CalendarState.SmencchikiSravnenie.Count() + 1) * (VisotaStrokSravnenie + 20)));

                SravnenieCanvasReset();

                SravnenieDenCanvasReset();

            }
            else
            {
                SravnenieCanvas.HeightRequest =0;
                SravnenieDenCanvas.HeightRequest =0;
                SravnenieAbsoluteLayout.HeightRequest = 0;

                SravnenieCanvasReset();

                SravnenieDenCanvasReset();
            }

            AppGlobals.SravnenieVibor = false;

        }


    }
    private void ContentPage_Loaded(object sender, EventArgs e)   //При ВВоде
    {


    }

    private void NazadSravnenie_Clicked(object sender, EventArgs e)
    {
        datePicker3.Date = datePicker3.Date.Value.AddDays(-7);
    }

    private void VperedSravnenie_Clicked(object sender, EventArgs e)
    {
        datePicker3.Date = datePicker3.Date.Value.AddDays(7);
    }

    private void datePicker3_DateSelected(object sender, DateChangedEventArgs e)
    {
        // Choosing a date also moves the selected day to that date, then redraws both canvases.
        CalendarState.VremiaSravnenie = datePicker3.Date.Value;
        SravnenieCanvasReset();
        SravnenieDenCanvasReset();
    }
    async void SwipeSravneniedrawable(object sender, SwipedEventArgs e)
    {
        // Right and Down swipes go back one week; Left and Up go forward one week.
        switch (e.Direction)
        {

            
            case SwipeDirection.Right:       //Вправо - назад

                datePicker3.Date = datePicker3.Date.Value.AddDays(-7);
                break;
            case SwipeDirection.Left:       //Влево - вперед

                datePicker3.Date = datePicker3.Date.Value.AddDays(7);
                break;
            case SwipeDirection.Up:

                datePicker3.Date = datePicker3.Date.Value.AddDays(7);
                break;
            case SwipeDirection.Down:

                datePicker3.Date = datePicker3.Date.Value.AddDays(-7);
                break;

        }
    }

    async void TapSravneniedrawable(object sender, TappedEventArgs e) {

        var a = e.GetPosition((View)sender).Value;

        // Turns the tap's X into a day offset. It subtracts a margin of three row heights plus 3,
        // then divides by the column width. With a height of 30 and X=150: (150-93)/33 = 1.72,
        // which truncates to day 1. With X=50 the result is -1.30, which truncates to -1, the day
        // before the picker's date.
        int o = (int)((a.X - VisotaStrokGrafik * 3 - 3) / (VisotaStrokGrafik + 3));

        CalendarState.VremiaSravnenie = datePicker3.Date.Value.AddDays(o);
        SravnenieDenCanvasReset();
        
    }
        


    async void SwipeSravnenieDendrawable(object sender, SwipedEventArgs e)
    {
        switch (e.Direction)
        {
            case SwipeDirection.Left:       //Влево - вперед

                
                // The day steps forward until it reaches picker+7, and only the next swipe moves
                // the week. For example, with a selected day of picker+6, the first swipe gives
                // picker+7 and the second moves the picker forward a week. The selected day stays
                // put and now equals the new picker date.
                if (CalendarState.VremiaSravnenie >= (datePicker3.Date.Value).AddDays(7))
                {
                    datePicker3.Date = datePicker3.Date.Value.AddDays(7);

                    SravnenieCanvasReset();
                    SravnenieDenCanvasReset();

                }
                else
                {
                    
                    CalendarState.VremiaSravnenie = CalendarState.VremiaSravnenie.AddDays(1);
                    SravnenieDenCanvasReset();
                }
                break;
            case SwipeDirection.Right:       //Вправо - назад

                
                // If the selected day equals the picker date, a swipe gives picker-1. The next
                // swipe moves the week back, and that day becomes the last day, picker+6, of the
                // new week.
                if (CalendarState.VremiaSravnenie < (datePicker3.Date))
                {
                    datePicker3.Date = datePicker3.Date.Value.AddDays(-7);

                    SravnenieCanvasReset();
                    SravnenieDenCanvasReset();
                }
                else
                {
                    CalendarState.VremiaSravnenie = CalendarState.VremiaSravnenie.AddDays(-1);
                    SravnenieDenCanvasReset();
                }
                break;
            

        }
    }


    private async void DobavitSravnenie_Clicked(object sender, EventArgs e)
    {

    }

    async void SravneniePicker_SelectedIndexChanged(object sender, System.EventArgs e)
    {

    }

    private void SbrosSravnenie_Clicked(object sender, EventArgs e)
    {

    }

    private void SravnenieCanvasReset()
    {
        // Invalidate only requests a redraw of the canvas.
        SravnenieCanvas.Invalidate();
    }
    private void SravnenieDenCanvasReset()
    {
        SravnenieDenCanvas.Invalidate();

    }

    public void ButtonCanvasSravnenie()
    {
        
    }
    void ButtonSravnenieOnClick(Object sender, EventArgs eventArgs)
    {
    }

    private void SmenschikiListViev_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
    }

    private async void SpravkaToolbarItem_Clicked(object sender, EventArgs e)
    {
        // Opens the help page for this screen through the system launcher.
        await Launcher.OpenAsync("https://shiftplanner.example/Sravnenie");
    }

    private async void ViborSravnenie_Clicked(object sender, EventArgs e)
    {
        // When the pushed page is popped, Appearing runs again and rebuilds the charts if
        // AppGlobals.SravnenieVibor is true.
        await Navigation.PushAsync(new SVibor());
    }
}
