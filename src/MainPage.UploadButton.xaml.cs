/*
 * Click handler that checks the signed-in author and the employee picked in SmeschikPicker, shows
 * an alert and stops at the first failed check, and otherwise awaits SmenschikUpload with the
 * picked employee.
 */
using System;
using System.Linq;
using System.Text.Json;
using Microsoft.Maui.Controls;
using Scheduler.Models;

namespace AldeNor
{
    public partial class MainPage : ContentPage
    {
        private async void SmenschikFromClient_Clicked(object sender, EventArgs e)
        {
            if (Clases.AppGlobals.Autor == null)
            {
                await DisplayAlert("Ошибка!", "Вы не вошли в аккаунт.", "OK");
                return;
            }

            if (SmeschikPicker.SelectedItem == null)
            {
                await DisplayAlert("Ошибка!", "Выберите работника!.", "OK");
                return;
            }

            // Only an IsOwn value of exactly 0 is rejected, so any other value passes this check.
            if (((Employee)SmeschikPicker.SelectedItem).IsOwn == 0)
            {
                await DisplayAlert("Ошибка!", "Работник является демонстрационным. Не выгружаем!.", "OK");
                return;
            }

            // The lookup matches on EmployeeKey and serves only as an existence check; the upload
            // below is given the picker's item, not this repository copy.
            Employee Smeschik = App.BModelRepo.GetAllS().FirstOrDefault(x => x.EmployeeKey == ((Employee)SmeschikPicker.SelectedItem).EmployeeKey);

            if (Smeschik == null)
            {
                await DisplayAlert("Ошибка!", "Нет такого работника в клиетской базе.", "OK");
                return;
            }

            await SmenschikUpload((Employee)SmeschikPicker.SelectedItem);
        }
    }
}
