/*
 * Builds the MAUI app by registering the App root and two fonts, plus one shared BModel opened on
 * a database file under local app storage.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.LifecycleEvents;
using AldeNor.Clases;
using Scheduler.Models;

namespace AldeNor;

public static class MauiProgram
{
	public static MauiApp CreateMauiApp()
	{
        var builder = MauiApp.CreateBuilder();
        builder
            .UseMauiApp<App>()
			.ConfigureFonts(fonts =>
			{
				fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
				fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");
			});
        string dbPath = FileAccessHelper.GetLocalFilePath("bSQLiteSGv3_4.db");
        // ActivatorUtilities supplies dbPath as a constructor argument and resolves BModel's other
        // constructor parameters from the container, creating one instance on first request.
        builder.Services.AddSingleton<BModel>(s => ActivatorUtilities.CreateInstance<BModel>(s, dbPath));

        return builder.Build();
	}
}
