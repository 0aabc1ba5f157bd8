/*
 * Match predicates for the NESmenschiki page: each one compares an Employee, WorkGroup or Brigade
 * with what the page holds (the typed name, NewS, Grafik, the brigade picked in
 * PerevodBrigadaPickerStandart or EditS) by Nazvanie, Unikal or EmployeeKey.
 */
using Microsoft.Maui.Controls.PlatformConfiguration;
using Scheduler.Models;
using static System.Collections.Specialized.BitVector32;

namespace AldeNor;

public partial class NESmenschiki : ContentPage
{
    private bool MatchesEnteredName(Employee todoS) => todoS.Nazvanie == SmenschikNazvanie.Text;
    private bool IsSameAsNewWorker(Employee todoS) => todoS.Unikal == NewS.Unikal;

    private bool IsSameSchedule(WorkGroup todoG) => todoG.Unikal == Grafik.Unikal;
	private bool IsSameBrigade(Brigade todoB) => todoB.Unikal == ((Brigade)PerevodBrigadaPickerStandart.SelectedItem).Unikal;
    private bool IsEditedWorker(Employee x) => x.EmployeeKey == EditS.EmployeeKey;
}
