/*
 * Fills the PerevodGrafikPickerStandart picker with a fixed list of standard shift-schedule names
 * in Russian, centres their text and preselects the first entry.
 */
namespace AldeNor
{
    public partial class NEGrafiki2 : Microsoft.Maui.Controls.ContentPage
    {
        public void GrafikPickerStandartItemsSource()
        {
            PerevodGrafikPickerStandart.HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.Center;
            // Clearing first lets the method run again without adding the entries twice.
            PerevodGrafikPickerStandart.Items.Clear();
            // The order of these Add calls sets each entry's index, so inserting or reordering
            // entries shifts the index of every later item.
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

            if (PerevodGrafikPickerStandart.Items != null)
            {
                // Setting index 0 shows the first schedule at once, instead of the picker's
                // default of -1, which means no selection.
                PerevodGrafikPickerStandart.SelectedIndex = 0;
            }
        }
    }
}
