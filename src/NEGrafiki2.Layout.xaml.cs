/*
 * Builds the page in code: a scrolling column with the save button, a mode picker, the custom and
 * standard template sections, three tappable canvases in an absolute layout and a comment editor,
 * wired to the handlers in the other partial files. Each canvas drawable is added to the page
 * resources, then read back when its GraphicsView is created.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using AldeNor.Drawables;

namespace AldeNor
{
    public partial class NEGrafiki2 : ContentPage
    {
        ToolbarItem SpravkaToolbarItem;
        VerticalStackLayout PerevodGrafik;
        Button GrafikButtonAdd;
        Label PerevodGrafikiLabel;
        Picker PerevodGrafikiPicker;
        VerticalStackLayout PerevodTipPerevodNew;
        Entry GrafikNazvanie;
        DatePicker datePickerNachaloNew;
        Label PerevodGrafikLabelNew;
        Picker PerevodGrafikPickerNew;
        Label OpisanieGrafikLabelNew;
        Label ShablonGrafikLabelNew;
        Button ShablonButtonAdd;
        Picker PickerDenPoShabNew;
        VerticalStackLayout PerevodTipPerevodStandart;
        Picker PerevodGrafikPickerStandart;
        Label OpisanieStandartLabel;
        Picker PickerDenPoShabStandart;
        AbsoluteLayout ShablonGrafikAbsoluteLayout2;
        GraphicsView ShablonGrafikCanvas;
        GraphicsView SmeniGrafikCanvas;
        GraphicsView VichodnieGrafikCanvas;
        Editor GrafikOpisanie;

        private void InitializeComponent()
        {
            Appearing += ContentPage_Appearing;

            var shablonGrafikDrawable = new ShablonGrafikDrawable();
            var smeniGrafikDrawable = new SmeniGrafikDrawable();
            var vichodnieGrafikDrawable = new VichodnieGrafikDrawable();
            Resources.Add("ShablonGrafikdrawable", shablonGrafikDrawable);
            Resources.Add("SmeniGrafikdrawable", smeniGrafikDrawable);
            Resources.Add("VichodnieGrafikdrawable", vichodnieGrafikDrawable);

            SpravkaToolbarItem = new ToolbarItem
            {
                Text = "Справка",
                IconImageSource = ImageSource.FromFile("help.png")
            };
            SpravkaToolbarItem.Clicked += SpravkaToolbarItem_Clicked;
            ToolbarItems.Add(SpravkaToolbarItem);

            PerevodGrafik = new VerticalStackLayout
            {
                WidthRequest = 400,
                Spacing = 10,
                Padding = new Thickness(0, 10, 10, 0),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center
            };

            var knopkiLayout = new HorizontalStackLayout
            {
                Spacing = 25,
                Padding = new Thickness(0, 0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.End
            };
            GrafikButtonAdd = new Button { Text = "Сохранить" };
            GrafikButtonAdd.Clicked += GrafikButtonAdd_Clicked;
            knopkiLayout.Children.Add(GrafikButtonAdd);
            PerevodGrafik.Children.Add(knopkiLayout);

            PerevodGrafikiLabel = new Label
            {
                Text = "Выберите график из",
                HorizontalOptions = LayoutOptions.Center
            };
            PerevodGrafik.Children.Add(PerevodGrafikiLabel);

            PerevodGrafikiPicker = new Picker { HorizontalOptions = LayoutOptions.Center };
            PerevodGrafikiPicker.SelectedIndexChanged += PerevodGrafikiPicker_SelectedIndexChanged;
            PerevodGrafik.Children.Add(PerevodGrafikiPicker);

            #region Новый график
            PerevodTipPerevodNew = new VerticalStackLayout
            {
                Spacing = 5,
                Padding = new Thickness(0, 0),
                HorizontalOptions = LayoutOptions.Center
            };

            GrafikNazvanie = new Entry
            {
                Placeholder = "Название графика",
                MaxLength = 100,
                HorizontalOptions = LayoutOptions.Center
            };
            PerevodTipPerevodNew.Children.Add(GrafikNazvanie);

            PerevodTipPerevodNew.Children.Add(new Label
            {
                Text = "Дата начала остлеживания графика",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            });

            datePickerNachaloNew = new DatePicker
            {
                Format = "dd, MMMM, yyyy",
                HorizontalOptions = LayoutOptions.Center
            };
            PerevodTipPerevodNew.Children.Add(datePickerNachaloNew);

            PerevodGrafikLabelNew = new Label
            {
                Text = "Выберите шаблон для графика",
                HorizontalOptions = LayoutOptions.Center
            };
            PerevodTipPerevodNew.Children.Add(PerevodGrafikLabelNew);

            PerevodGrafikPickerNew = new Picker
            {
                HorizontalOptions = LayoutOptions.Center,
                MaximumWidthRequest = 360
            };
            PerevodGrafikPickerNew.SelectedIndexChanged += ShablonPicker_SelectedIndexChanged;
            PerevodTipPerevodNew.Children.Add(PerevodGrafikPickerNew);

            OpisanieGrafikLabelNew = new Label
            {
                Text = "",
                HorizontalOptions = LayoutOptions.Center
            };
            PerevodTipPerevodNew.Children.Add(OpisanieGrafikLabelNew);

            ShablonGrafikLabelNew = new Label
            {
                Text = "Или создайте свой шаблон для графика",
                HorizontalOptions = LayoutOptions.Center
            };
            PerevodTipPerevodNew.Children.Add(ShablonGrafikLabelNew);

            ShablonButtonAdd = new Button { Text = "Создать свой шаблон" };
            ShablonButtonAdd.Clicked += ShablonButtonAdd_Clicked;
            PerevodTipPerevodNew.Children.Add(ShablonButtonAdd);

            PerevodTipPerevodNew.Children.Add(new Label
            {
                Text = "Выберите сутки работы бригад по графику",
                HorizontalOptions = LayoutOptions.Center
            });

            PickerDenPoShabNew = new Picker { HorizontalOptions = LayoutOptions.Center };
            PickerDenPoShabNew.SelectedIndexChanged += PickerDenPoShabNew_SelectedIndexChanged;
            PerevodTipPerevodNew.Children.Add(PickerDenPoShabNew);

            PerevodGrafik.Children.Add(PerevodTipPerevodNew);
            #endregion

            #region Стандартный график
            PerevodTipPerevodStandart = new VerticalStackLayout
            {
                Spacing = 5,
                Padding = new Thickness(0, 0),
                HorizontalOptions = LayoutOptions.Center
            };

            PerevodTipPerevodStandart.Children.Add(new Label
            {
                Text = "Выберите график из списка, соответствующий циклу работы бригад вашего графика",
                HorizontalOptions = LayoutOptions.Center
            });

            PerevodGrafikPickerStandart = new Picker
            {
                HorizontalOptions = LayoutOptions.Center,
                MaximumWidthRequest = 360
            };
            PerevodGrafikPickerStandart.SelectedIndexChanged += PerevodGrafikPickerStandart_SelectedIndexChanged;
            PerevodTipPerevodStandart.Children.Add(PerevodGrafikPickerStandart);

            OpisanieStandartLabel = new Label
            {
                Text = "",
                HorizontalOptions = LayoutOptions.Center
            };
            PerevodTipPerevodStandart.Children.Add(OpisanieStandartLabel);

            PerevodTipPerevodStandart.Children.Add(new Label
            {
                Text = "Выберите сутки работы бригад по графику",
                HorizontalOptions = LayoutOptions.Center
            });

            PickerDenPoShabStandart = new Picker { HorizontalOptions = LayoutOptions.Center };
            PickerDenPoShabStandart.SelectedIndexChanged += PickerDenPoShabStandart_SelectedIndexChanged;
            PerevodTipPerevodStandart.Children.Add(PickerDenPoShabStandart);

            PerevodGrafik.Children.Add(PerevodTipPerevodStandart);
            #endregion

            #region Графические представления
            ShablonGrafikAbsoluteLayout2 = new AbsoluteLayout
            {
                Margin = new Thickness(5),
                WidthRequest = 400
            };

            ShablonGrafikCanvas = new GraphicsView
            {
                Drawable = (IDrawable)Resources["ShablonGrafikdrawable"],
                WidthRequest = 480,
                HorizontalOptions = LayoutOptions.Center
            };
            AbsoluteLayout.SetLayoutBounds(ShablonGrafikCanvas, new Rect(0, 0, -1, -1));
            var shablonTap = new TapGestureRecognizer();
            shablonTap.Tapped += TapShablonGrafikdrawable;
            ShablonGrafikCanvas.GestureRecognizers.Add(shablonTap);
            ShablonGrafikAbsoluteLayout2.Children.Add(ShablonGrafikCanvas);

            SmeniGrafikCanvas = new GraphicsView
            {
                Drawable = (IDrawable)Resources["SmeniGrafikdrawable"],
                WidthRequest = 400,
                HorizontalOptions = LayoutOptions.Center
            };
            var smeniTap = new TapGestureRecognizer();
            smeniTap.Tapped += TapSmeniGrafikdrawable;
            SmeniGrafikCanvas.GestureRecognizers.Add(smeniTap);
            ShablonGrafikAbsoluteLayout2.Children.Add(SmeniGrafikCanvas);

            VichodnieGrafikCanvas = new GraphicsView
            {
                Drawable = (IDrawable)Resources["VichodnieGrafikdrawable"],
                WidthRequest = 400,
                HorizontalOptions = LayoutOptions.Center
            };
            var vichodnieTap = new TapGestureRecognizer();
            vichodnieTap.Tapped += TapVichodnieGrafikdrawable;
            VichodnieGrafikCanvas.GestureRecognizers.Add(vichodnieTap);
            ShablonGrafikAbsoluteLayout2.Children.Add(VichodnieGrafikCanvas);

            PerevodGrafik.Children.Add(ShablonGrafikAbsoluteLayout2);
            #endregion

            GrafikOpisanie = new Editor
            {
                Placeholder = "Комментарий",
                HeightRequest = 80,
                MaxLength = 1000
            };
            PerevodGrafik.Children.Add(GrafikOpisanie);

            Content = new ScrollView { Content = PerevodGrafik };
        }
    }
}
