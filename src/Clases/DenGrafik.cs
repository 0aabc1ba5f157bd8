/*
 * Works out, for one calendar day and one brigade of a work group, whether that brigade has a
 * shift and which shift record applies, and stores the answer in public properties. The
 * constructor does all the work. It picks a schedule record of the group that started on or before
 * the day and unpacks its digit string into a cycle-row by brigade matrix. It then loads the
 * group's holiday, weekend and shift records from App.BModelRepo. The schedule kind decides how
 * the matrix row is found: kind 1 counts calendar days, kind 2 counts working days since the
 * schedule start, and kind 3 counts weeks. The cell's shift number selects shift records, and
 * later weekday, pre-holiday or holiday records overwrite the general one.
 */
using Scheduler.Models;
using System;
using System.Globalization;
using System.Linq;

namespace AldeNor.Clases
{
    /// <summary>
    /// Built once per day and brigade. Results live only in the settable properties. Inside the
    /// constructor, the only properties read back are PrazdnikTip, PrazdnikVichodnoi and
    /// PredPrazdnik, which steer which shift record is applied.
    /// </summary>
    class DenGrafik
    {
        /// <summary>
        /// Every construction queries App.BModelRepo anew. GZapros supplies only WorkGroupKey. The
        /// holiday, weekend and shift lists are filtered by the chosen schedule's group key, which
        /// equals it. BZapros.Nomer becomes a matrix column, so when the matrix is read it must lie
        /// between 1 and the schedule's brigade count, or an IndexOutOfRangeException is thrown.
        /// </summary>
        public DenGrafik(DateTime DayOfKalendar, WorkGroup GZapros, Brigade BZapros)
        {
            // Rows are positions in the schedule cycle and columns are brigades. Each cell holds a
            // shift number, and 0 means no shift.
            Int32[,] GrafikNargZamen;
            // Row of GrafikNargZamen chosen for the day. Each schedule kind computes it
            // differently; for kinds other than 1, 2 and 3 it is never used.
            int DenOtschet = 0;

            // Only the date part is kept here. The comparisons below use DayOfKalendar itself,
            // time of day included, against dates parsed from text.
            DataDen = DayOfKalendar.Date;

            // Keeps the group's schedule records whose start date Otschet is on or before the day.
            // Otschet must parse in the ru-RU format, otherwise DateTime.Parse throws
            // FormatException.
            var GrafikZapros = from todoG in App.BModelRepo.GetAllG() where todoG.WorkGroupKey == GZapros.WorkGroupKey where DateTime.Parse(todoG.Otschet, my_ru_Ru) <= DayOfKalendar select new { ZaprosGDenPoShab = todoG.DenPoShab, ZaprosGIdG = todoG.WorkGroupKey, ZaprosGNazvanie = todoG.Nazvanie, ZaprosGOpisanie = todoG.Opisanie, ZaprosGOtschet = todoG.Otschet, ZaprosGIdSht = todoG.ShiftKindId, ZaprosGKBrigad = todoG.KBrigad, ZaprosGKDnei = todoG.DayCount, ZaprosGKSmen = todoG.KSmen, ZaprosGMassiv = todoG.Massiv };

            // If no schedule has started yet for this group, every property keeps its default
            // except ZaprosNePustoi, which is set to false.
            if (GrafikZapros.Count() != 0)
            {
                ZaprosNePustoi = true;
                // Last takes the final matching record in the order the repository returns them.
                // No ordering is applied, so the choice among several started schedules follows
                // that order.
                var ZaprosGrafika = GrafikZapros.Last();

                BrigadaNazvanie = BZapros.Nazvanie;
                BrigadaNomer = BZapros.Nomer;

                GrafikNazvanie = ZaprosGrafika.ZaprosGNazvanie;
                GrafikOpisanie = ZaprosGrafika.ZaprosGOpisanie;

                // Holiday-list entries of the group dated on or after the schedule start, sorted
                // by date. Earlier entries are excluded, so the kind 2 counts cover only the span
                // since Otschet. Each entry has a kind (a TipDnei value) and a Vichodnoi flag,
                // where 1 marks a day off, plus a name and a description.
                var SpisokPraznikov = from todoPr in App.BModelRepo.GetAllPr() where todoPr.WorkGroupId == ZaprosGrafika.ZaprosGIdG where DateTime.Parse(todoPr.Data, my_ru_Ru) >= DateTime.Parse(ZaprosGrafika.ZaprosGOtschet, my_ru_Ru) orderby DateTime.Parse(todoPr.Data, my_ru_Ru) select new { ZaprosPrData = todoPr.Data, ZaprosPrIdG = todoPr.WorkGroupId, ZaprosPrNazvanie = todoPr.Nazvanie, ZaprosPrOpisanie = todoPr.Opisanie, ZaprosPrTip = todoPr.Kind, ZaprosPrVichodnoi = todoPr.Vichodnoi };

                // Weekend weekdays of the group. DayNumber is compared with (int)DayOfWeek, so
                // here Sunday is 0 and Saturday is 6, unlike in the shift records.
                var SpisokVihodnih = from todoV in App.BModelRepo.GetAllV() where todoV.WorkGroupId == ZaprosGrafika.ZaprosGIdG orderby todoV.DayNumber select new { ZaprosVDen = todoV.DayNumber };

                // With two orderby clauses, the second one, DayNumber, is the primary sort key.
                // The loops below let each later matching record overwrite an earlier one. Because
                // of this order, general records with DayNumber 0 are applied first and
                // day-specific ones after them.
                var SpisokSmen = from todoSm in App.BModelRepo.GetAllSm() where todoSm.WorkGroupId == ZaprosGrafika.ZaprosGIdG orderby todoSm.Nomer orderby todoSm.DayNumber select new { ZaprosSmDen = todoSm.DayNumber, ZaprosSmKonets = todoSm.Konets, ZaprosSmKonetsGal = todoSm.KonetsGal, ZaprosSmNachalo = todoSm.Nachalo, ZaprosSmNachaloGal = todoSm.NachaloGal, ZaprosSmNazvanie = todoSm.Nazvanie, ZaprosSmNazvanieKrat = todoSm.NazvanieKrat, ZaprosSmNomer = todoSm.Nomer, ZaprosSmTsvet = todoSm.Tsvet, ZaprosSmPereriv = todoSm.Pereriv, ZaprosSmPererivNachalo = todoSm.PererivNachalo, ZaprosSmInstruktag = todoSm.Instruktag, ZaprosSmInstruktagNachalo = todoSm.InstruktagNachalo };

                // Massiv holds KDnei times KBrigad single digits, row by row. Example: KDnei 3,
                // KBrigad 2 and Massiv "120021" give rows [1,2], [0,0] and [2,1], so in row 1 both
                // brigades are off. A shorter string throws IndexOutOfRangeException. A non-digit
                // character makes Convert.ToInt16 throw FormatException. Because each shift number
                // is one digit, it is limited to 1 to 9.
                GrafikNargZamen = new Int32[ZaprosGrafika.ZaprosGKDnei, ZaprosGrafika.ZaprosGKBrigad];
                int it = 0;
                for (int i = 0; i < (ZaprosGrafika.ZaprosGKDnei); i++)
                {
                    for (int j = 0; j < (ZaprosGrafika.ZaprosGKBrigad); j++)
                    {
                        // it walks the string linearly while i and j walk rows and columns, so the
                        // string index is always i * KBrigad + j.
                        char y = ZaprosGrafika.ZaprosGMassiv[it];
                        GrafikNargZamen[i, j] = Convert.ToInt16((y).ToString());
                        it++;

                    }
                }

                // Kind 1 rotates over every calendar day and ignores the weekend list. A holiday
                // affects the shift only when it is flagged as a day off.
                if (ZaprosGrafika.ZaprosGIdSht == 1)
                {
                    // Ticks / TicksPerDay is the count of whole days since DateTime.MinValue, so
                    // the cycle is anchored there, not at Otschet, and DenPoShab shifts it.
                    // Example: day count 738000, DenPoShab 3 and KDnei 4 give (738000 + 2) % 4 =
                    // 2, so row 2 is used.
                    DenOtschet = (Int32)(((DayOfKalendar.Ticks / TimeSpan.TicksPerDay) + ZaprosGrafika.ZaprosGDenPoShab - 1) % ZaprosGrafika.ZaprosGKDnei);

                    if (SpisokPraznikov.Count() != 0) 
                    {
                        foreach (var Prazdnik in SpisokPraznikov) 
                        {
                            // An entry for the day itself fills the Prazdnik properties. When
                            // several entries share the date, the last one in date order wins. The
                            // test compares whole DateTime values.
                            if (DateTime.Parse(Prazdnik.ZaprosPrData, my_ru_Ru) == DayOfKalendar)
                            {
                                PrazdnikTip = Prazdnik.ZaprosPrTip;
                                PrazdnikVichodnoi = Prazdnik.ZaprosPrVichodnoi;
                                PrazdnikNazvanie = Prazdnik.ZaprosPrNazvanie;
                                PrazdnikOpisanie = Prazdnik.ZaprosPrOpisanie;
                            }

                            // An entry of any kind dated the following day marks this day as the
                            // eve of a holiday. That flag later selects a pre-holiday shift
                            // record.
                            if (DateTime.Parse(Prazdnik.ZaprosPrData, my_ru_Ru) == (DayOfKalendar.AddDays(1)))
                            {
                                PredPrazdnik = true;
                            }
                        }
                    }

                    // A holiday flagged as a day off removes the shift whatever the matrix says.
                    // PrazdnikVichodnoi stays 0 when no entry matched the day.
                    if (PrazdnikVichodnoi != 1)
                    {
                        // BZapros.Nomer - 1 turns the 1-based brigade number into a column index.
                        // A cell of 0 means the brigade is off in this cycle row.
                        if (GrafikNargZamen[DenOtschet, BZapros.Nomer - 1] != 0)
                        {
                            // Smena stays true even when no shift record has the cell's number. In
                            // that case the Smena detail properties keep their defaults.
                            Smena = true;

                            // Every record whose Nomer equals the cell value is checked in list
                            // order, and each satisfied block overwrites all the Smena properties.
                            // The last satisfied record decides the result.
                            foreach (var Smiena in SpisokSmen)
                            {
                                if (Smiena.ZaprosSmNomer == GrafikNargZamen[DenOtschet, BZapros.Nomer - 1])
                                {
                                    // DayNumber 0 applies on any day and supplies the default
                                    // times and labels for this shift number.
                                    if (Smiena.ZaprosSmDen == 0) 
                                    {
                                        SmenaNachalo = DateTime.Parse(Smiena.ZaprosSmNachalo, my_ru_Ru);
                                        SmenaNachaloGal = Smiena.ZaprosSmNachaloGal;
                                        SmenaOkonchan = DateTime.Parse(Smiena.ZaprosSmKonets, my_ru_Ru);
                                        SmenaOkonchanGal = Smiena.ZaprosSmKonetsGal;
                                        SmenaNazvanie = Smiena.ZaprosSmNazvanie;
                                        SmenaNazvanieKrat = Smiena.ZaprosSmNazvanieKrat;
                                        SmenaNomer = Smiena.ZaprosSmNomer;
                                        SmenaTsvet = Smiena.ZaprosSmTsvet;
                                        SmenaPereriv = Smiena.ZaprosSmPereriv;
                                        SmenaPererivNachalo = Smiena.ZaprosSmPererivNachalo;
                                        SmenaInstruktag = Smiena.ZaprosSmInstruktag;
                                        SmenaInstruktagNachalo = Smiena.ZaprosSmInstruktagNachalo;
                                    }
                                    // DayNumber values 1 to 6 match DayOfWeek Monday to Saturday,
                                    // and such a record applies only on that weekday.
                                    if ((Smiena.ZaprosSmDen == (int)DayOfWeek.Monday) & (DayOfKalendar.DayOfWeek == DayOfWeek.Monday))
                                    {
                                        SmenaNachalo = DateTime.Parse(Smiena.ZaprosSmNachalo, my_ru_Ru);
                                        SmenaNachaloGal = Smiena.ZaprosSmNachaloGal;
                                        SmenaOkonchan = DateTime.Parse(Smiena.ZaprosSmKonets, my_ru_Ru);
                                        SmenaOkonchanGal = Smiena.ZaprosSmKonetsGal;
                                        SmenaNazvanie = Smiena.ZaprosSmNazvanie;
                                        SmenaNazvanieKrat = Smiena.ZaprosSmNazvanieKrat;
                                        SmenaNomer = Smiena.ZaprosSmNomer;
                                        SmenaTsvet = Smiena.ZaprosSmTsvet;
                                        SmenaPereriv = Smiena.ZaprosSmPereriv;
                                        SmenaPererivNachalo = Smiena.ZaprosSmPererivNachalo;
                                        SmenaInstruktag = Smiena.ZaprosSmInstruktag;
                                        SmenaInstruktagNachalo = Smiena.ZaprosSmInstruktagNachalo;
                                    }

                                    if ((Smiena.ZaprosSmDen == (int)DayOfWeek.Tuesday) & (DayOfKalendar.DayOfWeek == DayOfWeek.Tuesday))
                                    {
                                        SmenaNachalo = DateTime.Parse(Smiena.ZaprosSmNachalo, my_ru_Ru);
                                        SmenaNachaloGal = Smiena.ZaprosSmNachaloGal;
                                        SmenaOkonchan = DateTime.Parse(Smiena.ZaprosSmKonets, my_ru_Ru);
                                        SmenaOkonchanGal = Smiena.ZaprosSmKonetsGal;
                                        SmenaNazvanie = Smiena.ZaprosSmNazvanie;
                                        SmenaNazvanieKrat = Smiena.ZaprosSmNazvanieKrat;
                                        SmenaNomer = Smiena.ZaprosSmNomer;
                                        SmenaTsvet = Smiena.ZaprosSmTsvet;
                                        SmenaPereriv = Smiena.ZaprosSmPereriv;
                                        SmenaPererivNachalo = Smiena.ZaprosSmPererivNachalo;
                                        SmenaInstruktag = Smiena.ZaprosSmInstruktag;
                                        SmenaInstruktagNachalo = Smiena.ZaprosSmInstruktagNachalo;
                                    }

                                    if ((Smiena.ZaprosSmDen == (int)DayOfWeek.Wednesday) & (DayOfKalendar.DayOfWeek == DayOfWeek.Wednesday))
                                    {
                                        SmenaNachalo = DateTime.Parse(Smiena.ZaprosSmNachalo, my_ru_Ru);
                                        SmenaNachaloGal = Smiena.ZaprosSmNachaloGal;
                                        SmenaOkonchan = DateTime.Parse(Smiena.ZaprosSmKonets, my_ru_Ru);
                                        SmenaOkonchanGal = Smiena.ZaprosSmKonetsGal;
                                        SmenaNazvanie = Smiena.ZaprosSmNazvanie;
                                        SmenaNazvanieKrat = Smiena.ZaprosSmNazvanieKrat;
                                        SmenaNomer = Smiena.ZaprosSmNomer;
                                        SmenaTsvet = Smiena.ZaprosSmTsvet;
                                        SmenaPereriv = Smiena.ZaprosSmPereriv;
                                        SmenaPererivNachalo = Smiena.ZaprosSmPererivNachalo;
                                        SmenaInstruktag = Smiena.ZaprosSmInstruktag;
                                        SmenaInstruktagNachalo = Smiena.ZaprosSmInstruktagNachalo;
                                    }

                                    if ((Smiena.ZaprosSmDen == (int)DayOfWeek.Thursday) & (DayOfKalendar.DayOfWeek == DayOfWeek.Thursday))
                                    {
                                        SmenaNachalo = DateTime.Parse(Smiena.ZaprosSmNachalo, my_ru_Ru);
                                        SmenaNachaloGal = Smiena.ZaprosSmNachaloGal;
                                        SmenaOkonchan = DateTime.Parse(Smiena.ZaprosSmKonets, my_ru_Ru);
                                        SmenaOkonchanGal = Smiena.ZaprosSmKonetsGal;
                                        SmenaNazvanie = Smiena.ZaprosSmNazvanie;
                                        SmenaNazvanieKrat = Smiena.ZaprosSmNazvanieKrat;
                                        SmenaNomer = Smiena.ZaprosSmNomer;
                                        SmenaTsvet = Smiena.ZaprosSmTsvet;
                                        SmenaPereriv = Smiena.ZaprosSmPereriv;
                                        SmenaPererivNachalo = Smiena.ZaprosSmPererivNachalo;
                                        SmenaInstruktag = Smiena.ZaprosSmInstruktag;
                                        SmenaInstruktagNachalo = Smiena.ZaprosSmInstruktagNachalo;
                                    }

                                    if ((Smiena.ZaprosSmDen == (int)DayOfWeek.Friday) & (DayOfKalendar.DayOfWeek == DayOfWeek.Friday))
                                    {
                                        SmenaNachalo = DateTime.Parse(Smiena.ZaprosSmNachalo, my_ru_Ru);
                                        SmenaNachaloGal = Smiena.ZaprosSmNachaloGal;
                                        SmenaOkonchan = DateTime.Parse(Smiena.ZaprosSmKonets, my_ru_Ru);
                                        SmenaOkonchanGal = Smiena.ZaprosSmKonetsGal;
                                        SmenaNazvanie = Smiena.ZaprosSmNazvanie;
                                        SmenaNazvanieKrat = Smiena.ZaprosSmNazvanieKrat;
                                        SmenaNomer = Smiena.ZaprosSmNomer;
                                        SmenaTsvet = Smiena.ZaprosSmTsvet;
                                        SmenaPereriv = Smiena.ZaprosSmPereriv;
                                        SmenaPererivNachalo = Smiena.ZaprosSmPererivNachalo;
                                        SmenaInstruktag = Smiena.ZaprosSmInstruktag;
                                        SmenaInstruktagNachalo = Smiena.ZaprosSmInstruktagNachalo;
                                    }

                                    if ((Smiena.ZaprosSmDen == (int)DayOfWeek.Saturday) & (DayOfKalendar.DayOfWeek == DayOfWeek.Saturday))
                                    {
                                        SmenaNachalo = DateTime.Parse(Smiena.ZaprosSmNachalo, my_ru_Ru);
                                        SmenaNachaloGal = Smiena.ZaprosSmNachaloGal;
                                        SmenaOkonchan = DateTime.Parse(Smiena.ZaprosSmKonets, my_ru_Ru);
                                        SmenaOkonchanGal = Smiena.ZaprosSmKonetsGal;
                                        SmenaNazvanie = Smiena.ZaprosSmNazvanie;
                                        SmenaNazvanieKrat = Smiena.ZaprosSmNazvanieKrat;
                                        SmenaNomer = Smiena.ZaprosSmNomer;
                                        SmenaTsvet = Smiena.ZaprosSmTsvet;
                                        SmenaPereriv = Smiena.ZaprosSmPereriv;
                                        SmenaPererivNachalo = Smiena.ZaprosSmPererivNachalo;
                                        SmenaInstruktag = Smiena.ZaprosSmInstruktag;
                                        SmenaInstruktagNachalo = Smiena.ZaprosSmInstruktagNachalo;
                                    }

                                    // Sunday records use 7, because DayOfWeek.Sunday is 0, and 0
                                    // already means any day.
                                    if ((Smiena.ZaprosSmDen == 7) & (DayOfKalendar.DayOfWeek == DayOfWeek.Sunday))
                                    {
                                        SmenaNachalo = DateTime.Parse(Smiena.ZaprosSmNachalo, my_ru_Ru);
                                        SmenaNachaloGal = Smiena.ZaprosSmNachaloGal;
                                        SmenaOkonchan = DateTime.Parse(Smiena.ZaprosSmKonets, my_ru_Ru);
                                        SmenaOkonchanGal = Smiena.ZaprosSmKonetsGal;
                                        SmenaNazvanie = Smiena.ZaprosSmNazvanie;
                                        SmenaNazvanieKrat = Smiena.ZaprosSmNazvanieKrat;
                                        SmenaNomer = Smiena.ZaprosSmNomer;
                                        SmenaTsvet = Smiena.ZaprosSmTsvet;
                                        SmenaPereriv = Smiena.ZaprosSmPereriv;
                                        SmenaPererivNachalo = Smiena.ZaprosSmPererivNachalo;
                                        SmenaInstruktag = Smiena.ZaprosSmInstruktag;
                                        SmenaInstruktagNachalo = Smiena.ZaprosSmInstruktagNachalo;
                                    }

                                    // Applies when the next day has a holiday-list entry.
                                    if((Smiena.ZaprosSmDen == (int)KrivDens.PredPraznikami) & (PredPrazdnik))
                                    {
                                        SmenaNachalo = DateTime.Parse(Smiena.ZaprosSmNachalo, my_ru_Ru);
                                        SmenaNachaloGal = Smiena.ZaprosSmNachaloGal;
                                        SmenaOkonchan = DateTime.Parse(Smiena.ZaprosSmKonets, my_ru_Ru);
                                        SmenaOkonchanGal = Smiena.ZaprosSmKonetsGal;
                                        SmenaNazvanie = Smiena.ZaprosSmNazvanie;
                                        SmenaNazvanieKrat = Smiena.ZaprosSmNazvanieKrat;
                                        SmenaNomer = Smiena.ZaprosSmNomer;
                                        SmenaTsvet = Smiena.ZaprosSmTsvet;
                                        SmenaPereriv = Smiena.ZaprosSmPereriv;
                                        SmenaPererivNachalo = Smiena.ZaprosSmPererivNachalo;
                                        SmenaInstruktag = Smiena.ZaprosSmInstruktag;
                                        SmenaInstruktagNachalo = Smiena.ZaprosSmInstruktagNachalo;
                                    }

                                    // Applies when the day's own entry is of the holiday kind.
                                    // Reaching this point already requires that the entry is not a
                                    // day off.
                                    if ((Smiena.ZaprosSmDen == (int)KrivDens.Prazdniki) & (PrazdnikTip == (int)TipDnei.Praznik))
                                    {
                                        SmenaNachalo = DateTime.Parse(Smiena.ZaprosSmNachalo, my_ru_Ru);
                                        SmenaNachaloGal = Smiena.ZaprosSmNachaloGal;
                                        SmenaOkonchan = DateTime.Parse(Smiena.ZaprosSmKonets, my_ru_Ru);
                                        SmenaOkonchanGal = Smiena.ZaprosSmKonetsGal;
                                        SmenaNazvanie = Smiena.ZaprosSmNazvanie;
                                        SmenaNazvanieKrat = Smiena.ZaprosSmNazvanieKrat;
                                        SmenaNomer = Smiena.ZaprosSmNomer;
                                        SmenaTsvet = Smiena.ZaprosSmTsvet;
                                        SmenaPereriv = Smiena.ZaprosSmPereriv;
                                        SmenaPererivNachalo = Smiena.ZaprosSmPererivNachalo;
                                        SmenaInstruktag = Smiena.ZaprosSmInstruktag;
                                        SmenaInstruktagNachalo = Smiena.ZaprosSmInstruktagNachalo;
                                    }
                                }
                            }
                        }
                        else
                        {
                            Smena = false;
                        }
                    }
                    else
                    {
                        // A day-off holiday gives no shift, and all shift properties keep their
                        // defaults.
                        Smena = false;
                    }

                }

                // Kinds 2 and 3 first decide from the weekend list and the holiday entries whether
                // the day is worked. Only a worked day reaches the matrix. Other days return early
                // with Smena false.
                if ((ZaprosGrafika.ZaprosGIdSht == 2) | (ZaprosGrafika.ZaprosGIdSht == 3))
                {
                    // Extra days off since Otschet, up to and including the day: holiday entries
                    // flagged as days off, plus entries of the day-off kind.
                    int vihodnih = 0;
                    // Working-day entries since Otschet, up to and including the day. They add
                    // back days that the weekend count removed.
                    int vihodnihNaNedele = 0;

                    // VihodnoiDen: the weekday is a weekend day. VihodnoiPrazdnik: the day's own
                    // entry makes it a day off. DenNedeli: the day's own entry makes it a working
                    // day.
                    bool VihodnoiDen;
                    bool VihodnoiPrazdnik;
                    bool DenNedeli;

                    VihodnoiDen = false;
                    VihodnoiPrazdnik = false;
                    DenNedeli = false;

                    if (SpisokVihodnih.Count() != 0)
                    {
                        foreach (var Vhod in SpisokVihodnih)
                        {
                            // Matches by weekday number, with Sunday as 0.
                            if (((int)DayOfKalendar.DayOfWeek) == Vhod.ZaprosVDen)
                            {
                                VihodnoiDen = true;
                            }
                        }
                    }

                    if (SpisokPraznikov.Count() != 0) 
                    {
                        foreach (var Prazdnik in SpisokPraznikov)
                        {
                            // A holiday-kind entry counts only when flagged as a day off. On the
                            // day itself the flag sets VihodnoiPrazdnik, and a later entry for the
                            // same date can reset it to false.
                            if (Prazdnik.ZaprosPrTip == (int)TipDnei.Praznik)
                            {
                                if ((DateTime.Parse(Prazdnik.ZaprosPrData, my_ru_Ru) < DayOfKalendar) && (Prazdnik.ZaprosPrVichodnoi == 1))
                                {
                                    vihodnih = vihodnih + 1;
                                }
                                else if (DateTime.Parse(Prazdnik.ZaprosPrData, my_ru_Ru) == DayOfKalendar)
                                { 
                                    if(Prazdnik.ZaprosPrVichodnoi == 1) 
                                    {
                                        VihodnoiPrazdnik = true;
                                        vihodnih = vihodnih + 1;
                                    }
                                    else
                                    {
                                        VihodnoiPrazdnik = false;
                                    }
                                }
                            }

                            // A day-off-kind entry counts whatever its Vichodnoi flag says.
                            if (Prazdnik.ZaprosPrTip == (int)TipDnei.VihodnoiDen)
                            {
                                if (DateTime.Parse(Prazdnik.ZaprosPrData, my_ru_Ru) < DayOfKalendar)
                                {
                                    vihodnih = vihodnih + 1;
                                }
                                else if (DateTime.Parse(Prazdnik.ZaprosPrData, my_ru_Ru) == DayOfKalendar) 
                                {
                                    VihodnoiPrazdnik = true;
                                    vihodnih = vihodnih + 1;
                                }
                            }

                            // A working-day-kind entry counts a date that would otherwise be off
                            // as worked.
                            if (Prazdnik.ZaprosPrTip == (int)TipDnei.RabochiiDen)
                            {
                                if (DateTime.Parse(Prazdnik.ZaprosPrData, my_ru_Ru) < DayOfKalendar)
                                {
                                    vihodnihNaNedele = vihodnihNaNedele + 1;
                                }
                                else if (DateTime.Parse(Prazdnik.ZaprosPrData, my_ru_Ru) == DayOfKalendar)
                                {
                                    DenNedeli = true;
                                    vihodnihNaNedele = vihodnihNaNedele + 1;
                                }
                            }

                            // As in kind 1, the day's own entry fills the Prazdnik properties, and
                            // the last entry for that date wins.
                            if (DateTime.Parse(Prazdnik.ZaprosPrData, my_ru_Ru) == DayOfKalendar) 
                            {
                                PrazdnikTip = Prazdnik.ZaprosPrTip;
                                PrazdnikVichodnoi = Prazdnik.ZaprosPrVichodnoi;
                                PrazdnikNazvanie = Prazdnik.ZaprosPrNazvanie;
                                PrazdnikOpisanie = Prazdnik.ZaprosPrOpisanie;
                            }

                            // Any entry of any kind dated tomorrow sets PredPrazdnik.
                            if (DateTime.Parse(Prazdnik.ZaprosPrData, my_ru_Ru) == (DayOfKalendar.AddDays(1)))
                            {
                                PredPrazdnik = true;
                            }
                        }
                    }

                    // A day is worked if it is neither a weekend weekday nor a day-off entry, or
                    // if it has a working-day entry, which overrides both.
                    if (!(VihodnoiDen || VihodnoiPrazdnik) || DenNedeli)
                    {
                        // Razn is never negative here, because the chosen schedule's Otschet is on
                        // or before the day.
                        TimeSpan Razn = DayOfKalendar - (DateTime.Parse(ZaprosGrafika.ZaprosGOtschet, my_ru_Ru));

                        // Whole weeks since Otschet. Each full week holds every weekend weekday
                        // once, so these weeks contribute DorobotkaNed times the weekend count
                        // below.
                        int DorobotkaNed = (int)Math.Floor((Razn.TotalDays) / 7);
                        int DorobotkaOst = 0;

                        int DorobotkaPoll;

                        // Counts weekend weekdays in the partial week, from Otschet + DorobotkaNed
                        // * 7 to the day, both ends included. Example: Otschet is a Monday, the
                        // weekend is Saturday and Sunday, and the day is the Wednesday of the next
                        // week. Then Razn is 9 and DorobotkaNed is 1, and the loop over Monday to
                        // Wednesday finds no weekend day, so DorobotkaOst is 0.
                        for (DateTime data = (DateTime.Parse(ZaprosGrafika.ZaprosGOtschet, my_ru_Ru)).AddDays(DorobotkaNed * 7); data <= DayOfKalendar; data = data.AddDays(1))
                        {

                            if (SpisokVihodnih.Count() != 0)
                            {
                                foreach (var Vhod in SpisokVihodnih)
                                {
                                    if (((int)data.DayOfWeek) == Vhod.ZaprosVDen)
                                    {
                                        DorobotkaOst++;
                                    }
                                }
                            }
                        }

                        // Weekend weekdays from Otschet through the day, inclusive. In the example
                        // above this is 1 * 2 + 0 = 2.
                        DorobotkaPoll = ((DorobotkaNed * SpisokVihodnih.Count()) + DorobotkaOst);

                        if (ZaprosGrafika.ZaprosGIdSht == 2)
                        {
                            // Kind 2 advances the cycle only on worked days: elapsed days, minus
                            // weekend days and extra days off, plus worked weekend days.
                            // Continuing the example with no holidays, DenPoShab 1 and KDnei 5: (9
                            // - 2) % 5 = 2, matching the seven worked days from Monday to the next
                            // Tuesday. A worked weekend day is counted in both DorobotkaPoll and
                            // vihodnihNaNedele, so the two cancel.
                            DenOtschet = (int)((Razn.TotalDays - DorobotkaPoll - vihodnih + vihodnihNaNedele + ZaprosGrafika.ZaprosGDenPoShab - 1) % ZaprosGrafika.ZaprosGKDnei);
                            // The subtractions can make the sum negative, and % keeps the sign of
                            // the dividend. One addition of KDnei brings the result into the range
                            // 0 to KDnei - 1.
                            if (DenOtschet < 0) DenOtschet += ZaprosGrafika.ZaprosGKDnei;
                        }

                        if (ZaprosGrafika.ZaprosGIdSht == 3)
                        {
                            // Kind 3 moves one row per week. Whole days since DateTime.MinValue,
                            // which is a Monday, are divided by 7, so each row covers Monday to
                            // Sunday. DenPoShab - 1 shifts the cycle by whole weeks. Example: day
                            // count 738003, DenPoShab 2 and KDnei 3 give (738003 + 7) / 7 =
                            // 105430, and 105430 % 3 = 1. Holidays do not change the row; they
                            // only decide whether the day is worked.
                            DenOtschet = (int)((((DayOfKalendar.Ticks / TimeSpan.TicksPerDay) + ((ZaprosGrafika.ZaprosGDenPoShab - 1) * 7))/ 7) % ZaprosGrafika.ZaprosGKDnei);
                        }


                        // From here on, the matrix lookup and shift selection are the same as in
                        // kind 1.
                        if (GrafikNargZamen[DenOtschet, BZapros.Nomer - 1] != 0)
                        {
                            Smena = true;

                            foreach (var Smiena in SpisokSmen)
                            {
                                if (Smiena.ZaprosSmNomer == GrafikNargZamen[DenOtschet, BZapros.Nomer - 1])
                                {
                                    // DayNumber 0 applies on any day and is overwritten by any
                                    // later day-specific match.
                                    if (Smiena.ZaprosSmDen == 0) 
                                    {
                                        SmenaNachalo = DateTime.Parse(Smiena.ZaprosSmNachalo, my_ru_Ru);
                                        SmenaNachaloGal = Smiena.ZaprosSmNachaloGal;
                                        SmenaOkonchan = DateTime.Parse(Smiena.ZaprosSmKonets, my_ru_Ru);
                                        SmenaOkonchanGal = Smiena.ZaprosSmKonetsGal;
                                        SmenaNazvanie = Smiena.ZaprosSmNazvanie;
                                        SmenaNazvanieKrat = Smiena.ZaprosSmNazvanieKrat;
                                        SmenaNomer = Smiena.ZaprosSmNomer;
                                        SmenaTsvet = Smiena.ZaprosSmTsvet;
                                        SmenaPereriv = Smiena.ZaprosSmPereriv;
                                        SmenaPererivNachalo = Smiena.ZaprosSmPererivNachalo;
                                        SmenaInstruktag = Smiena.ZaprosSmInstruktag;
                                        SmenaInstruktagNachalo = Smiena.ZaprosSmInstruktagNachalo;
                                    }

                                    // DayNumber values 1 to 6 apply only when the day falls on the
                                    // matching weekday.
                                    if ((Smiena.ZaprosSmDen == (int)DayOfWeek.Monday) & (DayOfKalendar.DayOfWeek == DayOfWeek.Monday))
                                    {
                                        SmenaNachalo = DateTime.Parse(Smiena.ZaprosSmNachalo, my_ru_Ru);
                                        SmenaNachaloGal = Smiena.ZaprosSmNachaloGal;
                                        SmenaOkonchan = DateTime.Parse(Smiena.ZaprosSmKonets, my_ru_Ru);
                                        SmenaOkonchanGal = Smiena.ZaprosSmKonetsGal;
                                        SmenaNazvanie = Smiena.ZaprosSmNazvanie;
                                        SmenaNazvanieKrat = Smiena.ZaprosSmNazvanieKrat;
                                        SmenaNomer = Smiena.ZaprosSmNomer;
                                        SmenaTsvet = Smiena.ZaprosSmTsvet;
                                        SmenaPereriv = Smiena.ZaprosSmPereriv;
                                        SmenaPererivNachalo = Smiena.ZaprosSmPererivNachalo;
                                        SmenaInstruktag = Smiena.ZaprosSmInstruktag;
                                        SmenaInstruktagNachalo = Smiena.ZaprosSmInstruktagNachalo;
                                    }

                                    if ((Smiena.ZaprosSmDen == (int)DayOfWeek.Tuesday) & (DayOfKalendar.DayOfWeek == DayOfWeek.Tuesday))
                                    {
                                        SmenaNachalo = DateTime.Parse(Smiena.ZaprosSmNachalo, my_ru_Ru);
                                        SmenaNachaloGal = Smiena.ZaprosSmNachaloGal;
                                        SmenaOkonchan = DateTime.Parse(Smiena.ZaprosSmKonets, my_ru_Ru);
                                        SmenaOkonchanGal = Smiena.ZaprosSmKonetsGal;
                                        SmenaNazvanie = Smiena.ZaprosSmNazvanie;
                                        SmenaNazvanieKrat = Smiena.ZaprosSmNazvanieKrat;
                                        SmenaNomer = Smiena.ZaprosSmNomer;
                                        SmenaTsvet = Smiena.ZaprosSmTsvet;
                                        SmenaPereriv = Smiena.ZaprosSmPereriv;
                                        SmenaPererivNachalo = Smiena.ZaprosSmPererivNachalo;
                                        SmenaInstruktag = Smiena.ZaprosSmInstruktag;
                                        SmenaInstruktagNachalo = Smiena.ZaprosSmInstruktagNachalo;
                                    }

                                    if ((Smiena.ZaprosSmDen == (int)DayOfWeek.Wednesday) & (DayOfKalendar.DayOfWeek == DayOfWeek.Wednesday))
                                    {
                                        SmenaNachalo = DateTime.Parse(Smiena.ZaprosSmNachalo, my_ru_Ru);
                                        SmenaNachaloGal = Smiena.ZaprosSmNachaloGal;
                                        SmenaOkonchan = DateTime.Parse(Smiena.ZaprosSmKonets, my_ru_Ru);
                                        SmenaOkonchanGal = Smiena.ZaprosSmKonetsGal;
                                        SmenaNazvanie = Smiena.ZaprosSmNazvanie;
                                        SmenaNazvanieKrat = Smiena.ZaprosSmNazvanieKrat;
                                        SmenaNomer = Smiena.ZaprosSmNomer;
                                        SmenaTsvet = Smiena.ZaprosSmTsvet;
                                        SmenaPereriv = Smiena.ZaprosSmPereriv;
                                        SmenaPererivNachalo = Smiena.ZaprosSmPererivNachalo;
                                        SmenaInstruktag = Smiena.ZaprosSmInstruktag;
                                        SmenaInstruktagNachalo = Smiena.ZaprosSmInstruktagNachalo;
                                    }

                                    if ((Smiena.ZaprosSmDen == (int)DayOfWeek.Thursday) & (DayOfKalendar.DayOfWeek == DayOfWeek.Thursday))
                                    {
                                        SmenaNachalo = DateTime.Parse(Smiena.ZaprosSmNachalo, my_ru_Ru);
                                        SmenaNachaloGal = Smiena.ZaprosSmNachaloGal;
                                        SmenaOkonchan = DateTime.Parse(Smiena.ZaprosSmKonets, my_ru_Ru);
                                        SmenaOkonchanGal = Smiena.ZaprosSmKonetsGal;
                                        SmenaNazvanie = Smiena.ZaprosSmNazvanie;
                                        SmenaNazvanieKrat = Smiena.ZaprosSmNazvanieKrat;
                                        SmenaNomer = Smiena.ZaprosSmNomer;
                                        SmenaTsvet = Smiena.ZaprosSmTsvet;
                                        SmenaPereriv = Smiena.ZaprosSmPereriv;
                                        SmenaPererivNachalo = Smiena.ZaprosSmPererivNachalo;
                                        SmenaInstruktag = Smiena.ZaprosSmInstruktag;
                                        SmenaInstruktagNachalo = Smiena.ZaprosSmInstruktagNachalo;
                                    }

                                    if ((Smiena.ZaprosSmDen == (int)DayOfWeek.Friday) & (DayOfKalendar.DayOfWeek == DayOfWeek.Friday))
                                    {
                                        SmenaNachalo = DateTime.Parse(Smiena.ZaprosSmNachalo, my_ru_Ru);
                                        SmenaNachaloGal = Smiena.ZaprosSmNachaloGal;
                                        SmenaOkonchan = DateTime.Parse(Smiena.ZaprosSmKonets, my_ru_Ru);
                                        SmenaOkonchanGal = Smiena.ZaprosSmKonetsGal;
                                        SmenaNazvanie = Smiena.ZaprosSmNazvanie;
                                        SmenaNazvanieKrat = Smiena.ZaprosSmNazvanieKrat;
                                        SmenaNomer = Smiena.ZaprosSmNomer;
                                        SmenaTsvet = Smiena.ZaprosSmTsvet;
                                        SmenaPereriv = Smiena.ZaprosSmPereriv;
                                        SmenaPererivNachalo = Smiena.ZaprosSmPererivNachalo;
                                        SmenaInstruktag = Smiena.ZaprosSmInstruktag;
                                        SmenaInstruktagNachalo = Smiena.ZaprosSmInstruktagNachalo;
                                    }

                                    if ((Smiena.ZaprosSmDen == (int)DayOfWeek.Saturday) & (DayOfKalendar.DayOfWeek == DayOfWeek.Saturday))
                                    {
                                        SmenaNachalo = DateTime.Parse(Smiena.ZaprosSmNachalo, my_ru_Ru);
                                        SmenaNachaloGal = Smiena.ZaprosSmNachaloGal;
                                        SmenaOkonchan = DateTime.Parse(Smiena.ZaprosSmKonets, my_ru_Ru);
                                        SmenaOkonchanGal = Smiena.ZaprosSmKonetsGal;
                                        SmenaNazvanie = Smiena.ZaprosSmNazvanie;
                                        SmenaNazvanieKrat = Smiena.ZaprosSmNazvanieKrat;
                                        SmenaNomer = Smiena.ZaprosSmNomer;
                                        SmenaTsvet = Smiena.ZaprosSmTsvet;
                                        SmenaPereriv = Smiena.ZaprosSmPereriv;
                                        SmenaPererivNachalo = Smiena.ZaprosSmPererivNachalo;
                                        SmenaInstruktag = Smiena.ZaprosSmInstruktag;
                                        SmenaInstruktagNachalo = Smiena.ZaprosSmInstruktagNachalo;
                                    }

                                    // Sunday records again use 7.
                                    if ((Smiena.ZaprosSmDen == 7) & (DayOfKalendar.DayOfWeek == DayOfWeek.Sunday))
                                    {
                                        SmenaNachalo = DateTime.Parse(Smiena.ZaprosSmNachalo, my_ru_Ru);
                                        SmenaNachaloGal = Smiena.ZaprosSmNachaloGal;
                                        SmenaOkonchan = DateTime.Parse(Smiena.ZaprosSmKonets, my_ru_Ru);
                                        SmenaOkonchanGal = Smiena.ZaprosSmKonetsGal;
                                        SmenaNazvanie = Smiena.ZaprosSmNazvanie;
                                        SmenaNazvanieKrat = Smiena.ZaprosSmNazvanieKrat;
                                        SmenaNomer = Smiena.ZaprosSmNomer;
                                        SmenaTsvet = Smiena.ZaprosSmTsvet;
                                        SmenaPereriv = Smiena.ZaprosSmPereriv;
                                        SmenaPererivNachalo = Smiena.ZaprosSmPererivNachalo;
                                        SmenaInstruktag = Smiena.ZaprosSmInstruktag;
                                        SmenaInstruktagNachalo = Smiena.ZaprosSmInstruktagNachalo;
                                    }

                                    // Applies when the next day has a holiday-list entry.
                                    if ((Smiena.ZaprosSmDen == (int)KrivDens.PredPraznikami) & (PredPrazdnik))
                                    {
                                        SmenaNachalo = DateTime.Parse(Smiena.ZaprosSmNachalo, my_ru_Ru);
                                        SmenaNachaloGal = Smiena.ZaprosSmNachaloGal;
                                        SmenaOkonchan = DateTime.Parse(Smiena.ZaprosSmKonets, my_ru_Ru);
                                        SmenaOkonchanGal = Smiena.ZaprosSmKonetsGal;
                                        SmenaNazvanie = Smiena.ZaprosSmNazvanie;
                                        SmenaNazvanieKrat = Smiena.ZaprosSmNazvanieKrat;
                                        SmenaNomer = Smiena.ZaprosSmNomer;
                                        SmenaTsvet = Smiena.ZaprosSmTsvet;
                                        SmenaPereriv = Smiena.ZaprosSmPereriv;
                                        SmenaPererivNachalo = Smiena.ZaprosSmPererivNachalo;
                                        SmenaInstruktag = Smiena.ZaprosSmInstruktag;
                                        SmenaInstruktagNachalo = Smiena.ZaprosSmInstruktagNachalo;
                                    }

                                    // Unlike kind 1, this record also needs the day's entry to be
                                    // a day off. Such a day gets this far only when a working-day
                                    // entry for the same date let it pass the check above.
                                    if ((Smiena.ZaprosSmDen == (int)KrivDens.Prazdniki) & (PrazdnikTip == (int)TipDnei.Praznik) &(PrazdnikVichodnoi == 1))
                                    {
                                        SmenaNachalo = DateTime.Parse(Smiena.ZaprosSmNachalo, my_ru_Ru);
                                        SmenaNachaloGal = Smiena.ZaprosSmNachaloGal;
                                        SmenaOkonchan = DateTime.Parse(Smiena.ZaprosSmKonets, my_ru_Ru);
                                        SmenaOkonchanGal = Smiena.ZaprosSmKonetsGal;
                                        SmenaNazvanie = Smiena.ZaprosSmNazvanie;
                                        SmenaNazvanieKrat = Smiena.ZaprosSmNazvanieKrat;
                                        SmenaNomer = Smiena.ZaprosSmNomer;
                                        SmenaTsvet = Smiena.ZaprosSmTsvet;
                                        SmenaPereriv = Smiena.ZaprosSmPereriv;
                                        SmenaPererivNachalo = Smiena.ZaprosSmPererivNachalo;
                                        SmenaInstruktag = Smiena.ZaprosSmInstruktag;
                                        SmenaInstruktagNachalo = Smiena.ZaprosSmInstruktagNachalo;
                                    }

                                }
                            }
                        }
                        else
                        {
                            // A cell of 0 means the brigade is off in this cycle row.
                            Smena = false;
                            return;
                        }
                    }
                    else
                    {
                        // A non-worked day returns before any matrix lookup, so the Smena detail
                        // properties keep their defaults.
                        Smena = false;
                        return;
                    }
                }

            }
            else 
            {
                ZaprosNePustoi = false;
            }
        }

        /// <summary>
        /// True when a started schedule was found. When it is false, the other properties hold
        /// their defaults.
        /// </summary>
        public bool ZaprosNePustoi  { get; set; }
        /// <summary>
        /// Date part of the requested day.
        /// </summary>
        public DateTime DataDen { get; set; }
        public int PerevodTip { get; set; }

        public string BrigadaNazvanie  { get; set; }
        /// <summary>
        /// 1-based brigade number. One less than this value is the matrix column.
        /// </summary>
        public int BrigadaNomer { get; set; }

        public string GrafikNazvanie  { get; set; }
        public string GrafikOpisanie  { get; set; }

        /// <summary>
        /// True when the matrix gives the brigade a nonzero shift number on a day that is not off.
        /// </summary>
        public Boolean Smena  { get; set; }

        /// <summary>
        /// Start and end times are parsed from the applied shift record in the ru-RU format. The
        /// integer companions are copied as stored.
        /// </summary>
        public DateTime SmenaNachalo  { get; set; }
        public int SmenaNachaloGal { get; set; }

        public DateTime SmenaOkonchan  { get; set; }
        public int SmenaOkonchanGal { get; set; }

        public string SmenaNazvanie  { get; set; }
        public string SmenaNazvanieKrat  { get; set; }
        /// <summary>
        /// Shift number of the applied record. It equals the matrix cell value when a record
        /// matched.
        /// </summary>
        public int SmenaNomer { get; set; }
        public string SmenaTsvet { get; set; }

        public int SmenaPereriv { get; set; }
        public string SmenaPererivNachalo { get; set; }

        public int SmenaInstruktag { get; set; }
        public string SmenaInstruktagNachalo { get; set; }

        /// <summary>
        /// Kind of the day's own holiday-list entry, as a TipDnei value. It is 0 when no entry
        /// matched.
        /// </summary>
        public int PrazdnikTip { get; set; }
        /// <summary>
        /// True when any holiday-list entry falls on the next day.
        /// </summary>
        public Boolean PredPrazdnik { get; set; }
        /// <summary>
        /// 1 marks the day's own entry as a day off.
        /// </summary>
        public int PrazdnikVichodnoi { get; set; }
        public string PrazdnikNazvanie { get; set; }
        public string PrazdnikOpisanie { get; set; }
        private DateTimeFormatInfo myDTFI = new CultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat;
        private DateTimeFormatInfo my_en_US = new CultureInfo("en-US").DateTimeFormat;
        /// <summary>
        /// Format for every stored date and time string; ru-RU short dates are written as
        /// day.month.year. Instance field initializers run before the constructor body, so this is
        /// ready when the constructor starts parsing.
        /// </summary>
        private DateTimeFormatInfo my_ru_Ru = new CultureInfo("ru-RU").DateTimeFormat;
    }
}
