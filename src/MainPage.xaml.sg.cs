/*
 * Builds the calendar page in code, wiring toolbar items, worker picker, month navigation and
 * gesture-driven calendar canvases to handlers in the rest of the partial class.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using AldeNor.Drawables;

namespace AldeNor
{
    public partial class MainPage : ContentPage
    {
        //Элементы страницы
        ToolbarItem SpravkaToolbarItem, SmenschikToolbarItem, PerevodToolbarItem, GrafikToolbarItem;
        AbsoluteLayout IdAbsoluteLayout, KalendarAbsoluteLayout;
        GraphicsView IdCanvas, KalendarCanvas, KalendarDenCanvas;
        Button SmenschikFromServer, SmenschikFromClient, NazadKalendar, VperedKalendar;
        Picker SmeschikPicker;
        DatePicker datePicker1;
        ActivityIndicator KalendarActivityIndicator;

        /// <summary>
        /// Drawables go into Resources first, because each GraphicsView below fetches its drawable
        /// back by key.
        /// </summary>
        private void InitializeComponent()
        {
            Title = "Календарь";
            Loaded += ContentPage_Loaded;
            Appearing += ContentPage_Appearing;

            Resources.Add("Iddrawable", new IdDrawable());
            Resources.Add("Kalendardrawable", new KalendarDrawable());
            Resources.Add("KalendarDendrawable", new KalendarDenDrawable());

            SpravkaToolbarItem = new ToolbarItem
            {
                StyleId = "SpravkaToolbarItem",
                Text = "Справка",
                IconImageSource = ImageSource.FromFile("help.png")
            };
            SpravkaToolbarItem.Clicked += SpravkaToolbarItem_Clicked;
            ToolbarItems.Add(SpravkaToolbarItem);

            SmenschikToolbarItem = new ToolbarItem
            {
                StyleId = "SmenschikToolbarItem",
                Text = "Работник",
                IconImageSource = ImageSource.FromFile("rabotnik.png")
            };
            SmenschikToolbarItem.Clicked += SmenschikToolbarItem_Clicked;
            ToolbarItems.Add(SmenschikToolbarItem);

            PerevodToolbarItem = new ToolbarItem
            {
                StyleId = "PerevodToolbarItem",
                Text = "Перемещение",
                IconImageSource = ImageSource.FromFile("perevod.png")
            };
            PerevodToolbarItem.Clicked += PerevodToolbarItem_Clicked;
            ToolbarItems.Add(PerevodToolbarItem);

            GrafikToolbarItem = new ToolbarItem
            {
                StyleId = "GrafikToolbarItem",
                Text = "График",
                IconImageSource = ImageSource.FromFile("grafik.png")
            };
            GrafikToolbarItem.Clicked += GrafikToolbarItem_Clicked;
            ToolbarItems.Add(GrafikToolbarItem);

            var mainStack = new VerticalStackLayout
            {
                Spacing = 10.0,
                Padding = new Thickness(10.0, 10.0, 10.0, 0.0),
                VerticalOptions = LayoutOptions.Start
            };

            IdAbsoluteLayout = new AbsoluteLayout
            {
                StyleId = "IdAbsoluteLayout",
                Margin = new Thickness(0.0),
                WidthRequest = 400.0,
                HeightRequest = 30.0
            };

            IdCanvas = new GraphicsView
            {
                StyleId = "IdCanvas",
                Drawable = (IDrawable)Resources["Iddrawable"],
                HeightRequest = 25.0,
                WidthRequest = 400.0,
                HorizontalOptions = LayoutOptions.Center
            };
            AbsoluteLayout.SetLayoutBounds(IdCanvas, new Rect(0.0, 0.0, -1.0, -1.0));
            var idTap = new TapGestureRecognizer();
            idTap.Tapped += TapIddrawable;
            IdCanvas.GestureRecognizers.Add(idTap);
            IdAbsoluteLayout.Children.Add(IdCanvas);
            mainStack.Children.Add(IdAbsoluteLayout);

            var workerStack = new HorizontalStackLayout
            {
                Spacing = 25.0,
                Padding = new Thickness(0.0, 0.0),
                HorizontalOptions = LayoutOptions.Center
            };

            SmenschikFromServer = new Button { StyleId = "SmenschikFromServer", Text = "@↓" };
            SmenschikFromServer.Clicked += SmenschikFromServer_Clicked;
            workerStack.Children.Add(SmenschikFromServer);

            SmenschikFromClient = new Button { StyleId = "SmenschikFromClient", Text = "@↑" };
            SmenschikFromClient.Clicked += SmenschikFromClient_Clicked;
            workerStack.Children.Add(SmenschikFromClient);

            SmeschikPicker = new Picker
            {
                StyleId = "SmeschikPicker",
                Title = "Выберите работника",
                MaximumWidthRequest = 180.0,
                HorizontalOptions = LayoutOptions.Center
            };
            SmeschikPicker.SelectedIndexChanged += SmeschikPicker_SelectedIndexChanged;
            workerStack.Children.Add(SmeschikPicker);
            mainStack.Children.Add(workerStack);

            var monthStack = new HorizontalStackLayout
            {
                Spacing = 25.0,
                Padding = new Thickness(30.0, 0.0),
                HorizontalOptions = LayoutOptions.Center
            };

            NazadKalendar = new Button { StyleId = "NazadKalendar", Text = "<<" };
            NazadKalendar.Clicked += NazadKalendarClicked;
            monthStack.Children.Add(NazadKalendar);

            datePicker1 = new DatePicker { StyleId = "datePicker1", Format = "MMMM, yyyy" };
            datePicker1.DateSelected += datePicker1DateSelected;
            monthStack.Children.Add(datePicker1);

            VperedKalendar = new Button { StyleId = "VperedKalendar", Text = ">>" };
            VperedKalendar.Clicked += VperedKalendarClicked;
            monthStack.Children.Add(VperedKalendar);
            mainStack.Children.Add(monthStack);

            KalendarAbsoluteLayout = new AbsoluteLayout
            {
                StyleId = "KalendarAbsoluteLayout",
                Margin = new Thickness(5.0),
                WidthRequest = 400.0,
                HeightRequest = 469.0
            };

            KalendarCanvas = new GraphicsView
            {
                StyleId = "KalendarCanvas",
                Drawable = (IDrawable)Resources["Kalendardrawable"],
                HeightRequest = 304.0,
                WidthRequest = 400.0,
                HorizontalOptions = LayoutOptions.Center
            };
            AbsoluteLayout.SetLayoutBounds(KalendarCanvas, new Rect(0.0, 0.0, -1.0, -1.0));
            foreach (var direction in new[] { SwipeDirection.Left, SwipeDirection.Right, SwipeDirection.Up, SwipeDirection.Down })
            {
                var swipe = new SwipeGestureRecognizer { Direction = direction };
                swipe.Swiped += SwipeKalendardrawable;
                KalendarCanvas.GestureRecognizers.Add(swipe);
            }
            var kalendarTap = new TapGestureRecognizer();
            kalendarTap.Tapped += TapKalendardrawable;
            KalendarCanvas.GestureRecognizers.Add(kalendarTap);
            KalendarAbsoluteLayout.Children.Add(KalendarCanvas);

            KalendarDenCanvas = new GraphicsView
            {
                StyleId = "KalendarDenCanvas",
                Drawable = (IDrawable)Resources["KalendarDendrawable"],
                HeightRequest = 180.0,
                WidthRequest = 400.0,
                HorizontalOptions = LayoutOptions.Center
            };
            AbsoluteLayout.SetLayoutBounds(KalendarDenCanvas, new Rect(0.0, 309.0, -1.0, -1.0));
            foreach (var direction in new[] { SwipeDirection.Left, SwipeDirection.Right, SwipeDirection.Up, SwipeDirection.Down })
            {
                var swipe = new SwipeGestureRecognizer { Direction = direction };
                swipe.Swiped += SwipeKalendarDendrawable;
                KalendarDenCanvas.GestureRecognizers.Add(swipe);
            }
            KalendarAbsoluteLayout.Children.Add(KalendarDenCanvas);

            KalendarActivityIndicator = new ActivityIndicator
            {
                StyleId = "KalendarActivityIndicator",
                Color = Colors.Lime
            };
            AbsoluteLayout.SetLayoutBounds(KalendarActivityIndicator, new Rect(183.0, 312.0, -1.0, -1.0));
            KalendarAbsoluteLayout.Children.Add(KalendarActivityIndicator);
            mainStack.Children.Add(KalendarAbsoluteLayout);

            var scrollView = new ScrollView { Content = mainStack };
            Content = scrollView;
        }
    }
}
