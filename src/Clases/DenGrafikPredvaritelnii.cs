/*
 * Loads the schedule template data for one work group when the object is built. The constructor
 * filters every record from App.BModelRepo.GetAllG() by the group's WorkGroupKey and projects each
 * match into a ScheduleTriple. If anything matches, it copies two values from the last match into
 * GrafikIdG and ShablonKBrigad, and ZaprosNePustoi records whether there was a match. The
 * constructor leaves the other properties at their defaults.
 */
namespace AldeNor.Clases;

using System.Globalization;
using Scheduler.Models;

public class DenGrafikPredvaritelnii
{
    public bool ZaprosNePustoi { get; set; }
    public DateTime DataDen { get; set; }
    public int PerevodTip { get; set; }
    public string BrigadaNazvanie { get; set; }
    public int BrigadaNomer { get; set; }
    public int ShablonKBrigad { get; set; }
    public int GrafikIdG { get; set; }
    public string GrafikNazvanie { get; set; }
    public string GrafikOpisanie { get; set; }
    public bool Smena { get; set; }
    public DateTime SmenaNachalo { get; set; }
    public bool SmenaNachaloGal { get; set; }
    public DateTime SmenaOkonchan { get; set; }
    public bool SmenaOkonchanGal { get; set; }
    public string SmenaNazvanie { get; set; }
    public string SmenaNazvanieKrat { get; set; }
    public int SmenaNomer { get; set; }
    public string SmenaTsvet { get; set; }
    public int HolidayType { get; set; }
    public bool PredPrazdnik { get; set; }
    public bool PrazdnikVichodnoi { get; set; }
    public string PrazdnikNazvanie { get; set; }
    public string PrazdnikOpisanie { get; set; }

    private DateTimeFormatInfo myDTFI = new CultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat;
    private DateTimeFormatInfo my_en_US = new CultureInfo("en-US").DateTimeFormat;
    private DateTimeFormatInfo my_ru_Ru = new CultureInfo("ru-RU").DateTimeFormat;

    public DenGrafikPredvaritelnii(WorkGroup GZapros)
    {
        // This is a deferred LINQ query, so the filter and projection run again each time it is
        // enumerated.
        IEnumerable<ScheduleTriple<int,int,int>> ZaprosG = from todoG in App.BModelRepo.GetAllG()
                                              where todoG.WorkGroupKey == GZapros.WorkGroupKey
                                              select new ScheduleTriple<int,int,int>
                                              (
                                                  todoG.DenPoShab,
                                                  todoG.WorkGroupKey,
                                                  todoG.KBrigad
                                              );

        // Count() and Last() each enumerate the query separately, so the filter runs twice here.
        if (ZaprosG.Count() != 0)
        {
            ZaprosNePustoi = true;
            // If several records share the key, only the values from the last one in source order
            // are kept.
            var ZaprosGiz = ZaprosG.Last();
            GrafikIdG = ZaprosGiz.ZaprosGIdG;
            ShablonKBrigad = ZaprosGiz.ZaprosGKBrigad;
        }
        else
        {
            // With no match, GrafikIdG and ShablonKBrigad stay 0.
            ZaprosNePustoi = false;
        }
    }
}
