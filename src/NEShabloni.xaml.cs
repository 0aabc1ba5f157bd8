/*
 * Builds a shift pattern as a grid of days by brigades, then saves it as a new pattern or writes
 * it over an existing one. The working copy lives in PlanData.ShablonShablon, whose Massiv string
 * holds one digit per cell, and PlanData.ShablonX/ShablonY mark the selected cell. Picker handlers
 * resize the grid, wipe Massiv to zeros and reset the selection. Arrow buttons move the selection
 * and numbered buttons write a shift digit into it through MassivTriGada. Each change invalidates
 * ShablonCanvas so it redraws from that shared state, and the save button validates the form
 * before updating both the repository and AppGlobals.Sh_O.
 */
using Scheduler.Models;
using AldeNor.Clases;
using System.Linq;

namespace AldeNor;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class NEShabloni : ContentPage
{
	/// <summary>
	/// Scratch grid indexed [day, brigade], rebuilt from Massiv on every shift-button press and
	/// flattened back into it.
	/// </summary>
	private int[,] TriGada;

	private System.Globalization.DateTimeFormatInfo myDTFI = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.Name).DateTimeFormat;
    private System.Globalization.DateTimeFormatInfo my_en_US = new System.Globalization.CultureInfo("en-US").DateTimeFormat;
    /// <summary>
    /// ru-RU format provider used to stamp the created and changed times as strings.
    /// </summary>
    private System.Globalization.DateTimeFormatInfo my_ru_Ru = new System.Globalization.CultureInfo("ru-RU").DateTimeFormat;

	/// <summary>
	/// Chooses the save path: true creates a new pattern, false overwrites EditSh; the constructor
	/// sets it to false when it receives a pattern to edit.
	/// </summary>
	private bool SaveEditSh = true;

	private ShiftPattern NewSh = new ShiftPattern();
	private ShiftPattern EditSh = new ShiftPattern();

	private int VisotaStrokGrafik = 37;

	private int VisotaStrokSravnenie = 29;

    /// <summary>
    /// ShEditSave null opens the page in create mode; otherwise its fields fill the form and the
    /// working copy.
    /// </summary>
    public NEShabloni(ShiftPattern ShEditSave)
	{

		InitializeComponent();
		
		// A fresh working copy must exist before the pickers are filled, because their change
		// handlers write into PlanData.ShablonShablon.
		PlanData.ShablonShablon = new ShiftPattern();
		ShabloniPickerItemsSource();
		ShablonTipPickerItemsSource();
		ShablonKDneiPickerItemsSource();
		ShablonKBrigadPickerItemsSource();
		ShablonKSmenPickerItemsSource();

		// The selection starts at the first day and first brigade.
		PlanData.ShablonX = 0;
		PlanData.ShablonY = 0;

		ShabloniCanvasHeight();
		ButtonNavigation();
		ButtonSmeni();

        if (ShEditSave != null)
        {

			Title = "Изменить ";
        } else
        {
			Title = "Добавить";
        }

        if (ShEditSave != null)
        {
            EditSh = ShEditSave;

            ShablonNazvanie.Text = EditSh.Nazvanie;
			ShablonOpisanie.Text = EditSh.Opisanie;

			// Pickers are zero-based while the stored counts and kind id start at 1, so each value
			// is shifted down by one here and back up on save.
			ShablonTip.SelectedIndex = EditSh.ShiftKindId - 1;
			ShablonKDnei.SelectedIndex = EditSh.DayCount - 1;
			ShablonKBrigad.SelectedIndex = EditSh.KBrigad - 1;
            ShablonKSmen.SelectedIndex = EditSh.KSmen - 1;

			PlanData.ShablonX = 0;
			PlanData.ShablonY = 0;
            // These copies come after the picker indices are set, so whatever the picker handlers
            // wrote, the working copy ends up matching the edited pattern, including its saved
            // Massiv instead of a zeroed one.
            PlanData.ShablonShablon.ShiftKindId = EditSh.ShiftKindId;
            PlanData.ShablonShablon.KBrigad = EditSh.KBrigad;
            PlanData.ShablonShablon.DayCount = EditSh.DayCount;
            PlanData.ShablonShablon.KSmen = EditSh.KSmen;
            PlanData.ShablonShablon.Massiv = EditSh.Massiv;
			
			SaveEditSh = false;
			ShablonCanvasReset();

        }
    }

    private async void ShablonButtonAdd_Clicked(object sender, EventArgs e)
    {

		// Both branches run the same field checks and stop at the first one that fails, after
		// showing an alert.
		if (SaveEditSh)
		{

			// Проверки

			if (ShablonNazvanie.Text is null || ShablonNazvanie.Text == "")
			{
				await DisplayAlert("Внимание!", "Введите название шаблона!", "OK");
				return;
			}


            // Name uniqueness is checked only when creating, by exact string comparison against
            // every stored pattern.
            if (App.BModelRepo.GetAllSh().Where(todoSh => todoSh.Nazvanie == ShablonNazvanie.Text).Any())
            {
                await DisplayAlert("Внимание!", "Шаблон с таким названием уже существует!", "OK");
                return;
            }


            if (ShablonTip.SelectedIndex == -1)
			{
				await DisplayAlert("Внимание!", "Выберите тип шаблона!", "OK");
				return;
			}

			if (ShablonKDnei.SelectedIndex == -1)
			{
				await DisplayAlert("Внимание!", "Выберите количество дней шаблона!", "OK");
				return;
			}

			if (ShablonKBrigad.SelectedIndex == -1)
			{
				await DisplayAlert("Внимание!", "Выберите количество бригад шаблона!", "OK");
				return;
			}

            if (ShablonKSmen.SelectedIndex == -1)
			{
				await DisplayAlert("Внимание!", "Выберите количество смен шаблона!", "OK");
				return;
			}

			// Конец проверок

			NewSh = new ShiftPattern
			{

				Unikal = Guid.NewGuid(),

				Sozdan = DateTime.Now.ToString(my_ru_Ru),
				Izmenen = DateTime.Now.ToString(my_ru_Ru),

				Nazvanie = ShablonNazvanie.Text,
				Opisanie = ShablonOpisanie.Text,

				IsOwn = 1,

				DayCount = PlanData.ShablonShablon.DayCount,
				KBrigad = PlanData.ShablonShablon.KBrigad,
				KSmen = PlanData.ShablonShablon.KSmen,

				Massiv = PlanData.ShablonShablon.Massiv,
                ShiftKindId = PlanData.ShablonShablon.ShiftKindId

            };

			// The pattern goes both to the repository and to the in-memory list in
			// AppGlobals.Sh_O, so other pages see it without reloading.
			App.BModelRepo.AddShOb(NewSh);

            AppGlobals.Sh_O.Add(NewSh);

			await DisplayAlert("Отлично!", "Создали новый шаблон!", "OK");
			
			await Navigation.PopAsync();

        } else
		{

            // Проверки

            if (ShablonNazvanie.Text is null || ShablonNazvanie.Text == "")
            {
                await DisplayAlert("Внимание!", "Введите название шаблона!", "OK");
                return;
            }


            if (ShablonTip.SelectedIndex == -1)
            {
                await DisplayAlert("Внимание!", "Выберите тип шаблона!", "OK");
                return;
            }

            if (ShablonKDnei.SelectedIndex == -1)
            {
                await DisplayAlert("Внимание!", "Выберите количество дней шаблона!", "OK");
                return;
            }

            if (ShablonKBrigad.SelectedIndex == -1)
            {
                await DisplayAlert("Внимание!", "Выберите количество бригад шаблона!", "OK");
                return;
            }

            if (ShablonKSmen.SelectedIndex == -1)
            {
                await DisplayAlert("Внимание!", "Выберите количество смен шаблона!", "OK");
                return;
            }

            // Конец проверок
			
			EditSh.Izmenen = DateTime.Now.ToString(my_ru_Ru);

            EditSh.Nazvanie = ShablonNazvanie.Text;
            EditSh.Opisanie = ShablonOpisanie.Text;

            // Picker index 0 maps to value 1, as in the constructor.
            EditSh.ShiftKindId = ShablonTip.SelectedIndex + 1;
            EditSh.DayCount = ShablonKDnei.SelectedIndex + 1;
            EditSh.KBrigad = ShablonKBrigad.SelectedIndex + 1;
            EditSh.KSmen = ShablonKSmen.SelectedIndex + 1;

            EditSh.Massiv = PlanData.ShablonShablon.Massiv;

            App.BModelRepo.EditSh(EditSh);

            // The in-memory entry is found by ShiftPatternKey and replaced with EditSh. The code
            // expects that entry to be present, since an unmatched IndexOf gives -1 to the
            // indexer.
            ShiftPattern ShTo = AppGlobals.Sh_O.FirstOrDefault(x => x.ShiftPatternKey == EditSh.ShiftPatternKey);

            int indexS = AppGlobals.Sh_O.IndexOf(ShTo);
            AppGlobals.Sh_O[indexS] = EditSh;

            await DisplayAlert("Отлично!", "Изменили данные шаблона!", "OK");

            await Navigation.PopAsync();

			// Returns the mode flag to create after the page has been popped.
			SaveEditSh = true;

        }

    }
    /// <summary>
    /// Each of the four picker handlers writes its picker value into the working copy and then
    /// discards the drawn grid, because Massiv's length depends on DayCount and KBrigad.
    /// </summary>
    private void ShablonTip_SelectedIndexChanged(object sender, EventArgs e)
    {
        PlanData.ShablonShablon.ShiftKindId = ShablonTip.SelectedIndex + 1;
        ShablonMassivNew();
        ShablonCanvasReset();
    }

    private void ShablonKDnei_SelectedIndexChanged(object sender, EventArgs e)
    {
        PlanData.ShablonShablon.DayCount = ShablonKDnei.SelectedIndex + 1;
        ShablonMassivNew();
        ShablonCanvasReset();
    }

    private void ShablonKBrigad_SelectedIndexChanged(object sender, EventArgs e)
    {
        PlanData.ShablonShablon.KBrigad = ShablonKBrigad.SelectedIndex + 1;
        ShablonMassivNew();
        ShablonCanvasReset();
    }

    private void ShablonKSmen_SelectedIndexChanged(object sender, EventArgs e)
    {
        PlanData.ShablonShablon.KSmen = ShablonKSmen.SelectedIndex + 1;
        ShablonMassivNew();
        ShablonCanvasReset();
    }


    public void ShabloniPickerItemsSource()
    {
    }

    // Формируем ПикерТипШаблона
    public void ShablonTipPickerItemsSource()
    {
        // Indices 0, 1 and 2 become ShiftKindId 1, 2 and 3 on save.
        ShablonTip.Items.Clear();

        ShablonTip.Items.Add("сменный");
        ShablonTip.Items.Add("сменный со смещением");
        ShablonTip.Items.Add("недельный");

        if (ShablonTip.Items != null)
        {
            ShablonTip.SelectedIndex = 0;
        }
    }

    // Формируем ПикерКДней
    public void ShablonKDneiPickerItemsSource()
    {

        // Offers 1 to 30 days; index 0 means one day.
        for (int i = 1; i <= 30; i++)
        {
            ShablonKDnei.Items.Add(i.ToString());
        }

		if (ShablonKDnei.Items != null)
		{
			ShablonKDnei.SelectedIndex = 0;
		}
    }

    // Формируем ПикерКБригад
    public void ShablonKBrigadPickerItemsSource()
    {

        // Offers 1 to 6 brigades, which sets the grid height.
        for (int i = 1; i <= 6; i++)
        {
            ShablonKBrigad.Items.Add(i.ToString());
        }

        if (ShablonKBrigad.Items != null)
        {
            ShablonKBrigad.SelectedIndex = 0;
        }

    }

    // Формируем ПикерКСмен
    public void ShablonKSmenPickerItemsSource()
    {

        // Offers 1 to 4 shifts, which limits which shift buttons take effect.
        for (int i = 1; i <= 4; i++)
        {
            ShablonKSmen.Items.Add(i.ToString());
        }

        if (ShablonKSmen.Items != null)
        {
            ShablonKSmen.SelectedIndex = 0;
        }

    }

    public void ShabloniCanvasHeight()
    {
    }

    // Перерисовка Canvas
    private void ShablonCanvasReset()
    {
        this.ShablonCanvas.Invalidate();
    }

    // Формируем массив шаблона при смене опций
    public void ShablonMassivNew()
    {

        // Massiv becomes DayCount × KBrigad zeros in day-major order. For example, 3 days and 2
        // brigades give "000000", where cell (day j, brigade k) sits at index j*2+k.
        PlanData.ShablonShablon.Massiv = string.Empty;

		for (int i = 0; i < PlanData.ShablonShablon.DayCount; i++)
			for (int j = 0; j < PlanData.ShablonShablon.KBrigad; j++)

				PlanData.ShablonShablon.Massiv = PlanData.ShablonShablon.Massiv + "0";

        // Resetting the selection keeps it inside a grid that may just have shrunk.
        PlanData.ShablonX = 0;
        PlanData.ShablonY = 0;
    }

    public void ButtonCanvasShablon()
    {
    }


	// Перремещение клеточки
	public void ButtonNavigation()
    {
		// Three rows of 47-unit buttons with 3-unit gaps give the layout height 47*3+6 = 147.
		int ButV=47; // *3+6
		int ButH=47;

		ButtonNavigationAbsoluteLayout.HeightRequest = ButV * 3 + 6;

		// инициализация и добавление кнопок на AbsoluteLayout----------------------

		Button buttonLevo = new Button();
		buttonLevo.Clicked += new EventHandler(ButtonLevoOnClick);
		buttonLevo.Text = "←";

		Button buttonVerh = new Button();
		buttonVerh.Clicked += new EventHandler(ButtonVerchOnClick);
		buttonVerh.Text = "↑";

		Button buttonPravo = new Button();
		buttonPravo.Clicked += new EventHandler(ButtonPravoOnClick);
		buttonPravo.Text = "→";

		Button buttonNiz = new Button();
		buttonNiz.Clicked += new EventHandler(ButtonNizOnClick);
		buttonNiz.Text = "↓";

		// Добавление кнопок-----

		ButtonNavigationAbsoluteLayout.Children.Add(buttonLevo);
		ButtonNavigationAbsoluteLayout.Children.Add(buttonVerh);
		ButtonNavigationAbsoluteLayout.Children.Add(buttonPravo);
		ButtonNavigationAbsoluteLayout.Children.Add(buttonNiz);

		// Bounds

		ButtonNavigationAbsoluteLayout.SetLayoutBounds(buttonLevo, new Rect(0, ButV / 2 + 3, ButH, ButV));
		ButtonNavigationAbsoluteLayout.SetLayoutBounds(buttonVerh, new Rect(ButH + 3, 0, ButH, ButV));
		ButtonNavigationAbsoluteLayout.SetLayoutBounds(buttonPravo, new Rect(ButH * 2 + 6, ButV / 2 + 3, ButH, ButV));
		ButtonNavigationAbsoluteLayout.SetLayoutBounds(buttonNiz, new Rect(ButH + 3, ButV + 3, ButH, ButV));

	}

	private void ButtonLevoOnClick(object sender, EventArgs eventArgs)
	{

        // The four arrow handlers keep ShablonX in 0..DayCount-1 and ShablonY in 0..KBrigad-1, and
        // redraw only when the selection actually moves.
        if (PlanData.ShablonX is > 0)
		{
			PlanData.ShablonX--;
			ShablonCanvasReset();
		}

	}



	private void ButtonVerchOnClick(object sender, EventArgs eventArgs)
	{

        if (PlanData.ShablonY is > 0)
		{
			PlanData.ShablonY--;
			ShablonCanvasReset();
		}
	}

	private void ButtonPravoOnClick(object sender, EventArgs eventArgs)
	{

        if (PlanData.ShablonX < PlanData.ShablonShablon.DayCount - 1)
		{
			PlanData.ShablonX++;
			ShablonCanvasReset();
		}
	}

	private void ButtonNizOnClick(object sender, EventArgs eventArgs)
	{

        if (PlanData.ShablonY < PlanData.ShablonShablon.KBrigad - 1)
		{
			PlanData.ShablonY++;
			ShablonCanvasReset();
		}
	}

	public void ButtonSmeni()
	{

		int ButV = 47; // *3+6
		int ButH = 47;

		// инициализация и добавление кнопок на AbsoluteLayout----------------------


		Button buttonSmena0 = new Button();
		// The shift buttons share the navigation layout and use its third row.
		buttonSmena0.BackgroundColor = Colors.Black;
		buttonSmena0.Clicked += new EventHandler(Button0OnClick);
		buttonSmena0.Text = "0";

        Button buttonSmena1 = new Button();
        buttonSmena1.BackgroundColor = Colors.Blue;
		buttonSmena1.Clicked += new EventHandler(Button1OnClick);
		buttonSmena1.Text = "1";

		Button buttonSmena2 = new Button();
        buttonSmena2.BackgroundColor = Colors.Green;
        buttonSmena2.Clicked += new EventHandler(Button2OnClick);
		buttonSmena2.Text = "2";

		Button buttonSmena3 = new Button();
        buttonSmena3.BackgroundColor = Colors.Orange;
        buttonSmena3.Clicked += new EventHandler(Button3OnClick);
		buttonSmena3.Text = "3";

		Button buttonSmena4 = new Button();
        buttonSmena4.BackgroundColor = Colors.Red;
        buttonSmena4.Clicked += new EventHandler(Button4OnClick);
		buttonSmena4.Text = "4";

		// Добавление кнопок-----

		ButtonNavigationAbsoluteLayout.Children.Add(buttonSmena0); // buttonSmena0

		ButtonNavigationAbsoluteLayout.Children.Add(buttonSmena1); // buttonSmena1
		ButtonNavigationAbsoluteLayout.Children.Add(buttonSmena2); // buttonSmena2
		ButtonNavigationAbsoluteLayout.Children.Add(buttonSmena3); // buttonSmena3
		ButtonNavigationAbsoluteLayout.Children.Add(buttonSmena4); // buttonSmena4

		// Bounds

		ButtonNavigationAbsoluteLayout.SetLayoutBounds(buttonSmena0, new Rect(0, ButV * 2 + 7, ButH, ButV));

		ButtonNavigationAbsoluteLayout.SetLayoutBounds(buttonSmena1, new Rect(ButH + 3, ButV * 2 + 7, ButH, ButV));
		ButtonNavigationAbsoluteLayout.SetLayoutBounds(buttonSmena2, new Rect(ButH * 2 + 6, ButV * 2 + 7, ButH, ButV));
		ButtonNavigationAbsoluteLayout.SetLayoutBounds(buttonSmena3, new Rect(ButH * 3 + 9, ButV * 2 + 7, ButH, ButV));
		ButtonNavigationAbsoluteLayout.SetLayoutBounds(buttonSmena4, new Rect(ButH * 4 + 12, ButV * 2 + 7, ButH, ButV));


	}

	// ButtonSmeni

	private void Button0OnClick(object sender, EventArgs eventArgs)
	{
		// Writing 0 has no shift-count check, so any cell can be reset.
		MassivTriGada(0);

		ShablonCanvasReset();

	}

	private void Button1OnClick(object sender, EventArgs eventArgs)
	{

		// Shift n is accepted only when the pattern has at least n shifts; otherwise the press is
		// ignored without redrawing.
		if (PlanData.ShablonShablon.KSmen >= 1)
		{
			MassivTriGada(1);
			ShablonCanvasReset();
		}

	}

	private void Button2OnClick(object sender, EventArgs eventArgs)
	{

		if (PlanData.ShablonShablon.KSmen >= 2)
		{
			MassivTriGada(2);
			ShablonCanvasReset();
		}

	}

	private void Button3OnClick(object sender, EventArgs eventArgs)
	{

		if (PlanData.ShablonShablon.KSmen >= 3)
		{
			MassivTriGada(3);
			ShablonCanvasReset();
		}

	}

	private void Button4OnClick(object sender, EventArgs eventArgs)
	{

		if (PlanData.ShablonShablon.KSmen >= 4)
		{
			MassivTriGada(4);
			ShablonCanvasReset();
		}

	}

	// Подготовка массива для Canvas
	private void MassivTriGada(int Smena)
	{

		// Walks Massiv in the same day-major order that ShablonMassivNew creates, so the running
		// index i equals j*KBrigad+k. For example, with 2 brigades, selection X=1, Y=0 and shift
		// 2, "000000" becomes "002000".
		TriGada = new int[PlanData.ShablonShablon.DayCount, PlanData.ShablonShablon.KBrigad];
		int i = 0;

		// Заполнение
		for (int j = 0; j < PlanData.ShablonShablon.DayCount; j++)
		{
			for (int k = 0; k < PlanData.ShablonShablon.KBrigad; k++)
			{

				if ((j == PlanData.ShablonX) & (k == PlanData.ShablonY))
				{
					TriGada[j, k] = Smena;
				}
				else
				{
					// Each cell is a single character, which works because shift values are 0 to
					// 4.
					TriGada[j, k] = Convert.ToInt16(PlanData.ShablonShablon.Massiv[i].ToString());
				}

				i++;

			}
		}

		// заполняем с экрана массив шаблона

        var stringBuilder = new System.Text.StringBuilder();

        for (int j = 0; j < PlanData.ShablonShablon.DayCount; j++)
        {
            for (int k = 0; k < PlanData.ShablonShablon.KBrigad; k++)
            {

                stringBuilder.Append(TriGada[j, k].ToString());

            }
        }

        // The grid is flattened back into Massiv, which the save button stores and the canvas
        // reads.
        PlanData.ShablonShablon.Massiv = stringBuilder.ToString();

	}


    private async void SpravkaToolbarItem_Clicked(object sender, EventArgs e)
    {

        // Opens the example-patterns help page through the platform launcher.
        await Launcher.OpenAsync("https://schedule-help.example/PrimeriShablon");

    }
}
