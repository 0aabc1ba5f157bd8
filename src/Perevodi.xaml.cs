/*
 * Builds and manages one employee's combined timeline of assignments and special shifts.
 * Constructing the page fills the worker picker and selects a worker, which triggers a check that
 * the worker belongs to the signed-in account (or to none) and then a reload. The reload reads
 * assignments and scheduled shifts from App.BModelRepo, caches them in AppGlobals.P_O and
 * AppGlobals.Smo_O, and merges them into CalendarState.ListP_SMO sorted by start date, which the
 * list shows. The toolbar menu opens add or edit pages, or deletes the selected row from the
 * repository and the caches before reloading.
 */
namespace AldeNor;

using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Graphics.Platform;
using Microsoft.Maui.Controls.Shapes;
using Scheduler.Models;
using AldeNor.Clases;
using System.Net.Http.Json;
using System.Globalization;

public partial class Perevodi : ContentPage
{
  DateTimeFormatInfo myDTFI = new CultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat;
  DateTimeFormatInfo my_en_US = new CultureInfo("en-US").DateTimeFormat;
  DateTimeFormatInfo my_ru_Ru = new CultureInfo("ru-RU").DateTimeFormat;

  bool SaveEditP = true;

  Assignment NewP = new();
  Assignment EditP = new();

  public Perevodi()
	{
		InitializeComponent();
    // Selecting an index here raises SelectedIndexChanged, so the account check and the first list
    // load run from the constructor.
    SmeschikPickerItemsSource();
  }

  private void ContentPage_Appearing(object sender, EventArgs e)
  {
    // The page reloads on reappearing only when this shared flag is set, and it clears the flag so
    // later appearances skip the repository read.
    if (AppGlobals.P_Smo_Upload == true)
    {
      SmeschikPicker_SelectedIndexChanged(SmeschikPicker, EventArgs.Empty);
      AppGlobals.P_Smo_Upload = false;
    }
  }

  private async void SmeschikPicker_SelectedIndexChanged(object sender, EventArgs e)
  {
    // SelectedIndex is -1 while nothing is chosen, and then no work is done.
    if (SmeschikPicker.SelectedIndex != -1)
    {
      //Если это второй устройство, лишние данные удаляем и сообщение выводим
      if (((Employee)SmeschikPicker.SelectedItem).UserAccountId != 0 && ((AppGlobals.Autor == null) || (((Employee)SmeschikPicker.SelectedItem).UserAccountId != AppGlobals.Autor.Id)))
      {
        // The cached assignments are emptied and the list is pointed at the empty cache, so no
        // data from the blocked worker stays on screen.
        AppGlobals.P_O.Clear();
        PerevodiListViev.ItemsSource = AppGlobals.P_O;
        await DisplayAlert("Ошибка!", "Работник зарегистрирован под другим аккаунтом. \nВы сами являетесь подписчиком.", "OK");
        return;
      }
      //Конец если это второй устройство, лишние данные удаляем и сообщение выводим

      PerevodiListItemsSource();
    }
  }

  private void PerevodTipPicker_SelectedIndexChanged(object sender, EventArgs e)
  {

  }

  private void PerevodGrafikPicker_SelectedIndexChanged(object sender, EventArgs e)
  {

  }

  private void PerevodBrigadaPicker_SelectedIndexChanged(object sender, EventArgs e)
  {

  }

  private void PerevodSwitchPervod_Toggled(object sender, ToggledEventArgs e)
  {

  }

  public void SmeschikPickerItemsSource()
  {
    SmeschikPicker.ItemsSource = AppGlobals.Workers;
    SmeschikPicker.ItemDisplayBinding = new Binding("Nazvanie");
    SmeschikPicker.HorizontalTextAlignment = TextAlignment.Center;

    if (SmeschikPicker.Items != null)
    {
      // Prefers the worker held in AppGlobals.S_Select, matched by EmployeeKey, and falls back to
      // the first worker when S_Select is null or no worker has that key.
      if (AppGlobals.S_Select != null)
      {
        var query2 = from x in AppGlobals.Workers
                     where x.EmployeeKey == AppGlobals.S_Select.EmployeeKey
                     select x;

        if (query2.FirstOrDefault() != null)
        {
          // The matched element is taken from Workers itself, so IndexOf returns its position
          // there.
          int smenschik = AppGlobals.Workers.IndexOf(query2.FirstOrDefault());
          SmeschikPicker.SelectedIndex = smenschik;
        }
        else SmeschikPicker.SelectedIndex = 0;
      }
      else SmeschikPicker.SelectedIndex = 0; //По умолчанию выбираем первого работника
    }
  }

  public void TipPickerItemsSource()
  {
  }

  public void PerevodiListItemsSource()
  {
    if (SmeschikPicker.SelectedIndex != -1)
    {
      // Keeps only the selected worker's assignments, ordered by the Sozdan string parsed with
      // ru-RU conventions (day before month). The query is deferred, so the loops below each rerun
      // the read and the sort.
      var query = from todo in App.BModelRepo.GetAllP().Where(todo => todo.EmployeeId == ((Employee)SmeschikPicker.SelectedItem).EmployeeKey)
                  orderby DateTime.Parse(todo.Sozdan, my_ru_Ru)
                  select todo;

      AppGlobals.P_O.Clear();
      foreach (Assignment todo in query)
      {
        AppGlobals.P_O.Add(todo);
      }

      //Добавили смены
      var query3 = from todo in App.BModelRepo.GetAllSmo().Where(todo => todo.EmployeeId == ((Employee)SmeschikPicker.SelectedItem).EmployeeKey)
                   select todo;

      // The scheduled-shift cache for this worker is rebuilt alongside P_O, and the edit and
      // delete actions look up originals in both caches.
      AppGlobals.Smo_O.Clear();
      foreach (ScheduledShift todo in query3)
      {
        AppGlobals.Smo_O.Add(todo);
      }
      //Конец Добавили смены

      CalendarState.ListP_SMO.Clear();

      // Each assignment becomes a row with ScheduledShiftId 0 and an empty Tsvet. Its
      // AssignmentKey is how edit and delete find it again in P_O.
      foreach (Assignment todo in query)
      {
        CalendarState.ListP_SMO.Add(new AssignmentShift()
        {
          Id = todo.Id,
          AssignmentKey = todo.AssignmentKey,
          ScheduledShiftId = 0,
          Unikal = todo.Unikal,
          Sozdan = todo.Sozdan,
          Izmenen = todo.Izmenen,
          Otschet = todo.Otschet,
          Okonchan = todo.Okonchan,
          IsOwn = todo.IsOwn,
          Tsvet = "",
          Kind = todo.Kind,
          Opisanie = todo.Opisanie
        });
      }
      // Each scheduled shift becomes a one-day row: Data is used as both start and end,
      // AssignmentKey is 0, and Kind is 1000. That value is what the menu uses to tell special
      // shifts from assignments.
      foreach (ScheduledShift todo in query3)
      {
        CalendarState.ListP_SMO.Add(new AssignmentShift()
        {
          Id = todo.Id,
          AssignmentKey = 0,
          ScheduledShiftId = todo.ScheduledShiftKey,
          Unikal = todo.Unikal,
          Sozdan = todo.Sozdan,
          Izmenen = todo.Izmenen,
          Otschet = todo.Data,
          Okonchan = todo.Data,
          IsOwn = todo.IsOwn,
          Tsvet = todo.Tsvet,
          Kind = 1000,
          Opisanie = todo.Opisanie
        });
      }

      // Both kinds are merged into one list ordered by start date. For example, a shift on 05.03
      // lands between assignments starting on 01.03 and 10.03.
      CalendarState.ListP_SMO = CalendarState.ListP_SMO.OrderBy(x => DateTime.Parse(x.Otschet, my_ru_Ru)).ToList();

      PerevodiListViev.ItemsSource = CalendarState.ListP_SMO;


      CalendarState.SmenschikPerevod = (Employee)SmeschikPicker.SelectedItem;

      // Sets the range to the whole current year. For 15 March 2024, DayOfYear is 75, so
      // AddDays(-74) gives 1 January 2024, and one year less a day gives 31 December 2024.
      DateTime nachalo = DateTime.Now.Date;
      CalendarState.VremiaPerevodNachalo = nachalo.AddDays(-DateTime.Now.Date.DayOfYear + 1);
      CalendarState.VremiaPerevodKonets = CalendarState.VremiaPerevodNachalo.AddYears(1).AddDays(-1);

      PerevodiCanvasReset();
    }
  }

  public void GrafikPickerItemsSource()
  {
  }

  public void BrigadaPickerItemsSource()
  {
  }

  private void PerevodiCanvasReset()
  {
  }

  async void PerevodToolbarItem_Clicked(object sender, EventArgs e)
  {
    string n = "";

    // Edit and delete are offered only while a row is selected. Closing the sheet returns text
    // that matches no case, so nothing happens.
    if (PerevodiListViev.SelectedItem != null) n = await DisplayActionSheet("Действия с перемещениями и особыми сменами", "Закрыть", null, "Добавить перемещение", "Добавить выходные", "Добавить особую смену", "Изменить", "Удалить");
    else n = await DisplayActionSheet("Действия с перемещениями и особыми сменами", "Закрыть", null, "Добавить перемещение", "Добавить выходные", "Добавить особую смену");

    switch (n)
    {
      case "Добавить перемещение":
        //Добавляем
        if (SmeschikPicker.SelectedItem != null)
        {
          // A null Assignment opens NEPerevodi for a new entry. The last argument is all that
          // separates adding a transfer (false) from adding days off (true).
          await Navigation.PushAsync(new NEPerevodi((Assignment)null, (Employee)SmeschikPicker.SelectedItem, DateTime.Now, false));
        }
        else await Navigation.PushAsync(new NEPerevodi((Assignment)null, (Employee)null, DateTime.Now, false));
        //Конец Добавляем
        break;

      case "Добавить выходные":
        //Добавляем
        if (SmeschikPicker.SelectedItem != null)
        {
          await Navigation.PushAsync(new NEPerevodi((Assignment)null, (Employee)SmeschikPicker.SelectedItem, DateTime.Now, true));
        }
        else await Navigation.PushAsync(new NEPerevodi((Assignment)null, (Employee)null, DateTime.Now, true));
        //Конец Добавляем
        break;

      case "Добавить особую смену":
        //Добавляем
        if (SmeschikPicker.SelectedItem != null)
        {
          // A null ScheduledShift opens the special-shift page for a new entry, prefilled with the
          // selected worker when there is one.
          await Navigation.PushAsync(new NESmenaOsobaia((ScheduledShift)null, (Employee)SmeschikPicker.SelectedItem, DateTime.Now));
        }
        else await Navigation.PushAsync(new NESmenaOsobaia((ScheduledShift)null, (Employee)null, DateTime.Now));
        //Конец Добавляем
        break;

      case "Изменить":
        //Изменяем
        if (PerevodiListViev.SelectedItem != null)
        {
          // A row that does not have Kind 1000 came from an Assignment, so its original is found
          // in P_O by AssignmentKey. Otherwise it came from a ScheduledShift and is found in Smo_O
          // by ScheduledShiftId.
          if (((AssignmentShift)PerevodiListViev.SelectedItem).Kind != 1000)
          {
            var query = from todo in AppGlobals.P_O
                        where todo.AssignmentKey == ((AssignmentShift)PerevodiListViev.SelectedItem).AssignmentKey
                        select todo;

            await Navigation.PushAsync(new NEPerevodi(query.First(), null, DateTime.Now, false));
          }
          else
          {
            var query = from todo in AppGlobals.Smo_O
                        where todo.ScheduledShiftKey == ((AssignmentShift)PerevodiListViev.SelectedItem).ScheduledShiftId
                        select todo;

            await Navigation.PushAsync(new NESmenaOsobaia(query.First(), null, DateTime.Now));
          }
        }
        else await DisplayAlert("Внимание!", "Выберите для изменения!", "OK");
        //Конец Изменяем
        break;

      case "Удалить":
        //Удаляем
        if (PerevodiListViev.SelectedItem != null)
        {
          bool answer = false;
          // The confirmation text follows Kind: 0 transfer, 1 day off, 2 vacation, 3 sick leave,
          // 1000 special shift. Any other Kind leaves answer false, so nothing is deleted.
          switch (((AssignmentShift)PerevodiListViev.SelectedItem).Kind)
          {
            case 0:
              answer = await DisplayAlert("Внимание!", "Удалить перевод?", "Хорошо", "Отмена");
              break;

            case 1:
              answer = await DisplayAlert("Внимание!", "Удалить отгул?", "Хорошо", "Отмена");
              break;

            case 2:
              answer = await DisplayAlert("Внимание!", "Удалить отпуск?", "Хорошо", "Отмена");
              break;

            case 3:
              answer = await DisplayAlert("Внимание!", "Удалить больничный?", "Хорошо", "Отмена");
              break;

            case 1000:
              answer = await DisplayAlert("Внимание!", "Удалить особую смену?", "Хорошо", "Отмена");
              break;
          }

          if (answer == true)
          {
            CalendarState.KalendarCanvasReset = true;
            if (((AssignmentShift)PerevodiListViev.SelectedItem).Kind != 1000)
            {
              var query = from todo in AppGlobals.P_O
                          where todo.AssignmentKey == ((AssignmentShift)PerevodiListViev.SelectedItem).AssignmentKey
                          select todo;

              // The entry is removed from the repository first and then from the cache. The reload
              // that follows rebuilds every list from the repository, so the row disappears from
              // the screen.
              App.BModelRepo.DeleteP(query.First());
              AppGlobals.P_O.Remove(query.First());

              PerevodiListItemsSource();
              SaveEditP = true;
            }
            else
            {
              var query3 = from todo in AppGlobals.Smo_O
                           where todo.ScheduledShiftKey == ((AssignmentShift)PerevodiListViev.SelectedItem).ScheduledShiftId
                           select todo;

              // Special shifts follow the same order as assignments: repository delete, cache
              // removal, then a full reload.
              App.BModelRepo.DeleteSmo(query3.First());
              AppGlobals.Smo_O.Remove(query3.First());

              PerevodiListItemsSource();
              SaveEditP = true;
            }
          }
        }
        else await DisplayAlert("Внимание!", "Выберите для удаления!", "OK");
        //Конец Удаляем
        break;
    }
  }
}
