/*
 * Turns a choice in the standard schedule picker into one of fourteen built-in schedule templates
 * and publishes it to the shared CalendarState. The switch fills four page fields: a WorkGroup in
 * Grafik, a Brigade array in BStMassiv, a two-dimensional Shift table in SmStMassiv and, for
 * templates whose ShiftKindId is not 1, a DayOff array in VStMassiv. After the switch the handler
 * copies Grafik's pattern fields into a ShiftPattern and passes it to the day-offset picker setup.
 * It then stores shallow clones of the arrays in CalendarState. Only after all of that does it
 * call the canvas height and reset methods and set the description label.
 */
using System;
using Microsoft.Maui.Controls;
using Scheduler.Models;

namespace AldeNor;

public partial class NEGrafiki2 : ContentPage
{
    /// <summary>
    /// Handles SelectedIndexChanged of PerevodGrafikPickerStandart. Each call replaces Grafik,
    /// BStMassiv and SmStMassiv with newly created objects that carry fresh Guid values and the
    /// current time, so picking the same entry twice gives records with different Unikal values.
    /// Nothing from the previous selection is merged into the new one, apart from VStMassiv, which
    /// only cases 2, 12 and 13 assign.
    /// </summary>
    private void PerevodGrafikPickerStandart_SelectedIndexChanged(object sender, EventArgs e)
    {
        // A MAUI Picker reports -1 when no item is selected. In that case the handler changes
        // neither the page fields nor CalendarState, so the last applied template stays in effect.
        if (PerevodGrafikPickerStandart.SelectedIndex != -1)
        {
            // The index maps straight onto a case label, so the picker's item order must match
            // cases 0 to 13. Inserting or removing a picker item shifts every later entry onto a
            // different template.
            int selectedIndex = PerevodGrafikPickerStandart.SelectedIndex;
            // Every case keeps four counts consistent, and the code after the switch relies on
            // them. The Massiv length equals DayCount times KBrigad, and its digits run from 0 up
            // to KSmen. BStMassiv has KBrigad entries. SmStMassiv has KSmen rows. Each Shift sits
            // in the column equal to its DayNumber.
            switch (selectedIndex)
            {
                // Template 0 has two shifts and four brigades over a four-day cycle, with
                // ShiftKindId 1. Its Massiv is 16 characters long, which is DayCount 4 times
                // KBrigad 4, and uses only the digits 0, 1 and 2 because KSmen is 2.
                case 0:
                    // Otschet is the first day of the current month: AddDays(-Day + 1) on the date
                    // part steps back Day - 1 days, so on the 17th it subtracts 16 and lands on
                    // the 1st. Opisanie appends the same date spelled out with the month name
                    // through myDTFI. Otschet, Sozdan and Izmenen use RuDateFormat instead.
                    // DenPoShab is 1 here and in every other template.
                    Grafik = new WorkGroup
                    {
                        Unikal = Guid.NewGuid(),
                        Sozdan = DateTime.Now.ToString(RuDateFormat),
                        Izmenen = DateTime.Now.ToString(RuDateFormat),
                        Nazvanie = "2 смены 4 бригады, день ночь отсыпной выходной",
                        Opisanie = "Тип - скользящий\nШаблон - 2 смены 4 бригады\nДата начала отслеживания - " + DateTime.Now.Date.AddDays(-DateTime.Now.Day + 1).ToString("dd MMMM yyyy", myDTFI),
                        Otschet = DateTime.Now.Date.AddDays(-DateTime.Now.Day + 1).ToString(RuDateFormat),
                        IsOwn = 1,
                        Avtor = "",
                        DenPoShab = 1,
                        ShNazvanie = "2 смены 4 бригады",
                        ShOpisanie = "Обычный 2-х сменный 4-х бригадный непрерывный 12-ти часовой график работы используется на предприятиях, использующих круглосуточную работу без остановки производства. Он же железнодорожный график. Сменная бригада работает первые сутки в одну смену, затем сутки отдыха , после сутки в другую смену, затем сутки отдыха и т. д.",
                        DayCount = 4,
                        KBrigad = 4,
                        KSmen = 2,
                        Massiv = "1002210002100021",
                        ShiftKindId = 1,
                        ShtNazvanie = "скользящий",
                        ShtOpisanie = "Скользящие, они же непрерывные графики. Они обычно используются на непрерывных производствах, работающих в выходные недельные и праздничные дни. Выходные дни предоставляются по скользящему графику."
                    };
                    // BStMassiv is sized to KBrigad (4 here). Each Brigade's Nomer is its index
                    // plus one, the same rule every template follows.
                    BStMassiv = new Brigade[4];
                    BStMassiv[0] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Бригада № 1", IsOwn = 1, Nomer = 1 };
                    BStMassiv[1] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Бригада № 2", IsOwn = 1, Nomer = 2 };
                    BStMassiv[2] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Бригада № 3", IsOwn = 1, Nomer = 3 };
                    BStMassiv[3] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Бригада № 4", IsOwn = 1, Nomer = 4 };
                    // SmStMassiv gets one row per shift (KSmen, here 2) and ten columns. Only
                    // column 0 is filled in this template, so the remaining nine slots of each row
                    // stay null.
                    SmStMassiv = new Shift[2, 10];
                    // Row 0 is the 08:00 to 20:00 shift: twelve hours, a 45-minute Pereriv from
                    // 13:30, and Instruktag 15 starting at 07:45. In every shift that sets
                    // InstruktagNachalo, it falls exactly fifteen minutes before Nachalo.
                    SmStMassiv[0, 0] = 
                    new Shift { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Смена № 1", NazvanieKrat = "у", Tsvet = "green", DayNumber = 0, Nachalo = "08:00:00", NachaloGal = 0, Konets = "20:00:00", KonetsGal = 0, Nomer = 1, IsOwn = 1, Pereriv = 45, PererivNachalo = "13:30:00", Instruktag = 15, InstruktagNachalo = "07:45:00" };
                    // This shift ends at 08:00, earlier than its 20:00 start, and carries
                    // KonetsGal 1. Across all templates, each shift whose Konets is not later than
                    // its Nachalo has either NachaloGal or KonetsGal set to 1, and every other
                    // shift has both at 0. Its Pereriv at 01:30 falls after midnight, inside the
                    // shift.
                    SmStMassiv[1, 0] = 
                    new Shift { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Смена № 2", NazvanieKrat = "н", Tsvet = "midnight blue", DayNumber = 0, Nachalo = "20:00:00", NachaloGal = 0, Konets = "08:00:00", KonetsGal = 1, Nomer = 2, IsOwn = 1, Pereriv = 45, PererivNachalo = "01:30:00", Instruktag = 15, InstruktagNachalo = "19:45:00" };
                    // No VStMassiv is built for this kind-1 template. The copy after the switch
                    // skips that array because ShiftKindId is 1.
                    break;
                // Template 1 shares template 0's counts, brigades and both shift definitions. It
                // differs only in the names, the description text and the 16-character Massiv.
                case 1:
                    // The Opisanie layout and first-of-month Otschet match template 0; only the
                    // template name inside the text changes.
                    Grafik = new WorkGroup
                    {
                        Unikal = Guid.NewGuid(),
                        Sozdan = DateTime.Now.ToString(RuDateFormat),
                        Izmenen = DateTime.Now.ToString(RuDateFormat),
                        Nazvanie = "2 смены 4 бригады обратный, день ночь отсыпной выходной",
                        Opisanie = "Тип - скользящий\nШаблон - 2 смены 4 бригады обратный\nДата начала отслеживания - " + DateTime.Now.Date.AddDays(-DateTime.Now.Day + 1).ToString("dd MMMM yyyy", myDTFI),
                        Otschet = DateTime.Now.Date.AddDays(-DateTime.Now.Day + 1).ToString(RuDateFormat),
                        IsOwn = 1,
                        Avtor = "",
                        DenPoShab = 1,
                        ShNazvanie = "2 смены 4 бригады обратный",
                        ShOpisanie = "Обычный 2-х сменный 4-х бригадный с обратным чередованием бригад непрерывный 12-ти часовой график работы используется на предприятиях, использующих круглосуточную работу без остановки производства. Он же железнодорожный график. Сменная бригада работает первые сутки в одну смену, затем сутки отдыха , после сутки в другую смену, затем сутки отдыха и т. д.",
                        DayCount = 4,
                        KBrigad = 4,
                        KSmen = 2,
                        Massiv = "1200200100120120",
                        ShiftKindId = 1,
                        ShtNazvanie = "скользящий",
                        ShtOpisanie = "Скользящие, они же непрерывные графики. Они обычно используются на непрерывных производствах, работающих в выходные недельные и праздничные дни. Выходные дни предоставляются по скользящему графику."
                    };
                    // Four brigades, Nomer 1 to 4, matching KBrigad 4.
                    BStMassiv = new Brigade[4];
                    BStMassiv[0] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Бригада № 1", IsOwn = 1, Nomer = 1 };
                    BStMassiv[1] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Бригада № 2", IsOwn = 1, Nomer = 2 };
                    BStMassiv[2] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Бригада № 3", IsOwn = 1, Nomer = 3 };
                    BStMassiv[3] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Бригада № 4", IsOwn = 1, Nomer = 4 };
                    // Two rows for KSmen 2, with the day shift in row 0 and the night shift in row
                    // 1, as in template 0.
                    SmStMassiv = new Shift[2, 10];
                    // Day shift 08:00 to 20:00. Both Gal flags are 0 because the end is later than
                    // the start.
                    SmStMassiv[0, 0] =
                    new Shift { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Смена № 1", NazvanieKrat = "у", Tsvet = "green", DayNumber = 0, Nachalo = "08:00:00", NachaloGal = 0, Konets = "20:00:00", KonetsGal = 0, Nomer = 1, IsOwn = 1, Pereriv = 45, PererivNachalo = "13:30:00", Instruktag = 15, InstruktagNachalo = "07:45:00" };
                    // Night shift 20:00 to 08:00, flagged by KonetsGal 1 like its template-0
                    // counterpart.
                    SmStMassiv[1, 0] =
                    new Shift { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Смена № 2", NazvanieKrat = "н", Tsvet = "midnight blue", DayNumber = 0, Nachalo = "20:00:00", NachaloGal = 0, Konets = "08:00:00", KonetsGal = 1, Nomer = 2, IsOwn = 1, Pereriv = 45, PererivNachalo = "01:30:00", Instruktag = 15, InstruktagNachalo = "19:45:00" };
                    break;
                // Template 2 is the single-brigade weekly template, ShiftKindId 3, and one of the
                // three cases that also build VStMassiv. DayCount, KBrigad and KSmen are all 1, so
                // its one-character Massiv satisfies the length rule as 1 × 1.
                case 2:
                    // Template 13 builds identical data apart from Nazvanie and the newly
                    // generated Guid and time values, including this Opisanie, ShNazvanie and
                    // ShOpisanie.
                    Grafik = new WorkGroup
                    {
                        Unikal = Guid.NewGuid(),
                        Sozdan = DateTime.Now.ToString(RuDateFormat),
                        Izmenen = DateTime.Now.ToString(RuDateFormat),
                        Nazvanie = "Дневной 1 смена. 5/2",
                        Opisanie = "Тип - недельный\nШаблон - Дневной 1 смена\nДата начала отслеживания - " + DateTime.Now.Date.AddDays(-DateTime.Now.Day + 1).ToString("dd MMMM yyyy", myDTFI),
                        Otschet = DateTime.Now.Date.AddDays(-DateTime.Now.Day + 1).ToString(RuDateFormat),
                        IsOwn = 1,
                        Avtor = "",
                        DenPoShab = 1,
                        ShNazvanie = "Дневной 1 смена",
                        ShOpisanie = "Обычный недельный 1-но сменный график. На этом графике работают абсолютное большинство офисных работников, дневных служб, руководящий состав предприятий и т. д.",
                        DayCount = 1,
                        KBrigad = 1,
                        KSmen = 1,
                        ShiftKindId = 3,
                        Massiv = "1",
                        ShtNazvanie = "недельный", 
                        ShtOpisanie = "Недельные графики. В этих графиках сменные бригады работают неделю в одну смену, другую неделю в другую смену и т. д. Обычно предоставляются недельные выходные и праздничные дни (возможно предоставление выходной недели)." 
                    };
                    // One brigade, matching KBrigad 1.
                    BStMassiv = new Brigade[1];
                    BStMassiv[0] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Бригада № 1", IsOwn = 1, Nomer = 1 };
                    // A single row holds three variants of the same shift, in columns 0, 5 and 8,
                    // each matching its DayNumber. Columns 1 to 4, 6, 7 and 9 stay null.
                    SmStMassiv = new Shift[1, 10];
                    // Column 0 runs 08:00 to 17:00 with a 60-minute Pereriv at 10:30 and
                    // Instruktag from 07:45.
                    SmStMassiv[0, 0] = 
                    new Shift { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Смена", NazvanieKrat = "с", Tsvet = "magenta", DayNumber = 0, Nachalo = "08:00:00", NachaloGal = 0, Konets = "17:00:00", KonetsGal = 0, Nomer = 1, IsOwn = 1, Pereriv = 60, PererivNachalo = "10:30:00", Instruktag = 15, InstruktagNachalo = "07:45:00" };
                    // Column 5 keeps the 08:00 start and all break settings but ends at 16:00, one
                    // hour before column 0.
                    SmStMassiv[0, 5] = 
                    new Shift { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Смена № 1", NazvanieKrat = "с", Tsvet = "magenta", DayNumber = 5, Nachalo = "08:00:00", NachaloGal = 0, Konets = "16:00:00", KonetsGal = 0, Nomer = 1, IsOwn = 1, Pereriv = 60, PererivNachalo = "10:30:00", Instruktag = 15, InstruktagNachalo = "07:45:00" };
                    // Column 8 ends at 15:00, two hours before column 0; everything else matches
                    // the other two variants.
                    SmStMassiv[0, 8] = 
                    new Shift { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Смена № 1", NazvanieKrat = "с", Tsvet = "magenta", DayNumber = 8, Nachalo = "08:00:00", NachaloGal = 0, Konets = "15:00:00", KonetsGal = 0, Nomer = 1, IsOwn = 1, Pereriv = 60, PererivNachalo = "10:30:00", Instruktag = 15, InstruktagNachalo = "07:45:00" };
                    // VStMassiv has seven slots, and each DayOff is stored at the index equal to
                    // its DayNumber. Only slots 0 and 6 are filled, leaving the other five null.
                    VStMassiv = new DayOff[7];
                    // Slot 6 is assigned before slot 0. The order has no effect because each entry
                    // goes to its own index.
                    VStMassiv[6] = new DayOff { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), DayNumber = 6, IsOwn = 1 };
                    VStMassiv[0] = new DayOff { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), DayNumber = 0, IsOwn = 1 };
                    break;
                // Template 3 has three shifts and four brigades over a 16-day cycle. Its Massiv is
                // 64 characters, which is 16 × 4, and uses the digits 0 to 3 for KSmen 3.
                case 3:
                    // Unlike templates 0, 1, 2, 4, 5, 9, 10, 12 and 13, Opisanie here is fixed
                    // text identical to ShOpisanie and does not include the tracking date. Otschet
                    // is still the first day of the current month.
                    Grafik = new WorkGroup
                    {
                        Unikal = Guid.NewGuid(),
                        Sozdan = DateTime.Now.ToString(RuDateFormat),
                        Izmenen = DateTime.Now.ToString(RuDateFormat),
                        Nazvanie = "3 смены 4 бригады",
                        Opisanie = "Обычный 3-х сменный 4-х бригадный непрерывный 8-ми часовой график работы используется на предприятиях, использующих круглосуточную работу без остановки производства. Сменная бригада работает 4 суток в одну смену, затем 48 часов отдыха, после 4 суток в другую смену и т. д. Обычно используют дополнительные выходные дни(отгулы) для соответствия количества отработанного времени законодательству",
                        Otschet = DateTime.Now.Date.AddDays(-DateTime.Now.Day + 1).ToString(RuDateFormat),
                        IsOwn = 1,
                        Avtor = "",
                        DenPoShab = 1,
                        ShNazvanie = "3 смены 4 бригады",
                        ShOpisanie = "Обычный 3-х сменный 4-х бригадный непрерывный 8-ми часовой график работы используется на предприятиях, использующих круглосуточную работу без остановки производства. Сменная бригада работает 4 суток в одну смену, затем 48 часов отдыха, после 4 суток в другую смену и т. д. Обычно используют дополнительные выходные дни(отгулы) для соответствия количества отработанного времени законодательству",
                        DayCount = 16,
                        KBrigad = 4,
                        KSmen = 3,
                        ShiftKindId = 1,
                        Massiv = "0132103212301203120302132013231023102301032130213021312031020132",
                        ShtNazvanie = "скользящий",
                        ShtOpisanie = "Скользящие, они же непрерывные графики. Они обычно используются на непрерывных производствах, работающих в выходные недельные и праздничные дни. Выходные дни предоставляются по скользящему графику."
                    };
                    // Four Brigade records for KBrigad 4.
                    BStMassiv = new Brigade[4];
                    BStMassiv[0] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Бригада № 1", IsOwn = 1, Nomer = 1 };
                    BStMassiv[1] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Бригада № 2", IsOwn = 1, Nomer = 2 };
                    BStMassiv[2] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Бригада № 3", IsOwn = 1, Nomer = 3 };
                    BStMassiv[3] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Бригада № 4", IsOwn = 1, Nomer = 4 };
                    // Three rows for KSmen 3, ordered by Nomer 1, 2, 3. Here row 0 is the night
                    // shift, whereas in templates 0 and 1 row 0 is the day shift.
                    SmStMassiv = new Shift[3, 10];
                    // Night shift 23:00 to 08:00. It is flagged on the start side with NachaloGal
                    // 1, not on the end side as in template 0. Its 45-minute Pereriv begins at
                    // 01:00.
                    SmStMassiv[0, 0] = 
                    new Shift { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Смена № 1", NazvanieKrat = "н", Tsvet = "midnight blue", DayNumber = 0, Nachalo = "23:00:00", NachaloGal = 1, Konets = "08:00:00", KonetsGal = 0, Nomer = 1, IsOwn = 1, Pereriv = 45, PererivNachalo = "01:00:00", Instruktag = 15, InstruktagNachalo = "22:45:00" };
                    // Day shift 08:00 to 16:00, eight hours, with both Gal flags 0.
                    SmStMassiv[1, 0] = 
                    new Shift { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Смена № 2", NazvanieKrat = "у", Tsvet = "green", DayNumber = 0, Nachalo = "08:00:00", NachaloGal = 0, Konets = "16:00:00", KonetsGal = 0, Nomer = 2, IsOwn = 1, Pereriv = 45, PererivNachalo = "12:30:00", Instruktag = 15, InstruktagNachalo = "07:45:00" };
                    // Evening shift 16:00 to 23:00. The three rows meet end to start at 08:00,
                    // 16:00 and 23:00, so together they span 24 hours with no gap or overlap.
                    SmStMassiv[2, 0] = 
                    new Shift { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Смена № 3", NazvanieKrat = "в", Tsvet = "orange", DayNumber = 0, Nachalo = "16:00:00", NachaloGal = 0, Konets = "23:00:00", KonetsGal = 0, Nomer = 3, IsOwn = 1, Pereriv = 45, PererivNachalo = "18:30:00", Instruktag = 15, InstruktagNachalo = "15:45:00" };
                    break;
                // Template 4 is one shift shared by four brigades over a four-day cycle. Massiv
                // has 16 characters (4 × 4) and only the digits 0 and 1, since KSmen is 1.
                case 4:
                    // The Opisanie layout and first-of-month Otschet follow template 0, with this
                    // template's name.
                    Grafik = new WorkGroup
                    {
                        Unikal = Guid.NewGuid(),
                        Sozdan = DateTime.Now.ToString(RuDateFormat),
                        Izmenen = DateTime.Now.ToString(RuDateFormat),
                        Nazvanie = "Сутки-трое, 1 смена 4 бригады",
                        Opisanie = "Тип - скользящий\nШаблон - Сутки-трое\nДата начала отслеживания - " + DateTime.Now.Date.AddDays(-DateTime.Now.Day + 1).ToString("dd MMMM yyyy", myDTFI),
                        Otschet = DateTime.Now.Date.AddDays(-DateTime.Now.Day + 1).ToString(RuDateFormat),
                        IsOwn = 1,
                        Avtor = "",
                        DenPoShab = 1,
                        ShNazvanie = "Сутки-трое",
                        ShOpisanie = "Сутки-трое. Обычный 1 сменный 4-х бригадный непрерывный 24-ти часовой график работы используется на рабочих местах предприятиий без интенсивного физического или морального труда. Сменная бригада работает сутки, затем 3-е суток отдыха и т. д.",
                        DayCount = 4,
                        KBrigad = 4,
                        KSmen = 1,
                        ShiftKindId = 1,
                        Massiv = "1000010000100001",
                        ShtNazvanie = "скользящий",
                        ShtOpisanie = "Скользящие, они же непрерывные графики. Они обычно используются на непрерывных производствах, работающих в выходные недельные и праздничные дни. Выходные дни предоставляются по скользящему графику."
                    };
                    // Four Brigade records, Nomer 1 to 4.
                    BStMassiv = new Brigade[4];
                    BStMassiv[0] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Бригада № 1", IsOwn = 1, Nomer = 1 };
                    BStMassiv[1] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Бригада № 2", IsOwn = 1, Nomer = 2 };
                    BStMassiv[2] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Бригада № 3", IsOwn = 1, Nomer = 3 };
                    BStMassiv[3] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Бригада № 4", IsOwn = 1, Nomer = 4 };
                    // A single row for KSmen 1, filled only at column 0.
                    SmStMassiv = new Shift[1, 10];
                    // Nachalo and Konets are both 08:00. KonetsGal 1 is the only field that tells
                    // the two ends apart, as with other shifts whose end is not later than their
                    // start. Pereriv is at 12:00.
                    SmStMassiv[0, 0] = 
                    new Shift { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Смена", NazvanieKrat = "с", Tsvet = "brown", DayNumber = 0, Nachalo = "08:00:00", NachaloGal = 0, Konets = "08:00:00", KonetsGal = 1, Nomer = 1, IsOwn = 1, Pereriv = 45, PererivNachalo = "12:00:00", Instruktag = 15, InstruktagNachalo = "07:45:00" };
                    break;
                // Template 5 has three brigades and one shift over a three-day cycle. Its Massiv
                // is 9 characters, 3 × 3.
                case 5:
                    // Same Opisanie layout and first-of-month Otschet as the other templates that
                    // embed the tracking date.
                    Grafik = new WorkGroup
                    {
                        Unikal = Guid.NewGuid(),
                        Sozdan = DateTime.Now.ToString(RuDateFormat),
                        Izmenen = DateTime.Now.ToString(RuDateFormat),
                        Nazvanie = "Сутки-двое, 1 смена 3 бригады",
                        Opisanie = "Тип - скользящий\nШаблон - Сутки-двое\nДата начала отслеживания - " + DateTime.Now.Date.AddDays(-DateTime.Now.Day + 1).ToString("dd MMMM yyyy", myDTFI),
                        Otschet = DateTime.Now.Date.AddDays(-DateTime.Now.Day + 1).ToString(RuDateFormat),
                        IsOwn = 1,
                        Avtor = "",
                        DenPoShab = 1,
                        ShNazvanie = "Сутки-двое",
                        ShOpisanie = "Сутки-двое. Обычный 1 сменный 3-х бригадный непрерывный график работы используется на рабочих местах предприятиий без интенсивного физического или морального труда. Сменная бригада работает сутки, затем 2-е суток отдыха и т. д.",
                        DayCount = 3,
                        KBrigad = 3,
                        KSmen = 1,
                        ShiftKindId = 1,
                        Massiv = "010001100",
                        ShtNazvanie = "скользящий",
                        ShtOpisanie = "Скользящие, они же непрерывные графики. Они обычно используются на непрерывных производствах, работающих в выходные недельные и праздничные дни. Выходные дни предоставляются по скользящему графику."
                    };
                    // BStMassiv has length 3 here, not 4, to match KBrigad 3.
                    BStMassiv = new Brigade[3];
                    BStMassiv[0] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Бригада № 1", IsOwn = 1, Nomer = 1 };
                    BStMassiv[1] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Бригада № 2", IsOwn = 1, Nomer = 2 };
                    BStMassiv[2] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Бригада № 3", IsOwn = 1, Nomer = 3 };
                    // One row for KSmen 1.
                    SmStMassiv = new Shift[1, 10];
                    // Same 08:00-to-08:00 shift definition as template 4, KonetsGal 1 included.
                    SmStMassiv[0, 0] = 
                    new Shift { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Смена", NazvanieKrat = "с", Tsvet = "brown", DayNumber = 0, Nachalo = "08:00:00", NachaloGal = 0, Konets = "08:00:00", KonetsGal = 1, Nomer = 1, IsOwn = 1, Pereriv = 45, PererivNachalo = "12:00:00", Instruktag = 15, InstruktagNachalo = "07:45:00" };
                    break;
                // Template 6 has five brigades and three shifts over 15 days. Its Massiv is 75
                // characters, 15 × 5, with digits 0 to 3.
                case 6:
                    // Fixed Opisanie identical to ShOpisanie, as in templates 3, 7, 8 and 11, with
                    // no tracking date appended.
                    Grafik = new WorkGroup
                    {
                        Unikal = Guid.NewGuid(),
                        Sozdan = DateTime.Now.ToString(RuDateFormat),
                        Izmenen = DateTime.Now.ToString(RuDateFormat),
                        Nazvanie = "3 смены 5 бригад",
                        Opisanie = "Обычный 3-х сменный 5-ти бригадный непрерывный 8-ми или 6-ти часовой график работы используется на предприятиях с вредными условиями труда, использующих круглосуточную работу без остановки производства",
                        Otschet = DateTime.Now.Date.AddDays(-DateTime.Now.Day + 1).ToString(RuDateFormat),
                        IsOwn = 1,
                        Avtor = "",
                        DenPoShab = 1,
                        ShNazvanie = "3 смены 5 бригад",
                        ShOpisanie = "Обычный 3-х сменный 5-ти бригадный непрерывный 8-ми или 6-ти часовой график работы используется на предприятиях с вредными условиями труда, использующих круглосуточную работу без остановки производства",
                        DayCount = 15,
                        KBrigad = 5,
                        KSmen = 3,
                        ShiftKindId = 1,
                        Massiv = "301203002132001023010231020310200132100301203012301023010032130020310203120",
                        ShtNazvanie = "скользящий",
                        ShtOpisanie = "Скользящие, они же непрерывные графики. Они обычно используются на непрерывных производствах, работающих в выходные недельные и праздничные дни. Выходные дни предоставляются по скользящему графику."
                    };
                    // Five brigades for KBrigad 5, Nomer 1 to 5.
                    BStMassiv = new Brigade[5];
                    BStMassiv[0] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Бригада № 1", IsOwn = 1, Nomer = 1 };
                    BStMassiv[1] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Бригада № 2", IsOwn = 1, Nomer = 2 };
                    BStMassiv[2] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Бригада № 3", IsOwn = 1, Nomer = 3 };
                    BStMassiv[3] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Бригада № 4", IsOwn = 1, Nomer = 4 };
                    BStMassiv[4] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Бригада № 5", IsOwn = 1, Nomer = 5 };
                    // The three shift rows repeat template 3's definitions: night 23:00–08:00, day
                    // 08:00–16:00 and evening 16:00–23:00.
                    SmStMassiv = new Shift[3, 10];
                    // Night row with NachaloGal 1, since its 08:00 end is earlier than its 23:00
                    // start.
                    SmStMassiv[0, 0] = 
                    new Shift { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Смена № 1", NazvanieKrat = "н", Tsvet = "midnight blue", DayNumber = 0, Nachalo = "23:00:00", NachaloGal = 1, Konets = "08:00:00", KonetsGal = 0, Nomer = 1, IsOwn = 1, Pereriv = 45, PererivNachalo = "01:00:00", Instruktag = 15, InstruktagNachalo = "22:45:00" };
                    // Day row, 08:00 to 16:00, with Pereriv at 12:30.
                    SmStMassiv[1, 0] = 
                    new Shift { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Смена № 2", NazvanieKrat = "у", Tsvet = "green", DayNumber = 0, Nachalo = "08:00:00", NachaloGal = 0, Konets = "16:00:00", KonetsGal = 0, Nomer = 2, IsOwn = 1, Pereriv = 45, PererivNachalo = "12:30:00", Instruktag = 15, InstruktagNachalo = "07:45:00" };
                    // Evening row, 16:00 to 23:00, with Pereriv at 18:30 and Instruktag at 15:45.
                    SmStMassiv[2, 0] = 
                    new Shift { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Смена № 3", NazvanieKrat = "в", Tsvet = "orange", DayNumber = 0, Nachalo = "16:00:00", NachaloGal = 0, Konets = "23:00:00", KonetsGal = 0, Nomer = 3, IsOwn = 1, Pereriv = 45, PererivNachalo = "18:30:00", Instruktag = 15, InstruktagNachalo = "15:45:00" };
                    break;
                // Template 7 uses the same brigades and shifts as template 6 but a ten-day cycle.
                // Its Massiv therefore has 50 characters, 10 × 5.
                case 7:
                    // Fixed Opisanie again, so no myDTFI date appears in this template's
                    // description.
                    Grafik = new WorkGroup
                    {
                        Unikal = Guid.NewGuid(),
                        Sozdan = DateTime.Now.ToString(RuDateFormat),
                        Izmenen = DateTime.Now.ToString(RuDateFormat),
                        Nazvanie = "3 смены 5 бригад обратный",
                        Opisanie = "Обычный 3-х сменный 5-ти бригадный непрерывный 8-ми или 6-ти часовой график работы с обратной очерёдностью смен используется на предприятиях с вредными условиями труда, использующих круглосуточную работу без остановки производства.",
                        Otschet = DateTime.Now.Date.AddDays(-DateTime.Now.Day + 1).ToString(RuDateFormat),
                        IsOwn = 1,
                        Avtor = "",
                        DenPoShab = 1,
                        ShNazvanie = "3 смены 5 бригад обратный",
                        ShOpisanie = "Обычный 3-х сменный 5-ти бригадный непрерывный 8-ми или 6-ти часовой график работы с обратной очерёдностью смен используется на предприятиях с вредными условиями труда, использующих круглосуточную работу без остановки производства.",
                        DayCount = 10,
                        KBrigad = 5,
                        KSmen = 3,
                        ShiftKindId = 1,
                        Massiv = "30120031021300210230012302100320013023100230130021",
                        ShtNazvanie = "скользящий",
                        ShtOpisanie = "Скользящие, они же непрерывные графики. Они обычно используются на непрерывных производствах, работающих в выходные недельные и праздничные дни. Выходные дни предоставляются по скользящему графику."
                    };
                    // Five brigades, the same as templates 6 and 8.
                    BStMassiv = new Brigade[5];
                    BStMassiv[0] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Бригада № 1", IsOwn = 1, Nomer = 1 };
                    BStMassiv[1] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Бригада № 2", IsOwn = 1, Nomer = 2 };
                    BStMassiv[2] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Бригада № 3", IsOwn = 1, Nomer = 3 };
                    BStMassiv[3] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Бригада № 4", IsOwn = 1, Nomer = 4 };
                    BStMassiv[4] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Бригада № 5", IsOwn = 1, Nomer = 5 };
                    // Same three shift rows as template 6, with the night shift in row 0.
                    SmStMassiv = new Shift[3, 10];
                    SmStMassiv[0, 0] = 
                    new Shift { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Смена № 1", NazvanieKrat = "н", Tsvet = "midnight blue", DayNumber = 0, Nachalo = "23:00:00", NachaloGal = 1, Konets = "08:00:00", KonetsGal = 0, Nomer = 1, IsOwn = 1, Pereriv = 45, PererivNachalo = "01:00:00", Instruktag = 15, InstruktagNachalo = "22:45:00" };
                    SmStMassiv[1, 0] = 
                    new Shift { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Смена № 2", NazvanieKrat = "у", Tsvet = "green", DayNumber = 0, Nachalo = "08:00:00", NachaloGal = 0, Konets = "16:00:00", KonetsGal = 0, Nomer = 2, IsOwn = 1, Pereriv = 45, PererivNachalo = "12:30:00", Instruktag = 15, InstruktagNachalo = "07:45:00" };
                    SmStMassiv[2, 0] = 
                    new Shift { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Смена № 3", NazvanieKrat = "в", Tsvet = "orange", DayNumber = 0, Nachalo = "16:00:00", NachaloGal = 0, Konets = "23:00:00", KonetsGal = 0, Nomer = 3, IsOwn = 1, Pereriv = 45, PererivNachalo = "18:30:00", Instruktag = 15, InstruktagNachalo = "15:45:00" };
                    break;
                // Template 8 also has DayCount 10, KBrigad 5 and a 50-character Massiv. Only the
                // names, descriptions and Massiv digits separate it from template 7.
                case 8:
                    // Fixed Opisanie, identical to this template's ShOpisanie.
                    Grafik = new WorkGroup
                    {
                        Unikal = Guid.NewGuid(),
                        Sozdan = DateTime.Now.ToString(RuDateFormat),
                        Izmenen = DateTime.Now.ToString(RuDateFormat),
                        Nazvanie = "3 смены 5 бригад «график 72»",
                        Opisanie = "Обычный 3-х сменный 5-ти бригадный непрерывный 8-ми или 6-ти часовой график работы, используется на предприятиях с вредными условиями труда, использующих круглосуточную работу без остановки производства.",
                        Otschet = DateTime.Now.Date.AddDays(-DateTime.Now.Day + 1).ToString(RuDateFormat),
                        IsOwn = 1,
                        Avtor = "",
                        DenPoShab = 1,
                        ShNazvanie = "3 смены 5 бригад «график 72»",
                        ShOpisanie = "Обычный 3-х сменный 5-ти бригадный непрерывный 8-ми или 6-ти часовой график работы, используется на предприятиях с вредными условиями труда, использующих круглосуточную работу без остановки производства.",
                        DayCount = 10,
                        KBrigad = 5,
                        KSmen = 3,
                        ShiftKindId = 1,
                        Massiv = "20310230100310230102310200102310203102300203102310",
                        ShtNazvanie = "скользящий",
                        ShtOpisanie = "Скользящие, они же непрерывные графики. Они обычно используются на непрерывных производствах, работающих в выходные недельные и праздничные дни. Выходные дни предоставляются по скользящему графику."
                    };
                    // Five brigades, Nomer 1 to 5.
                    BStMassiv = new Brigade[5];
                    BStMassiv[0] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Бригада № 1", IsOwn = 1, Nomer = 1 };
                    BStMassiv[1] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Бригада № 2", IsOwn = 1, Nomer = 2 };
                    BStMassiv[2] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Бригада № 3", IsOwn = 1, Nomer = 3 };
                    BStMassiv[3] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Бригада № 4", IsOwn = 1, Nomer = 4 };
                    BStMassiv[4] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Бригада № 5", IsOwn = 1, Nomer = 5 };
                    // Same three shift rows as templates 6 and 7.
                    SmStMassiv = new Shift[3, 10];
                    SmStMassiv[0, 0] = 
                    new Shift { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Смена № 1", NazvanieKrat = "н", Tsvet = "midnight blue", DayNumber = 0, Nachalo = "23:00:00", NachaloGal = 1, Konets = "08:00:00", KonetsGal = 0, Nomer = 1, IsOwn = 1, Pereriv = 45, PererivNachalo = "01:00:00", Instruktag = 15, InstruktagNachalo = "22:45:00" };
                    SmStMassiv[1, 0] = 
                    new Shift { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Смена № 2", NazvanieKrat = "у", Tsvet = "green", DayNumber = 0, Nachalo = "08:00:00", NachaloGal = 0, Konets = "16:00:00", KonetsGal = 0, Nomer = 2, IsOwn = 1, Pereriv = 45, PererivNachalo = "12:30:00", Instruktag = 15, InstruktagNachalo = "07:45:00" };
                    SmStMassiv[2, 0] = 
                    new Shift { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Смена № 3", NazvanieKrat = "в", Tsvet = "orange", DayNumber = 0, Nachalo = "16:00:00", NachaloGal = 0, Konets = "23:00:00", KonetsGal = 0, Nomer = 3, IsOwn = 1, Pereriv = 45, PererivNachalo = "18:30:00", Instruktag = 15, InstruktagNachalo = "15:45:00" };
                    break;
                // Template 9 has two brigades and one shift over a four-day cycle. Its Massiv is 8
                // characters, 4 × 2, using only 0 and 1.
                case 9:
                    // Same Opisanie layout and first-of-month Otschet as template 0, with this
                    // template's name.
                    Grafik = new WorkGroup
                    {
                        Unikal = Guid.NewGuid(),
                        Sozdan = DateTime.Now.ToString(RuDateFormat),
                        Izmenen = DateTime.Now.ToString(RuDateFormat),
                        Nazvanie = "2 через 2, 1 смена 2 бригады",
                        Opisanie = "Тип - скользящий\nШаблон - 2 через 2, 1 смена 2 бригады\nДата начала отслеживания - " + DateTime.Now.Date.AddDays(-DateTime.Now.Day + 1).ToString("dd MMMM yyyy", myDTFI),
                        Otschet = DateTime.Now.Date.AddDays(-DateTime.Now.Day + 1).ToString(RuDateFormat),
                        IsOwn = 1,
                        Avtor = "",
                        DenPoShab = 1,
                        ShNazvanie = "2 через 2, 1 смена 2 бригады",
                        ShOpisanie = "Две бригады сменяют друг друга поочерёдно через двое суток, 1 смена",
                        DayCount = 4,
                        KBrigad = 2,
                        KSmen = 1,
                        ShiftKindId = 1,
                        Massiv = "10100101",
                        ShtNazvanie = "скользящий",
                        ShtOpisanie = "Скользящие, они же непрерывные графики. Они обычно используются на непрерывных производствах, работающих в выходные недельные и праздничные дни. Выходные дни предоставляются по скользящему графику."
                    };
                    // Two brigades for KBrigad 2.
                    BStMassiv = new Brigade[2];
                    BStMassiv[0] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Бригада № 1", IsOwn = 1, Nomer = 1 };
                    BStMassiv[1] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Бригада № 2", IsOwn = 1, Nomer = 2 };
                    // One row for KSmen 1, filled only at column 0.
                    SmStMassiv = new Shift[1, 10];
                    // A 09:00 to 22:00 shift lasting 13 hours. Pereriv is at 12:00 and Instruktag
                    // starts at 08:45, fifteen minutes before Nachalo.
                    SmStMassiv[0, 0] = 
                    new Shift { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Смена", NazvanieKrat = "с", Tsvet = "brown", DayNumber = 0, Nachalo = "09:00:00", NachaloGal = 0, Konets = "22:00:00", KonetsGal = 0, Nomer = 1, IsOwn = 1, Pereriv = 45, PererivNachalo = "12:00:00", Instruktag = 15, InstruktagNachalo = "08:45:00" };
                    break;
                // Template 10 has two brigades over a six-day cycle. Its Massiv is 12 characters,
                // 6 × 2. The brigades and the single shift are the same as in template 9.
                case 10:
                    // Opisanie embeds the tracking date, as in template 9.
                    Grafik = new WorkGroup
                    {
                        Unikal = Guid.NewGuid(),
                        Sozdan = DateTime.Now.ToString(RuDateFormat),
                        Izmenen = DateTime.Now.ToString(RuDateFormat),
                        Nazvanie = "3 через 3, 1 смена 2 бригады",
                        Opisanie = "Тип - скользящий\nШаблон - 3 через 3\nДата начала отслеживания - " + DateTime.Now.Date.AddDays(-DateTime.Now.Day + 1).ToString("dd MMMM yyyy", myDTFI),
                        Otschet = DateTime.Now.Date.AddDays(-DateTime.Now.Day + 1).ToString(RuDateFormat),
                        IsOwn = 1,
                        Avtor = "",
                        DenPoShab = 1,
                        ShNazvanie = "3 через 3",
                        ShOpisanie = "Две бригады сменяют друг друга поочерёдно через трое суток, 1 смена",
                        DayCount = 6,
                        KBrigad = 2,
                        KSmen = 1,
                        ShiftKindId = 1,
                        Massiv = "101010010101",
                        ShtNazvanie = "скользящий",
                        ShtOpisanie = "Скользящие, они же непрерывные графики. Они обычно используются на непрерывных производствах, работающих в выходные недельные и праздничные дни. Выходные дни предоставляются по скользящему графику."
                    };
                    // Two brigades, Nomer 1 and 2.
                    BStMassiv = new Brigade[2];
                    BStMassiv[0] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Бригада № 1", IsOwn = 1, Nomer = 1 };
                    BStMassiv[1] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Бригада № 2", IsOwn = 1, Nomer = 2 };
                    SmStMassiv = new Shift[1, 10];
                    // Same 09:00 to 22:00 shift as template 9.
                    SmStMassiv[0, 0] = 
                    new Shift { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Смена", NazvanieKrat = "с", Tsvet = "brown", DayNumber = 0, Nachalo = "09:00:00", NachaloGal = 0, Konets = "22:00:00", KonetsGal = 0, Nomer = 1, IsOwn = 1, Pereriv = 45, PererivNachalo = "12:00:00", Instruktag = 15, InstruktagNachalo = "08:45:00" };
                    break;
                // Template 11 has six brigade records, three shifts and a 12-day cycle. Its Massiv
                // is 72 characters, 12 × 6.
                case 11:
                    // Fixed Opisanie text equal to ShOpisanie, with no tracking date.
                    Grafik = new WorkGroup
                    {
                        Unikal = Guid.NewGuid(),
                        Sozdan = DateTime.Now.ToString(RuDateFormat),
                        Izmenen = DateTime.Now.ToString(RuDateFormat),
                        Nazvanie = "3 через 3 шахтёрский, 3 смены 4 звена 2 дневных звена",
                        Opisanie = "Шахтёрский, 3 через 3, 2 смены по 8 часов, 4 звена и 2 ремонтных звена в дневную смену",
                        Otschet = DateTime.Now.Date.AddDays(-DateTime.Now.Day + 1).ToString(RuDateFormat),
                        IsOwn = 1,
                        Avtor = "",
                        DenPoShab = 1,
                        ShNazvanie = "3 через 3 шахтёрский, 3 смены 4 звена 2 дневных звена",
                        ShOpisanie = "Шахтёрский, 3 через 3, 2 смены по 8 часов, 4 звена и 2 ремонтных звена в дневную смену",
                        DayCount = 12, 
                        KBrigad = 6, 
                        KSmen = 3, 
                        ShiftKindId = 1, 
                        Massiv = "301020301020301020010302010302010302103020103020103020030102030102030102", 
                        ShtNazvanie = "скользящий",
                        ShtOpisanie = "Скользящие, они же непрерывные графики. Они обычно используются на непрерывных производствах, работающих в выходные недельные и праздничные дни. Выходные дни предоставляются по скользящему графику."
                    };
                    // BStMassiv has six entries for KBrigad 6, the largest brigade count of any
                    // template. The Nazvanie values differ from the other templates, but the
                    // records are ordinary Brigade objects.
                    BStMassiv = new Brigade[6];
                    BStMassiv[0] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Звено 1", IsOwn = 1, Nomer = 1 };
                    BStMassiv[1] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Звено 2", IsOwn = 1, Nomer = 2 };
                    BStMassiv[2] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Звено 3", IsOwn = 1, Nomer = 3 };
                    BStMassiv[3] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Звено 4", IsOwn = 1, Nomer = 4 };
                    // The last two records get Nomer 5 and 6, continuing the index-plus-one rule.
                    BStMassiv[4] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Ремонтная 1", IsOwn = 1, Nomer = 5 };
                    BStMassiv[5] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Ремонтная 2", IsOwn = 1, Nomer = 6 };
                    // Three rows cover 00:00–08:00, 08:00–16:00 and 16:00–23:59. None of them ends
                    // before it starts, so NachaloGal and KonetsGal are 0 throughout.
                    SmStMassiv = new Shift[3, 10];
                    // Pereriv and Instruktag are 0, and PererivNachalo and InstruktagNachalo are
                    // not set. Those start times keep whatever a new Shift holds by default.
                    SmStMassiv[0, 0] = 
                    new Shift { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Ночная", NazvanieKrat = "н", Tsvet = "midnight blue", DayNumber = 0, Nachalo = "00:00:00", NachaloGal = 0, Konets = "08:00:00", KonetsGal = 0, Nomer = 1, IsOwn = 1, Pereriv = 0, Instruktag = 0 };
                    // Row 1 runs 08:00 to 16:00 and carries Nomer 2, following the row index plus
                    // one.
                    SmStMassiv[1, 0] =
                    new Shift { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Дневная ремонтная", NazvanieKrat = "у", Tsvet = "green", DayNumber = 0, Nachalo = "08:00:00", NachaloGal = 0, Konets = "16:00:00", KonetsGal = 0, Nomer = 2, IsOwn = 1, Pereriv = 0, Instruktag = 0 };
                    // Row 2 ends at 23:59 rather than at midnight, so Konets stays later than
                    // Nachalo and no Gal flag is needed.
                    SmStMassiv[2, 0] = 
                    new Shift { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Вечерняя", NazvanieKrat = "в", Tsvet = "orange", DayNumber = 0, Nachalo = "16:00:00", NachaloGal = 0, Konets = "23:59:00", KonetsGal = 0, Nomer = 3, IsOwn = 1, Pereriv = 0, Instruktag = 0 };
                    break;
                // Template 12 has two shifts and two brigades, with ShiftKindId 2. Massiv "1221"
                // is 4 characters, which is DayCount 2 × KBrigad 2. Being kind 2, it also builds
                // VStMassiv.
                case 12:
                    // Same Opisanie layout and first-of-month Otschet as template 0, with this
                    // template's type and name.
                    Grafik = new WorkGroup
                    {
                        Unikal = Guid.NewGuid(),
                        Sozdan = DateTime.Now.ToString(RuDateFormat),
                        Izmenen = DateTime.Now.ToString(RuDateFormat),
                        Nazvanie = "2 смены 2 бригады, сменный со смещением",
                        Opisanie = "Тип - сменный\nШаблон - 2 смены 2 бригады\nДата начала отслеживания - " + DateTime.Now.Date.AddDays(-DateTime.Now.Day + 1).ToString("dd MMMM yyyy", myDTFI),
                        Otschet = DateTime.Now.Date.AddDays(-DateTime.Now.Day + 1).ToString(RuDateFormat),
                        IsOwn = 1,
                        Avtor = "",
                        DenPoShab = 1,
                        ShNazvanie = "2 смены 2 бригады",
                        ShOpisanie = "2 бригады работают в 2 смены и поочерёдно сменяют друг друга каждый день, предоставляются недельные выходные и праздничные дни.",
                        DayCount = 2,
                        KBrigad = 2,
                        KSmen = 2,
                        Massiv = "1221",
                        ShiftKindId = 2,
                        ShtNazvanie = "сменный",
                        ShtOpisanie = "Сменные графики. В этих графиках сменные бригады поочерёдно работают в различные смены с предоставлением недельных выходных (например суббота и воскресенье) и праздничных дней."
                    };
                    // Two brigades for KBrigad 2.
                    BStMassiv = new Brigade[2];
                    BStMassiv[0] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Бригада № 1", IsOwn = 1, Nomer = 1 };
                    BStMassiv[1] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Бригада № 2", IsOwn = 1, Nomer = 2 };
                    SmStMassiv = new Shift[2, 10];
                    // None of this template's shifts set Pereriv, Instruktag or their start times,
                    // so those keep the Shift defaults. Row 0 is filled only at column 0.
                    SmStMassiv[0, 0] = 
                    new Shift { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Смена № 1", NazvanieKrat = "у", Tsvet = "green", DayNumber = 0, Nachalo = "07:00:00", NachaloGal = 0, Konets = "14:00:00", KonetsGal = 0, Nomer = 1, IsOwn = 1 };
                    // Row 1 holds three variants at columns 0, 5 and 8, the way template 2's
                    // single row does. Column 0 runs 14:00 to 19:00.
                    SmStMassiv[1, 0] = 
                    new Shift { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Смена № 2", NazvanieKrat = "д", Tsvet = "orange", DayNumber = 0, Nachalo = "14:00:00", NachaloGal = 0, Konets = "19:00:00", KonetsGal = 0, Nomer = 2, IsOwn = 1 };
                    // Column 5 ends at 18:00, one hour before column 0.
                    SmStMassiv[1, 5] = 
                    new Shift { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Смена № 2", NazvanieKrat = "д", Tsvet = "orange", DayNumber = 5, Nachalo = "14:00:00", NachaloGal = 0, Konets = "18:00:00", KonetsGal = 0, Nomer = 2, IsOwn = 1 };
                    // Column 8 ends at 17:00, two hours before column 0.
                    SmStMassiv[1, 8] = 
                    new Shift { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Смена № 2", NazvanieKrat = "д", Tsvet = "orange", DayNumber = 8, Nachalo = "14:00:00", NachaloGal = 0, Konets = "17:00:00", KonetsGal = 0, Nomer = 2, IsOwn = 1 };
                    // Seven DayOff slots with only 0 and 6 filled, matching templates 2 and 13.
                    VStMassiv = new DayOff[7];
                    VStMassiv[6] = new DayOff { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), DayNumber = 6, IsOwn = 1 };
                    VStMassiv[0] = new DayOff { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), DayNumber = 0, IsOwn = 1 };
                    break;
                // Template 13 repeats template 2's counts, Massiv, shifts and day-off slots. Only
                // Nazvanie and the newly generated Guid and time values differ.
                case 13:
                    // Opisanie and ShOpisanie are word for word the same as template 2's.
                    Grafik = new WorkGroup
                    {
                        Unikal = Guid.NewGuid(),
                        Sozdan = DateTime.Now.ToString(RuDateFormat),
                        Izmenen = DateTime.Now.ToString(RuDateFormat),
                        Nazvanie = "Школьный с каникулами. Недельный",
                        Opisanie = "Тип - недельный\nШаблон - Дневной 1 смена\nДата начала отслеживания - " + DateTime.Now.Date.AddDays(-DateTime.Now.Day + 1).ToString("dd MMMM yyyy", myDTFI),
                        Otschet = DateTime.Now.Date.AddDays(-DateTime.Now.Day + 1).ToString(RuDateFormat),
                        IsOwn = 1,
                        Avtor = "",
                        DenPoShab = 1,
                        ShNazvanie = "Дневной 1 смена",
                        ShOpisanie = "Обычный недельный 1-но сменный график. На этом графике работают абсолютное большинство офисных работников, дневных служб, руководящий состав предприятий и т. д.",
                        DayCount = 1,
                        KBrigad = 1,
                        KSmen = 1,
                        ShiftKindId = 3,
                        Massiv = "1",
                        ShtNazvanie = "недельный",
                        ShtOpisanie = "Недельные графики. В этих графиках сменные бригады работают неделю в одну смену, другую неделю в другую смену и т. д. Обычно предоставляются недельные выходные и праздничные дни (возможно предоставление выходной недели)."
                    };
                    // One brigade for KBrigad 1.
                    BStMassiv = new Brigade[1];
                    BStMassiv[0] = new Brigade { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Бригада № 1", IsOwn = 1, Nomer = 1 };
                    // One row with variants at columns 0, 5 and 8, ending at 17:00, 16:00 and
                    // 15:00.
                    SmStMassiv = new Shift[1, 10];
                    SmStMassiv[0, 0] =
                    new Shift { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Смена", NazvanieKrat = "с", Tsvet = "magenta", DayNumber = 0, Nachalo = "08:00:00", NachaloGal = 0, Konets = "17:00:00", KonetsGal = 0, Nomer = 1, IsOwn = 1, Pereriv = 60, PererivNachalo = "10:30:00", Instruktag = 15, InstruktagNachalo = "07:45:00" };
                    SmStMassiv[0, 5] =
                    new Shift { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Смена № 1", NazvanieKrat = "с", Tsvet = "magenta", DayNumber = 5, Nachalo = "08:00:00", NachaloGal = 0, Konets = "16:00:00", KonetsGal = 0, Nomer = 1, IsOwn = 1, Pereriv = 60, PererivNachalo = "10:30:00", Instruktag = 15, InstruktagNachalo = "07:45:00" };
                    SmStMassiv[0, 8] =
                    new Shift { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), Nazvanie = "Смена № 1", NazvanieKrat = "с", Tsvet = "magenta", DayNumber = 8, Nachalo = "08:00:00", NachaloGal = 0, Konets = "15:00:00", KonetsGal = 0, Nomer = 1, IsOwn = 1, Pereriv = 60, PererivNachalo = "10:30:00", Instruktag = 15, InstruktagNachalo = "07:45:00" };
                    // Slots 0 and 6 filled, the other five null, as in template 2.
                    VStMassiv = new DayOff[7];
                    VStMassiv[6] = new DayOff { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), DayNumber = 6, IsOwn = 1 };
                    VStMassiv[0] = new DayOff { Unikal = Guid.NewGuid(), Sozdan = DateTime.Now.ToString(RuDateFormat), Izmenen = DateTime.Now.ToString(RuDateFormat), DayNumber = 0, IsOwn = 1 };
                    break;
            }
            // ShablonVirtual takes only Grafik's pattern-level values. ShNazvanie and ShOpisanie
            // become its Nazvanie and Opisanie, and DayCount, KBrigad, KSmen, Massiv and
            // ShiftKindId carry over unchanged. Brigades, shifts and days off are not part of it
            // and travel separately in the cloned arrays below.
            ShablonVirtual = new ShiftPattern
            {
                ShiftPatternKey = Grafik.WorkGroupKey,
                Nazvanie = Grafik.ShNazvanie,
                Opisanie = Grafik.ShOpisanie,
                DayCount = Grafik.DayCount,
                KBrigad = Grafik.KBrigad,
                KSmen = Grafik.KSmen,
                Massiv = Grafik.Massiv,
                ShiftKindId = Grafik.ShiftKindId,
            };
            // CalendarState.ShablonGrafik is set before the items-source call. Any code reached
            // from that call that reads CalendarState therefore already sees this template.
            CalendarState.ShablonGrafik = ShablonVirtual;
            // Passes the new ShiftPattern on; its values vary per template, for example DayCount 4
            // for template 0 and 16 for template 3.
            DenPoShabPickerStandartItemsSource(ShablonVirtual);
            // Runs after the items-source call, so Smeschenie always ends at Grafik.DenPoShab,
            // which is 1 for every template, whatever that call did.
            CalendarState.Smeschenie = Grafik.DenPoShab;
            // Array.Clone makes a shallow copy. Replacing a slot in SmStMassiv later does not
            // change CalendarState's array, but the Shift objects inside are shared, so editing a
            // property through either array is visible in both.
            CalendarState.SmMassivGrafik = (Shift[,])SmStMassiv.Clone();
            // Same shallow copy for brigades: CalendarState gets its own array holding the same
            // Brigade objects as BStMassiv.
            CalendarState.BMassivGrafik = (Brigade[])BStMassiv.Clone();
            // Only cases 2, 12 and 13, with ShiftKindId 3, 2 and 3, assign VStMassiv. This test
            // keeps the kind-1 templates from copying a day-off array their case never built.
            if (Grafik.ShiftKindId != 1)
                CalendarState.VMassivGrafik = (DayOff[])VStMassiv.Clone();
            // The canvas calls come after every CalendarState assignment above. Anything they read
            // from CalendarState already belongs to the selected template.
            ShabloniCanvasHeight();
            // Called after ShabloniCanvasHeight, keeping this order of the three canvas calls for
            // each selection.
            ShablonGrafikCanvasReset();
            SmeniGrafikCanvasReset();
            // The label shows ShOpisanie, the template description, rather than Opisanie. For
            // templates 3, 6, 7, 8 and 11 the two hold the same text.
            OpisanieStandartLabel.Text = Grafik.ShOpisanie;
        }
    }
}
