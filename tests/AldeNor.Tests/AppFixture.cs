using AldeNor.Phone;
using Scheduler.Models;

namespace AldeNor.Tests;

/// <summary>The app's own objects in this process: the platform installed by the phone's stand-in, and App with its BModel.</summary>
public class AppFixture
{
    public string Folder { get; } = Stend.NewDataFolder();

    public AppFixture()
    {
        new PhoneHost(TextWriter.Null).InstallPlatform(Folder, null);
        _ = new App(new BModel(Path.Combine(Folder, "bSQLiteSGv3_4.db")));
    }
}

[CollectionDefinition("app", DisableParallelization = true)]
public class AppCollection : ICollectionFixture<AppFixture> { }
