/*
 * Static values shared between pages: the calendar date and selected worker, and the caption for
 * the ID area. They also hold cell and row sizes for the grids, the schedule being edited with its
 * shift, brigade and day-off arrays, and the periods and selections for the transfer, statistics
 * and comparison pages. The global alias lets code refer to the class as PlanData.
 */
global using PlanData = AldeNor.CalendarState;
using Scheduler.Models;

namespace AldeNor
{
    /// <summary>
    /// Состояние календаря и страниц, которое страницы пишут, а Drawable читают (старое имя - PlanData)
    /// </summary>
    public static class CalendarState
    {
        //Календарь
        public static DateTime VremiaKalendar = DateTime.Today;
        public static DateTime VremiaKalendarPoNachalo, VremiaKalendarPoKonets;
        /// <summary>
        /// Cleared on sign-out, together with the stored main-worker key.
        /// </summary>
        public static Employee? SmencchikKalendar;
        /// <summary>
        /// Restored to this text on sign-out; AuthentToken replaces it with an Id caption.
        /// </summary>
        public static string IdString = "Вход Регистрация";
        public static bool KalendarCanvasReset;

        //Размеры ячеек календаря и графиков
        public static int VisotaStrokPD = 46;
        public static int ShirinaIacheikiKalendarPD = 56;
        public static int VisotaShapkiPD = 25;
        public static int VisotaStrokDenPD = 35;
        public static int VisotaOtstupaPD = 15;
        public static int VisotaStrokGrafikPD = 37;
        public static int VisotaStrokSravneniePD = 29;

        //Графики и шаблоны
        public static ShiftPattern? ShablonGrafik;
        public static ShiftPattern? ShablonShablon;
        public static int ShablonX, ShablonY;
        public static int BrigadaShablon;
        public static int Smeschenie;
        public static Shift[,]? SmMassivGrafik;
        /// <summary>
        /// Indexed by brigade number minus one, as BrigadiEnter writes names into it.
        /// </summary>
        public static Brigade[]? BMassivGrafik;
        public static DayOff[]? VMassivGrafik;
        public static WorkGroup? GrafikGrafik;
        public static DateTime VremiaGrafik = DateTime.Today;

        //Перемещения
        public static List<AssignmentShift> ListP_SMO = new List<AssignmentShift>();
        public static Employee? SmenschikPerevod;
        public static DateTime VremiaPerevodNachalo, VremiaPerevodKonets;

        //Статистика
        public static DateTime VremiaStatistikaNachalo, VremiaStatistikaKonets;
        public static DateTime VremiaStatistikaPoNachalo, VremiaStatistikaPoKonets;
        public static bool PererivStatistika;
        public static bool SmencchikGrafikStatistika;
        public static Employee? SmencchikStatistika;
        public static WorkGroup? GrafikStatistika;
        public static Brigade? BrigadaStatistika;

        //Сравнение
        public static List<Employee> SmencchikiSravnenie = new List<Employee>();
        public static List<DateTime> VremiaSravneniePoNachalo = new List<DateTime>();
        public static List<DateTime> VremiaSravneniePoKonets = new List<DateTime>();
        public static DateTime VremiaSravnenie = DateTime.Today;
    }
}
