/*
 * Lists the shared workers and mirrors each selection change into a global employee list, flagging
 * that a choice exists.
 */
using AldeNor.Clases;
using Scheduler.Models;

namespace AldeNor;

public partial class SVibor : ContentPage
{
	public SVibor()
	{
		InitializeComponent();

		SravneniePickerItemsSource();
	}
    public void SravneniePickerItemsSource()
    {
		SmenschikiListViev.ItemsSource = AppGlobals.Workers;

    }
    private void SmenschikiListViev_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
		var t = e.CurrentSelection;
		// Clearing first keeps the list equal to the current selection, not earlier picks.
		AppGlobals.SmencchikiSravnenieVibor.Clear();
        foreach (var item in t)
        {
            AppGlobals.SmencchikiSravnenieVibor.Add((Employee)item);
        }
        AppGlobals.SravnenieVibor = true;
	}
}
