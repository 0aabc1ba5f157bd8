/*
 * Shows the shift patterns held in the shared AppGlobals.Sh_O collection. Selecting one stores it
 * in CalendarState.ShablonShablon and redraws the canvas. The toolbar action sheet opens
 * NEShabloni to add a pattern (passing null) or edit the selected one. It can also delete the
 * selected pattern after confirmation, first from App.BModelRepo and then from the shared
 * collection.
 */
using Microsoft.Maui.Dispatching;
using AldeNor.Clases;
using Scheduler.Models;
using AldeNor.Drawables;

namespace AldeNor;

public partial class Shabloni : ContentPage
{
    #region var
    System.Globalization.DateTimeFormatInfo myDTFI = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.Name).DateTimeFormat;
    System.Globalization.DateTimeFormatInfo my_en_US = new System.Globalization.CultureInfo("en-US").DateTimeFormat;
    private bool SaveEditSh = true;
    private ShiftPattern NewSh = new ShiftPattern();
    /// <summary>
    /// Holds the selected pattern handed to NEShabloni for editing.
    /// </summary>
    private ShiftPattern EditSh = new ShiftPattern();

    int[,] TriGada;
    int VisotaStrokGrafik = 37;
    int VisotaStrokSravnenie = 29;
    #endregion

    public Shabloni()
	{
		InitializeComponent();
        ShabloniPickerItemsSource();

    }
    public void ShabloniPickerItemsSource()
    {
        // Binds to the shared collection object itself, so removals made elsewhere act on the same
        // list the view shows.
        ShabloniListViev.ItemsSource = AppGlobals.Sh_O;
    }


    #region Canvas
    private void ShablonCanvasReset()
    {
        // Asks the canvas to redraw, so its drawable runs again after the selection changes.
        ShablonCanvas.Invalidate();
    }
    #endregion

    #region ControlEvents




    private void ShabloniListViev_ItemSelected(object sender, SelectionChangedEventArgs e)
    {
        // Only the first selected item is used. An empty selection is ignored, so the stored
        // pattern and canvas keep the last choice.
        var item = e.CurrentSelection.FirstOrDefault();
        if (item != null)
        {
            CalendarState.ShablonShablon = (ShiftPattern)item;
            ShablonCanvasReset();
        }
    }

    private async void ShablonToolbarItem_Clicked(object sender, EventArgs e)
    {

        // Returns the tapped button's text. Dismissing or choosing the close button matches no
        // case and falls to default.
        string action = await DisplayActionSheet("Действия с шаблоном", "Закрыть", null, "Добавить", "Изменить", "Удалить");
        switch (action)
        {
            case "Добавить":
                await Navigation.PushAsync(new NEShabloni(null));
                break;
            case "Изменить":
                if (ShabloniListViev.SelectedItem == null)
                {
                    await DisplayAlert("Внимание!", "Выберите шаблон для изменения!", "OK");
                    return;
                }
                else
                {
                    EditSh = (ShiftPattern)ShabloniListViev.SelectedItem;
                    // Clearing the selection raises ItemSelected with no item, which the handler
                    // ignores.
                    ShabloniListViev.SelectedItem = null;
                    await Navigation.PushAsync(new NEShabloni(EditSh));
                }
                break;

            case "Удалить":
                if (ShabloniListViev.SelectedItem == null)
                {
                    await DisplayAlert("Внимание!", "Выберите шаблон для удаления!", "OK");
                    return;
                }
                if (ShabloniListViev.SelectedItem != null)
                {
                    bool answer = await DisplayAlert("Внимание!", "Удалить шаблон " + ((ShiftPattern)ShabloniListViev.SelectedItem).Nazvanie + " ? ", "Хорошо", "Отмена");
                    if (answer)
                    {
                        // The repository deletes first, then the in-memory collection drops the
                        // same selected reference.
                        App.BModelRepo.DeleteShOb((ShiftPattern)ShabloniListViev.SelectedItem);
                        AppGlobals.Sh_O.Remove((ShiftPattern)ShabloniListViev.SelectedItem);

                        SaveEditSh = true;
                    }
                }
                break;
            default:
                break;
        }

    }

    #endregion

}
