/*
 * Edits a brigade's name. The constructor fills the entry from the given brigade. On accept, the
 * name is either saved to the database with a change time or put only into the in-memory brigade
 * array of CalendarState, and then the page closes.
 */
using System.Globalization;
using Scheduler.Models;


namespace AldeNor;

public partial class BrigadiEnter : ContentPage
{
    private Brigade EditB = null!;
    private Boolean SaveBaza;
    System.Globalization.DateTimeFormatInfo my_ru_Ru = new CultureInfo("ru-RU").DateTimeFormat;

    public BrigadiEnter(Brigade brigade, bool saveBaza)
    {
        InitializeComponent();
        EditB = brigade;
        SaveBaza = saveBaza;
        BrigadaNazvanie.Text = EditB.Nazvanie;
    }

    // Принять: новое название бригады в памяти (CalendarState) или в базе данных
    async private void BrigadaButtonVvod_Clicked(object sender, EventArgs e)
    {
        if (string.IsNullOrEmpty(BrigadaNazvanie.Text))
        {
            await DisplayAlert("Внимание!", "Введите название бригады!", "OK");
            return;
        }
        if (SaveBaza)
        {
            EditB.Nazvanie = BrigadaNazvanie.Text;
            EditB.Izmenen = DateTime.Now.ToString(my_ru_Ru);
            App.BModelRepo!.EditBOb(EditB);
        }
        else
        {
            // Nomer is 1-based, so brigade 1 sits at index 0; BMassivGrafik must be non-null here.
            CalendarState.BMassivGrafik[EditB.Nomer - 1].Nazvanie = BrigadaNazvanie.Text;
        }
        await this.Navigation.PopAsync();
    }
}
