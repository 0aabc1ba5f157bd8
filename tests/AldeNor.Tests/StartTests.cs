/*
 * Runs the app as a child process through Stend.Phone on fresh data folders and a stub server, and
 * checks first-launch seeding and the launch counter, that each tab opens, and that a pushed page
 * returns to the calendar.
 */
using Scheduler.Models;
using SQLite;

namespace AldeNor.Tests;

/// <summary>The app starts from MauiProgram through the phone's stand-in.</summary>
public class StartTests
{
    [Fact]
    public void FirstLaunchSeedsTheTemplatesOnceAndCountsLaunches()
    {
        using Stend.Server server = new();
        string folder = Stend.NewDataFolder();
        string first = Stend.Phone(folder, server.Address, "back", "show");
        Assert.Contains("== Календарь (MainPage)", first);
        Assert.DoesNotContain("ОШИБКА", first);
        // The counter is read after the first run; the second run must raise it by exactly one.
        int launches = int.Parse(Stend.Preference(folder, "SchetchikZagruzok"));
        string second = Stend.Phone(folder, server.Address, "show");
        Assert.DoesNotContain("ОШИБКА", second);
        using (SQLiteConnection db = Stend.Db(folder))
        {
            // Counted after two launches on the same folder: 17 patterns and 3 kinds mean the
            // second start did not seed the templates again.
            Assert.Equal(17, db.Table<ShiftPattern>().Count());
            Assert.Equal(3, db.Table<ShiftKind>().Count());
        }
        Assert.Equal(launches + 1, int.Parse(Stend.Preference(folder, "SchetchikZagruzok")));
    }

    [Fact]
    public void EveryTabOpensAndTheCalendarDrawsTheMonth()
    {
        using Stend.Server server = new();
        string output = Stend.Phone(Stend.NewDataFolder(), server.Address, "back", "draw KalendarCanvas",
            "tab Графики", "show", "tab Статистика", "show", "tab Сравнение", "show", "tab Настройки", "show");
        DateTime next = DateTime.Today;
        // For a 30-day month the canvas must show "30" and no "31", so the drawn month matches the
        // current one.
        int days = DateTime.DaysInMonth(next.Year, next.Month);
        Assert.Contains($"\"{days}\" @", output);
        Assert.DoesNotContain($"\"{days + 1}\" @", output);
        Assert.Contains("Picker GrafikPicker", output);
        Assert.Contains("Button Vichislit: Вычислить", output);
        Assert.Contains("Button ViborSravnenie: Выбрать работников", output);
        Assert.Contains("Button DemotBtn: Добавить Демо пример", output);
        Assert.DoesNotContain("ОШИБКА", output);
    }

    [Fact]
    public void PushedPageOpensAndGoesBack()
    {
        using Stend.Server server = new();
        string output = Stend.Phone(Stend.NewDataFolder(), server.Address, "back", "answer Список работников", "tap Работник", "show", "back", "show");
        Assert.Contains("ПЕРЕХОД: Работники (Smenschiki)", output);
        Assert.Contains("CollectionView SmenschikiListViev", output);
        // Splitting on "> show" and taking index 1 gives the text between the two shows, which
        // follows the "back", so it must end on the calendar page.
        Assert.EndsWith("ПЕРЕХОД: Календарь (MainPage)", output.Split("> show")[1].Trim());
    }
}
