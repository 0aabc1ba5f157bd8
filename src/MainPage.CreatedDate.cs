/*
 * Parses an employee's Sozdan text into a DateTime with RuDateFormat. Both methods do the same
 * parse.
 */
using System.Text.Json;
namespace AldeNor;
#pragma warning disable SYSLIB0014
#pragma warning disable CS8602
public partial class MainPage : ContentPage
{
	DateTime GetCreatedDate(Scheduler.Models.Employee todoS) { return DateTime.Parse(todoS.Sozdan, RuDateFormat); }
	DateTime GetCreatedDateAlt(Scheduler.Models.Employee todoS) { return DateTime.Parse(todoS.Sozdan, RuDateFormat); }
}
