using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using SQLite;
using AldeNor.Phone;

namespace AldeNor.Tests;

/// <summary>
/// Starts the app through the phone's stand-in (stubs/Phone, the same host code the README's start command runs),
/// each start in its own process, and the server's replacement (stubs/Server) on 127.0.0.1.
/// </summary>
public static class Stend
{
    public static string Root { get; } = FindRoot();

    static string FindRoot()
    {
        string dir = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "stubs"))) dir = Path.GetDirectoryName(dir)!;
        return dir;
    }

    public static string NewDataFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "aldenor-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>The phone's database in the data folder.</summary>
    public static SQLiteConnection Db(string folder) => new(Path.Combine(folder, "bSQLiteSGv3_4.db"));

    /// <summary>A preference as the phone's stand-in keeps it (the text of its value).</summary>
    public static string Preference(string folder, string key) =>
        JsonDocument.Parse(File.ReadAllText(Path.Combine(folder, "preferences.json"))).RootElement.GetProperty(key).ToString();

    /// <summary>Sets a preference before a start, as an earlier use of the phone would have left it.</summary>
    public static void SetPreference(string folder, string key, object value)
    {
        string file = Path.Combine(folder, "preferences.json");
        var prefs = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file))! : new();
        prefs[key] = JsonSerializer.SerializeToElement(value);
        File.WriteAllText(file, JsonSerializer.Serialize(prefs));
    }

    /// <summary>Starts the app on the data folder, runs the action lines, and returns what the screen showed.</summary>
    public static string Phone(string dataFolder, string? server, params string[] lines)
    {
        string phoneDll = typeof(PhoneHost).Assembly.Location;
        ProcessStartInfo info = new("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
        foreach (string a in new[] { "exec", "--runtimeconfig", Path.ChangeExtension(phoneDll, "runtimeconfig.json"), phoneDll, dataFolder })
            info.ArgumentList.Add(a);
        if (server != null) info.ArgumentList.Add(server);
        using Process process = Process.Start(info)!;
        Task<string> error = process.StandardError.ReadToEndAsync();
        Task<string> output = process.StandardOutput.ReadToEndAsync();
        foreach (string line in lines) process.StandardInput.WriteLine(line);
        process.StandardInput.Close();
        if (!process.WaitForExit(180_000)) process.Kill(true);
        return output.Result + error.Result;
    }

    /// <summary>The server's replacement, started on a free port of 127.0.0.1.</summary>
    public sealed class Server : IDisposable
    {
        readonly Process process;
        public string Address { get; }

        public Server()
        {
            TcpListener listener = new(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Address = $"http://127.0.0.1:{port}/api/";
            string dll = Path.Combine(Root, "stubs", "Server", "bin", "Debug", "net10.0", "AldeNor.Server.dll");
            ProcessStartInfo info = new("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
            foreach (string a in new[] { dll, port.ToString() }) info.ArgumentList.Add(a);
            process = Process.Start(info)!;
            process.OutputDataReceived += (_, _) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            using HttpClient client = new();
            for (int i = 0; i < 100; i++)
            {
                try { client.GetAsync(Address + "Au_LoginUser/x").Wait(); return; }
                catch (AggregateException) { Thread.Sleep(100); }
            }
        }

        public void Dispose() { process.Kill(true); process.Dispose(); }
    }
}
