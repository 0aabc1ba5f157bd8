/*
 * Lets the user create a schedule from a shift pattern or edit an existing one. The working arrays
 * of shifts, brigades and days off are kept both in page fields and in the shared CalendarState
 * slots that the canvases and child pages read. The constructor fills the pickers and, when given
 * an existing group, loads its shifts, brigades and days off from App.BModelRepo; otherwise
 * choosing a pattern builds a fresh group with default brigades and shifts. Taps on the canvases
 * are turned into row and column indices by fixed pixel arithmetic and then change the day offset,
 * open an editor page or toggle a day off. Edited shift rows come back through
 * AppGlobals.SmUpload, which ContentPage_Appearing consumes and clears.
 */
using Microsoft.Maui.Controls;
using AldeNor.Clases;
using Scheduler.Models;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;


namespace AldeNor;

public partial class NEGrafiki2 : ContentPage
{
    /// <summary>
    /// Shifts of the group being built or edited: the row is the shift number minus one and the
    /// column is the shift's DayNumber (0 to 9). It is filled alongside
    /// CalendarState.SmMassivGrafik, with the same Shift objects in both.
    /// </summary>
    Shift[,] SmMassiv;
    /// <summary>
    /// Brigades indexed by their 1-based Nomer minus one.
    /// </summary>
    Brigade[] BMassiv;
    /// <summary>
    /// Days off in seven slots indexed by DayNumber; the days-off tap handler maps its last column
    /// to slot 0.
    /// </summary>
    DayOff[] VMassiv;

    /// <summary>
    /// Second shift array; ContentPage_Appearing copies returned rows into it only when it is not
    /// null.
    /// </summary>
    Shift[,] SmStMassiv;
    Brigade[] BStMassiv;
    DayOff[] VStMassiv;

    DateTimeFormatInfo myDTFI = new CultureInfo(CultureInfo.CurrentCulture.Name, true).DateTimeFormat;
    DateTimeFormatInfo my_en_US = new CultureInfo("en-US", true).DateTimeFormat;
    /// <summary>
    /// WorkGroup dates (Sozdan, Izmenen, Otschet) are written and parsed with this ru-RU format, so
    /// both sides must use the same format info.
    /// </summary>
    DateTimeFormatInfo RuDateFormat = new CultureInfo("ru-RU", true).DateTimeFormat;

    /// <summary>
    /// True when creating a new group and false in edit mode; it chooses which group and which
    /// flags are passed to SmeniEnter.
    /// </summary>
    bool SaveEditG = true;
    Assignment NewP = new Assignment();
    ShiftPattern ShablonVirtual = new ShiftPattern();
    WorkGroup Grafik = new WorkGroup();
    WorkGroup NewG = new WorkGroup();
    WorkGroup EditG = new WorkGroup();
    Shift Smena = new Shift();
    Brigade Brigada = new Brigade();
    DayOff Vichodnoi = new DayOff();
    /// <summary>
    /// Row height in pixels on the pattern and shift canvases; the tap handlers derive cell
    /// positions from it, e.g. the left brigade column is 3 × 37 = 111 pixels wide.
    /// </summary>
    int VisotaStrokGrafik = 37;
    int VisotaStrokSravnenie = 29;

    ObservableCollection<WorkGroup> Schedules = new ObservableCollection<WorkGroup>();
    ObservableCollection<Brigade> B_O = new ObservableCollection<Brigade>();

    /// <summary>
    /// With a null argument only the pickers are filled and the title set; with a group the page
    /// switches to edit mode, hides the source pickers and fills every field and array from the
    /// stored group.
    /// </summary>
    public NEGrafiki2(WorkGroup GEditSave = null)
	{
        InitializeComponent();
        PerevodGrafikiItemsSource();
        ProKalendarStranaPickerItemsSource();
        if (GEditSave != null)
        {
            Title = "Изменить ";
        }
        else
        {
            Title = "Добавить";
        }
                        

        if (GEditSave != null) // Если галочка из СПИСКА графиков, значит нужно заполнить все поля и изменять график
        {

            // Edit mode changes the given group rather than creating one, so the controls for
            // choosing a source pattern are hidden.
            SaveEditG = false;
            EditG = GEditSave;
            PerevodGrafikiLabel.IsVisible = false;
            PerevodGrafikiPicker.IsVisible = false;

            PerevodGrafikLabelNew.IsVisible = false;
            PerevodGrafikPickerNew.IsVisible = false;

            ShablonGrafikLabelNew.IsVisible = false;
            ShablonButtonAdd.IsVisible = false;
 
            // Grafik and EditG refer to the same object from here on, so changes made through
            // either one are seen by both.
            Grafik = EditG;

            GrafikNazvanie.Text = EditG.Nazvanie;
            
            // Looks up the group's pattern among the loaded patterns; FirstOrDefault gives null
            // when it is absent and IndexOf(null) then returns -1, which selects the branch below.
            ShiftPattern DestShablon = AppGlobals.Sh_O.FirstOrDefault(x => x.ShiftPatternKey == EditG.ShiftPatternId);
            int DestShablonIndex = AppGlobals.Sh_O.IndexOf(DestShablon);
            if (DestShablonIndex == -1)
            {
                PerevodGrafikPickerNew.SelectedIndex = -1;
                PerevodGrafikPickerNew.IsEnabled = false;

                // The pattern is not in the list, so a ShiftPattern is rebuilt from the copies of
                // its fields stored on the group itself, and CalendarState uses that one.
                ShablonVirtual = new ShiftPattern() { ShiftPatternKey = EditG.ShiftPatternId, Nazvanie = EditG.ShNazvanie, Opisanie = EditG.ShOpisanie, DayCount = EditG.DayCount, KBrigad = EditG.KBrigad, KSmen = EditG.KSmen, Massiv = EditG.Massiv, ShiftKindId = EditG.ShiftKindId };
                CalendarState.ShablonGrafik = ShablonVirtual;

                ShabloniCanvasHeight();

            }
            else
            {
                // Pattern found: it is shown but the picker stays disabled, so an existing group's
                // pattern cannot be changed here.
                PerevodGrafikPickerNew.SelectedIndex = DestShablonIndex;
                PerevodGrafikPickerNew.IsEnabled = false;
            }

            // Otschet is stored as a ru-RU date string, so it is parsed with the same format.
            datePickerNachaloNew.Date = DateTime.Parse(EditG.Otschet, RuDateFormat);

            // Finds the entry whose numeric value equals the stored day offset; with no match
            // FirstOrDefault yields null, IndexOf returns -1 and the picker is left with no
            // selection.
            string DestDenPoShabString = DenPoShabString.FirstOrDefault(x => int.Parse(x) == EditG.DenPoShab);
            int DestDenPoShabStringIndex = DenPoShabString.IndexOf(DestDenPoShabString);
            PickerDenPoShabNew.SelectedIndex = DestDenPoShabStringIndex;

            var DestSmList = App.BModelRepo.GetAllSm().Where(todoSm => todoSm.WorkGroupId == EditG.WorkGroupKey);
            // Ten columns per shift row; each stored shift goes to row Nomer − 1 and column
            // DayNumber, e.g. shift 2 with DayNumber 3 lands in [1, 3]. Both arrays receive the
            // same objects.
            SmMassiv = new Shift[EditG.KSmen, 10];
            CalendarState.SmMassivGrafik = new Shift[EditG.KSmen, 10];
            foreach (var item in DestSmList)
            {
                SmMassiv[item.Nomer - 1, item.DayNumber] = item;
                CalendarState.SmMassivGrafik[item.Nomer - 1, item.DayNumber] = item;
            }

            // Brigade numbers are 1-based, so brigade 1 lands in slot 0.
            var DestBList = App.BModelRepo.GetAllB().Where(todoB => todoB.WorkGroupId == EditG.WorkGroupKey);
            BMassiv = new Brigade[EditG.KBrigad];
            CalendarState.BMassivGrafik = new Brigade[EditG.KBrigad];
            foreach (Brigade item in DestBList)
            {
                BMassiv[item.Nomer - 1] = item;
                CalendarState.BMassivGrafik[item.Nomer - 1] = item;
            }

            var DestVList = App.BModelRepo.GetAllV().Where(todoV => todoV.WorkGroupId == EditG.WorkGroupKey);
            VMassiv = new DayOff[7];
            CalendarState.VMassivGrafik = new DayOff[7];
            // Days off are loaded only when the shift kind is not 1; for kind 1 both arrays stay
            // as seven empty slots.
            if (EditG.ShiftKindId != 1)
            {
                foreach (DayOff item in DestVList)
                {
                    VMassiv[item.DayNumber] = item;
                    CalendarState.VMassivGrafik[item.DayNumber] = item;
                }
            }

            GrafikOpisanie.Text = EditG.Opisanie;
            // The canvases are redrawn only after every array has been filled.
            ShablonGrafikCanvasReset();
            SmeniGrafikCanvasReset();
        }
    }

    /// <summary>
    /// Runs each time the page appears. When AppGlobals.SmUpload is non-zero it holds a 1-based
    /// shift number, and that whole row is copied from CalendarState into the local arrays; 0 means
    /// there is nothing to copy.
    /// </summary>
    private void ContentPage_Appearing(object sender, EventArgs e) //заполнить таблицы выбранными сменами. выполняется при возвращении на окно с таблицами
    {
        if (AppGlobals.SmUpload != 0)
        {
            for (int i = 0; i < CalendarState.SmMassivGrafik.GetLength(1); i++)
            {
                if (SmStMassiv != null) { SmStMassiv[AppGlobals.SmUpload - 1, i] = CalendarState.SmMassivGrafik[AppGlobals.SmUpload - 1, i]; }
                if (SmMassiv != null) { SmMassiv[AppGlobals.SmUpload - 1, i] = CalendarState.SmMassivGrafik[AppGlobals.SmUpload - 1, i]; }
            }

            // Cleared so the same row is not copied again on the next appearance.
            AppGlobals.SmUpload = 0;
        }
        ShablonGrafikCanvasReset();
    }

    /// <summary>
    /// Pattern canvas layout: a left column of 3 × VisotaStrokGrafik = 111 px for brigades, then
    /// DayCount day columns sharing the rest of a 400 px width with 3 px gaps. Example with
    /// DayCount 4: visota = 292 / 4 − 3 = 70 by integer division, so a tap at X 200 gives x = (200
    /// − 114) / 73 = 1, the second day.
    /// </summary>
    private async void TapShablonGrafikdrawable(object sender, TappedEventArgs e)
    {
        var visota = (400 - VisotaStrokGrafik * 3 + 3) / CalendarState.ShablonGrafik.DayCount - 3;
        Point? point = e.GetPosition((VisualElement)(View)sender);
        int x = (int)((point.Value.X - VisotaStrokGrafik * 3 - 3) / (visota + 3));
        // Rows are 40 px (37 plus a 3 px gap) after a 3 px margin, and the first row is the
        // header, hence the −1; Y 90 gives 87 / 40 − 1 = 1.175, truncated to brigade index 1.
        int y = (int)((point.Value.Y - 3) / (VisotaStrokGrafik + 3) - 1);

        // A tap in a day column sets column x as the starting day on the day picker of whichever
        // source mode is active.
        if ((PerevodGrafikiPicker.SelectedIndex == 0 || PerevodGrafikiPicker.SelectedIndex == 1) & point.Value.X > VisotaStrokGrafik * 3 + 3)
        {
            if (PerevodGrafikiPicker.SelectedIndex == 0)
            {
                PickerDenPoShabNew.SelectedIndex = x;
            }
            else if (PerevodGrafikiPicker.SelectedIndex == 1)
            {
                PickerDenPoShabStandart.SelectedIndex = x;
            }
        }

        // A tap in the left column below the header row opens the brigade editor for that row's
        // brigade.
        if (((PerevodGrafikiPicker.SelectedIndex == 0 || PerevodGrafikiPicker.SelectedIndex == 1) & point.Value.X <= VisotaStrokGrafik * 3 + 3) & point.Value.Y >= VisotaStrokGrafik)
        {
            if (CalendarState.BMassivGrafik != null)
            {
                await Navigation.PushAsync(new BrigadiEnter(CalendarState.BMassivGrafik[y], false));
            }
        }
    }

    /// <summary>
    /// Shift canvas rows are 42 px (37 + 5) after a 15 px top margin; Y 100 gives 85 / 42 = 2, the
    /// third shift. Only taps on an existing row open the editor, and only column 0 of that row is
    /// passed.
    /// </summary>
    private async void TapSmeniGrafikdrawable(object sender, TappedEventArgs e)
    {
        var visota = (400 - VisotaStrokGrafik * 3 + 3) / CalendarState.ShablonGrafik.DayCount;
        Point? point = e.GetPosition((VisualElement)(View)sender);
        int y = (int)((point.Value.Y - 15) / (VisotaStrokGrafik + 5));
        if (y <= CalendarState.SmMassivGrafik.GetLength(0)-1)
        {
            if (CalendarState.SmMassivGrafik != null)
            {
                // In create mode the new group Grafik is passed, in edit mode the stored group
                // EditG, with the flags switched to match.
                if (SaveEditG)
                {
                    await Navigation.PushAsync(new SmeniEnter(CalendarState.SmMassivGrafik[y, 0], false, false, Grafik, false));
                }
                else
                {
                    await Navigation.PushAsync(new SmeniEnter(CalendarState.SmMassivGrafik[y, 0], false, true, EditG, true));
                }
            }
        }
    }

    /// <summary>
    /// Days-off canvas: one row of seven 57 px cells (37 + 20) after a 10 px left margin, and only
    /// taps within the top 42 px count. A tap at X 130 gives 120 / 57 = 2, the third cell.
    /// </summary>
    private async void TapVichodnieGrafikdrawable(object sender, TappedEventArgs e)
    {
        var visota = (400 - VisotaStrokGrafik * 3 + 3) / CalendarState.ShablonGrafik.DayCount;
        Point? point = e.GetPosition((VisualElement)(View)sender);
        int x = (int)((point.Value.X - 10) / (VisotaStrokGrafik + 20));
        if (point.Value.Y <= 5 + VisotaStrokGrafik)
        {
            if (CalendarState.VMassivGrafik != null)
            {

                // Each tap toggles a day off: an empty slot gets a new DayOff with that DayNumber
                // and a filled slot is cleared. Cells 0 to 5 map to slots 1 to 6 and cell 6 to
                // slot 0, so slot 0 is shown last.
                switch (x)
                {
                    case 0:
                        if (CalendarState.VMassivGrafik[1] == null)
                        {
                            CalendarState.VMassivGrafik[1] = new DayOff() { DayNumber = 1 };
                        }
                        else
                        {
                            CalendarState.VMassivGrafik[1] = null;
                        }
                        break;
                    case 1:
                        if (CalendarState.VMassivGrafik[2] == null)
                        {
                            CalendarState.VMassivGrafik[2] = new DayOff() { DayNumber = 2 };
                        }
                        else
                        {
                            CalendarState.VMassivGrafik[2] = null;
                        }
                        break;
                    case 2:
                        if (CalendarState.VMassivGrafik[3] == null)
                        {
                            CalendarState.VMassivGrafik[3] = new DayOff() { DayNumber = 3 };
                        }
                        else
                        {
                            CalendarState.VMassivGrafik[3] = null;
                        }
                        break;
                    case 3:
                        if (CalendarState.VMassivGrafik[4] == null)
                        {
                            CalendarState.VMassivGrafik[4] = new DayOff() { DayNumber = 4 };
                        }
                        else
                        {
                            CalendarState.VMassivGrafik[4] = null;
                        }
                        break;
                    case 4:
                        if (CalendarState.VMassivGrafik[5] == null)
                        {
                            CalendarState.VMassivGrafik[5] = new DayOff() { DayNumber = 5 };
                        }
                        else
                        {
                            CalendarState.VMassivGrafik[5] = null;
                        }
                        break;
                    case 5:
                        if (CalendarState.VMassivGrafik[6] == null)
                        {
                            CalendarState.VMassivGrafik[6] = new DayOff() { DayNumber = 6 };
                        }
                        else
                        {
                            CalendarState.VMassivGrafik[6] = null;
                        }
                        break;
                    case 6:
                        if (CalendarState.VMassivGrafik[0] == null)
                        {
                            CalendarState.VMassivGrafik[0] = new DayOff() { DayNumber = 0 };
                        }
                        else
                        {
                            CalendarState.VMassivGrafik[0] = null;
                        }
                        break;
                }
            }
        }

        // Redrawn after every tap, even one that falls outside the cells.
        VichodnieGrafikCanvasReset();
    }

    /// <summary>
    /// Three source modes; index 0, a new schedule built from a pattern, is selected at start.
    /// </summary>
    public void PerevodGrafikiItemsSource()
    {
        PerevodGrafikiPicker.Items.Add("Новый график");
        PerevodGrafikiPicker.Items.Add("Стандартные графики");
        PerevodGrafikiPicker.Items.Add("Поиск графиков на сервере");
        PerevodGrafikiPicker.SelectedIndex = 0;
    }

    /// <summary>
    /// Indexes 0 and 1 swap which panel is visible and refill that panel's picker. Index 2 opens
    /// the server search page and then puts the selection back to 0, so the picker does not stay on
    /// that entry.
    /// </summary>
    private async void PerevodGrafikiPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        switch (PerevodGrafikiPicker.SelectedIndex)
        {
            case 0:
                PerevodTipPerevodNew.IsVisible = true;
                PerevodTipPerevodStandart.IsVisible = false;
                ShablonPickerNewItemsSource();
                break;
            case 1:
                PerevodTipPerevodNew.IsVisible = false;
                PerevodTipPerevodStandart.IsVisible = true;
                GrafikPickerStandartItemsSource();
                break;
            case 2:
                await Navigation.PushAsync(new GrafikPoisk());
                PerevodGrafikiPicker.SelectedIndex = 0;
                break;
            case 3:
                await Navigation.PushAsync(new NEShabloni(null));
                PerevodGrafikiPicker.SelectedIndex = 0;
                break;
        }
    }

    /// <summary>
    /// Binds the global pattern list, shows each pattern's Nazvanie and selects the first pattern.
    /// </summary>
    public void ShablonPickerNewItemsSource()
    {
        PerevodGrafikPickerNew.ItemsSource = AppGlobals.Sh_O;
        PerevodGrafikPickerNew.ItemDisplayBinding = new Binding
        {
            Path = "Nazvanie",
        };
        if (PerevodGrafikPickerNew.Items != null)
        {
            PerevodGrafikPickerNew.SelectedIndex = 0;
        }
    }

    /// <summary>
    /// Builds a new WorkGroup from the chosen pattern by copying its size and layout fields,
    /// creates fresh brigade and shift arrays, and publishes them to CalendarState for the
    /// canvases. Any unsaved group held in Grafik is replaced.
    /// </summary>
    private void ShablonPicker_SelectedIndexChanged(object sender, EventArgs e) // При выборе шаблона
    {
        if (PerevodGrafikPickerNew.Items != null & PerevodGrafikPickerNew.SelectedItem != null)
        {
            // Otschet is the first day of the current month: on the 17th, AddDays(−16) lands on
            // the 1st. A new group always starts with day offset 1.
            Grafik = new WorkGroup()
            {
                Unikal = Guid.NewGuid(),
                Sozdan = DateTime.Now.ToString(RuDateFormat),
                Izmenen = DateTime.Now.ToString(RuDateFormat),
                Nazvanie = ((ShiftPattern)PerevodGrafikPickerNew.SelectedItem).Nazvanie,
                Opisanie = ((ShiftPattern)PerevodGrafikPickerNew.SelectedItem).Opisanie,
                Otschet = DateTime.Now.Date.AddDays(-DateTime.Now.Date.Day + 1).ToString(RuDateFormat),
                IsOwn = 1,
                DenPoShab = 1,
                ShiftPatternId = ((ShiftPattern)PerevodGrafikPickerNew.SelectedItem).ShiftPatternKey,
                ShNazvanie = ((ShiftPattern)PerevodGrafikPickerNew.SelectedItem).Nazvanie,
                ShOpisanie = ((ShiftPattern)PerevodGrafikPickerNew.SelectedItem).Opisanie,
                DayCount = ((ShiftPattern)PerevodGrafikPickerNew.SelectedItem).DayCount,
                KBrigad = ((ShiftPattern)PerevodGrafikPickerNew.SelectedItem).KBrigad,
                KSmen = ((ShiftPattern)PerevodGrafikPickerNew.SelectedItem).KSmen,
                Massiv = ((ShiftPattern)PerevodGrafikPickerNew.SelectedItem).Massiv,
                ShiftKindId = ((ShiftPattern)PerevodGrafikPickerNew.SelectedItem).ShiftKindId,
                ShtNazvanie = "",
                ShtOpisanie = "",
            };

            OpisanieGrafikLabelNew.Text = ((ShiftPattern)PerevodGrafikPickerNew.SelectedItem).Opisanie;

            // CalendarState.ShablonGrafik holds this object only briefly; it is replaced by the
            // selected pattern further down.
            ShablonVirtual = new ShiftPattern() { ShiftPatternKey = Grafik.WorkGroupKey, Nazvanie = Grafik.ShNazvanie, Opisanie = Grafik.ShOpisanie, DayCount = Grafik.DayCount, KBrigad = Grafik.KBrigad, KSmen = Grafik.KSmen, Massiv = Grafik.Massiv, ShiftKindId = Grafik.ShiftKindId };
            CalendarState.ShablonGrafik = ShablonVirtual;

            SmMassiv = new Shift[((ShiftPattern)PerevodGrafikPickerNew.SelectedItem).KSmen, 10];
            BMassiv = new Brigade[((ShiftPattern)PerevodGrafikPickerNew.SelectedItem).KBrigad];

            // Brigades get 1-based numbers and default names from "Бригада 1" up to the pattern's
            // brigade count.
            for (int i = 1; i <= ((ShiftPattern)PerevodGrafikPickerNew.SelectedItem).KBrigad; i++)
            {
                BMassiv[i - 1] = new Brigade();
                BMassiv[i - 1].Nomer = i;
                BMassiv[i - 1].Nazvanie = "Бригада " + i.ToString();
            }

            // Default shifts are placed in column 0 of their row. Only the first four shift
            // numbers have defaults, so for a pattern with more shifts the extra rows stay null.
            for (int i = 0; i < ((ShiftPattern)PerevodGrafikPickerNew.SelectedItem).KSmen; i++)
            {
                switch (i)
                {
                    case 0:
                        SmMassiv[i, 0] = new Shift()
                        {
                            Unikal = Guid.NewGuid(),
                            Sozdan = DateTime.Now.ToString(RuDateFormat),
                            Izmenen = DateTime.Now.ToString(RuDateFormat),
                            Nazvanie = "Смена № 1",
                            NazvanieKrat = "н",
                            Tsvet = "midnight blue",
                            DayNumber = 0,
                            Nachalo = "00:00:00",
                            NachaloGal = 0,
                            Konets = "08:00:00",
                            KonetsGal = 0,
                            Nomer = 1,
                            IsOwn = 1,
                        };
                        break;
                    case 1:
                        SmMassiv[i, 0] = new Shift()
                        {
                            Unikal = Guid.NewGuid(),
                            Sozdan = DateTime.Now.ToString(RuDateFormat),
                            Izmenen = DateTime.Now.ToString(RuDateFormat),
                            Nazvanie = "Смена № 2",
                            NazvanieKrat = "у",
                            Tsvet = "green",
                            DayNumber = 0,
                            Nachalo = "08:00:00",
                            NachaloGal = 0,
                            Konets = "16:00:00",
                            KonetsGal = 0,
                            Nomer = 2,
                            IsOwn = 1,
                        };
                        break;
                    case 2:
                        SmMassiv[i, 0] = new Shift()
                        {
                            Unikal = Guid.NewGuid(),
                            Sozdan = DateTime.Now.ToString(RuDateFormat),
                            Izmenen = DateTime.Now.ToString(RuDateFormat),
                            Nazvanie = "Смена № 3",
                            NazvanieKrat = "в",
                            Tsvet = "orange",
                            DayNumber = 0,
                            Nachalo = "16:00:00",
                            NachaloGal = 0,
                            Konets = "23:59:59",
                            KonetsGal = 0,
                            Nomer = 3,
                            IsOwn = 1,
                        };
                        break;
                    case 3:
                        SmMassiv[i, 0] = new Shift()
                        {
                            Unikal = Guid.NewGuid(),
                            Sozdan = DateTime.Now.ToString(RuDateFormat),
                            Izmenen = DateTime.Now.ToString(RuDateFormat),
                            Nazvanie = "Смена № 4",
                            NazvanieKrat = "у",
                            Tsvet = "brown",
                            DayNumber = 0,
                            Nachalo = "08:00:00",
                            NachaloGal = 0,
                            Konets = "17:00:00",
                            KonetsGal = 0,
                            Nomer = 4,
                            IsOwn = 1,
                        };
                        break;
                }
            }

            CalendarState.SmMassivGrafik = new Shift[((ShiftPattern)PerevodGrafikPickerNew.SelectedItem).KSmen, 10];
            CalendarState.BMassivGrafik = new Brigade[((ShiftPattern)PerevodGrafikPickerNew.SelectedItem).KBrigad];
            VMassiv = new DayOff[7];

            CalendarState.VMassivGrafik = new DayOff[7];

            CalendarState.ShablonGrafik = (ShiftPattern)PerevodGrafikPickerNew.SelectedItem;
            // Array.Clone copies the arrays but not their elements, so CalendarState and the local
            // arrays share the same Shift and Brigade objects while their slots can be changed
            // separately.
            CalendarState.SmMassivGrafik = (Shift[,])SmMassiv.Clone();
            CalendarState.BMassivGrafik = (Brigade[])BMassiv.Clone();
            // Days off start empty either way; for shift kind 1 CalendarState keeps its own empty
            // array instead of a clone.
            if (Grafik.ShiftKindId != 1)
            {
                CalendarState.VMassivGrafik = (DayOff[])VMassiv.Clone();
            }

            // Canvas height and the day picker are set up only after CalendarState is complete;
            // filling the day picker also selects day 1.
            ShabloniCanvasHeight();
            DenPoShabPickerNewItemsSource((ShiftPattern)PerevodGrafikPickerNew.SelectedItem);
        }
    }

    private async void ShablonButtonAdd_Clicked(object sender, EventArgs e)
    {
        await Navigation.PushAsync(new NEShabloni(null));
    }

    ObservableCollection<string> DenPoShabString { get; set; } = new ObservableCollection<string>();
    /// <summary>
    /// Fills the day-offset picker with the strings "1" to DayCount and selects the first. With
    /// DayCount 0 the list is only cleared and the picker's source is not reassigned.
    /// </summary>
    public void DenPoShabPickerNewItemsSource(ShiftPattern Shablon)
    {
        DenPoShabString.Clear();
        if (Shablon.DayCount != 0)
        {
            for (int i = 1; i <= Shablon.DayCount; i++)
            {
                DenPoShabString.Add(i.ToString());
            }
            PickerDenPoShabNew.ItemsSource = DenPoShabString;
            PickerDenPoShabNew.SelectedIndex = 0;
        }
    }

    /// <summary>
    /// Stores the chosen 1-based day offset on the group and in CalendarState.Smeschenie, then
    /// redraws every canvas so that all of them show the new starting day. A null selection is
    /// ignored.
    /// </summary>
    private void PickerDenPoShabNew_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (PickerDenPoShabNew.SelectedItem != null)
        {
            Grafik.DenPoShab = int.Parse(PickerDenPoShabNew.SelectedItem.ToString());
            CalendarState.Smeschenie = Grafik.DenPoShab;
            ShabloniCanvasHeight();
            ShablonGrafikCanvasReset();
            SmeniGrafikCanvasReset();
            VichodnieGrafikCanvasReset();
        }
    }
}
