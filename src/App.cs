/*
 * Keeps the database repository given at startup in a static property that every page can use, and
 * counts launches in stored preferences. It builds the main window as five tabs, each page inside
 * a NavigationPage so it can push further pages.
 */
using Scheduler.Models;

namespace AldeNor;

/// <summary>
/// Приложение: база данных, счетчик запусков и окно с вкладками
/// </summary>
public partial class App : Application
{
    public static BModel BModelRepo { get; private set; }

    public App(BModel repo)
    {
        BModelRepo = repo;
        // MainPage treats a count of 1 as the first launch and starts account registration then.
        Preferences.Default.Set("SchetchikZagruzok", Preferences.Default.Get("SchetchikZagruzok", 0) + 1);
    }

    protected override Window CreateWindow(IActivationState? activationState)
    {
        TabbedPage tabbedPage = new TabbedPage();
        tabbedPage.Children.Add(new NavigationPage(new MainPage()) { Title = "Календарь" });
        tabbedPage.Children.Add(new NavigationPage(new Grafik()) { Title = "Графики" });
        tabbedPage.Children.Add(new NavigationPage(new Statistika()) { Title = "Статистика" });
        tabbedPage.Children.Add(new NavigationPage(new Sravnenie()) { Title = "Сравнение" });
        tabbedPage.Children.Add(new NavigationPage(new Nastroiki()) { Title = "Настройки" });
        return new Window(tabbedPage);
    }
}
