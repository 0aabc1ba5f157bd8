/*
 * Edits one shift of a work group across ten day variants and saves the result either to the
 * repository or to the shared calendar grid. The constructor fills the pickers, loads the shift's
 * row of the SmMassiv grid through LoadMassiv, then selects a day variant, which loads that slot
 * into the form through VivodSmeni. Switching the day picker first writes the form back into the
 * previously shown slot with EnterMassiv, which validates through ProverkaSm, so each slot keeps
 * its own values. The enter button commits the visible slot the same way. It then either
 * reconciles the row with stored shifts by their Unikal key or copies it into CalendarState, and
 * closes the page.
 */
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using AldeNor.Clases;
using Scheduler.Models;


namespace AldeNor;

public partial class SmeniEnter : ContentPage
{
    private Int32 SchetchikSmen;
    /// <summary>
    /// Grid of shifts indexed [Nomer - 1, day variant]. The ten columns match the ten entries of
    /// OsobiiDenPicker: 0 is the ordinary day, 1 to 7 are Monday to Sunday, 8 is pre-holiday and 9
    /// is holiday. A null slot means that variant does not exist for the shift. Only the row of the
    /// edited shift is filled and written.
    /// </summary>
    private Shift[,] SmMassiv = null!;
    /// <summary>
    /// Shift the page was opened for. Its Nomer selects the grid row for every read and write
    /// below, and its DayNumber sets the first day variant shown when SaveBaza is set.
    /// </summary>
    private Shift EditSm = null!;
    /// <summary>
    /// When true, the enter button stores the row through App.BModelRepo; when false, it only
    /// copies the row into CalendarState.SmMassivGrafik.
    /// </summary>
    private Boolean SaveBaza;
    /// <summary>
    /// When true, LoadMassiv sizes the grid and fills the row from the repository instead of from
    /// GEdit and the passed shift.
    /// </summary>
    private Boolean ReadBaza;
    /// <summary>
    /// Work group whose WorkGroupKey is stamped on new and saved shifts and whose KSmen sizes the
    /// grid when ReadBaza is false.
    /// </summary>
    private WorkGroup GEdit = null!;
    System.Globalization.DateTimeFormatInfo myDTFI = new CultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat;
    System.Globalization.DateTimeFormatInfo my_en_US = new CultureInfo("en-US").DateTimeFormat;
    /// <summary>
    /// Formats the Sozdan and Izmenen timestamps written by EnterMassiv.
    /// </summary>
    System.Globalization.DateTimeFormatInfo my_ru_Ru = new CultureInfo("ru-RU").DateTimeFormat;
    /// <summary>
    /// Gets one line for each slot that EnterMassiv adds or changes.
    /// </summary>
    StringBuilder sbSm = new StringBuilder();
    StringBuilder sbB = new StringBuilder();
    /// <summary>
    /// Day variant column currently shown in the form. It stays -1 until the first picker
    /// selection, which lets the selection handler skip saving on that first load.
    /// </summary>
    private int OsobiiDenLast = -1;
    /// <summary>
    /// The order here is the TsvetPicker index. VivodSmeni looks up a shift's Tsvet by ColorEn to
    /// get the index, and index 0 is the default for an empty slot.
    /// </summary>
    private ObservableCollection<ColorByte> ListColor =  new ObservableCollection<ColorByte>
    {
        new ColorByte("purple"),
        new ColorByte("magenta"),
        new ColorByte("pink"),
        new ColorByte("teal"),
        new ColorByte("brown"),
        new ColorByte("orange"),
        new ColorByte("yellow"),
        new ColorByte("gold"),
        new ColorByte("blue"),
        new ColorByte("midnight blue"),
        new ColorByte("green"),
        new ColorByte("yellowGreen"),
        new ColorByte("black"),
    };

    public SmeniEnter(Shift SmElement, bool Save_Baza, bool OsobiiDenEnebled, WorkGroup GEditSave, bool Read_Baza)
    {
        InitializeComponent();
        TsvetPickerItemsSource();
        NazvanieKratPickerItemsSource();
        EditSm = SmElement;
        SaveBaza = Save_Baza;
        ReadBaza = Read_Baza;
        GEdit = GEditSave;
        // The grid must exist before the day picker gets its selection below, because the
        // selection handler loads SmMassiv[EditSm.Nomer - 1, day] into the form.
        LoadMassiv(EditSm);
        OsobiiDenPickerItemsSource();
        // When special days are off, the checkbox and the day picker are hidden, so only the
        // column chosen in OsobiiDenPickerItemsSource is edited.
        OsobiiDenVisible(OsobiiDenEnebled);

    }

    /// <summary>
    /// Builds the grid with one row per shift number and ten day-variant columns. From the
    /// repository it takes KSmen from the first group matching the shift's WorkGroupId. It then
    /// places each stored shift of the same group and Nomer at [Nomer - 1, DayNumber]; for example,
    /// Nomer 2 stored for days 0 and 9 fills slots [1,0] and [1,9]. Otherwise it sizes the grid
    /// from GEdit and places only the passed shift, if there is one.
    /// </summary>
    public void LoadMassiv(Shift SmElement)
    {
        if (ReadBaza)
        {
            var zaprosG = from todoG in App.BModelRepo!.GetAllG()
                        where todoG.WorkGroupKey == SmElement.WorkGroupId
                        select todoG;
            var zaprosSm = from todoSm in App.BModelRepo!.GetAllSm()
                         where todoSm.WorkGroupId == SmElement.WorkGroupId
                         where todoSm.Nomer == SmElement.Nomer
                         select todoSm;

            SmMassiv = new Shift[zaprosG.First().KSmen, 10];

            foreach (Shift todo in zaprosSm)
            {
                SmMassiv[todo.Nomer - 1, todo.DayNumber] = todo;
            }
        }
        else
        {
            SmMassiv = new Shift[GEdit.KSmen, 10];
            if (SmElement != null)
            {
                SmMassiv[SmElement.Nomer - 1, SmElement.DayNumber] = SmElement;
            }
        }

    }

    /// <summary>
    /// Loads one grid slot into the form, and a null slot resets every control to empty defaults.
    /// Times are parsed back from the TimeSpan strings that EnterMassiv writes, and a Pereriv of 0
    /// means no break.
    /// </summary>
    public void VivodSmeni(Shift SmElement)
    {
        if (SmElement == null)
        {
            SmenaNazvanie!.Text = "";
        }
        else
        {
            SmenaNazvanie!.Text = SmElement.Nazvanie;
        }

        if (SmElement == null)
        {
            NazvanieKratPicker.SelectedIndex = 0;
        }
        else
        {
            // Maps the stored short code to its NazvanieKratPicker position. An unknown code
            // leaves the previous selection in place.
            switch (SmElement.NazvanieKrat)
            {
                case "с":
                    NazvanieKratPicker.SelectedIndex = 0;
                    break;
                case "н":
                    NazvanieKratPicker.SelectedIndex = 1;
                    break;
                case "у":
                    NazvanieKratPicker.SelectedIndex = 2;
                    break;
                case "д":
                    NazvanieKratPicker.SelectedIndex = 3;
                    break;
                case "в":
                    NazvanieKratPicker.SelectedIndex = 4;
                    break;
                default:
                    break;
            }
        }

        if (SmElement == null)
        {
            OsobiiDenCheckBox.IsChecked = false;
        }
        else
        {
            // The checkbox is cleared only when this shift's own slot is empty and it is not the
            // ordinary day. Because the picker handler passes the slot itself, a non-null shift
            // ends up checked. Both operands of & are evaluated.
            if (SmMassiv[SmElement.Nomer - 1, SmElement.DayNumber] == null & SmElement.DayNumber != 0)
            { OsobiiDenCheckBox.IsChecked = false; }
            else
            { OsobiiDenCheckBox.IsChecked = true; }
        }

        if (SmElement == null)
        {
            TsvetPicker.SelectedIndex = 0;
        }
        else
        {
            // A Tsvet with no match makes FirstOrDefault return null and IndexOf return -1. That
            // leaves the picker unselected, and the colour check in ProverkaSm then reports it.
            var FListColor = ListColor.FirstOrDefault(x => x.ColorEn == SmElement.Tsvet);
            var Nexi = ListColor.IndexOf(FListColor);
            TsvetPicker.SelectedIndex = Nexi;
        }

        if (SmElement == null)
        {
            SmenatimePickerNachalo!.Time = new TimeSpan(0, 0, 0);
            SmenaCheckBoxNachalo!.IsChecked = false;
            SmenatimePickerKonets!.Time = new TimeSpan(0, 0, 0);
            SmenaCheckBoxKonets!.IsChecked = false;
        }
        else
        {
            // NachaloGal and KonetsGal are 0/1 flags shown as the two time checkboxes.
            SmenatimePickerNachalo!.Time = TimeSpan.Parse(SmElement.Nachalo);
            if (SmElement.NachaloGal == 0)
            {
                SmenaCheckBoxNachalo!.IsChecked = false;
            }
            else
            {
                SmenaCheckBoxNachalo!.IsChecked = true;
            }
            SmenatimePickerKonets!.Time = TimeSpan.Parse(SmElement.Konets);
            if (SmElement.KonetsGal == 0)
            {
                SmenaCheckBoxKonets!.IsChecked = false;
            }
            else
            {
                SmenaCheckBoxKonets!.IsChecked = true;
            }
        }

        if (SmElement == null)
        {
            PererivSwitch!.IsToggled = false;
            PererivProdolg!.Time = new TimeSpan(0, 0, 0);
            PererivNachaloCheckBox!.IsChecked = false;
            PererivtimePickerNachalo!.Time = new TimeSpan(0, 0, 0);

        }
        else
        {
            if (SmElement.Pereriv != 0)
            {
                PererivSwitch!.IsToggled = true;
                PererivProdolg!.Time = TimeSpan.FromMinutes(SmElement.Pereriv);
                // A null PererivNachalo means the break has a length but no fixed start time.
                if (SmElement.PererivNachalo != null)
                {
                    PererivNachaloCheckBox!.IsChecked = true;
                    PererivtimePickerNachalo!.Time = TimeSpan.Parse(SmElement.PererivNachalo!);
                }
                else
                {
                    PererivNachaloCheckBox!.IsChecked = false;
                    PererivtimePickerNachalo!.Time = new TimeSpan(0, 0, 0);
                }
            }
            else
            {
                PererivSwitch!.IsToggled = false;
                PererivProdolg!.Time = new TimeSpan(0, 0, 0);
                PererivNachaloCheckBox!.IsChecked = false;
                PererivtimePickerNachalo!.Time = new TimeSpan(0, 0, 0);
            }
        }
        
    }

    /// <summary>
    /// The first character of each item is the short code that EnterMassiv extracts with a regex.
    /// The order of the items matches the index mapping in VivodSmeni.
    /// </summary>
    public void NazvanieKratPickerItemsSource()
    {
        NazvanieKratPicker.Items.Clear();
        NazvanieKratPicker.Items.Add("с - смена,сутки");
        NazvanieKratPicker.Items.Add("н - ночная");
        NazvanieKratPicker.Items.Add("у - утренняя");
        NazvanieKratPicker.Items.Add("д - дневная");
        NazvanieKratPicker.Items.Add("в - вечерняя");
        if (NazvanieKratPicker.Items != null)
        { NazvanieKratPicker.SelectedIndex = 0; }
    }

    public void TsvetPickerItemsSource()
    {
        this.TsvetPicker.ItemsSource = ListColor;
        if (TsvetPicker.Items != null)
        { TsvetPicker.SelectedIndex = 0; }
    }

    private void TsvetPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Paints the preview with the selected colour's channels at full opacity (alpha 255).
        TsvetRectangle!.Fill = Color.FromRgba(
            ((ColorByte)TsvetPicker.SelectedItem).RedChannel,
            ((ColorByte)TsvetPicker.SelectedItem).GreenChannel,
            ((ColorByte)TsvetPicker.SelectedItem).BlueChannel,
            (byte)255);
    }

    private void PererivSwitch_Toggled(object sender, ToggledEventArgs e)
    {
        if (PererivSwitch!.IsToggled)
        { PererivSwitchVibor(true); }
        else
        { PererivSwitchVibor(false); }
    }

    /// <summary>
    /// Enables or disables the break controls together. Turning the break on also ticks the break
    /// start checkbox, and turning it off clears it.
    /// </summary>
    private void PererivSwitchVibor(Boolean Vibor)
    {
        PererivtimePickerNachalo!.IsEnabled = Vibor;
        PererivProdolg!.IsEnabled = Vibor;
        PererivNachaloCheckBox!.IsEnabled = Vibor;
        PererivNachaloCheckBox!.IsChecked = Vibor;
    }

    /// <summary>
    /// Runs every check instead of stopping at the first, shows one alert per failure, and returns
    /// false if any check failed. The start/end order is checked only when neither Gal checkbox is
    /// ticked. For example, 20:00 to 08:00 with both unticked is rejected, and so is 08:00 to
    /// 08:00.
    /// </summary>
    async private Task<bool> ProverkaSm()
    {
        bool flag = true;
        if (SmenaNazvanie!.Text == null | SmenaNazvanie!.Text == "")
        {
            await DisplayAlert("Внимание!", "Введите название смены!", "OK");
            flag = false;
        }
        if (NazvanieKratPicker.SelectedIndex == -1)
        {
            await DisplayAlert("Внимание!", "Выберите краткое название смены!", "OK");
            flag = false;
        }
        if (TsvetPicker.SelectedIndex == -1)
        {
            await DisplayAlert("Внимание!", "Выберите цвет смены графика!", "OK");
            flag = false;
        }
        if (!SmenaCheckBoxNachalo!.IsChecked & !SmenaCheckBoxKonets!.IsChecked)
        {
            if (SmenatimePickerNachalo!.Time > SmenatimePickerKonets!.Time)
            {
                await DisplayAlert("Ошибка!", "Начало смены больше времени окончания смены!", "OK");
                flag = false;
            }
            if (SmenatimePickerNachalo!.Time == SmenatimePickerKonets!.Time)
            {
                await DisplayAlert("Ошибка!", "Начало смены равно временю окончанию смены!", "OK");
                flag = false;
            }
        }
        // Each empty branch accepts the break start. The alert fires only when the break and its
        // start time are on and no branch matched. Example: for a shift of 08:00 to 17:00 with no
        // Gal boxes and a break start of 18:00, the first test fails, the next four need one Gal
        // box and the sixth needs both, so the alert shows. With a break start of 12:00, the first
        // branch accepts it.
        if ((PererivSwitch!.IsToggled
            & PererivNachaloCheckBox!.IsChecked)
            && (!SmenaCheckBoxNachalo!.IsChecked & !SmenaCheckBoxKonets!.IsChecked
            & SmenatimePickerNachalo.Time < PererivtimePickerNachalo!.Time
            & SmenatimePickerKonets.Time > PererivtimePickerNachalo.Time))
        { }
        else if (!SmenaCheckBoxNachalo!.IsChecked & SmenaCheckBoxKonets!.IsChecked
            & SmenatimePickerNachalo.Time < PererivtimePickerNachalo.Time)
        { }
        else if ((!SmenaCheckBoxNachalo!.IsChecked & SmenaCheckBoxKonets!.IsChecked
            & SmenatimePickerKonets.Time > PererivtimePickerNachalo.Time))
        { }
        else if ((SmenaCheckBoxNachalo!.IsChecked & !SmenaCheckBoxKonets!.IsChecked
            & SmenatimePickerNachalo.Time < PererivtimePickerNachalo.Time))
        { }
        else if ((SmenaCheckBoxNachalo!.IsChecked & !SmenaCheckBoxKonets!.IsChecked
            & SmenatimePickerKonets.Time > PererivtimePickerNachalo.Time))
        { }
        else if ((SmenaCheckBoxNachalo!.IsChecked & SmenaCheckBoxKonets!.IsChecked))
        { }
        else if (PererivSwitch!.IsToggled & PererivNachaloCheckBox!.IsChecked)
        {
            await DisplayAlert("Внимание!", "Время начала перерыва не попадает в промежуток между временем началом и окончанием смены !", "OK");
            flag = false;
        }
        return flag;
    }

    /// <summary>
    /// Commits the visible form into the slot of the current day variant first. If validation
    /// fails, the page stays open.
    /// </summary>
    async private void SmenaButtonVvod_Clicked(object sender, EventArgs e)
    {
        if (!await EnterMassiv(EditSm.Nomer, OsobiiDenLast)) { return; }
        if (SaveBaza)
        {
            if (CalendarState.SmMassivGrafik?[0, 0]?.WorkGroupId == GEdit.WorkGroupKey) //общая сетка этого графика: меняем только строку этой смены
                for (int i = 0; i < SmMassiv.GetLength(1); i++) CalendarState.SmMassivGrafik[EditSm.Nomer - 1, i] = SmMassiv[EditSm.Nomer - 1, i];
            // Stored rows are reconciled by Unikal: matched rows are updated, stored rows whose
            // slot is now empty are deleted, and new slots are inserted. Example: if days 0 and 6
            // are stored and the form holds days 0 and 9, day 0 is updated, day 6 is deleted and
            // day 9 is inserted.
            List<Shift> ChanSm = new List<Shift>();
            for (int i = 0; i < SmMassiv.GetLength(1); i++)
            {
                if (SmMassiv[EditSm.Nomer - 1, i] != null)
                {
                    ChanSm.Add(SmMassiv[EditSm.Nomer - 1, i]);
                }
            }

            var zapros = from todo in App.BModelRepo!.GetAllSm()
                       where todo.WorkGroupId == GEdit.WorkGroupKey
                       where todo.Nomer == EditSm.Nomer
                       select todo;
            List<Shift> BaseSm = new List<Shift>();
            foreach (var item in zapros)
            {
                BaseSm.Add(item);
            }
            List<Shift> Chan = new List<Shift>();
            List<Shift> Base = new List<Shift>();
            foreach (var itemB in BaseSm)
            {
                foreach (var itemCh in ChanSm)
                {
                    if (itemB.Unikal == itemCh.Unikal)
                    {
                        Chan.Add(itemCh);
                        Base.Add(itemB);
                    }
                }
            }
            List<Shift> BazaDelete = new List<Shift>();
            // Except removes the matched objects, which are the same instances held in BaseSm and
            // ChanSm.
            foreach (var item in BaseSm.Except(Base)) { BazaDelete.Add(item); }
            List<Shift> ChanInsert = new List<Shift>();
            foreach (var item in ChanSm.Except(Chan)) { ChanInsert.Add(item); }


            foreach (var itemCh in Chan)
            {
                itemCh.WorkGroupId = GEdit.WorkGroupKey;
                App.BModelRepo.EditSm_UnikalOb(itemCh);
            }
            foreach (var item in BazaDelete)
            {
                App.BModelRepo!.DeleteSmOb(item);
            }
            foreach (var item in ChanInsert)
            {
                item.WorkGroupId = GEdit.WorkGroupKey;
                App.BModelRepo!.AddSmOb(item);
            }
            // Signals the calendar to redraw after the stored rows have changed.
            CalendarState.KalendarCanvasReset = true;
        }
        else
        {
            // Without database saving, the row goes straight into the shared grid, and SmUpload
            // records which shift number changed.
            for (int i = 0; i < SmMassiv.GetLength(1); i++)
            {
                CalendarState.SmMassivGrafik[EditSm.Nomer - 1, i] = SmMassiv[EditSm.Nomer - 1, i];
            }
            AppGlobals.SmUpload = EditSm.Nomer;
        }
        await this.Navigation.PopAsync();
    }

    private void InstruktaschSwitch_Toggled(object sender, ToggledEventArgs e)
    {

    }

    /// <summary>
    /// Before switching, the form is written back into the previously shown column. If that fails
    /// validation, the selection reverts; the reverted selection runs this handler again and exits
    /// at the equality check. The first call, made while OsobiiDenLast is -1, only loads the form.
    /// </summary>
    private async void OsobiiDenPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (OsobiiDenLast != -1)
        {
            if (OsobiiDenPicker.SelectedIndex == OsobiiDenLast) return;
            if (!await EnterMassiv(EditSm.Nomer, OsobiiDenLast))
            {
                OsobiiDenPicker.SelectedIndex = OsobiiDenLast;
                return;
            }
        };
        OsobiiDenLast = OsobiiDenPicker.SelectedIndex;

        // The ordinary day always exists, so its checkbox is forced on and locked. Other days
        // start unchecked and editable, and VivodSmeni then ticks the box when the slot exists.
        if (OsobiiDenPicker.SelectedIndex == 0)
        { OsobiiDenEnebled(true, false); }
        else
        { OsobiiDenEnebled(false, true); };

        if (SmMassiv != null)
        { VivodSmeni(SmMassiv[EditSm.Nomer - 1, OsobiiDenPicker.SelectedIndex]); }
        
    }

    private void OsobiiDenEnebled(Boolean Vibor, Boolean Vidimost)
    {
        OsobiiDenCheckBox!.IsChecked = Vibor;
        OsobiiDenCheckBox.IsEnabled = Vidimost;
    }
    private void OsobiiDenVisible(Boolean Vidimost)
    {
        OsobiiDenCheckBox!.IsVisible = Vidimost;
        OsobiiDenPicker!.IsVisible = Vidimost;
    }

    /// <summary>
    /// Ten entries, one per SmMassiv column, so SelectedIndex equals the slot's DayNumber.
    /// </summary>
    public void OsobiiDenPickerItemsSource()
    {
        OsobiiDenPicker.Items.Clear();
        OsobiiDenPicker.Items.Add("Обычный день");
        OsobiiDenPicker.Items.Add("Понедельник");
        OsobiiDenPicker.Items.Add("Вторник");
        OsobiiDenPicker.Items.Add("Среда");
        OsobiiDenPicker.Items.Add("Четверг");
        OsobiiDenPicker.Items.Add("Пятница");
        OsobiiDenPicker.Items.Add("Суббота");
        OsobiiDenPicker.Items.Add("Воскресенье");
        OsobiiDenPicker.Items.Add("Предпраздничный");
        OsobiiDenPicker.Items.Add("Праздничный");
        // When editing a stored shift, the picker opens on its own day variant; otherwise it opens
        // on the ordinary day.
        if (SaveBaza)
        {
            OsobiiDenPicker.SelectedIndex = EditSm.DayNumber;
        }
        else OsobiiDenPicker.SelectedIndex = 0;
    }

    /// <summary>
    /// Writes the form into slot [NomerSmeni - 1, OsobiiDen], or clears the slot when the day
    /// checkbox is off. The enter button later deletes the stored shift of a cleared slot. Returns
    /// false only when ProverkaSm fails, and then the slot is left untouched.
    /// </summary>
    async private Task<bool> EnterMassiv(int NomerSmeni, int OsobiiDen)
    {
        if (OsobiiDenCheckBox.IsChecked)
        {
            if (!await ProverkaSm()) { return false; };
            // Captures the first word character of the picker item; for example, "н - ночная"
            // gives "н".
            Regex _regSmNazv = new Regex(@"^(?<SmenaObhodKratkoe>\w{1})");
           
            // An existing slot keeps its Unikal, Sozdan and WorkGroupId, so it still matches its
            // stored row when saved.
            if (SmMassiv[NomerSmeni - 1, OsobiiDen] != null)
            {
                SmMassiv[NomerSmeni - 1, OsobiiDen].Izmenen = DateTime.Now.ToString(my_ru_Ru);
                SmMassiv[NomerSmeni - 1, OsobiiDen].DayNumber = OsobiiDen;
                SmMassiv[NomerSmeni - 1, OsobiiDen].Nachalo = SmenatimePickerNachalo.Time.ToString();
                SmMassiv[NomerSmeni - 1, OsobiiDen].Konets = SmenatimePickerKonets.Time.ToString();
                SmMassiv[NomerSmeni - 1, OsobiiDen].Nazvanie = SmenaNazvanie.Text;
                SmMassiv[NomerSmeni - 1, OsobiiDen].NazvanieKrat = _regSmNazv.Match(NazvanieKratPicker.SelectedItem.ToString()).Result("${SmenaObhodKratkoe}");
                SmMassiv[NomerSmeni - 1, OsobiiDen].Nomer = NomerSmeni;
                SmMassiv[NomerSmeni - 1, OsobiiDen].Tsvet = (TsvetPicker.SelectedItem as ColorByte).ColorEn;
                sbSm.Append("Изменили смену \n");
            }
            else
            {
                // A new slot gets a fresh Guid, so the enter button inserts it instead of updating
                // a stored row.
                SmMassiv[NomerSmeni - 1, OsobiiDen] = new Shift()
                {
                    Unikal = Guid.NewGuid(),
                    Sozdan = DateTime.Now.ToString(my_ru_Ru),
                    Izmenen = DateTime.Now.ToString(my_ru_Ru),
                    DayNumber = OsobiiDen,
                    WorkGroupId = GEdit.WorkGroupKey,
                    Nachalo = SmenatimePickerNachalo.Time.ToString(),
                    Konets = SmenatimePickerKonets.Time.ToString(),
                    Nazvanie = SmenaNazvanie.Text,
                    NazvanieKrat = _regSmNazv.Match(NazvanieKratPicker.SelectedItem.ToString()).Result("${SmenaObhodKratkoe}"),
                    IsOwn = 1,
                    Nomer = NomerSmeni,
                    Tsvet = (TsvetPicker.SelectedItem as ColorByte).ColorEn
                };
                sbSm.Append("Добавили смену \n");
            }
            if (SmenaCheckBoxNachalo.IsChecked)
            {
                SmMassiv[NomerSmeni - 1, OsobiiDen].NachaloGal = 1;
            }
            else
            {
                SmMassiv[NomerSmeni - 1, OsobiiDen].NachaloGal = 0;
            }
            if (SmenaCheckBoxKonets.IsChecked)
            {
                SmMassiv[NomerSmeni - 1, OsobiiDen].KonetsGal = 1;
            }
            else
            {
                SmMassiv[NomerSmeni - 1, OsobiiDen].KonetsGal = 0;
            }
            // Break fields are written only when the switch is on and the length is not zero.
            // PererivNachalo is written only when its checkbox is ticked.
            if (PererivSwitch.IsToggled)
            {
                if (PererivProdolg.Time.Value.TotalMinutes != 0)
                {
                    SmMassiv[NomerSmeni - 1, OsobiiDen].Pereriv = (int)PererivProdolg.Time.Value.TotalMinutes;
                    if (PererivNachaloCheckBox.IsChecked)
                    {
                        SmMassiv[NomerSmeni - 1, OsobiiDen].PererivNachalo = PererivtimePickerNachalo.Time.ToString();

                    }

                }
            }
        }
        else
        {
            SmMassiv[NomerSmeni - 1, OsobiiDen] = null;
        }
        return true;
    }

    /// <summary>
    /// Shows the shift data panel only for a day variant that exists.
    /// </summary>
    private void OsobiiDenCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        if (OsobiiDenCheckBox.IsChecked)
        {
            VerticalStackLayoutDannie!.IsVisible = true;
        }
        else
        {
            VerticalStackLayoutDannie!.IsVisible = false;
        }
    }
}
