// Стенд телефона (stand-in for the phone): starts the app as the phone would and reads the user's actions,
// one a line, from standard input. Usage: dotnet run --project stubs/Phone -- <data folder> [<server address>]
using AldeNor.Phone;

PhoneHost phone = new PhoneHost(Console.Out);
phone.InstallPlatform(Path.GetFullPath(args.Length > 0 ? args[0] : "phone-data"), args.Length > 1 ? args[1] : null);
// answers given before any other action are queued before the start, for the alerts the app shows as it starts
string? line = Console.ReadLine();
for (; line != null && line.StartsWith("answer "); line = Console.ReadLine())
    phone.Do(line);
phone.Start();
for (; line != null; line = Console.ReadLine())
    phone.Do(line);
