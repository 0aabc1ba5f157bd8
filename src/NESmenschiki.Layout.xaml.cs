/*
 * Builds the page's whole interface in code: a save button, worker name and detail fields, a start
 * date, and a switch-led block of schedule and crew pickers above two tappable canvases. Each
 * control is kept in a field and its events go to this partial class's handlers.
 */
using AldeNor.Drawables;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace AldeNor;

public partial class NESmenschiki : ContentPage
{
    ToolbarItem SpravkaToolbarItem;
    HorizontalStackLayout SmenschikButton;
    Button SmenschikButtonAdd;
    Entry SmenschikNazvanie;
    Label MoreData;
    VerticalStackLayout VerticalStackLayoutMoreData;
    Entry SmenschikImia;
    Entry SmenschikFamilia;
    Editor SmenschikOpisanie;
    Label SmenschikLabel;
    DatePicker SmenschikdatePicker;
    HorizontalStackLayout SwitchPerevod;
    Switch PerevodSwitchPervod;
    VerticalStackLayout PerevodGrafik;
    Label PerevodGrafikiLabel;
    Picker PerevodGrafikiPicker;
    VerticalStackLayout PerevodTipPerevod;
    Picker PerevodGrafikPicker;
    Label OpisanieGrafikLabel;
    Picker PerevodBrigadaPicker;
    VerticalStackLayout PerevodTipPerevodStandart;
    Picker PerevodGrafikPickerStandart;
    Label OpisanieStandartLabel;
    Picker PerevodBrigadaPickerStandart;
    Picker PickerDenPoShabStandart;
    /// <summary>
    /// Stacks both canvases; the second sits at y=240, just below the first's 240-high request.
    /// </summary>
    AbsoluteLayout ShablonGrafikAbsoluteLayout2;
    GraphicsView ShablonGrafikCanvas;
    GraphicsView SmeniGrafikCanvas;

    /// <summary>
    /// Drawables are added to Resources first because the canvases look them up by key.
    /// </summary>
    private void InitializeComponent()
    {
        Appearing += ContentPage_Appearing;
        Resources.Add("ShablonGrafikdrawable", new ShablonGrafikDrawable());
        Resources.Add("SmeniGrafikdrawable", new SmeniGrafikDrawable());

        SpravkaToolbarItem = new ToolbarItem
        {
            Text = "Справка",
            IconImageSource = ImageSource.FromFile("help.png")
        };
        SpravkaToolbarItem.Clicked += SpravkaToolbarItem_Clicked;
        ToolbarItems.Add(SpravkaToolbarItem);

        var mainLayout = new VerticalStackLayout
        {
            WidthRequest = 400,
            Spacing = 10,
            Padding = new Thickness(10, 10, 10, 0),
            VerticalOptions = LayoutOptions.Start
        };

        SmenschikButton = new HorizontalStackLayout
        {
            Spacing = 5,
            HorizontalOptions = LayoutOptions.Center
        };
        SmenschikButtonAdd = new Button
        {
            Text = "Сохранить"
        };
        SmenschikButtonAdd.Clicked += SmenschikButtonAdd_Clicked;
        SmenschikButton.Add(SmenschikButtonAdd);
        mainLayout.Add(SmenschikButton);

        SmenschikNazvanie = new Entry
        {
            Placeholder = "Отображаемое название работника",
            MaxLength = 100
        };
        mainLayout.Add(SmenschikNazvanie);

        MoreData = new Label
        {
            Text = "",
            TextColor = Colors.Blue,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        };
        var moreDataTap = new TapGestureRecognizer();
        moreDataTap.Tapped += TapLabelMoreData;
        MoreData.GestureRecognizers.Add(moreDataTap);
        mainLayout.Add(MoreData);

        VerticalStackLayoutMoreData = new VerticalStackLayout
        {
            Spacing = 5,
            Padding = new Thickness(0, 0)
        };
        SmenschikImia = new Entry
        {
            Placeholder = "Имя",
            MaxLength = 100
        };
        VerticalStackLayoutMoreData.Add(SmenschikImia);
        SmenschikFamilia = new Entry
        {
            Placeholder = "Фамилия",
            MaxLength = 100
        };
        VerticalStackLayoutMoreData.Add(SmenschikFamilia);
        SmenschikOpisanie = new Editor
        {
            Placeholder = "Напишите описание работника",
            HeightRequest = 80,
            MaxLength = 1000
        };
        VerticalStackLayoutMoreData.Add(SmenschikOpisanie);
        mainLayout.Add(VerticalStackLayoutMoreData);

        SmenschikLabel = new Label
        {
            Text = "Дата начала отслеживания работника",
            HorizontalOptions = LayoutOptions.Center
        };
        mainLayout.Add(SmenschikLabel);

        SmenschikdatePicker = new DatePicker
        {
            Format = "dd, MMMM, yyyy",
            HorizontalOptions = LayoutOptions.Center
        };
        mainLayout.Add(SmenschikdatePicker);

        SwitchPerevod = new HorizontalStackLayout
        {
            Spacing = 5,
            HorizontalOptions = LayoutOptions.Center
        };
        SwitchPerevod.Add(new Label
        {
            Text = "С переводом на график",
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        });
        PerevodSwitchPervod = new Switch
        {
            VerticalOptions = LayoutOptions.Center
        };
        PerevodSwitchPervod.Toggled += PerevodSwitchPervod_Toggled;
        SwitchPerevod.Add(PerevodSwitchPervod);
        mainLayout.Add(SwitchPerevod);

        PerevodGrafik = new VerticalStackLayout
        {
            HorizontalOptions = LayoutOptions.Center
        };
        PerevodGrafikiLabel = new Label
        {
            Text = "Выберите график из",
            HorizontalOptions = LayoutOptions.Center
        };
        PerevodGrafik.Add(PerevodGrafikiLabel);
        PerevodGrafikiPicker = new Picker
        {
            HorizontalOptions = LayoutOptions.Center
        };
        PerevodGrafikiPicker.SelectedIndexChanged += PerevodGrafikiPicker_SelectedIndexChanged;
        PerevodGrafik.Add(PerevodGrafikiPicker);

        PerevodTipPerevod = new VerticalStackLayout
        {
            Spacing = 5,
            Padding = new Thickness(0, 0),
            HorizontalOptions = LayoutOptions.Center
        };
        PerevodTipPerevod.Add(new Label
        {
            Text = "Выберите график",
            HorizontalOptions = LayoutOptions.Center
        });
        PerevodGrafikPicker = new Picker
        {
            HorizontalOptions = LayoutOptions.Center,
            MaximumWidthRequest = 360
        };
        PerevodGrafikPicker.SelectedIndexChanged += PerevodGrafikPicker_SelectedIndexChanged;
        PerevodTipPerevod.Add(PerevodGrafikPicker);
        OpisanieGrafikLabel = new Label
        {
            Text = "",
            HorizontalOptions = LayoutOptions.Center
        };
        PerevodTipPerevod.Add(OpisanieGrafikLabel);
        PerevodTipPerevod.Add(new Label
        {
            Text = "Выберите бригаду",
            HorizontalOptions = LayoutOptions.Center
        });
        PerevodBrigadaPicker = new Picker
        {
            HorizontalOptions = LayoutOptions.Center,
            MaximumWidthRequest = 180
        };
        PerevodBrigadaPicker.SelectedIndexChanged += PerevodBrigadaPicker_SelectedIndexChanged;
        PerevodTipPerevod.Add(PerevodBrigadaPicker);
        PerevodGrafik.Add(PerevodTipPerevod);

        PerevodTipPerevodStandart = new VerticalStackLayout
        {
            Spacing = 5,
            Padding = new Thickness(0, 0),
            HorizontalOptions = LayoutOptions.Center
        };
        PerevodTipPerevodStandart.Add(new Label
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
        PerevodTipPerevodStandart.Add(PerevodGrafikPickerStandart);
        OpisanieStandartLabel = new Label
        {
            Text = "",
            HorizontalOptions = LayoutOptions.Center
        };
        PerevodTipPerevodStandart.Add(OpisanieStandartLabel);
        PerevodTipPerevodStandart.Add(new Label
        {
            Text = "Выберите бригаду для работника",
            HorizontalOptions = LayoutOptions.Center
        });
        PerevodBrigadaPickerStandart = new Picker
        {
            HorizontalOptions = LayoutOptions.Center,
            MaximumWidthRequest = 180
        };
        PerevodBrigadaPickerStandart.SelectedIndexChanged += PerevodBrigadaPickerStandart_SelectedIndexChanged;
        PerevodTipPerevodStandart.Add(PerevodBrigadaPickerStandart);
        PerevodTipPerevodStandart.Add(new Label
        {
            Text = "Выберите сутки работы бригад по графику",
            HorizontalOptions = LayoutOptions.Center
        });
        PickerDenPoShabStandart = new Picker
        {
            HorizontalOptions = LayoutOptions.Center
        };
        PickerDenPoShabStandart.SelectedIndexChanged += PickerDenPoShabStandart_SelectedIndexChanged;
        PerevodTipPerevodStandart.Add(PickerDenPoShabStandart);
        PerevodTipPerevodStandart.Add(new Label
        {
            Text = "Кликайте ниже для изменения параметров графика и данных смен",
            HorizontalOptions = LayoutOptions.Center
        });
        PerevodGrafik.Add(PerevodTipPerevodStandart);

        ShablonGrafikAbsoluteLayout2 = new AbsoluteLayout
        {
            Margin = new Thickness(5),
            WidthRequest = 400
        };

        ShablonGrafikCanvas = new GraphicsView
        {
            Drawable = (IDrawable)Resources["ShablonGrafikdrawable"],
            WidthRequest = 480,
            HorizontalOptions = LayoutOptions.Center,
            HeightRequest = 240
        };
        AbsoluteLayout.SetLayoutBounds(ShablonGrafikCanvas, new Rect(0, 0, -1, -1));
        var shablonGrafikTap = new TapGestureRecognizer();
        shablonGrafikTap.Tapped += TapShablonGrafikdrawable;
        ShablonGrafikCanvas.GestureRecognizers.Add(shablonGrafikTap);
        ShablonGrafikAbsoluteLayout2.Add(ShablonGrafikCanvas);

        SmeniGrafikCanvas = new GraphicsView
        {
            Drawable = (IDrawable)Resources["SmeniGrafikdrawable"],
            WidthRequest = 400,
            HorizontalOptions = LayoutOptions.Center,
            HeightRequest = 240
        };
        AbsoluteLayout.SetLayoutBounds(SmeniGrafikCanvas, new Rect(0, 240, -1, -1));
        var smeniGrafikTap = new TapGestureRecognizer();
        smeniGrafikTap.Tapped += TapSmeniGrafikdrawable;
        SmeniGrafikCanvas.GestureRecognizers.Add(smeniGrafikTap);
        ShablonGrafikAbsoluteLayout2.Add(SmeniGrafikCanvas);

        PerevodGrafik.Add(ShablonGrafikAbsoluteLayout2);
        mainLayout.Add(PerevodGrafik);

        var scrollView = new ScrollView
        {
            Content = mainLayout
        };
        Content = scrollView;
    }
}
