using System.Text.Json;
namespace ShiftScheduler;
#pragma warning disable SYSLIB0014
#pragma warning disable CS8602
public partial class MainPage : ContentPage
{
	DateTime GetCreatedDate(Scheduler.Models.Employee todoS) { return DateTime.Parse(todoS.Sozdan, my_ru_Ru); }
	DateTime GetCreatedDateAlt(Scheduler.Models.Employee todoS) { return DateTime.Parse(todoS.Sozdan, my_ru_Ru); }
}
