/*
 * Defines the records the scheduler stores through sqlite-net and the records it exchanges with a
 * server: work groups with their shifts, brigades, days off and holidays, employees, assignments
 * and scheduled shifts, organizations with their shifts, units, days off and holidays, calendar
 * years and days, user accounts, bookings and an authorization token. Types marked with PrimaryKey
 * and AutoIncrement get a key from the database on insert, beside a separate int Id and a Guid
 * Unikal; the other types carry only Id. Rows refer to one another only through plain int fields
 * such as WorkGroupId, WorkGroupRef, OrganizationId and CalendarYearId, and no constraint is
 * declared, so matching them is up to callers. Every type except TokenAut overrides Equals and
 * GetHashCode to compare by one Guid: Unikal for all but Organization, which uses Preemnik. As a
 * result, sets and dictionaries treat two objects with the same Guid as one item, whatever their
 * other fields hold.
 */
using SQLite;

namespace Scheduler.Models
{
    /// <summary>
    /// sqlite-net maps WorkGroup to the table named g. The database sees the string in the
    /// attribute, not the class name, so renaming the class keeps stored rows reachable, while
    /// changing this string points the class at a different table.
    /// </summary>
    [Table("g")]
    public class WorkGroup
    {
        /// <summary>
        /// The database fills WorkGroupKey on insert, so a new object holds 0 here until it is
        /// saved. The database does not assign Id or Unikal below.
        /// </summary>
        [PrimaryKey]
        [AutoIncrement]
        public int WorkGroupKey { get; set; }
        /// <summary>
        /// Id has no attribute, so sqlite-net stores whatever value the caller sets, and nothing in
        /// this class keeps it unique.
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// Equals and GetHashCode use Unikal as the identity. It must be set before the object goes
        /// into a hash-based collection and must not change while the object is there.
        /// </summary>
        public Guid Unikal { set; get; }
        public string? Sozdan { get; set; }
        public string? Izmenen { get; set; }
        public string? Nazvanie { get; set; }
        public string? Opisanie { get; set; }
        public string? Otschet { get; set; }
        public int IsOwn { get; set; }
        public string? Avtor { get; set; }
        public int DenPoShab { get; set; }   //0-вахта, 1-сутки
        /// <summary>
        /// ShiftPatternId through ShtOpisanie repeat, under Sh and Sht prefixes, the fields of
        /// ShiftPattern and ShiftKind. They are stored as copies in this row, and nothing in this
        /// class keeps them in step with those tables.
        /// </summary>
        public int ShiftPatternId { get; set; }
        public string? ShNazvanie { get; set; }
        public string? ShOpisanie { get; set; }
        public int DayCount { get; set; }
        public int KBrigad { get; set; }
        public int KSmen { get; set; }
        public string? Massiv { get; set; } //"fbcde" закодированный массив символов
        public int ShiftKindId { get; set; }
        public string? ShtNazvanie { get; set; }
        public string? ShtOpisanie { get; set; }
        public int UserAccountId { get; set; }
        /// <summary>
        /// Equals returns false for null and for any object whose runtime type differs, a subclass
        /// of WorkGroup included. For two WorkGroups it compares Unikal alone, so rows with
        /// different keys or names but the same Unikal are equal, and the same row with a changed
        /// Unikal is not.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != this.GetType())
                return false;
            else
            {
                // This cast cannot throw, because the exact type check above has already passed.
                WorkGroup p = (WorkGroup)obj;
                return Unikal == (p.Unikal);
            }
        }
        /// <summary>
        /// Hashes Unikal alone, matching Equals, so two equal objects always share a hash code.
        /// </summary>
        public override int GetHashCode()
        {
            return Unikal.GetHashCode();
        }
    }
    
    /// <summary>
    /// sqlite-net maps Shift to table sm. Its Equals and GetHashCode follow the same Unikal-only
    /// rule as WorkGroup.
    /// </summary>
    [Table("sm")]
    public class Shift
    {
        [PrimaryKey]
        [AutoIncrement]
        public int ShiftKey { get; set; }
        public int Id { get; set; }
        public Guid Unikal { set; get; }
        public string? Sozdan { get; set; }
        public string? Izmenen { get; set; }
        public string? Nazvanie { get; set; }
        public string? NazvanieKrat { get; set; }
        public string? Tsvet { get; set; }
        public int DayNumber { get; set; } //Номер дня смены
        /// <summary>
        /// Nachalo and Konets are strings, so no time format is checked when they are set or
        /// stored. NachaloGal and KonetsGal are separate ints kept beside them.
        /// </summary>
        public string? Nachalo { get; set; }
        public int NachaloGal { get; set; }
        public string? Konets { get; set; }
        public int KonetsGal { get; set; }
        public int Nomer { get; set; }
        public int IsOwn { get; set; }
        /// <summary>
        /// WorkGroupId and WorkGroupRef are two independent ints with no foreign key declared. A
        /// Shift can therefore be saved pointing at no WorkGroup, and setting one of the two does
        /// not change the other.
        /// </summary>
        public int WorkGroupId { get; set; }
        /// <summary>
        /// Pereriv is a non-nullable int here but int? in OrganizationShift, so copying a value
        /// from that type needs a choice for null.
        /// </summary>
        public int Pereriv { get; set; }
        public string? PererivNachalo { get; set; }
        public int Instruktag { get; set; } //1:если есть инструктаж перед сменой
        public string? InstruktagNachalo { get; set; }
        public int WorkGroupRef { get; set; }
        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != this.GetType())
                return false;
            else
            {
                // As in WorkGroup.Equals, this cast follows an exact type match and cannot fail.
                Shift p = (Shift)obj;
                return Unikal == (p.Unikal);
            }
        }
        public override int GetHashCode()
        {
            return Unikal.GetHashCode();
        }
    }

    /// <summary>
    /// sqlite-net maps Brigade to table b. Nomer and the two work group ints are plain values with
    /// no constraint, so two brigades may share a Nomer.
    /// </summary>
    [Table("b")]
    public class Brigade
    {
        [PrimaryKey]
        [AutoIncrement]
        public int BrigadeKey { get; set; }
        public int Id { get; set; }
        public Guid Unikal { set; get; }
        public string? Sozdan { get; set; }
        public string? Izmenen { get; set; }
        public string? Nazvanie { get; set; }
        public int WorkGroupId { get; set; }
        public int IsOwn { get; set; }
        public int Nomer { get; set; }
        public int WorkGroupRef { get; set; }
        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != this.GetType())
                return false;
            else
            {
                Brigade p = (Brigade)obj;
                return Unikal == (p.Unikal);
            }
        }
        public override int GetHashCode()
        {
            return Unikal.GetHashCode();
        }
    }

    /// <summary>
    /// sqlite-net maps DayOff to table v. Two DayOff rows for the same day and work group are still
    /// different items unless their Unikal values match.
    /// </summary>
    [Table("v")]
    public class DayOff
    {
        [PrimaryKey]
        [AutoIncrement]
        public int DayOffKey { get; set; }
        public int Id { get; set; }
        public Guid Unikal { set; get; }
        public string? Sozdan { get; set; }
        public string? Izmenen { get; set; }
        public int DayNumber { get; set; }
        public int IsOwn { get; set; }
        public int WorkGroupId { get; set; }
        public int WorkGroupRef { get; set; }
        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != this.GetType())
                return false;
            else
            {
                DayOff p = (DayOff)obj;
                return Unikal == (p.Unikal);
            }
        }
        public override int GetHashCode()
        {
            return Unikal.GetHashCode();
        }
    }

    /// <summary>
    /// sqlite-net maps Holiday to table pr. Kind and Vichodnoi are separate ints, each with its own
    /// meaning given beside it, and nothing here keeps the two consistent.
    /// </summary>
    [Table("pr")]
    public class Holiday
    {
        [PrimaryKey]
        [AutoIncrement]
        public int HolidayKey { get; set; }
        public int Id { get; set; }
        public Guid Unikal { set; get; }
        public string? Sozdan { get; set; }
        public string? Izmenen { get; set; }
        /// <summary>
        /// Data is stored as text, so sorting or comparing holidays by this field compares strings,
        /// not dates.
        /// </summary>
        public string? Data { get; set; }
        public int Kind { get; set; } //0:производственный, 1:выходной
        public string? Nazvanie { get; set; }
        public string? Opisanie { get; set; }
        public int IsOwn { get; set; }
        public int WorkGroupId { get; set; }
        public int Vichodnoi { get; set; }  //0 - да, выходной; 1 - нет, рабочий
        public int WorkGroupRef { get; set; }
        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != this.GetType())
                return false;
            else
            {
                Holiday p = (Holiday)obj;
                return Unikal == (p.Unikal);
            }
        }
        public override int GetHashCode()
        {
            return Unikal.GetHashCode();
        }
    }

    /// <summary>
    /// sqlite-net maps Employee to table s. It links to an account only through the int
    /// UserAccountId.
    /// </summary>
    [Table("s")]
    public class Employee
    {
        [PrimaryKey]
        [AutoIncrement]
        public int EmployeeKey { get; set; }
        public int Id { get; set; }
        public Guid Unikal { set; get; }
        public string? Sozdan { get; set; }
        public string? Izmenen { get; set; }
        public string? Nazvanie { get; set; }
        public string? Imia { get; set; }
        public string? Familia { get; set; }
        public string? Opisanie { get; set; }
        public string? Otschet { get; set; }
        public int IsOwn { get; set; }
        public int UserAccountId { get; set; }
        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != this.GetType())
                return false;
            else
            {
                Employee p = (Employee)obj;
                return Unikal == (p.Unikal);
            }
        }
        public override int GetHashCode()
        {
            return Unikal.GetHashCode();
        }
    }

    /// <summary>
    /// sqlite-net maps Assignment to table p. It stores EmployeeId and BrigadeId together with the
    /// string fields Otschet and Okonchan, and does not check those strings as dates.
    /// </summary>
    [Table("p")]
    public class Assignment
    {
        [PrimaryKey]
        [AutoIncrement]
        public int AssignmentKey { get; set; }
        public int Id { get; set; }
        public Guid Unikal { set; get; }
        public string? Sozdan { get; set; }
        public string? Izmenen { get; set; }
        public int EmployeeId { get; set; }
        public int BrigadeId { get; set; }
        public string? Otschet { get; set; }
        public string? Okonchan { get; set; }
        public int IsOwn { get; set; }
        public string? Opisanie { get; set; }
        public int Kind { get; set; }
        /// <summary>
        /// EmployeeRef and BrigadeRef are separate ints beside EmployeeId and BrigadeId, and
        /// setting one pair leaves the other unchanged.
        /// </summary>
        public int EmployeeRef { get; set; }
        public int BrigadeRef { get; set; }
        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != this.GetType())
                return false;
            else
            {
                Assignment p = (Assignment)obj;
                return Unikal == (p.Unikal);
            }
        }
        public override int GetHashCode()
        {
            return Unikal.GetHashCode();
        }
    }

    /// <summary>
    /// sqlite-net maps ScheduledShift to table smo. It repeats Shift's name, time, break and
    /// instruction fields as its own values, tied to an employee rather than a work group, with a
    /// Data string in place of DayNumber. No field points back to a Shift, so editing a Shift row
    /// does not reach rows stored here.
    /// </summary>
    [Table("smo")]
    public class ScheduledShift
    {
        [PrimaryKey]
        [AutoIncrement]
        public int ScheduledShiftKey { get; set; }
        public int Id { get; set; }
        public Guid Unikal { set; get; }
        public string? Sozdan { get; set; }
        public string? Izmenen { get; set; }
        public string? Data { get; set; }
        public string? Nazvanie { get; set; }
        public string? NazvanieKrat { get; set; }
        public string? Opisanie { get; set; }
        public string? Tsvet { get; set; }
        public string? Nachalo { get; set; }
        public int NachaloGal { get; set; }
        public string? Konets { get; set; }
        public int KonetsGal { get; set; }
        public int IsOwn { get; set; }
        public int EmployeeId { get; set; }
        public int Pereriv { get; set; }
        public string? PererivNachalo { get; set; }
        public int Instruktag { get; set; } //1:если есть инструктаж перед сменой
        public string? InstruktagNachalo { get; set; }
        public int EmployeeRef { get; set; }
        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != this.GetType())
                return false;
            else
            {
                ScheduledShift p = (ScheduledShift)obj;
                return Unikal == (p.Unikal);
            }
        }
        public override int GetHashCode()
        {
            return Unikal.GetHashCode();
        }
    }

    /// <summary>
    /// sqlite-net maps AssignmentShift to table p_smo. Its key property has the same name,
    /// AssignmentKey, as Assignment's, but it auto-increments in this separate table, so its values
    /// are unrelated to Assignment.AssignmentKey.
    /// </summary>
    [Table("p_smo")]
    public class AssignmentShift
    {
        [PrimaryKey]
        [AutoIncrement]
        public int AssignmentKey { get; set; }
        /// <summary>
        /// ScheduledShiftId is the only link field in this row; it has no employee or brigade field
        /// of its own.
        /// </summary>
        public int ScheduledShiftId { get; set; }
        public int Id { get; set; }
        public Guid Unikal { set; get; }
        public string? Sozdan { get; set; }
        public string? Izmenen { get; set; }
        public string? Otschet { get; set; }
        public string? Okonchan { get; set; }
        public int IsOwn { get; set; }
        public string? Tsvet { get; set; }
        public string? Opisanie { get; set; }
        public int Kind { get; set; }
        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != this.GetType())
                return false;
            else
            {
                AssignmentShift p = (AssignmentShift)obj;
                return Unikal == (p.Unikal);
            }
        }
        public override int GetHashCode()
        {
            return Unikal.GetHashCode();
        }
    }

    /// <summary>
    /// sqlite-net maps ShiftKind to table sht. Apart from its keys it holds only Nazvanie and
    /// Opisanie, and unlike the other auto-keyed tables it has no Sozdan or Izmenen.
    /// </summary>
    [Table("sht")]
    public class ShiftKind
    {
        [PrimaryKey]
        [AutoIncrement]
        public int ShiftKindKey { get; set; }
        public int Id { get; set; }
        public Guid Unikal { set; get; }
        public string? Nazvanie { get; set; }
        public string? Opisanie { get; set; }
        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != this.GetType())
                return false;
            else
            {
                ShiftKind p = (ShiftKind)obj;
                return Unikal == (p.Unikal);
            }
        }
        public override int GetHashCode()
        {
            return Unikal.GetHashCode();
        }
    }

    /// <summary>
    /// sqlite-net maps ShiftPattern to table sh. Massiv is stored exactly as given, and nothing in
    /// this class checks it against DayCount, KBrigad or KSmen.
    /// </summary>
    [Table("sh")]
    public class ShiftPattern
    {
        [PrimaryKey]
        [AutoIncrement]
        public int ShiftPatternKey { get; set; }
        public int Id { get; set; }
        public Guid Unikal { set; get; }
        public string? Sozdan { get; set; }
        public string? Izmenen { get; set; }
        public string? Nazvanie { get; set; }
        public string? Opisanie { get; set; }
        public int IsOwn { get; set; }
        public int DayCount { get; set; }
        public int KBrigad { get; set; }
        public int KSmen { get; set; }
        public string? Massiv { get; set; } //"fbcde" закодированный массив символов
        public int ShiftKindId { get; set; }
        /// <summary>
        /// ShiftKindId and ShiftKindRef are independent ints, like the Id and Ref pairs in the
        /// other tables.
        /// </summary>
        public int ShiftKindRef { get; set; }

        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != this.GetType())
                return false;
            else
            {
                ShiftPattern p = (ShiftPattern)obj;
                return Unikal == (p.Unikal);
            }
        }
        public override int GetHashCode()
        {
            return Unikal.GetHashCode();
        }
    }

    /// <summary>
    /// Пользователи на сервере
    /// </summary>
    public class UserAccount
    {
        public int Id { get; set; }
        /// <summary>
        /// Unikal is nullable here, so any two accounts that both lack a Unikal compare equal in
        /// Equals below and share a hash code.
        /// </summary>
        public Guid? Unikal { set; get; }
        public string? IdUser { get; set; }
        public string? LoginUser { set; get; }
        public string? PasportUser { set; get; }
        public string? EmailUser { set; get; }
        public string? TelefUser { set; get; }
        public string? Sozdan { get; set; }
        public string? Izmenen { get; set; }
        public int? Param { get; set; } //Страховочный параметр

        /// <summary>
        /// With Guid? operands, == returns true when both are null or both hold the same Guid, and
        /// false when only one is null.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != this.GetType())
                return false;
            else
            {
                UserAccount p = (UserAccount)obj;
                return Unikal == (p.Unikal);
            }
        }
        public override int GetHashCode()
        {
            // Calling GetHashCode on a null Guid? does not throw; it returns 0.
            return Unikal.GetHashCode();
        }
    }


    /// <summary>
    /// График пользователя на сервере
    /// </summary>
    public class Booking
    {
        /// <summary>
        /// Booking carries no Table, PrimaryKey or AutoIncrement attribute, and Id is a plain int.
        /// </summary>
        public int Id { get; set; }
        public Guid? Unikal { set; get; }
        public string? IdUser { get; set; }
        public string? Sozdan { get; set; }
        public string? Izmenen { get; set; }
        public string? NachaloKalendar { get; set; }
        public string? KonetsKalendar { get; set; }
        public int? Param { get; set; } //Страховочный параметр
        public string? NachaloParam { set; get; } //Страховочный параметр
        public string? KonetsParam { set; get; } //Страховочный параметр
        public string? Opisanie { get; set; }
        public int? SchetchikParam { get; set; }    //Внутренний параметр на сервере: счетчик корректировок графика
        public int? Confirmed { set; get; } //0 - пользователь не подтвердил; 1 - пользователь подтвердил
        public string? VchodData { set; get; }

        /// <summary>
        /// UserAccountId and EmployeeId are non-nullable, so a Booking that was never filled in
        /// holds 0 in both.
        /// </summary>
        public int UserAccountId { set; get; }
        public int EmployeeId { set; get; }
        public string? TelefUser { set; get; } //Номер телефона подписчика
        /// <summary>
        /// As a non-nullable DateTime, DateTimeDelete holds DateTime.MinValue until something sets
        /// it.
        /// </summary>
        public DateTime DateTimeDelete { set; get; } //Поле на сервере
        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != this.GetType())
                return false;
            else
            {
                Booking p = (Booking)obj;
                // Uses the same null-aware Guid? comparison as UserAccount.Equals, so two bookings
                // without a Unikal are equal.
                return Unikal == (p.Unikal);
            }
        }
        public override int GetHashCode()
        {
            return Unikal.GetHashCode();
        }
    }

    /// <summary>
    /// Графики в базе серверной.
    /// </summary>
    [Table("gp")]
    public class Organization
    {
        /// <summary>
        /// sqlite-net maps Organization to table gp. Unlike the auto-keyed tables it declares no
        /// PrimaryKey attribute, and AuId is a separate int beside Id.
        /// </summary>
        public int Id { get; set; }
        public int AuId { set; get; }
        public Guid Unikal { get; set; }
        public string? Sozdan { get; set; }
        public string? Izmenen { get; set; }
        public string? NazvaniePre { get; set; }
        public string? NazvanieStr { get; set; }
        public string? NazvanieBri { get; set; }
        public string? Adress { get; set; }
        public string? Opisanie { get; set; }
        public int Aktual { get; set; }            //0 - график устарел; 1 - график актуален
        public int Dostup { get; set; }            //0 - график может использовать любой зарегистрированный; 1 - только для своих
        public string? Avtor { get; set; }
        public Guid Preemnik { get; set; }         //Node графика
        public string? Otschet { get; set; }
        public string? Okonchan { get; set; }
        public int? Loads { get; set; }          //Количество загрузок графика на клиентах
        public int? Reiting { set; get; } //Количество положительных оценок на сайте (каждый раз пересчитывается)
        public int DenPoShab { get; set; }          //0-вахта, 1-сутки
        public string? ShNazvanie { get; set; }
        public string? ShOpisanie { get; set; }
        public int KDnei { get; set; }       //Количество дней в массиве
        public int KBrigad { get; set; }     //0-1 Количество браигад в колонках без учета разделителей
        public int KSmen { get; set; }       //1-31 Количество смен в строках без учета разделителей
        /// <summary>
        /// Massiv is stored as given; nothing here checks its length against KDnei, KBrigad or
        /// KSmen.
        /// </summary>
        public string? Massiv { get; set; }  //"fbcde"    /закодированный массив символов
        public int ShiftKindId { get; set; }

        /// <summary>
        /// Unlike every other type in this file, Organization compares by Preemnik, not Unikal. Two
        /// organizations with different Unikal values but the same Preemnik count as one item in a
        /// set or dictionary, and changing Preemnik while the object is stored there breaks lookup.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != this.GetType())
                return false;
            else
            {
                Organization p = (Organization)obj;
                return Preemnik == (p.Preemnik);
            }
        }
        public override int GetHashCode()
        {
            // This must stay on Preemnik to match Equals; hashing Unikal instead would let equal
            // objects fall into different buckets.
            return Preemnik.GetHashCode();
        }
    }

    /// <summary>
    /// Смены в базе серверной
    /// </summary>
    [Table("smp")]
    public class OrganizationShift
    {
        /// <summary>
        /// OrganizationShift repeats Shift's fields, with Den in place of DayNumber and
        /// OrganizationId in place of the two work group ints.
        /// </summary>
        public int Id { get; set; }
        public Guid Unikal { set; get; }
        public string? Sozdan { get; set; }
        public string? Izmenen { get; set; }
        public string? Nazvanie { get; set; }
        public string? NazvanieKrat { get; set; }
        public string? Tsvet { get; set; }
        public int Den { get; set; } //Номер дня смены
        public string? Nachalo { get; set; }
        public int NachaloGal { get; set; }
        public string? Konets { get; set; }
        public int KonetsGal { get; set; }
        public int Nomer { get; set; }
        /// <summary>
        /// Pereriv and Instruktag are int? here, so they may be null on rows read back, and code
        /// copying them into Shift's int fields must pick a value for null.
        /// </summary>
        public int? Pereriv { get; set; }
        public string? PererivNachalo { get; set; }
        public int? Instruktag { get; set; } //1:если есть инструктаж перед сменой
        public string? InstruktagNachalo { get; set; }
        public int OrganizationId { get; set; }
        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != this.GetType())
                return false;
            else
            {
                OrganizationShift p = (OrganizationShift)obj;
                return Unikal == (p.Unikal);
            }
        }
        public override int GetHashCode()
        {
            return Unikal.GetHashCode();
        }
    }

    /// <summary>
    /// Бригады в базе серверной.
    /// </summary>
    [Table("bp")]
    public class OrganizationUnit
    {
        public int Id { get; set; }
        public Guid Unikal { set; get; }
        public string? Sozdan { get; set; }
        public string? Izmenen { get; set; }
        public string? Nazvanie { get; set; }
        public int Nomer { get; set; }
        /// <summary>
        /// OrganizationId is this unit's only link to an Organization; no constraint is declared.
        /// </summary>
        public int OrganizationId { get; set; }

        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != this.GetType())
                return false;
            else
            {
                OrganizationUnit p = (OrganizationUnit)obj;
                return Unikal == (p.Unikal);
            }
        }
        public override int GetHashCode()
        {
            return Unikal.GetHashCode();
        }
    }

    [Table("vp")]
    public class OrganizationDayOff
    {
        public int Id { get; set; }
        public Guid Unikal { set; get; }
        public string? Sozdan { get; set; }
        public string? Izmenen { get; set; }
        /// <summary>
        /// DayNumber is int? here while DayOff.DayNumber is int, so converting between the two
        /// needs a value for null.
        /// </summary>
        public int? DayNumber { get; set; }
        public int OrganizationId { get; set; }
        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != this.GetType())
                return false;
            else
            {
                OrganizationDayOff p = (OrganizationDayOff)obj;
                return Unikal == (p.Unikal);
            }
        }
        public override int GetHashCode()
        {
            return Unikal.GetHashCode();
        }
    }

    /// <summary>
    /// Производственные календари в базе серверной
    /// </summary>
    [Table("prp")]
    public class OrganizationHoliday
    {
        public int Id { get; set; }
        public Guid Unikal { set; get; }
        public string? Sozdan { get; set; }
        public string? Izmenen { get; set; }
        public string? Data { get; set; }
        /// <summary>
        /// This type names the field Tip where Holiday uses Kind. Here it and Vichodnoi are
        /// nullable, while in Holiday both are plain ints.
        /// </summary>
        public int? Tip { get; set; } //0:производственный, 1:выходной
        public string? Nazvanie { get; set; }
        public string? Opisanie { get; set; }
        public int? Vichodnoi { get; set; } //0 - да, выходной; 1 - нет, рабочий
        public int OrganizationId { get; set; }
        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != this.GetType())
                return false;
            else
            {
                OrganizationHoliday p = (OrganizationHoliday)obj;
                return Unikal == (p.Unikal);
            }
        }
        public override int GetHashCode()
        {
            return Unikal.GetHashCode();
        }
    }
     /// <summary>
     /// Касяндарь в базе серверной
     /// </summary>
    [Table("ka")]
	public class CalendarYear
	{
		public int Id { get; set; }
		public Guid Unikal { set; get; }
		/// <summary>
		/// Year, Kind and Param are all nullable, so a CalendarYear row can exist with no year set.
		/// </summary>
		public int? Year { get; set; }
        public string? Country { get; set; }
		public int? Kind { get; set; } //0:производственный, 1:выходной
		public string? Nazvanie { get; set; }
		public string? Opisanie { get; set; }
		public int? Param { get; set; } //Доп параметр
        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != this.GetType())
                return false;
            else
            {
                CalendarYear p = (CalendarYear)obj;
                return Unikal == (p.Unikal);
            }
        }
        public override int GetHashCode()
        {
            return Unikal.GetHashCode();
        }
    }
    /// <summary>
    /// Дни в календаре в базе серверной
    /// </summary>
	[Table("kd")]
	public class CalendarDay
    {
        public int Id { get; set; }
        public Guid Unikal { set; get; }
        /// <summary>
        /// Data is text, so ordering calendar days by it is string ordering, not date ordering.
        /// </summary>
        public string? Data { get; set; }
        public int? Tip { get; set; } //0:производственный, 1:выходной
        public int? Vichodnoi { get; set; } //0 - да, выходной; 1 - нет, рабочий
        public string? Nazvanie { get; set; }
        public string? Opisanie { get; set; }
        /// <summary>
        /// A CalendarDay belongs to a year only through this int, and nothing checks that a
        /// CalendarYear with that Id exists.
        /// </summary>
        public int CalendarYearId { get; set; }
        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != this.GetType())
                return false;
            else
            {
                CalendarDay p = (CalendarDay)obj;
                return Unikal == (p.Unikal);
            }
        }
        public override int GetHashCode()
        {
            return Unikal.GetHashCode();
        }
    }

	/// <summary>
	/// Токен авторизации
	/// </summary>
	public class TokenAut
    {
        /// <summary>
        /// TokenAut does not override Equals, so two tokens holding the same values are still
        /// different objects under Equals and in collections.
        /// </summary>
        public string? access_token { get; set; }
        public string? UserId { get; set; }
        public string? UserParam { get; set; }
    }

}
