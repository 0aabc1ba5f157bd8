/*
 * Handles the schedule toolbar button. It checks that a worker is selected and belongs to the
 * signed-in account, then finds the work group assigned on the selected calendar day and that
 * day's holidays. It shows an action sheet whose options depend on what was found, then runs the
 * chosen action: opening a page, deleting the group, or publishing it. It reads the selected date
 * and worker from CalendarState and the worker from SmeschikPicker.
 */
using AldeNor.Clases;
using Scheduler.Models;

namespace AldeNor;

public partial class MainPage : ContentPage
{
    
    private async void GrafikToolbarItem_Clicked(object sender, EventArgs e)
    {
        // Both the calendar's current worker and the picker selection must be set, because the
        // picker item is cast to Employee below.
        if (CalendarState.SmencchikKalendar == null || SmeschikPicker.SelectedItem == null)
        {
            await DisplayAlert("Внимание!", "Не выбран работник!", "OK");
        }
        else
        {
            string otvet = "";
            // A worker with a nonzero UserAccountId is accepted only when the signed-in account
            // has that same Id. For example, UserAccountId 5 passes with Autor.Id 5 but is
            // rejected with Autor null or Autor.Id 7. UserAccountId 0 always passes.
            if(((Employee)SmeschikPicker.SelectedItem).UserAccountId != 0 && (AppGlobals.Autor == null || ((Employee)SmeschikPicker.SelectedItem).UserAccountId != AppGlobals.Autor.Id))
            {
                AppGlobals.P_O.Clear();
                await DisplayAlert("Ошибка!", "Работник зарегистрирован под другим аккаунтом. \nВы сами являетесь подписчиком.", "OK");
                return;
            }
            // ShiftDay works out, for the selected date and worker, whether an assignment exists
            // (ZaprosNePustoi), its group key (GrafikIdG) and the shift state.
            ShiftDay den = new(CalendarState.VremiaKalendar, CalendarState.SmencchikKalendar);
            // The query is deferred, so its filter runs again on each Count or First call below.
            var grafiki = from g in App.BModelRepo.GetAllG() where den.ZaprosNePustoi && g.WorkGroupKey == den.GrafikIdG select g;
            // Keeps holidays on the selected date in the assigned group with Kind 1 or 2, ordered
            // by date. Data text that RuDateFormat cannot parse throws here.
            var prazdniki = from p in App.BModelRepo.GetAllPr() where DateTime.Parse(p.Data, RuDateFormat) == den.DataDen && p.WorkGroupId == den.GrafikIdG select p into pr where pr.Kind==1 || pr.Kind == 2 orderby DateTime.Parse(pr.Data, RuDateFormat) select pr;
            
            // With no group, only "list" and "add" are offered. With a group, the edit, calendar
            // and publish options are added. "Изменить праздник" is offered only when a matching
            // holiday falls on this day.
            if (grafiki.Count() != 0)
            {
                if(prazdniki.Count() != 0)
                otvet = await DisplayActionSheet("График на " + CalendarState.VremiaKalendar.ToString("D"), "Закрыть", null, "Список графиков", "Добавить", "Изменить", "Удалить", "Изменить смену", "Производственный календарь", "Изменить праздник", "Опубликовать график");
                else
                    otvet = await DisplayActionSheet("График на " + CalendarState.VremiaKalendar.ToString("D"), "Закрыть", null, "Список графиков", "Добавить", "Изменить", "Удалить", "Изменить смену", "Производственный календарь", "Опубликовать график");
            }
            else
            {
                otvet = await DisplayActionSheet("График на " + CalendarState.VremiaKalendar.ToString("D"), "Закрыть", null, "Список графиков", "Добавить");
            }

            // The answer is compared with each option in turn. "Закрыть" or dismissing the sheet
            // matches none, so nothing happens.
            if (otvet == "Список графиков")
            {
                await Navigation.PushAsync(new Grafiki());
            }

            if (otvet == "Добавить")
            {
                // Passing null opens the group editor for a new group.
                await Navigation.PushAsync(new NEGrafiki2(null));
            }
    
            if (otvet == "Изменить")
            {
                if(grafiki.Count() == 0)
                    await DisplayAlert("Внимание!", "Нет перевода на график на выбранную дату!", "OK");
                else
                    await Navigation.PushAsync(new NEGrafiki2(grafiki.First()));
            }

            if (otvet == "Изменить смену")
            {
                if (grafiki.Count() == 0)
                    await DisplayAlert("Внимание!", "Нет перевода на график на выбранную дату!", "OK");
                else
                {
                    // When den.Smena is false, the assigned group has no shift on this date.
                    if (!den.Smena)
                    {
                        await DisplayAlert("Внимание!", "Нет смены графика на выбранную дату!", "OK");
                        return;
                    }
                    // The shift is looked up by the group key and shift key that ShiftDay worked
                    // out.
                    var smeni = from sm in App.BModelRepo.GetAllSm() where sm.WorkGroupId == den.GrafikIdG && sm.ShiftKey == den.SmenaIdSm select sm;
                    await Navigation.PushAsync(new SmeniEnter(smeni.First(), true, true, grafiki.First(), true));

                }
            }

            if (otvet == "Удалить")
            {
                if(grafiki.Count() == 0)
                    await DisplayAlert("Внимание!", "Нет перевода на график на выбранную дату!", "OK");
                else if (await DisplayAlert("Внимание!", "Удалить график " + grafiki.First().Nazvanie + "?", "Хорошо", "Отмена"))
                {
                    // The group is removed from the repository and from the shared G_O list, then
                    // both calendar canvases are invalidated so they redraw.
                    App.BModelRepo.DeleteG(grafiki.First());
                    AppGlobals.G_O.Remove(grafiki.First());
                    KalendarCanvasReset();
                    KalendarDenCanvasReset();
                }
            }

            if (otvet == "Производственный календарь")
            {
                if(grafiki.Count() == 0)
                    await DisplayAlert("Внимание!", "Нет перевода на график на выбранную дату!", "OK");
                else
                    await Navigation.PushAsync(new Prazdniki());
            }

            if (otvet == "Изменить праздник")
            {
                if (prazdniki.Count() == 0)
                    await DisplayAlert("Внимание!", "Выберите день производственного календаря для изменения!", "OK");
                else
                    await Navigation.PushAsync(new HolidayEditPage(prazdniki.First()));
            }

            if (otvet == "Опубликовать график")
            {
                // Publishing requires a signed-in account, and this is checked before the group.
                if (AppGlobals.Autor == null)
                    await DisplayAlert("", "Вы не вошли в аккаунт.", "OK");
                else
                {
                    if(grafiki.Count() == 0)
                        await DisplayAlert("Внимание!", "Нет перевода на график на выбранную дату!", "OK");
                    else
                        await Navigation.PushAsync(new PublicG(grafiki.First()));
                }
            }
        }
    }
}
