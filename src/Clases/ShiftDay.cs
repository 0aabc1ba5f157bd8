/*
 * Builds, for one employee and one calendar day, a flat record of what that day is: a schedule
 * shift, a brigade or calendar day off, a leave-type assignment, or a one-day special shift. The
 * constructor does all the work. It picks the latest-created assignment covering the day. For a
 * working assignment it joins the brigade and schedule rows, unpacks the schedule's digit string
 * into a day-by-brigade matrix, and computes the matrix row t by one of three methods chosen by
 * ZaprosGIdSht. The matrix cell for the employee's brigade gives a shift number, which is matched
 * against the schedule's shift rows to fill the Smena fields. A special-shift row for the same
 * date is checked last and overwrites most of that result.
 */
using Scheduler.Models;
using System.Globalization;

namespace AldeNor.Clases;
/// <summary>
/// Every value is computed once, in the constructor, from App.BModelRepo. The properties have
/// public setters, but nothing here recomputes them, so later repository changes do not reach an
/// existing instance.
/// </summary>
public class ShiftDay
{
    public bool ZaprosNePustoi { get; set; }//true - для дня есть упоминание в БД
                                            //Поля таблицы Данных
    public System.DateTime DataDen { get; set; }
    /// <summary>
    /// AssignmentKey of the chosen assignment, which is the one created last among those whose
    /// range covers the day.
    /// </summary>
    public int PerevodIdP { get; set; }
    public int PerevodTip { get; set; }// 0 - смена 1- отгул 2 - отпуск 3 - больничный
    /// <summary>
    /// With PerevodOkonchan below, the bounds of the chosen assignment, parsed from ru-RU strings;
    /// the requested day lies inside them, both ends inclusive.
    /// </summary>
    public DateTime PerevodNachalo { get; set; }
    public DateTime PerevodOkonchan { get; set; }
    /// <summary>
    /// Russian label for the kind of day. It stays null when a working assignment finds no joined
    /// brigade and schedule, when the schedule has not started yet, or when PerevodTip is outside 0
    /// to 3.
    /// </summary>
    public string DenTipNazvanie { get; set; }
    /// <summary>
    /// Brigade and schedule fields are copied from the last joined row. BrigadaNomer also serves as
    /// the 1-based matrix column, so it must lie in 1..KBrigad whenever a matrix lookup happens.
    /// </summary>
    public int BrigadaIdB { get; set; }
    public string BrigadaNazvanie { get; set; }
    public int BrigadaNomer { get; set; }
    public int GrafikIdG { get; set; }
    public string GrafikNazvanie { get; set; }
    public string GrafikOpisanie { get; set; }
    /// <summary>
    /// Stays at its default false for leave kinds 1 to 3 and whenever no branch below assigns it.
    /// </summary>
    public bool Smena { get; set; } //true - есть смена, false - выходной
    /// <summary>
    /// The Smena fields are copied from the matched shift row. If no shift row carries the matrix
    /// cell's number, Smena can be true while all of these keep their defaults.
    /// </summary>
    public int SmenaIdSm { get; set; }
    public DateTime SmenaNachalo { get; set; }
    public int SmenaNachaloGal { get; set; }
    public DateTime SmenaOkonchan { get; set; }
    public int SmenaOkonchanGal { get; set; }
    public string SmenaNazvanie { get; set; }
    public string SmenaNazvanieKrat { get; set; }
    public int SmenaNomer { get; set; }
    public string SmenaTsvet { get; set; }
    public int SmenaPereriv { get; set; }
    public string SmenaPererivNachalo { get; set; }
    public int SmenaInstruktag { get; set; }
    public string SmenaInstruktagNachalo { get; set; }
    /// <summary>
    /// Kind of the Pr row dated today, or 0 when there is none. Kinds 1, 2 and 3 are treated
    /// differently in the off-day and counting rules below.
    /// </summary>
    public int HolidayType { get; set; }
    /// <summary>
    /// Set when any Pr row of the schedule is dated the day after the requested one. It enables the
    /// day-code 8 shift variants.
    /// </summary>
    public bool PredPrazdnik { get; set; }
    /// <summary>
    /// Vichodnoi value of today's Pr row. A value of 1 marks the row as a day off in the tests
    /// below, and 0 is kept when no row is dated today.
    /// </summary>
    public int PrazdnikVichodnoi { get; set; }
    public string PrazdnikNazvanie { get; set; }
    public string PrazdnikOpisanie { get; set; }
    DateTimeFormatInfo myDTFI = new CultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat;
    DateTimeFormatInfo my_en_US = new CultureInfo("en-US").DateTimeFormat;
    /// <summary>
    /// Culture used for every date string parsed here, so stored dates must be in ru-RU form
    /// (day.month.year). Any string that fails to parse throws FormatException out of the
    /// constructor.
    /// </summary>
    DateTimeFormatInfo my_ru_Ru = new CultureInfo("ru-RU").DateTimeFormat;
    /// <summary>
    /// Runs the whole computation synchronously. It enumerates several repository collections in
    /// full and parses date strings row by row, so the cost of building one day grows with table
    /// size.
    /// </summary>
    public ShiftDay(DateTime DayOfKalendar, Employee SZapros)
    {
        // Only DataDen strips the time of day. The range and equality tests below compare
        // DayOfKalendar as passed, so a time-of-day part can change which assignments and Pr rows
        // match. The special-shift query near the end compares DayOfKalendar.Date instead.
        DataDen = DayOfKalendar.Date;
        // Selects the employee's assignments whose Otschet..Okonchan range includes the day,
        // inclusive at both ends, ordered ascending by the parsed Sozdan string. The Last() calls
        // below therefore read the most recently created covering assignment, and older
        // overlapping assignments are ignored.
        var ZaprosP = (from todoS in App.BModelRepo.GetAllSOb()
                       where todoS.EmployeeKey == SZapros.EmployeeKey
                       join todoP in App.BModelRepo.GetAllPOb() on todoS.EmployeeKey equals todoP.EmployeeId
                       where System.DateTime.Parse(todoP.Otschet, my_ru_Ru) <= DayOfKalendar & System.DateTime.Parse(todoP.Okonchan, my_ru_Ru) >= DayOfKalendar
                       orderby System.DateTime.Parse(todoP.Sozdan, my_ru_Ru)
                       select new { ZaprosPIdP = todoP.AssignmentKey, ZaprosPTip = todoP.Kind, ZaprosPNachalo = todoP.Otschet, ZaprosPOkonchan = todoP.Okonchan })
                        .ToList();
        // A non-empty list means at least one assignment covers the day. Otherwise the else branch
        // labels the day "Нет перевода" and leaves every other field at its default, unless a
        // special shift applies.
        if (ZaprosP.Count() != 0)
        {
            ZaprosNePustoi = true;
            // Example: two rows cover the same day and the second was created later. Sorting by
            // Sozdan puts it last, so its key, kind and bounds are taken.
            PerevodIdP = ZaprosP.Last().ZaprosPIdP;
            PerevodTip = ZaprosP.Last().ZaprosPTip;
            PerevodNachalo = System.DateTime.Parse(ZaprosP.Last().ZaprosPNachalo, my_ru_Ru);
            PerevodOkonchan = System.DateTime.Parse(ZaprosP.Last().ZaprosPOkonchan, my_ru_Ru);
            // Only assignment kind 0 computes a schedule. Kinds 1 to 3 skip all of this and only
            // receive a label below, keeping Smena false.
            if (PerevodTip == 0) //если человек работает
            {   //Выполняется запрос к БД чтобы найти бригаду и график работы
                // Repeats the assignment filter over GetAllS and GetAllP, then joins the brigade
                // through BrigadeId and the brigade's work group through WorkGroupId. Last() again
                // takes the latest-created row, but from this joined set, so an assignment without
                // a matching brigade or group is dropped here.
                var ZaprosG = (from todoS in App.BModelRepo.GetAllS()
                               where todoS.EmployeeKey == SZapros.EmployeeKey
                               join todoP in App.BModelRepo.GetAllP() on todoS.EmployeeKey equals todoP.EmployeeId
                               where System.DateTime.Parse(todoP.Otschet, my_ru_Ru) <= DayOfKalendar & System.DateTime.Parse(todoP.Okonchan, my_ru_Ru) >= DayOfKalendar
                               join todoB in App.BModelRepo.GetAllB() on todoP.BrigadeId equals todoB.BrigadeKey
                               join todoG in App.BModelRepo.GetAllG() on todoB.WorkGroupId equals todoG.WorkGroupKey
                               orderby System.DateTime.Parse(todoP.Sozdan, my_ru_Ru)
                               select new
                               {
                                   ZaprosPTip = todoP.Kind,
                                   ZaprosBIdB = todoB.BrigadeKey,
                                   ZaprosBNazvanie = todoB.Nazvanie,
                                   ZaprosBNomer = todoB.Nomer,
                                   ZaprosGDenPoShab = todoG.DenPoShab,
                                   ZaprosGIdG = todoG.WorkGroupKey,
                                   ZaprosGNazvanie = todoG.Nazvanie,
                                   ZaprosGOpisanie = todoG.Opisanie,
                                   ZaprosGOtschet = todoG.Otschet,
                                   ZaprosGIdSht = todoG.ShiftKindId,
                                   ZaprosGKBrigad = todoG.KBrigad,
                                   ZaprosGKDnei = todoG.DayCount,
                                   ZaprosGKSmen = todoG.KSmen,
                                   ZaprosGMassiv = todoG.Massiv
                               }).ToList();
                // With no joined row, the brigade, schedule and shift fields keep their defaults,
                // while ZaprosNePustoi is already true and DenTipNazvanie is still null.
                if (ZaprosG.Count() != 0)
                {
                    BrigadaIdB = ZaprosG.Last().ZaprosBIdB;
                    BrigadaNazvanie = ZaprosG.Last().ZaprosBNazvanie;
                    BrigadaNomer = ZaprosG.Last().ZaprosBNomer;
                    GrafikIdG = ZaprosG.Last().ZaprosGIdG;
                    GrafikNazvanie = ZaprosG.Last().ZaprosGNazvanie;
                    GrafikOpisanie = ZaprosG.Last().ZaprosGOpisanie;

                    // Pr rows of this schedule dated on or after the schedule's Otschet start,
                    // sorted by date. Rows before the start are excluded, so they neither mark a
                    // day nor enter the kind 2 counts.
                    var ZaprosPr = App.BModelRepo.GetAllPr()
                    .Where(todoPr => todoPr.WorkGroupId == ZaprosG.Last().ZaprosGIdG && System.DateTime.Parse(todoPr.Data, my_ru_Ru) >= System.DateTime.Parse(ZaprosG.Last().ZaprosGOtschet, my_ru_Ru))
                    .OrderBy(todoPr => System.DateTime.Parse(todoPr.Data, my_ru_Ru))
                    .Select(todoPr =>
                     new
                     {
                         ZaprosPrData = todoPr.Data,
                         ZaprosPrIdG = todoPr.WorkGroupId,
                         ZaprosPrNazvanie = todoPr.Nazvanie,
                         ZaprosPrOpisanie = todoPr.Opisanie,
                         ZaprosPrTip = todoPr.Kind,
                         ZaprosPrVichodnoi = todoPr.Vichodnoi,

                     }).ToList();

                    // V rows list the schedule's weekly off days. DayNumber is cast straight to
                    // DayOfWeek below, so 0 means Sunday and 6 Saturday; a stored 7 would match no
                    // day.
                    var ZaprosV = App.BModelRepo.GetAllV()
                    .Where(todoV => todoV.WorkGroupId == ZaprosG.Last().ZaprosGIdG)
                    .OrderBy(todoV => todoV.DayNumber)
                    .Select(todoV =>
                     new
                     {
                         ZaprosVDen = todoV.DayNumber
                     }).ToList();

                    // Shift variants of the schedule. The last OrderBy, on DayNumber, fixes the
                    // order the loops below visit them: day code 0 first, then 1 to 7, then 8,
                    // then 9. Because each later match overwrites the fields, a more specific code
                    // beats code 0.
                    var ZaprosSm = App.BModelRepo.GetAllSm()
                    .Where(todoSm => todoSm.WorkGroupId == ZaprosG.Last().ZaprosGIdG)
                    .OrderBy(todoSm => todoSm.Nomer).OrderBy(todoSm => todoSm.DayNumber)
                    .Select(todoSm =>
                     new
                     {
                         ZaprosSmIdSm = todoSm.ShiftKey,
                         ZaprosSmDen = todoSm.DayNumber,
                         ZaprosSmKonets = todoSm.Konets,
                         ZaprosSmKonetsGal = todoSm.KonetsGal,
                         ZaprosSmNachalo = todoSm.Nachalo,
                         ZaprosSmNachaloGal = todoSm.NachaloGal,
                         ZaprosSmNazvanie = todoSm.Nazvanie,
                         ZaprosSmNazvanieKrat = todoSm.NazvanieKrat,
                         ZaprosSmNomer = todoSm.Nomer,
                         ZaprosSmTsvet = todoSm.Tsvet,
                         ZaprosSmPereriv = todoSm.Pereriv,
                         ZaprosSmPererivNachalo = todoSm.PererivNachalo,
                         ZaprosSmInstruktag = todoSm.Instruktag,
                         ZaprosSmInstruktagNachalo = todoSm.InstruktagNachalo
                     }).ToList();

                    // Rows are cycle days (KDnei) and columns are brigades (KBrigad). A cell of 0
                    // means that brigade is off on that cycle day, and any other value is the
                    // shift number to look up.
                    int[,] Ara = new int[ZaprosG.Last().ZaprosGKDnei, ZaprosG.Last().ZaprosGKBrigad];

                    // Index into Massiv that advances by one character per matrix cell.
                    int i = 0;
                    for (int j = 0; j < ZaprosG.Last().ZaprosGKDnei; j++)
                    {
                        for (int poz = 0; poz < ZaprosG.Last().ZaprosGKBrigad; poz++)
                        {
                            // Massiv is read row by row, so character j*KBrigad+poz lands in
                            // Ara[j,poz]. Example: KDnei=3, KBrigad=2 and Massiv "102001" give
                            // Ara[0,0]=1, Ara[0,1]=0, Ara[1,0]=2, Ara[1,1]=0, Ara[2,0]=0,
                            // Ara[2,1]=1. A non-digit character throws FormatException, and a
                            // string shorter than KDnei*KBrigad throws IndexOutOfRangeException;
                            // extra characters are ignored.
                            Ara[j, poz] = Convert.ToInt16(ZaprosG.Last().ZaprosGMassiv[i].ToString());
                            i++;
                        }
                    }
                    // Row of Ara for the requested day. It is set inside the branches below and
                    // read only there.
                    int t = 0;
                    //До начала отсчёта графика смены нет
                    bool GrafikNachat = System.DateTime.Parse(ZaprosG.Last().ZaprosGOtschet, my_ru_Ru) <= DayOfKalendar;
                    //Проходим по графику по колеблющемуся по календаю графику
                    if (GrafikNachat && ZaprosG.Last().ZaprosGIdSht == 1)
                    {
                        // Ticks divided by TicksPerDay is the number of whole days since
                        // DateTime.MinValue, so t steps by one every calendar day, whatever the
                        // weekends or Pr rows. DenPoShab only shifts the phase. Example: day
                        // number 738000, DenPoShab=3, KDnei=4 gives (738000+2)%4=2, then 3 and 0
                        // on the next two days. A KDnei of 0 throws DivideByZeroException.
                        t = (Convert.ToInt32((
                            DayOfKalendar.Ticks / TimeSpan.TicksPerDay
                            + (ZaprosG.Last().ZaprosGDenPoShab - 1)) % ZaprosG.Last().ZaprosGKDnei));
                        // Only fills the Pr fields for today and tomorrow; in this branch the Pr
                        // rows do not move t.
                        if (ZaprosPr.Count() != 0)
                        {
                            foreach (var todoPr in ZaprosPr)
                            {
                                // If several rows share today's date, the one visited last
                                // supplies the kind, the Vichodnoi flag and the texts.
                                if (System.DateTime.Parse(todoPr.ZaprosPrData, my_ru_Ru) == DayOfKalendar)
                                {
                                    HolidayType = todoPr.ZaprosPrTip;
                                    PrazdnikVichodnoi = todoPr.ZaprosPrVichodnoi;
                                    PrazdnikNazvanie = todoPr.ZaprosPrNazvanie;
                                    PrazdnikOpisanie = todoPr.ZaprosPrOpisanie;
                                }
                                // Set by any row dated tomorrow and never cleared within the loop.
                                if (System.DateTime.Parse(todoPr.ZaprosPrData, my_ru_Ru) == DayOfKalendar.AddDays(1)) PredPrazdnik = true;
                            }
                        }
                        //Если сегодня просто выходной
                        if (PrazdnikVichodnoi == 1 & HolidayType != 3) //либо выходной или не праздник, либо перенесенный выходной, либо ставится что работает
                        {                                             //примечание: выходной должен ставится перед праздником
                            // Reached only when today's row has Vichodnoi 1 and its kind is not 3.
                            // A kind 3 row marked off still goes through the matrix. With no row
                            // today, PrazdnikVichodnoi is 0, so the matrix alone decides.
                            Smena = false;
                            DenTipNazvanie = "Выходной по календарю";
                        }
                        else //Если сегодня не выходной, но может и выходной (работает бригада)
                        {
                            //Если бригада работает
                            if (Ara[t, ZaprosG.Last().ZaprosBNomer - 1] != 0)
                            {
                                // Reached when Ara[t, BrigadaNomer - 1] is non-zero. That column
                                // index needs BrigadaNomer in 1..KBrigad, otherwise the lookup
                                // throws IndexOutOfRangeException.
                                Smena = true; DenTipNazvanie = "Рабочий день";
                                // Visits the shift rows in the DayNumber order set above and
                                // copies each one whose Nomer equals the matrix cell and whose day
                                // code applies today. The last applicable row wins. Example: on a
                                // Monday before a Pr row, codes 0, 1 and 8 all apply, and code 8's
                                // values remain.
                                foreach (var i2 in ZaprosSm)
                                {//Проверяем что это смена сегодняшнего дня
                                    if (i2.ZaprosSmNomer == Ara[t, ZaprosG.Last().ZaprosBNomer - 1])
                                    {
                                        // Day code 0 applies on every day, so it is the base
                                        // variant the later codes overwrite.
                                        if (i2.ZaprosSmDen == 0)
                                        {
                                            SmenaIdSm = i2.ZaprosSmIdSm;
                                            SmenaNachalo = System.DateTime.Parse(i2.ZaprosSmNachalo, my_ru_Ru);
                                            SmenaNachaloGal = i2.ZaprosSmNachaloGal;
                                            SmenaOkonchan = System.DateTime.Parse(i2.ZaprosSmKonets, my_ru_Ru);
                                            SmenaOkonchanGal = i2.ZaprosSmKonetsGal;
                                            SmenaNazvanie = i2.ZaprosSmNazvanie;
                                            SmenaNazvanieKrat = i2.ZaprosSmNazvanieKrat;
                                            SmenaNomer = i2.ZaprosSmNomer;
                                            SmenaTsvet = i2.ZaprosSmTsvet;
                                            SmenaPereriv = i2.ZaprosSmPereriv;
                                            SmenaPererivNachalo = i2.ZaprosSmPererivNachalo;
                                            SmenaInstruktag = i2.ZaprosSmInstruktag;
                                            SmenaInstruktagNachalo = i2.ZaprosSmInstruktagNachalo;
                                        }
                                        // Day codes 1 to 7 map to Monday through Sunday, which
                                        // differs from the V rows, where Sunday is 0.
                                        if (i2.ZaprosSmDen == 1 & DayOfKalendar.DayOfWeek == DayOfWeek.Monday)
                                        {
                                            SmenaIdSm = i2.ZaprosSmIdSm;
                                            SmenaNachalo = System.DateTime.Parse(i2.ZaprosSmNachalo, my_ru_Ru);
                                            SmenaNachaloGal = i2.ZaprosSmNachaloGal;
                                            SmenaOkonchan = System.DateTime.Parse(i2.ZaprosSmKonets, my_ru_Ru);
                                            SmenaOkonchanGal = i2.ZaprosSmKonetsGal;
                                            SmenaNazvanie = i2.ZaprosSmNazvanie;
                                            SmenaNazvanieKrat = i2.ZaprosSmNazvanieKrat;
                                            SmenaNomer = i2.ZaprosSmNomer;
                                            SmenaTsvet = i2.ZaprosSmTsvet;
                                            SmenaPereriv = i2.ZaprosSmPereriv;
                                            SmenaPererivNachalo = i2.ZaprosSmPererivNachalo;
                                            SmenaInstruktag = i2.ZaprosSmInstruktag;
                                            SmenaInstruktagNachalo = i2.ZaprosSmInstruktagNachalo;
                                        }
                                        if (i2.ZaprosSmDen == 2 & DayOfKalendar.DayOfWeek == DayOfWeek.Tuesday)
                                        {
                                            SmenaIdSm = i2.ZaprosSmIdSm;
                                            SmenaNachalo = System.DateTime.Parse(i2.ZaprosSmNachalo, my_ru_Ru);
                                            SmenaNachaloGal = i2.ZaprosSmNachaloGal;
                                            SmenaOkonchan = System.DateTime.Parse(i2.ZaprosSmKonets, my_ru_Ru);
                                            SmenaOkonchanGal = i2.ZaprosSmKonetsGal;
                                            SmenaNazvanie = i2.ZaprosSmNazvanie;
                                            SmenaNazvanieKrat = i2.ZaprosSmNazvanieKrat;
                                            SmenaNomer = i2.ZaprosSmNomer;
                                            SmenaTsvet = i2.ZaprosSmTsvet;
                                            SmenaPereriv = i2.ZaprosSmPereriv;
                                            SmenaPererivNachalo = i2.ZaprosSmPererivNachalo;
                                            SmenaInstruktag = i2.ZaprosSmInstruktag;
                                            SmenaInstruktagNachalo = i2.ZaprosSmInstruktagNachalo;
                                        }
                                        if (i2.ZaprosSmDen == 3 & DayOfKalendar.DayOfWeek == DayOfWeek.Wednesday)
                                        {
                                            SmenaIdSm = i2.ZaprosSmIdSm;
                                            SmenaNachalo = System.DateTime.Parse(i2.ZaprosSmNachalo, my_ru_Ru);
                                            SmenaNachaloGal = i2.ZaprosSmNachaloGal;
                                            SmenaOkonchan = System.DateTime.Parse(i2.ZaprosSmKonets, my_ru_Ru);
                                            SmenaOkonchanGal = i2.ZaprosSmKonetsGal;
                                            SmenaNazvanie = i2.ZaprosSmNazvanie;
                                            SmenaNazvanieKrat = i2.ZaprosSmNazvanieKrat;
                                            SmenaNomer = i2.ZaprosSmNomer;
                                            SmenaTsvet = i2.ZaprosSmTsvet;
                                            SmenaPereriv = i2.ZaprosSmPereriv;
                                            SmenaPererivNachalo = i2.ZaprosSmPererivNachalo;
                                            SmenaInstruktag = i2.ZaprosSmInstruktag;
                                            SmenaInstruktagNachalo = i2.ZaprosSmInstruktagNachalo;
                                        }
                                        if (i2.ZaprosSmDen == 4 & DayOfKalendar.DayOfWeek == DayOfWeek.Thursday)
                                        {
                                            SmenaIdSm = i2.ZaprosSmIdSm;
                                            SmenaNachalo = System.DateTime.Parse(i2.ZaprosSmNachalo, my_ru_Ru);
                                            SmenaNachaloGal = i2.ZaprosSmNachaloGal;
                                            SmenaOkonchan = System.DateTime.Parse(i2.ZaprosSmKonets, my_ru_Ru);
                                            SmenaOkonchanGal = i2.ZaprosSmKonetsGal;
                                            SmenaNazvanie = i2.ZaprosSmNazvanie;
                                            SmenaNazvanieKrat = i2.ZaprosSmNazvanieKrat;
                                            SmenaNomer = i2.ZaprosSmNomer;
                                            SmenaTsvet = i2.ZaprosSmTsvet;
                                            SmenaPereriv = i2.ZaprosSmPereriv;
                                            SmenaPererivNachalo = i2.ZaprosSmPererivNachalo;
                                            SmenaInstruktag = i2.ZaprosSmInstruktag;
                                            SmenaInstruktagNachalo = i2.ZaprosSmInstruktagNachalo;
                                        }
                                        if (i2.ZaprosSmDen == 5 & DayOfKalendar.DayOfWeek == DayOfWeek.Friday)
                                        {
                                            SmenaIdSm = i2.ZaprosSmIdSm;
                                            SmenaNachalo = System.DateTime.Parse(i2.ZaprosSmNachalo, my_ru_Ru);
                                            SmenaNachaloGal = i2.ZaprosSmNachaloGal;
                                            SmenaOkonchan = System.DateTime.Parse(i2.ZaprosSmKonets, my_ru_Ru);
                                            SmenaOkonchanGal = i2.ZaprosSmKonetsGal;
                                            SmenaNazvanie = i2.ZaprosSmNazvanie;
                                            SmenaNazvanieKrat = i2.ZaprosSmNazvanieKrat;
                                            SmenaNomer = i2.ZaprosSmNomer;
                                            SmenaTsvet = i2.ZaprosSmTsvet;
                                            SmenaPereriv = i2.ZaprosSmPereriv;
                                            SmenaPererivNachalo = i2.ZaprosSmPererivNachalo;
                                            SmenaInstruktag = i2.ZaprosSmInstruktag;
                                            SmenaInstruktagNachalo = i2.ZaprosSmInstruktagNachalo;
                                        }
                                        if (i2.ZaprosSmDen == 6 & DayOfKalendar.DayOfWeek == DayOfWeek.Saturday)
                                        {
                                            SmenaIdSm = i2.ZaprosSmIdSm;
                                            SmenaNachalo = System.DateTime.Parse(i2.ZaprosSmNachalo, my_ru_Ru);
                                            SmenaNachaloGal = i2.ZaprosSmNachaloGal;
                                            SmenaOkonchan = System.DateTime.Parse(i2.ZaprosSmKonets, my_ru_Ru);
                                            SmenaOkonchanGal = i2.ZaprosSmKonetsGal;
                                            SmenaNazvanie = i2.ZaprosSmNazvanie;
                                            SmenaNazvanieKrat = i2.ZaprosSmNazvanieKrat;
                                            SmenaNomer = i2.ZaprosSmNomer;
                                            SmenaTsvet = i2.ZaprosSmTsvet;
                                            SmenaPereriv = i2.ZaprosSmPereriv;
                                            SmenaPererivNachalo = i2.ZaprosSmPererivNachalo;
                                            SmenaInstruktag = i2.ZaprosSmInstruktag;
                                            SmenaInstruktagNachalo = i2.ZaprosSmInstruktagNachalo;
                                        }
                                        // Code 7 is Sunday in this mapping.
                                        if (i2.ZaprosSmDen == 7 & DayOfKalendar.DayOfWeek == DayOfWeek.Sunday)
                                        {
                                            SmenaIdSm = i2.ZaprosSmIdSm;
                                            SmenaNachalo = System.DateTime.Parse(i2.ZaprosSmNachalo, my_ru_Ru);
                                            SmenaNachaloGal = i2.ZaprosSmNachaloGal;
                                            SmenaOkonchan = System.DateTime.Parse(i2.ZaprosSmKonets, my_ru_Ru);
                                            SmenaOkonchanGal = i2.ZaprosSmKonetsGal;
                                            SmenaNazvanie = i2.ZaprosSmNazvanie;
                                            SmenaNazvanieKrat = i2.ZaprosSmNazvanieKrat;
                                            SmenaNomer = i2.ZaprosSmNomer;
                                            SmenaTsvet = i2.ZaprosSmTsvet;
                                            SmenaPereriv = i2.ZaprosSmPereriv;
                                            SmenaPererivNachalo = i2.ZaprosSmPererivNachalo;
                                            SmenaInstruktag = i2.ZaprosSmInstruktag;
                                            SmenaInstruktagNachalo = i2.ZaprosSmInstruktagNachalo;
                                        }
                                        // Code 8 applies when a Pr row is dated tomorrow.
                                        if (i2.ZaprosSmDen == 8 & PredPrazdnik == true)
                                        {
                                            SmenaIdSm = i2.ZaprosSmIdSm;
                                            SmenaNachalo = System.DateTime.Parse(i2.ZaprosSmNachalo, my_ru_Ru);
                                            SmenaNachaloGal = i2.ZaprosSmNachaloGal;
                                            SmenaOkonchan = System.DateTime.Parse(i2.ZaprosSmKonets, my_ru_Ru);
                                            SmenaOkonchanGal = i2.ZaprosSmKonetsGal;
                                            SmenaNazvanie = i2.ZaprosSmNazvanie;
                                            SmenaNazvanieKrat = i2.ZaprosSmNazvanieKrat;
                                            SmenaNomer = i2.ZaprosSmNomer;
                                            SmenaTsvet = i2.ZaprosSmTsvet;
                                            SmenaPereriv = i2.ZaprosSmPereriv;
                                            SmenaPererivNachalo = i2.ZaprosSmPererivNachalo;
                                            SmenaInstruktag = i2.ZaprosSmInstruktag;
                                            SmenaInstruktagNachalo = i2.ZaprosSmInstruktagNachalo;
                                        }
                                        // Code 9 checks only the kind. An off-marked kind 1 day
                                        // has already been labelled a calendar day off, so here it
                                        // matches kind 1 rows that are not marked off.
                                        if (i2.ZaprosSmDen == 9 & HolidayType == 1)
                                        {
                                            SmenaIdSm = i2.ZaprosSmIdSm;
                                            SmenaNachalo = System.DateTime.Parse(i2.ZaprosSmNachalo, my_ru_Ru);
                                            SmenaNachaloGal = i2.ZaprosSmNachaloGal;
                                            SmenaOkonchan = System.DateTime.Parse(i2.ZaprosSmKonets, my_ru_Ru);
                                            SmenaOkonchanGal = i2.ZaprosSmKonetsGal;
                                            SmenaNazvanie = i2.ZaprosSmNazvanie;
                                            SmenaNazvanieKrat = i2.ZaprosSmNazvanieKrat;
                                            SmenaNomer = i2.ZaprosSmNomer;
                                            SmenaTsvet = i2.ZaprosSmTsvet;
                                            SmenaPereriv = i2.ZaprosSmPereriv;
                                            SmenaPererivNachalo = i2.ZaprosSmPererivNachalo;
                                            SmenaInstruktag = i2.ZaprosSmInstruktag;
                                            SmenaInstruktagNachalo = i2.ZaprosSmInstruktagNachalo;
                                        }
                                    }
                                }
                            }
                            //Бригада не работает
                            else
                            {
                                // A matrix cell of 0 means the employee's brigade is off on this
                                // cycle day.
                                Smena = false;
                                DenTipNazvanie = "Бригадный выходной";
                            }
                        }
                    }

                    //Проходим по графику по неколеблющемуся по календаре графику
                    if (GrafikNachat && ((ZaprosG.Last().ZaprosGIdSht == 2) || (ZaprosG.Last().ZaprosGIdSht == 3)))
                    {
                        // countprivates counts off-marked kind 1 rows and all kind 2 rows dated up
                        // to and including today. countprizhins counts kind 3 rows up to and
                        // including today. Only the kind 2 formula uses them.
                        int countprivates = 0; int countprizhins = 0;
                        bool TodayVyhodnoi = false;
                        bool TodayOndienniyPrivate = false;
                        bool TodayPlannedVacation = false;
                        //Подсчитывается количество выходных на графике без колебания по календарю графику
                        if (ZaprosV.Count() != 0)
                        {
                            foreach (var i4 in ZaprosV)
                            {
                                // Today is a weekly off day when its DayOfWeek number matches any
                                // V row.
                                if (DayOfKalendar.DayOfWeek == (DayOfWeek)i4.ZaprosVDen) TodayVyhodnoi = true;
                            }
                        }
                        //Подсчитывается сколько праздников было для данного графика до данной даты
                        if (ZaprosPr.Count() != 0)
                        {
                            foreach (var todoPr in ZaprosPr)
                            {
                                //праздник (тип 1) учитывается, только если он выходной; переносные дни (тип 2 и 3) - всегда
                                if (todoPr.ZaprosPrVichodnoi == 1 || todoPr.ZaprosPrTip != 1)
                                {
                                    if (todoPr.ZaprosPrTip == 1)
                                    {
                                        // An earlier row only adds to the count. A row dated today
                                        // also raises TodayOndienniyPrivate, which makes the day a
                                        // calendar day off unless a kind 3 row overrides it.
                                        if (System.DateTime.Parse(todoPr.ZaprosPrData, my_ru_Ru) < DayOfKalendar) countprivates++;
                                        else if (System.DateTime.Parse(todoPr.ZaprosPrData, my_ru_Ru) == DayOfKalendar)
                                            if (todoPr.ZaprosPrVichodnoi == 1)
                                            { TodayOndienniyPrivate = true; countprivates++; }
                                            else TodayOndienniyPrivate = false;
                                    }
                                    // Kind 2 rows count and mark today regardless of their
                                    // Vichodnoi value.
                                    if (todoPr.ZaprosPrTip == 2) 
                                    {
                                        if (System.DateTime.Parse(todoPr.ZaprosPrData, my_ru_Ru) < DayOfKalendar) countprivates++;
                                        else if (System.DateTime.Parse(todoPr.ZaprosPrData, my_ru_Ru) == DayOfKalendar) 
                                        { TodayOndienniyPrivate = true; countprivates++; }
                                    }
                                    // Kind 3 rows add cycle steps through countprizhins, and a row
                                    // dated today forces the day into the cycle at the test below.
                                    if (todoPr.ZaprosPrTip == 3)
                                    {
                                        if (System.DateTime.Parse(todoPr.ZaprosPrData, my_ru_Ru) < DayOfKalendar) countprizhins++;
                                        else if (System.DateTime.Parse(todoPr.ZaprosPrData, my_ru_Ru) == DayOfKalendar) 
                                        { TodayPlannedVacation = true; countprizhins++; }
                                    }
                                }
                                // Same today and tomorrow capture as the calendar-cycled branch,
                                // done for every row whatever the filter above.
                                if (System.DateTime.Parse(todoPr.ZaprosPrData, my_ru_Ru) == DayOfKalendar)
                                {
                                    HolidayType = todoPr.ZaprosPrTip;
                                    PrazdnikVichodnoi = todoPr.ZaprosPrVichodnoi;
                                    PrazdnikNazvanie = todoPr.ZaprosPrNazvanie;
                                    PrazdnikOpisanie = todoPr.ZaprosPrOpisanie;
                                }
                                if (System.DateTime.Parse(todoPr.ZaprosPrData, my_ru_Ru) == DayOfKalendar.AddDays(1)) PredPrazdnik = true;
                            }
                        }
                        // The day enters the cycle when it is neither a weekly off day nor an
                        // off-marked kind 1 or kind 2 day, or when a kind 3 row is dated today.
                        // Example: a Saturday listed in V that has a kind 3 row is still looked up
                        // in the matrix.
                        if (((TodayVyhodnoi == false) & (TodayOndienniyPrivate == false)) || TodayPlannedVacation)//если сегодня не выходной
                        {
                            // Days since the schedule start. This is non-negative here because
                            // GrafikNachat holds.
                            TimeSpan diff = DayOfKalendar - System.DateTime.Parse(ZaprosG.Last().ZaprosGOtschet, my_ru_Ru);
                            // Example: 16 days gives razn 2 full weeks.
                            int razn = (int)Math.Floor(diff.TotalDays / 7);//число полных недель
                            // Weekly off days in the current partial week, from
                            // DataOtschetaPoDatam through today, both inclusive.
                            int countvtecheckydnede = 0;
                            //Переменная содержит на какой день нужно поставить отсчет начала графика, так что бы последовательно за несколько
                            //недель не было часто повторяющегося и непрерывающегося выходного
                            DateTime DataOtschetaPoDatam = System.DateTime.Parse(ZaprosG.Last().ZaprosGOtschet, my_ru_Ru).AddDays(razn * 7);
                            //Проверяется на выходные в промежуточных неделях которые выпали
                            for (DateTime date = DataOtschetaPoDatam; date <= DayOfKalendar; date = date.AddDays(1))
                                if (ZaprosV.Count() != 0)
                                {
                                    // Each V row is tested against each day of the partial week.
                                    // With an empty V list nothing is counted, and a weekday
                                    // listed twice counts twice.
                                    foreach (var v1 in ZaprosV)
                                    {
                                        if (date.DayOfWeek == (DayOfWeek)v1.ZaprosVDen) countvtecheckydnede++;
                                    }
                                }
                            //Переменная не делающая зависимости от того стоит ли там выходной или нет
                            int absoluteIndex = razn * ZaprosV.Count() + countvtecheckydnede;
                            // absoluteIndex is the number of weekly off days since the start: razn
                            // full weeks times the V row count, plus the partial week.
                            if (ZaprosG.Last().ZaprosGIdSht == 2)
                            {
                                // Worked example: the start is a Monday, V holds 6 and 0, and
                                // today is the Wednesday of the third week, so diff is 16, razn 2,
                                // the partial-week count 0 and absoluteIndex 4. With one earlier
                                // off-marked holiday (countprivates 1), countprizhins 0, DenPoShab
                                // 1 and KDnei 5: t = (16-4-1+0+0)%5 = 1. The cycle therefore moves
                                // only on working days, and kind 3 rows add a step.
                                t = (int)((diff.TotalDays - absoluteIndex - countprivates + countprizhins + ZaprosG.Last().ZaprosGDenPoShab - 1) %
                                            ZaprosG.Last().ZaprosGKDnei);
                                // In C#, % keeps the sign of the left operand, so one added KDnei
                                // lifts a small negative result into range: -2 with KDnei 5
                                // becomes 3.
                                if (t < 0) t += ZaprosG.Last().ZaprosGKDnei;
                            }
                            if (ZaprosG.Last().ZaprosGIdSht == 3)
                            {
                                // Integer division by 7 gives the week number since
                                // DateTime.MinValue, which is a Monday, so weeks run Monday to
                                // Sunday and DenPoShab shifts by whole weeks. Example: day number
                                // 738003, DenPoShab 2, KDnei 3 gives (738003+7)/7 = 105430 and
                                // 105430%3 = 1. The counts above do not move t here; they only
                                // decide the off-day test.
                                t = (int)((
                                    DayOfKalendar.Ticks / TimeSpan.TicksPerDay
                                    + (ZaprosG.Last().ZaprosGDenPoShab - 1) * 7) / 7) % ZaprosG.Last().ZaprosGKDnei;
                            }

                            // Same matrix lookup and column rule as the calendar-cycled branch.
                            if (Ara[t, ZaprosG.Last().ZaprosBNomer - 1] != 0)
                            {
                                Smena = true; DenTipNazvanie = "Рабочий день";
                                foreach (var i3 in ZaprosSm)
                                {//Проверяется смена
                                    // Same row selection and last-match-wins order as the
                                    // calendar-cycled branch.
                                    if (i3.ZaprosSmNomer == Ara[t, ZaprosG.Last().ZaprosBNomer - 1])
                                    {
                                        if (i3.ZaprosSmDen == 0)
                                        {
                                            SmenaIdSm = i3.ZaprosSmIdSm;
                                            SmenaNachalo = System.DateTime.Parse(i3.ZaprosSmNachalo, my_ru_Ru);
                                            SmenaNachaloGal = i3.ZaprosSmNachaloGal;
                                            SmenaOkonchan = System.DateTime.Parse(i3.ZaprosSmKonets, my_ru_Ru);
                                            SmenaOkonchanGal = i3.ZaprosSmKonetsGal;
                                            SmenaNazvanie = i3.ZaprosSmNazvanie;
                                            SmenaNazvanieKrat = i3.ZaprosSmNazvanieKrat;
                                            SmenaNomer = i3.ZaprosSmNomer;
                                            SmenaTsvet = i3.ZaprosSmTsvet;
                                            SmenaPereriv = i3.ZaprosSmPereriv;
                                            SmenaPererivNachalo = i3.ZaprosSmPererivNachalo;
                                            SmenaInstruktag = i3.ZaprosSmInstruktag;
                                            SmenaInstruktagNachalo = i3.ZaprosSmInstruktagNachalo;
                                        }
                                        if (i3.ZaprosSmDen == 1 & DayOfKalendar.DayOfWeek == DayOfWeek.Monday)
                                        {
                                            SmenaIdSm = i3.ZaprosSmIdSm;
                                            SmenaNachalo = System.DateTime.Parse(i3.ZaprosSmNachalo, my_ru_Ru);
                                            SmenaNachaloGal = i3.ZaprosSmNachaloGal;
                                            SmenaOkonchan = System.DateTime.Parse(i3.ZaprosSmKonets, my_ru_Ru);
                                            SmenaOkonchanGal = i3.ZaprosSmKonetsGal;
                                            SmenaNazvanie = i3.ZaprosSmNazvanie;
                                            SmenaNazvanieKrat = i3.ZaprosSmNazvanieKrat;
                                            SmenaNomer = i3.ZaprosSmNomer;
                                            SmenaTsvet = i3.ZaprosSmTsvet;
                                            SmenaPereriv = i3.ZaprosSmPereriv;
                                            SmenaPererivNachalo = i3.ZaprosSmPererivNachalo;
                                            SmenaInstruktag = i3.ZaprosSmInstruktag;
                                            SmenaInstruktagNachalo = i3.ZaprosSmInstruktagNachalo;
                                        }
                                        if (i3.ZaprosSmDen == 2 & DayOfKalendar.DayOfWeek == DayOfWeek.Tuesday)
                                        {
                                            SmenaIdSm = i3.ZaprosSmIdSm;
                                            SmenaNachalo = System.DateTime.Parse(i3.ZaprosSmNachalo, my_ru_Ru);
                                            SmenaNachaloGal = i3.ZaprosSmNachaloGal;
                                            SmenaOkonchan = System.DateTime.Parse(i3.ZaprosSmKonets, my_ru_Ru);
                                            SmenaOkonchanGal = i3.ZaprosSmKonetsGal;
                                            SmenaNazvanie = i3.ZaprosSmNazvanie;
                                            SmenaNazvanieKrat = i3.ZaprosSmNazvanieKrat;
                                            SmenaNomer = i3.ZaprosSmNomer;
                                            SmenaTsvet = i3.ZaprosSmTsvet;
                                            SmenaPereriv = i3.ZaprosSmPereriv;
                                            SmenaPererivNachalo = i3.ZaprosSmPererivNachalo;
                                            SmenaInstruktag = i3.ZaprosSmInstruktag;
                                            SmenaInstruktagNachalo = i3.ZaprosSmInstruktagNachalo;
                                        }
                                        if (i3.ZaprosSmDen == 3 & DayOfKalendar.DayOfWeek == DayOfWeek.Wednesday)
                                        {
                                            SmenaIdSm = i3.ZaprosSmIdSm;
                                            SmenaNachalo = System.DateTime.Parse(i3.ZaprosSmNachalo, my_ru_Ru);
                                            SmenaNachaloGal = i3.ZaprosSmNachaloGal;
                                            SmenaOkonchan = System.DateTime.Parse(i3.ZaprosSmKonets, my_ru_Ru);
                                            SmenaOkonchanGal = i3.ZaprosSmKonetsGal;
                                            SmenaNazvanie = i3.ZaprosSmNazvanie;
                                            SmenaNazvanieKrat = i3.ZaprosSmNazvanieKrat;
                                            SmenaNomer = i3.ZaprosSmNomer;
                                            SmenaTsvet = i3.ZaprosSmTsvet;
                                            SmenaPereriv = i3.ZaprosSmPereriv;
                                            SmenaPererivNachalo = i3.ZaprosSmPererivNachalo;
                                            SmenaInstruktag = i3.ZaprosSmInstruktag;
                                            SmenaInstruktagNachalo = i3.ZaprosSmInstruktagNachalo;
                                        }
                                        if (i3.ZaprosSmDen == 4 & DayOfKalendar.DayOfWeek == DayOfWeek.Thursday)
                                        {
                                            SmenaIdSm = i3.ZaprosSmIdSm;
                                            SmenaNachalo = System.DateTime.Parse(i3.ZaprosSmNachalo, my_ru_Ru);
                                            SmenaNachaloGal = i3.ZaprosSmNachaloGal;
                                            SmenaOkonchan = System.DateTime.Parse(i3.ZaprosSmKonets, my_ru_Ru);
                                            SmenaOkonchanGal = i3.ZaprosSmKonetsGal;
                                            SmenaNazvanie = i3.ZaprosSmNazvanie;
                                            SmenaNazvanieKrat = i3.ZaprosSmNazvanieKrat;
                                            SmenaNomer = i3.ZaprosSmNomer;
                                            SmenaTsvet = i3.ZaprosSmTsvet;
                                            SmenaPereriv = i3.ZaprosSmPereriv;
                                            SmenaPererivNachalo = i3.ZaprosSmPererivNachalo;
                                            SmenaInstruktag = i3.ZaprosSmInstruktag;
                                            SmenaInstruktagNachalo = i3.ZaprosSmInstruktagNachalo;
                                        }
                                        if (i3.ZaprosSmDen == 5 & DayOfKalendar.DayOfWeek == DayOfWeek.Friday)
                                        {
                                            SmenaIdSm = i3.ZaprosSmIdSm;
                                            SmenaNachalo = System.DateTime.Parse(i3.ZaprosSmNachalo, my_ru_Ru);
                                            SmenaNachaloGal = i3.ZaprosSmNachaloGal;
                                            SmenaOkonchan = System.DateTime.Parse(i3.ZaprosSmKonets, my_ru_Ru);
                                            SmenaOkonchanGal = i3.ZaprosSmKonetsGal;
                                            SmenaNazvanie = i3.ZaprosSmNazvanie;
                                            SmenaNazvanieKrat = i3.ZaprosSmNazvanieKrat;
                                            SmenaNomer = i3.ZaprosSmNomer;
                                            SmenaTsvet = i3.ZaprosSmTsvet;
                                            SmenaPereriv = i3.ZaprosSmPereriv;
                                            SmenaPererivNachalo = i3.ZaprosSmPererivNachalo;
                                            SmenaInstruktag = i3.ZaprosSmInstruktag;
                                            SmenaInstruktagNachalo = i3.ZaprosSmInstruktagNachalo;
                                        }
                                        if (i3.ZaprosSmDen == 6 & DayOfKalendar.DayOfWeek == DayOfWeek.Saturday)
                                        {
                                            SmenaIdSm = i3.ZaprosSmIdSm;
                                            SmenaNachalo = System.DateTime.Parse(i3.ZaprosSmNachalo, my_ru_Ru);
                                            SmenaNachaloGal = i3.ZaprosSmNachaloGal;
                                            SmenaOkonchan = System.DateTime.Parse(i3.ZaprosSmKonets, my_ru_Ru);
                                            SmenaOkonchanGal = i3.ZaprosSmKonetsGal;
                                            SmenaNazvanie = i3.ZaprosSmNazvanie;
                                            SmenaNazvanieKrat = i3.ZaprosSmNazvanieKrat;
                                            SmenaNomer = i3.ZaprosSmNomer;
                                            SmenaTsvet = i3.ZaprosSmTsvet;
                                            SmenaPereriv = i3.ZaprosSmPereriv;
                                            SmenaPererivNachalo = i3.ZaprosSmPererivNachalo;
                                            SmenaInstruktag = i3.ZaprosSmInstruktag;
                                            SmenaInstruktagNachalo = i3.ZaprosSmInstruktagNachalo;
                                        }
                                        if (i3.ZaprosSmDen == 7 & DayOfKalendar.DayOfWeek == DayOfWeek.Sunday)
                                        {
                                            SmenaIdSm = i3.ZaprosSmIdSm;
                                            SmenaNachalo = System.DateTime.Parse(i3.ZaprosSmNachalo, my_ru_Ru);
                                            SmenaNachaloGal = i3.ZaprosSmNachaloGal;
                                            SmenaOkonchan = System.DateTime.Parse(i3.ZaprosSmKonets, my_ru_Ru);
                                            SmenaOkonchanGal = i3.ZaprosSmKonetsGal;
                                            SmenaNazvanie = i3.ZaprosSmNazvanie;
                                            SmenaNazvanieKrat = i3.ZaprosSmNazvanieKrat;
                                            SmenaNomer = i3.ZaprosSmNomer;
                                            SmenaTsvet = i3.ZaprosSmTsvet;
                                            SmenaPereriv = i3.ZaprosSmPereriv;
                                            SmenaPererivNachalo = i3.ZaprosSmPererivNachalo;
                                            SmenaInstruktag = i3.ZaprosSmInstruktag;
                                            SmenaInstruktagNachalo = i3.ZaprosSmInstruktagNachalo;
                                        }
                                        if (i3.ZaprosSmDen == 8 & PredPrazdnik == true)
                                        {
                                            SmenaIdSm = i3.ZaprosSmIdSm;
                                            SmenaNachalo = System.DateTime.Parse(i3.ZaprosSmNachalo, my_ru_Ru);
                                            SmenaNachaloGal = i3.ZaprosSmNachaloGal;
                                            SmenaOkonchan = System.DateTime.Parse(i3.ZaprosSmKonets, my_ru_Ru);
                                            SmenaOkonchanGal = i3.ZaprosSmKonetsGal;
                                            SmenaNazvanie = i3.ZaprosSmNazvanie;
                                            SmenaNazvanieKrat = i3.ZaprosSmNazvanieKrat;
                                            SmenaNomer = i3.ZaprosSmNomer;
                                            SmenaTsvet = i3.ZaprosSmTsvet;
                                            SmenaPereriv = i3.ZaprosSmPereriv;
                                            SmenaPererivNachalo = i3.ZaprosSmPererivNachalo;
                                            SmenaInstruktag = i3.ZaprosSmInstruktag;
                                            SmenaInstruktagNachalo = i3.ZaprosSmInstruktagNachalo;
                                        }
                                        // Unlike the calendar-cycled branch, code 9 here also
                                        // requires today's captured row to be off-marked.
                                        if (i3.ZaprosSmDen == 9 & HolidayType == 1 & PrazdnikVichodnoi == 1)
                                        {
                                            SmenaIdSm = i3.ZaprosSmIdSm;
                                            SmenaNachalo = System.DateTime.Parse(i3.ZaprosSmNachalo, my_ru_Ru);
                                            SmenaNachaloGal = i3.ZaprosSmNachaloGal;
                                            SmenaOkonchan = System.DateTime.Parse(i3.ZaprosSmKonets, my_ru_Ru);
                                            SmenaOkonchanGal = i3.ZaprosSmKonetsGal;
                                            SmenaNazvanie = i3.ZaprosSmNazvanie;
                                            SmenaNazvanieKrat = i3.ZaprosSmNazvanieKrat;
                                            SmenaNomer = i3.ZaprosSmNomer;
                                            SmenaTsvet = i3.ZaprosSmTsvet;
                                            SmenaPereriv = i3.ZaprosSmPereriv;
                                            SmenaPererivNachalo = i3.ZaprosSmPererivNachalo;
                                            SmenaInstruktag = i3.ZaprosSmInstruktag;
                                            SmenaInstruktagNachalo = i3.ZaprosSmInstruktagNachalo;
                                        }
                                    }
                                }
                            }
                            //Бригадный выходной
                            else
                            {
                                // A matrix cell of 0 means the brigade is off on this cycle row.
                                Smena = false;
                                DenTipNazvanie = "Бригадный выходной";
                            }
                        }
                        //Выходной по календаре
                        else
                        {
                            // Reached for a weekly off day or an off-marked kind 1 or kind 2 day
                            // when no kind 3 row is dated today. t is not computed for such a day.
                            Smena = false;
                            DenTipNazvanie = "Выходной по календарю";
                        }
                    }

                }
            }
            // Leave kinds only set the label; Smena stays false and the shift fields stay at their
            // defaults.
            if (PerevodTip == 1) DenTipNazvanie = "Отгул";
            if (PerevodTip == 2) DenTipNazvanie = "Отпуск";
            if (PerevodTip == 3) DenTipNazvanie = "Больничный";
        }
        else
        {
            // No assignment covers the day.
            ZaprosNePustoi = false;
            //Нет перевода
            DenTipNazvanie = "Нет перевода";
        }

        // Special-shift rows for the employee whose Data equals the date part of the day. This
        // runs whatever the assignment outcome, so it also overrides leave days and days with no
        // assignment.
        var ZaprosSmo = (from todoSmo in App.BModelRepo.GetAllSmo()
                         where todoSmo.EmployeeId == SZapros.EmployeeKey
                         where DayOfKalendar.Date == System.DateTime.Parse(todoSmo.Data, my_ru_Ru)
                         orderby System.DateTime.Parse(todoSmo.Data, my_ru_Ru)
                         select new
                         {
                             ZaprosSmoSozdan = todoSmo.Sozdan,
                             ZaprosSmoIzmenen = todoSmo.Izmenen,
                             ZaprosSmoData = todoSmo.Data,
                             ZaprosSmoNazvanie = todoSmo.Nazvanie,
                             ZaprosSmoNazvanieKrat = todoSmo.NazvanieKrat,
                             ZaprosSmoOpisanie = todoSmo.Opisanie,
                             ZaprosSmoTsvet = todoSmo.Tsvet,
                             ZaprosSmoNachalo = todoSmo.Nachalo,
                             ZaprosSmoNachaloGal = todoSmo.NachaloGal,
                             ZaprosSmoKonets = todoSmo.Konets,
                             ZaprosSmoKonetsGal = todoSmo.KonetsGal,
                             ZaprosSmoSvoi = todoSmo.IsOwn,
                             ZaprosSmoIdS = todoSmo.EmployeeId,
                             ZaprosSmoPereriv = todoSmo.Pereriv,
                             ZaprosSmoPererivNachalo = todoSmo.PererivNachalo,
                             ZaprosSmoInstruktag = todoSmo.Instruktag,
                             ZaprosSmoInstruktagNachalo = todoSmo.InstruktagNachalo

                         }).ToList();

        if (ZaprosSmo.Count() != 0)
        {
            // The last special-shift row in list order overwrites the result. ZaprosNePustoi
            // becomes true even when no assignment existed.
            ZaprosNePustoi = true;
            // Takes the parsed Data of the row, which equals the requested date because of the
            // filter above.
            DataDen = System.DateTime.Parse(ZaprosSmo.Last().ZaprosSmoData, my_ru_Ru);
            // Forcing kind 0 means a leave label set earlier is replaced and the record reads as a
            // working day.
            PerevodTip = 0;
            DenTipNazvanie = "Особая смена";
            BrigadaNazvanie = "Особая бригада";
            // BrigadaNomer and SmenaNomer become 0. Fields not assigned in this block, such as
            // SmenaIdSm, BrigadaIdB, GrafikIdG, PerevodIdP and the Pr fields, keep whatever the
            // assignment path left.
            BrigadaNomer = 0;
            GrafikNazvanie = "";
            GrafikOpisanie = "Перевод на сутки на особую смену";
            Smena = true;
            SmenaNomer = 0;
            SmenaNachalo = System.DateTime.Parse(ZaprosSmo.Last().ZaprosSmoNachalo, my_ru_Ru);
            SmenaNachaloGal = ZaprosSmo.Last().ZaprosSmoNachaloGal;
            SmenaOkonchan = System.DateTime.Parse(ZaprosSmo.Last().ZaprosSmoKonets, my_ru_Ru);
            SmenaOkonchanGal = ZaprosSmo.Last().ZaprosSmoKonetsGal;
            SmenaNazvanie = ZaprosSmo.Last().ZaprosSmoNazvanie;
            SmenaNazvanieKrat = ZaprosSmo.Last().ZaprosSmoNazvanieKrat;
            SmenaTsvet = ZaprosSmo.Last().ZaprosSmoTsvet;
            SmenaPereriv = ZaprosSmo.Last().ZaprosSmoPereriv;
            SmenaPererivNachalo = ZaprosSmo.Last().ZaprosSmoPererivNachalo;
            SmenaInstruktag = ZaprosSmo.Last().ZaprosSmoInstruktag;
            SmenaInstruktagNachalo = ZaprosSmo.Last().ZaprosSmoInstruktagNachalo;
        }
    }
}
