/*
 * Exercises BModel straight through App.BModelRepo, with no screen involved. Schedule clears the
 * store and then builds one schedule: a single brigade, a single shift, optional days off, and one
 * employee assigned to that brigade. Week turns a ShiftDay per date into "Р" or "-". The second
 * test checks which child rows a schedule delete takes with it, and which ones an employee delete
 * takes.
 */
using System.Globalization;
using AldeNor.Clases;
using Scheduler.Models;

namespace AldeNor.Tests;

/// <summary>BModel through App.BModelRepo, ShiftDay on each template kind.</summary>
[Collection("app")]
public class ModelTests
{
    static readonly CultureInfo Ru = new("ru-RU");
    /// <summary>
    /// Formats a December 2026 date with the ru-RU general pattern, so the stored string carries a
    /// time part after the date.
    /// </summary>
    static string D(int day) => new DateTime(2026, 12, day).ToString(Ru);

    /// <summary>A worker on a schedule of one brigade: shift 1 on the days the template marks.</summary>
    static Employee Schedule(int kind, int dayCount, string massiv, string start, params int[] daysOff)
    {
        BModel db = App.BModelRepo;
        // Clears the store first, so each call leaves exactly one schedule and one employee;
        // GetAllG().Single() and GetAllS().Single() rely on that.
        db.ReloadBaza();
        WorkGroup g = new() { Unikal = Guid.NewGuid(), Nazvanie = "Тест", Otschet = start, DenPoShab = 1, DayCount = dayCount, KBrigad = 1, KSmen = 1, Massiv = massiv, ShiftKindId = kind };
        db.AddG(g);
        Brigade b = new() { Unikal = Guid.NewGuid(), Nazvanie = "Бригада 1", Nomer = 1, WorkGroupId = g.WorkGroupKey };
        db.AddB(b);
        db.AddSm(new Shift { Unikal = Guid.NewGuid(), Nazvanie = "Дневная", Nomer = 1, DayNumber = 0, Nachalo = "08:00", Konets = "20:00", WorkGroupId = g.WorkGroupKey });
        foreach (int day in daysOff) db.AddV(new DayOff { Unikal = Guid.NewGuid(), DayNumber = day, WorkGroupId = g.WorkGroupKey });
        Employee s = new() { Unikal = Guid.NewGuid(), Nazvanie = "Иванов", Sozdan = D(1) };
        db.AddS(s);
        // The assignment runs from the start of 2026 with an open-ended end, so every December
        // date the tests query falls inside it.
        db.AddP(new Assignment { Unikal = Guid.NewGuid(), Sozdan = D(1), EmployeeId = s.EmployeeKey, BrigadeId = b.BrigadeKey, Otschet = "01.01.2026", Okonchan = "31.12.9999", Kind = 0 });
        return s;
    }

    /// <summary>
    /// A 'Р' means ShiftDay reports a shift for that date; for example, days 14 to 16 give three
    /// characters.
    /// </summary>
    static string Week(Employee s, params int[] days) => string.Concat(days.Select(d => new ShiftDay(new DateTime(2026, 12, d), s).Smena ? "Р" : "-"));

    [Fact]
    public void ShiftDayFollowsEachTemplateKind()
    {
        // 1 - скользящий: the template runs on calendar days, weekends included (days since 01.01.0001 modulo 4)
        Employee s = Schedule(1, 4, "1100", "01.12.2026");
        // With "1100", the expected string puts the 14th on position 3 (0-based), so the 15th and
        // 16th land on the "1"s and the 17th and 18th wrap onto the "0"s.
        Assert.Equal("-РР--РР", Week(s, 14, 15, 16, 17, 18, 19, 20));
        // 2 - сменный: the template skips the weekly days off (Saturday, Sunday)
        s = Schedule(2, 2, "10", "14.12.2026", 6, 0);
        // Mon 14 to Fri 18 step through "1","0","1","0","1"; Saturday and Sunday are skipped. Mon
        // 21 resumes on "0" and Tue 22 on "1".
        Assert.Equal("Р-Р-Р---Р", Week(s, 14, 15, 16, 17, 18, 19, 20, 21, 22));
        // 3 - недельный: one template step a week
        s = Schedule(3, 2, "10", "01.12.2026", 6, 0);
        // The whole week of the 14th takes the "0" step and the week of the 21st takes the "1"
        // step; the weekend between them stays empty.
        Assert.Equal("-----" + "--" + "РРРРР", Week(s, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25));
    }

    [Fact]
    public void BModelAddsEditsAndDeletesWithTheirChildren()
    {
        BModel db = App.BModelRepo;
        Employee s = Schedule(1, 4, "1100", "01.12.2026");
        s.Nazvanie = "Петров";
        db.EditS(s);
        Assert.Equal("Петров", db.GetAllS().Single().Nazvanie);
        db.AddSmo(new ScheduledShift { Unikal = Guid.NewGuid(), EmployeeId = s.EmployeeKey, Data = D(20) });
        WorkGroup g = db.GetAllG().Single();
        db.AddPr(new Holiday { Unikal = Guid.NewGuid(), WorkGroupId = g.WorkGroupKey, Data = D(31), Kind = 1, Vichodnoi = 1 });

        // The schedule delete is expected to cascade to brigades, shifts, days off, holidays and
        // assignments. The employee and its scheduled shift survive it.
        db.DeleteG(g);
        Assert.Empty(db.GetAllG());
        Assert.Empty(db.GetAllB());
        Assert.Empty(db.GetAllSm());
        Assert.Empty(db.GetAllV());
        Assert.Empty(db.GetAllPr());
        Assert.Empty(db.GetAllP());
        Assert.Single(db.GetAllS());
        Assert.Single(db.GetAllSmo());

        // The employee delete, in turn, removes the employee's scheduled shifts.
        db.DeleteS(s);
        Assert.Empty(db.GetAllS());
        Assert.Empty(db.GetAllSmo());
    }
}
