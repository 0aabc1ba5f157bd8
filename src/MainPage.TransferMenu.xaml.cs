/*
 * Handles the calendar toolbar's transfer action for the chosen worker and day. It first checks
 * that a worker is selected and belongs to the signed-in account, then refills the shared
 * AppGlobals.P_O and Smo_O lists with that worker's Assignment and ScheduledShift rows. It then
 * offers an action sheet whose options depend on what already exists on that day. Adding and
 * editing open NEPerevodi or NESmenaOsobaia, while deleting removes the record from the repository
 * and the shared list and redraws both calendar canvases.
 */
using System.Data;
using Scheduler.Models;
using AldeNor.Clases;

namespace AldeNor;

public partial class MainPage : ContentPage
{
    private async void PerevodToolbarItem_Clicked(object sender, EventArgs e)
    {
        if (CalendarState.SmencchikKalendar == null || (Employee)SmeschikPicker.SelectedItem == null)
        {
            await DisplayAlert("Внимание!", "Не выбран работник!", "OK");
            return;
        }
        _ = CalendarState.VremiaKalendar;
        // A UserAccountId of 0 lets anyone continue, while a nonzero one must equal
        // AppGlobals.Autor.Id, so with nobody signed in only unlinked workers pass. P_O is emptied
        // on this path too.
        if (((Employee)SmeschikPicker.SelectedItem).UserAccountId != 0 && (AppGlobals.Autor == null || ((Employee)SmeschikPicker.SelectedItem).UserAccountId != AppGlobals.Autor.Id))
        {
            AppGlobals.P_O.Clear();
            await DisplayAlert("Ошибка!", "Работник зарегистрирован под другим аккаунтом. \nВы сами являетесь подписчиком.", "OK");
            return;
        }

        ShiftDay den1 = new ShiftDay(CalendarState.VremiaKalendar, CalendarState.SmencchikKalendar);
        // The query is deferred: GetAllP runs once here, but the AssignmentKey filter runs again
        // on every ToArray and First call below. It finds the day's record by matching
        // den1.PerevodIdP.
        IEnumerable<Assignment> someQuery = from todo in App.BModelRepo.GetAllP()
                                            where todo.AssignmentKey == den1.PerevodIdP
                                            select todo;
        if (CalendarState.SmencchikKalendar != null)
        {
            // Holds every Assignment of the calendar worker, sorted by Otschet parsed with
            // RuDateFormat. A row whose Otschet does not parse makes DateTime.Parse throw while
            // the loop enumerates.
            var someQueryOrder = from todo in App.BModelRepo.GetAllP()
                                 where todo.EmployeeId == CalendarState.SmencchikKalendar.EmployeeKey
                                 orderby DateTime.Parse(todo.Otschet, RuDateFormat)
                                 select todo;
            AppGlobals.P_O.Clear();
            foreach (var todo in someQueryOrder)
            {
                AppGlobals.P_O.Add(todo);
            }
        }
        List<ScheduledShift> sliskSmo = App.BModelRepo.GetAllSmo();
        // The day is matched by string equality, so a ScheduledShift is found only when its Data
        // holds the same RuDateFormat text that den1.DataDen formats to.
        IEnumerable<ScheduledShift> someQuerySmo = from todoSmo in sliskSmo.Where(x => x.EmployeeId == CalendarState.SmencchikKalendar.EmployeeKey)
                                                   where todoSmo.Data == den1.DataDen.ToString(RuDateFormat)
                                                   select todoSmo;

        if (CalendarState.SmencchikKalendar != null)
        {
            // Smo_O gets all of the worker's ScheduledShift rows in repository order, without
            // sorting.
            var someQueryOrderSmo = from todo in App.BModelRepo.GetAllSmo()
                                    where todo.EmployeeId == CalendarState.SmencchikKalendar.EmployeeKey
                                    select todo;
            AppGlobals.Smo_O.Clear();
            foreach (var todo in someQueryOrderSmo)
            {
                AppGlobals.Smo_O.Add(todo);
            }
        }
        string result;
        // There are three menus. A special shift on the day offers its own change and delete,
        // otherwise a matching assignment offers the plain Изменить and Удалить, otherwise only
        // the three add options appear. When both records exist, only the special shift can be
        // edited from here.
        if (someQuerySmo.ToArray().Length != 0)
        {
            result = await DisplayActionSheet("Действия на " + CalendarState.VremiaKalendar.ToString("D"), "Закрыть", null, "Список перемещений и особых смен", "Добавить перемещение", "Добавить неявку", "Добавить особую смену", "Изменить особую смену", "Удалить особую смену");
        }
        else
            if (someQuery.ToArray().Length != 0)
        {
            result = await DisplayActionSheet("Действия на " + CalendarState.VremiaKalendar.ToString("D"), "Закрыть", null, "Список перемещений и особых смен", "Добавить перемещение", "Добавить неявку", "Добавить особую смену", "Изменить", "Удалить");
        }
        else
        {
            result = await DisplayActionSheet("Действия на " + CalendarState.VremiaKalendar.ToString("D"), "Закрыть", null, "Добавить перемещение", "Добавить неявку", "Добавить особую смену");
        }

        // Choosing Закрыть matches no case, so nothing happens.
        switch (result)
        {

            case "Список перемещений и особых смен":
                await Navigation.PushAsync(new Perevodi());
                break;
            case "Добавить перемещение":
                // A new record is opened with null as its first argument. The last argument is
                // false here and true in the absence case below.
                if (CalendarState.SmencchikKalendar != null)
                    await Navigation.PushAsync(new NEPerevodi(null, CalendarState.SmencchikKalendar, CalendarState.VremiaKalendar, false));
                else
                    await Navigation.PushAsync(new NEPerevodi(null, null, datePicker1.Date.Value, false));
                break;

            case "Добавить неявку":
                if (CalendarState.SmencchikKalendar != null)
                    await Navigation.PushAsync(new NEPerevodi(null, CalendarState.SmencchikKalendar, CalendarState.VremiaKalendar, true));
                else
                    await Navigation.PushAsync(new NEPerevodi(null, null, datePicker1.Date.Value, true));
                break;

            case "Добавить особую смену":
                if (CalendarState.SmencchikKalendar != null)
                    await Navigation.PushAsync(new NESmenaOsobaia(null, CalendarState.SmencchikKalendar, CalendarState.VremiaKalendar));
                else
                    await Navigation.PushAsync(new NESmenaOsobaia(null, null, datePicker1.Date.Value));
                break;

            case "Изменить особую смену":
                // The check repeats so the editor opens only with an existing record. First picks
                // the earliest match if several share the date.
                if (someQuerySmo.ToArray().Length == 0)
                {
                    await DisplayAlert("Внимание!", "Нет особой смены на выбранную дату!", "OK");
                    break;
                }
                await Navigation.PushAsync(new NESmenaOsobaia(someQuerySmo.First(), null, CalendarState.VremiaKalendar));
                break;
            case "Удалить особую смену":
                if (someQuerySmo.ToArray().Length == 0)
                {
                    await DisplayAlert("Внимание!", "Нет особой смены на выбранную дату!", "OK");
                    break;
                }
                // Deletion needs confirmation. On Хорошо the row is removed from the repository
                // and then from Smo_O, and both canvases are redrawn so the day no longer shows
                // it.
                if (await DisplayAlert("Внимание!", "Удалить особую смену - " + someQuerySmo.First().Opisanie + "\n На дату - " + someQuerySmo.First().Data + "?", "Хорошо", "Отмена"))
                {
                    App.BModelRepo.DeleteSmo(someQuerySmo.First());
                    AppGlobals.Smo_O.Remove(someQuerySmo.First());
                    KalendarCanvasReset();
                    KalendarDenCanvasReset();
                }
                break;
            case "Изменить":
                if (someQuery.ToArray().Length == 0)
                {
                    await DisplayAlert("Внимание!", "Нет перемещения на выбранную дату!", "OK");
                    break;
                }
                // The found assignment is passed with no worker and false, the same flag used for
                // adding a transfer.
                await Navigation.PushAsync(new NEPerevodi(someQuery.First(), null, CalendarState.VremiaKalendar, false));
                break;
            case "Удалить":
                if (someQuery.ToArray().Length == 0)
                {
                    await DisplayAlert("Внимание!", "Нет перемещения на выбранную дату!", "OK");
                    break;
                }
                // Same confirm, delete and redraw sequence as for a special shift, applied to the
                // assignment and P_O.
                if (await DisplayAlert("Внимание!", "Удалить перемещение " + someQuery.First().Opisanie + "?", "Хорошо", "Отмена"))
                {
                    App.BModelRepo.DeleteP(someQuery.First());
                    AppGlobals.P_O.Remove(someQuery.First());
                    KalendarCanvasReset();
                    KalendarDenCanvasReset();
                }
                break;
        }
    }
}
