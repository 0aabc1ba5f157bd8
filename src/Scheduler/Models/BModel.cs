/*
 * Stores and maintains ten SQLite tables (brigades, work groups, assignments, holidays, employees,
 * shift patterns, shift kinds, shifts, scheduled shifts and days off) through one BModel instance.
 * The instance opens a synchronous and an asynchronous connection to the same database file, each
 * created on first use. Every entity type has add, edit, list and delete methods in async and
 * blocking forms, returning either a List or an ObservableCollection, and after each write the
 * matching cached property is reloaded through App.BModelRepo. Edits look the stored row up again
 * by a key and copy the incoming fields onto it before updating, and deleting a work group,
 * employee or shift kind first deletes rows tied to it by key fields. No method lets an exception
 * reach its caller: failures are caught and only recorded in StatusMessage.
 */
using SQLite;
using System;
using Microsoft.Extensions.DependencyInjection;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Security.Cryptography;
using System.Linq;
using System.ComponentModel.Design;
using AldeNor;


namespace Scheduler.Models;
/// <summary>
/// Holds both connections, the database path and the cached result lists. A caller only has to
/// construct it with a path; any public method may be called first, because each one opens its own
/// connection on demand.
/// </summary>
public class BModel
{

    /// <summary>
    /// Stays null until the first async method runs InitAsync. Once it is set, that also means the
    /// ten tables have been created or updated through this connection, which is why InitAsync
    /// checks it.
    /// </summary>
    public SQLiteAsyncConnection? connAsync;
    /// <summary>
    /// Stays null until the first blocking method runs Init. It is independent of connAsync, so a
    /// program that uses both kinds of method holds two open connections to the same file.
    /// </summary>
    public SQLiteConnection? conn;
    /// <summary>
    /// Set only by the constructor and read by both initialisers, so the async and the blocking
    /// connection always open the same database file.
    /// </summary>
    string _dbPath;

    /// <summary>
    /// Plain-list caches, one per table. Each is assigned only after a successful add, edit or
    /// delete of its type, never by the GetAll list methods, so it stays null until the first write
    /// through this instance. If the reload after a write fails, it becomes an empty list.
    /// </summary>
    public List<Brigade> BList { get; set; }
    public List<WorkGroup> GList { get; set; }
    public List<Assignment> PList { get; set; }
    public List<Holiday> PrList { get; set; }
    public List<Employee> SList { get; set; }
    public List<ShiftPattern> ShList { get; set; }
    public List<ShiftKind> ShtList { get; set; }
    public List<Shift> SmList { get; set; }
    public List<ScheduledShift> SmoList { get; set; }
    public List<DayOff> VList { get; set; }

    /// <summary>
    /// Observable caches. Unlike the plain lists, these are also replaced by every GetAll…Ob call,
    /// always with a brand-new collection rather than by changing the old one in place, so a view
    /// still holding an earlier instance keeps showing the earlier contents.
    /// </summary>
    public ObservableCollection<Brigade> BListOb { get; set; }
    public ObservableCollection<WorkGroup> GListOb { get; set; }
    public ObservableCollection<Assignment> PListOb { get; set; }
    public ObservableCollection<Holiday> PrListOb { get; set; }
    public ObservableCollection<Employee> SListOb { get; set; }
    public ObservableCollection<ShiftPattern> ShListOb { get; set; }
    public ObservableCollection<ShiftKind> ShtListOb { get; set; }
    public ObservableCollection<Shift> SmListOb { get; set; }
    public ObservableCollection<ScheduledShift> SmoListOb { get; set; }
    public ObservableCollection<DayOff> VListOb { get; set; }

    /// <summary>
    /// Written only in catch blocks and never cleared after a success. It therefore holds the text
    /// of the most recent failure (a Russian description followed by the exception message), or
    /// null if nothing has failed yet.
    /// </summary>
    public string StatusMessage { get; set; }

    /// <summary>
    /// Opens the async connection on the first call and then creates each of the ten tables.
    /// SQLite-net's CreateTableAsync creates a missing table and adds any columns the class has
    /// that the table lacks, leaving existing rows in place. Every async data method awaits this
    /// before it touches connAsync.
    /// </summary>
    async Task InitAsync()
    {
        // The early return limits table creation to once per instance: an existing connection
        // object is taken to mean the tables are already in place.
        if (connAsync != null)
            return;

        // The file path is the one given to the constructor; Init opens the same file separately
        // for the blocking methods.
        connAsync = new SQLiteAsyncConnection(_dbPath);
        await connAsync.CreateTableAsync<Brigade>();
        await connAsync.CreateTableAsync<WorkGroup>();
        await connAsync.CreateTableAsync<Assignment>();
        await connAsync.CreateTableAsync<Holiday>();
        await connAsync.CreateTableAsync<Employee>();
        await connAsync.CreateTableAsync<ShiftPattern>();
        await connAsync.CreateTableAsync<ShiftKind>();
        await connAsync.CreateTableAsync<Shift>();
        await connAsync.CreateTableAsync<ScheduledShift>();
        await connAsync.CreateTableAsync<DayOff>();
    }

    /// <summary>
    /// Blocking twin of InitAsync: opens conn on first use and creates or updates the same ten
    /// tables. A table added to the model must be added here, in InitAsync and in ReloadBaza alike,
    /// or one of the two connections will find it absent.
    /// </summary>
    void Init()
    {
        if (conn != null)
            return;

        conn = new SQLiteConnection(_dbPath);
        conn.CreateTable<Brigade>();
        conn.CreateTable<WorkGroup>();
        conn.CreateTable<Assignment>();
        conn.CreateTable<Holiday>();
        conn.CreateTable<Employee>();
        conn.CreateTable<ShiftPattern>();
        conn.CreateTable<ShiftKind>();
        conn.CreateTable<Shift>();
        conn.CreateTable<ScheduledShift>();
        conn.CreateTable<DayOff>();
    }

    #region Обработка бригад

    /// <summary>
    /// Only stores the path and opens nothing. Constructing a BModel cannot fail on a bad path;
    /// such an error appears later, in StatusMessage, when the first data method tries to connect.
    /// </summary>
    public BModel(string dbPath)
    {
        _dbPath = dbPath;
    }

    /// <summary>
    /// Inserts the brigade through the async connection, then reloads the plain brigade list
    /// through App.BModelRepo into BList. A failed insert jumps straight to the catch, so BList
    /// keeps its previous value.
    /// </summary>
    public async Task AddBAsync(Brigade BNew) //Добавление бригады в базу данных
    {
        try
        {
            await InitAsync();

            // The null check throws inside the try, so the insert is never attempted with a null
            // row.
            if (BNew == null)
                throw new Exception("Требуется не пустое значение бригада");

            await connAsync.InsertAsync(BNew);
            // The refresh goes through App.BModelRepo rather than this object's own method. That
            // read returns an empty list when it fails, so BList would then become empty rather
            // than keep stale rows.
            BList = await App.BModelRepo.GetAllBAsync();
        }
        catch (Exception ex)
        {
            // Errors are swallowed here: the caller's await still completes normally, and the only
            // way to learn that the brigade was not saved is to read StatusMessage.
            this.StatusMessage = string.Format("Ошибка добавления бригады {0}. Error: {1}", BNew.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Updates a stored brigade in three steps: load every brigade, pick the one whose BrigadeKey
    /// equals the argument's, then copy nine fields onto it and write it back. BrigadeKey itself is
    /// not copied, so the stored key never changes through this method.
    /// </summary>
    public async Task EditBAsync(Brigade BEdit) //Редактирование бригады в базе данных
    {
        try
        {
            await InitAsync();

            if (BEdit == null)
                throw new Exception("Требуется не пустое значение бригада");

            // Single needs exactly one match. With no brigade of that BrigadeKey, or with two of
            // them (say both have key 7), it throws InvalidOperationException; the catch records
            // it and no row is updated.
            Brigade BListEd = (await App.BModelRepo.GetAllBAsync()).Where(todo => todo.BrigadeKey == BEdit.BrigadeKey).Single();
            BListEd.Unikal = BEdit.Unikal;
            BListEd.Sozdan = BEdit.Sozdan;
            BListEd.Izmenen = BEdit.Izmenen;
            BListEd.Nazvanie = BEdit.Nazvanie;
            BListEd.IsOwn = BEdit.IsOwn;
            BListEd.WorkGroupId = BEdit.WorkGroupId;
            BListEd.Nomer = BEdit.Nomer;
            BListEd.WorkGroupRef = BEdit.WorkGroupRef;
            // Id is overwritten as well. SQLite-net's UpdateAsync finds the row to change by the
            // class's primary key column, so that column must still name the intended row after
            // this copy.
            BListEd.Id = BEdit.Id;

            // Writes the stored object, now carrying the caller's values, rather than the caller's
            // object. Fields of the stored row that are not copied above therefore keep their
            // database values.
            await connAsync.UpdateAsync(BListEd);

            // Re-reading after the update puts freshly stored values into BList instead of the
            // in-memory object that was just edited.
            List<Brigade> BListVr = await App.BModelRepo.GetAllBAsync();
            BList = BListVr;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования бригады {0}. Error: {1}", BEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Returns every brigade row with no filter or sort. It does not touch BList. On any error it
    /// records the message and returns a new empty list, so an empty table and a failed read can
    /// only be told apart through StatusMessage.
    /// </summary>
    public async Task<List<Brigade>> GetAllBAsync() //Получение списка бригад из базы данных
    {
        try
        {
            await InitAsync();

            var listB = await connAsync.Table<Brigade>().ToListAsync();

            return listB;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка загрузки данных бригад. {0}", ex.Message);
        }

        return new List<Brigade>();
    }

    /// <summary>
    /// Removes only this brigade row, which SQLite-net's DeleteAsync finds by the object's primary
    /// key. Assignments pointing at the brigade through BrigadeId are removed only when the
    /// brigade's whole work group is deleted through DeleteGAsync.
    /// </summary>
    public async Task DeleteBAsync(Brigade BDelete) //Удаление бригады из базы данных
    {
        try
        {
            await InitAsync();

            if (BDelete == null)
                throw new Exception("Требуется не пустое значение бригада");

            // The object only needs its primary key set correctly; the other field values are not
            // compared with the stored row.
            await connAsync.DeleteAsync(BDelete);
            // The brigade list is reloaded only after a successful delete; when the delete throws,
            // BList keeps its earlier contents.
            BList = await App.BModelRepo.GetAllBAsync();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка удаления бригады {0}. Error: {1}", BDelete.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking counterpart of AddBAsync, using conn. It runs on the calling thread, so calling it
    /// from the UI thread stalls the interface for the insert and for the full table reload that
    /// follows.
    /// </summary>
    public void AddB(Brigade BNew) //Добавление бригады в базу данных
    {
        try
        {
            Init();

            // Rejects a null brigade before Init's connection is used for any write.
            if (BNew == null)
                throw new Exception("Требуется не пустое значение бригада");

            conn.Insert(BNew);
            // Uses App.BModelRepo's blocking GetAllB, so this whole method stays synchronous from
            // insert to refresh.
            BList = App.BModelRepo.GetAllB();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка добавления бригады {0}. Error: {1}", BNew.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Same look-up, copy and update sequence as EditBAsync, but on the blocking connection. Each
    /// edit costs one full read of the brigade table before the update and another one after it.
    /// </summary>
    public void EditB(Brigade BEdit) //Редактирование бригады в базе данных
    {
        try
        {
            Init();

            if (BEdit == null)
                throw new Exception("Требуется не пустое значение бригада");

            // Matches on BrigadeKey; zero or several matches make Single throw, and the edit is
            // then dropped with only a StatusMessage entry to show for it.
            Brigade BListEd = (App.BModelRepo.GetAllB()).Where(todo => todo.BrigadeKey == BEdit.BrigadeKey).Single();
            BListEd.Unikal = BEdit.Unikal;
            BListEd.Sozdan = BEdit.Sozdan;
            BListEd.Izmenen = BEdit.Izmenen;
            BListEd.Nazvanie = BEdit.Nazvanie;
            BListEd.IsOwn = BEdit.IsOwn;
            BListEd.WorkGroupId = BEdit.WorkGroupId;
            BListEd.Nomer = BEdit.Nomer;
            BListEd.WorkGroupRef = BEdit.WorkGroupRef;
            BListEd.Id = BEdit.Id;

            // Update writes every mapped column of the stored object, including the nine fields
            // just copied.
            conn.Update(BListEd);

            BList = App.BModelRepo.GetAllB();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования бригады {0}. Error: {1}", BEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking read of the whole brigade table in the order SQLite returns it. On failure it
    /// returns a fresh empty list and does not touch BList.
    /// </summary>
    public List<Brigade> GetAllB() //Получение списка бригады из базы данных
    {
        try
        {
            Init();

            var listB = conn.Table<Brigade>().ToList();

            return listB;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка загрузки данных бригад. {0}", ex.Message);
        }

        return new List<Brigade>();
    }

    /// <summary>
    /// Blocking delete of one brigade row by its primary key. Its assignments stay in the table;
    /// only DeleteG and its variants remove them, and only as part of removing the brigade's work
    /// group.
    /// </summary>
    public void DeleteB(Brigade BDelete) //Удаление бригады из базы данных
    {
        try
        {
            Init();

            if (BDelete == null)
                throw new Exception("Требуется не пустое значение бригада");

            conn.Delete(BDelete);
            // The reload runs only when Delete succeeded, so after an error BList still lists the
            // brigade.
            BList = App.BModelRepo.GetAllB();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка удаления бригады {0}. Error: {1}", BDelete.Unikal.ToString(), ex.Message);
        }
    }

    #endregion

    #region Обработка графиков

    /// <summary>
    /// Inserts a work group on the async connection and reloads GList through App.BModelRepo. No
    /// related rows (shifts, days off, brigades) are created here; they are inserted separately
    /// with their own WorkGroupId.
    /// </summary>
    public async Task AddGAsync(WorkGroup GNew) //Добавление графика в базу данных
    {
        try
        {
            await InitAsync();

            if (GNew == null)
                throw new Exception("Требуется не пустое значение график");

            // After a constraint violation or I/O error here, the refresh is skipped and GList
            // keeps its earlier value.
            await connAsync.InsertAsync(GNew);
            GList = await App.BModelRepo.GetAllGAsync();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка добавления графика {0}. Error: {1}", GNew.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Looks up the stored work group by WorkGroupKey and copies twenty-one fields onto it. These
    /// include the pattern and kind fields stored on the work group itself (ShiftPatternId,
    /// ShNazvanie, ShOpisanie, DayCount, KBrigad, KSmen, Massiv, ShiftKindId, ShtNazvanie,
    /// ShtOpisanie); no method in this class copies later pattern edits into them.
    /// </summary>
    public async Task EditGAsync(WorkGroup GEdit) //Редактирование графика в базе данных
    {
        try
        {
            await InitAsync();

            if (GEdit == null)
                throw new Exception("Требуется не пустое значение график");

            // Loads every work group just to find one. Single throws when the WorkGroupKey is
            // absent or duplicated, which ends the edit with nothing written.
            WorkGroup GListEd = (await App.BModelRepo.GetAllGAsync()).Where(todo => todo.WorkGroupKey == GEdit.WorkGroupKey).Single();
            GListEd.Unikal = GEdit.Unikal;
            GListEd.Sozdan = GEdit.Sozdan;
            GListEd.Izmenen = GEdit.Izmenen;
            GListEd.Nazvanie = GEdit.Nazvanie;
            GListEd.Opisanie = GEdit.Opisanie;
            GListEd.IsOwn = GEdit.IsOwn;
            GListEd.Avtor = GEdit.Avtor;
            GListEd.Otschet = GEdit.Otschet;
            GListEd.DenPoShab = GEdit.DenPoShab;
            GListEd.ShiftPatternId = GEdit.ShiftPatternId;
            GListEd.ShNazvanie = GEdit.ShNazvanie;
            GListEd.ShOpisanie = GEdit.ShOpisanie;
            GListEd.DayCount = GEdit.DayCount;
            GListEd.KBrigad = GEdit.KBrigad;
            GListEd.KSmen = GEdit.KSmen;
            GListEd.Massiv = GEdit.Massiv;
            GListEd.ShiftKindId = GEdit.ShiftKindId;
            GListEd.ShtNazvanie = GEdit.ShtNazvanie;
            GListEd.ShtOpisanie = GEdit.ShtOpisanie;
            GListEd.Id = GEdit.Id;
            // UserAccountId is the last field copied; WorkGroupKey is not copied, so the key the
            // row was found by stays as stored.
            GListEd.UserAccountId = GEdit.UserAccountId;

            // The update is keyed by SQLite-net on the primary key of the stored object, which
            // after the copy holds the caller's Id value.
            await connAsync.UpdateAsync(GListEd);

            List<WorkGroup> GListVr = await App.BModelRepo.GetAllGAsync();
            GList = GListVr;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования графика {0}. Error: {1}", GEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Reads every work group with no filter. On error it returns a new empty list and leaves GList
    /// alone, so callers must check StatusMessage to tell a failure from an empty table.
    /// </summary>
    public async Task<List<WorkGroup>> GetAllGAsync()//Получение списка графиков из базы данных
    {
        try
        {
            await InitAsync();

            var listG = await connAsync.Table<WorkGroup>().ToListAsync();

            return listG;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка загрузки данных графиков. {0}", ex.Message);
        }

        return new List<WorkGroup>();
    }

    /// <summary>
    /// Deletes a work group and everything tied to it. First go holidays, days off and shifts whose
    /// WorkGroupId equals its WorkGroupKey, then each brigade with that WorkGroupId together with
    /// its assignments, and finally the work group row. For WorkGroupKey 4 with two brigades, the
    /// assignment table is read twice, once per brigade.
    /// </summary>
    public async Task DeleteGAsync(WorkGroup GDelete) //Удаление графика из базы данных
    {
        try
        {
            await InitAsync();

            // The null check comes before any related-row query, so nothing is deleted for a null
            // work group.
            if (GDelete == null)
                throw new Exception("Требуется не пустое значение график");

            // Удаление связанных  Prs

            var ListPr = (await App.BModelRepo.GetAllPrAsync()).Where(todo => todo.WorkGroupId == GDelete.WorkGroupKey);
            // The filter is lazy, but it runs over a list already read into memory, so deleting
            // rows inside the loop does not disturb the iteration.
            foreach (var item in ListPr)
            {
                // Each holiday row is deleted by its own primary key, one statement per row.
                await connAsync.DeleteAsync(item);
            }

            //Удаление связанных  Vs


            var ListV = (await App.BModelRepo.GetAllVAsync()).Where(todo => todo.WorkGroupId == GDelete.WorkGroupKey);
            // Days off are matched on the same WorkGroupId to WorkGroupKey link as holidays and
            // are deleted one by one.
            foreach (var item in ListV)
            {
                await connAsync.DeleteAsync(item);
            }

            //Удаление связанных  Sms

            var ListSm = (await App.BModelRepo.GetAllSmAsync()).Where(todo => todo.WorkGroupId == GDelete.WorkGroupKey);
            // Shifts of the work group are removed here. Scheduled shifts are tied to employees,
            // not work groups, so they are untouched by this method.
            foreach (var item in ListSm)
            {
                await connAsync.DeleteAsync(item);
            }

            //Удаление связанных  Bs

            var ListB = (await App.BModelRepo.GetAllBAsync()).Where(todo => todo.WorkGroupId == GDelete.WorkGroupKey);
            // Each brigade of the work group is removed together with its assignments, matched on
            // BrigadeId equal to the brigade's BrigadeKey. The assignments go first so that none
            // is left pointing at a brigade that no longer exists.
            foreach (var itemB in ListB)
            {
                //Удаление связанных  Ps

                var ListP = (await App.BModelRepo.GetAllPAsync()).Where(todo => todo.BrigadeId == itemB.BrigadeKey);
                // The assignment table is read afresh for every brigade: a work group with 3
                // brigades causes 3 full reads of it.
                foreach (var item in ListP)
                {
                    await connAsync.DeleteAsync(item);
                }

                // The brigade is deleted only after all of its assignments have gone.
                await connAsync.DeleteAsync(itemB);
            }

            // The work group row goes last, after every dependent. Each DeleteAsync commits on its
            // own, so an error part-way leaves the rows already deleted gone and the work group
            // still present, with the error in StatusMessage.
            await connAsync.DeleteAsync(GDelete);

            // Only GList is refreshed; the cached holiday, day-off, shift, brigade and assignment
            // lists are not reloaded here and may still list rows that were just removed.
            GList = await App.BModelRepo.GetAllGAsync();
        }
        catch (Exception ex)
        {
            // Any error during the cascade ends here, and the remaining dependent rows and the
            // work group are not deleted.
            this.StatusMessage = string.Format("Ошибка удаления графика {0}. Error: {1}", GDelete.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking insert of a work group followed by a reload of GList through App.BModelRepo's
    /// GetAllG.
    /// </summary>
    public void AddG(WorkGroup GNew) //Добавление графика в базу данных
    {
        try
        {
            Init();

            if (GNew == null)
                throw new Exception("Требуется не пустое значение график");

            conn.Insert(GNew);
            GList = App.BModelRepo.GetAllG();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка добавления графика {0}. Error: {1}", GNew.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking version of EditGAsync: one full read to find the row by WorkGroupKey, a copy of the
    /// same twenty-one fields, the update, then a second full read into GList.
    /// </summary>
    public void EditG(WorkGroup GEdit) //Редактирование графика в базе данных
    {
        try
        {
            Init();

            if (GEdit == null)
                throw new Exception("Требуется не пустое значение график");

            // Single fails on a missing or duplicated WorkGroupKey; the failure is caught below
            // and no update happens.
            WorkGroup GListEd = (App.BModelRepo.GetAllG()).Where(todo => todo.WorkGroupKey == GEdit.WorkGroupKey).Single();
            GListEd.Unikal = GEdit.Unikal;
            GListEd.Sozdan = GEdit.Sozdan;
            GListEd.Izmenen = GEdit.Izmenen;
            GListEd.Nazvanie = GEdit.Nazvanie;
            GListEd.Opisanie = GEdit.Opisanie;
            GListEd.IsOwn = GEdit.IsOwn;
            GListEd.Avtor = GEdit.Avtor;
            GListEd.Otschet = GEdit.Otschet;
            GListEd.DenPoShab = GEdit.DenPoShab;
            GListEd.ShiftPatternId = GEdit.ShiftPatternId;
            GListEd.ShNazvanie = GEdit.ShNazvanie;
            GListEd.ShOpisanie = GEdit.ShOpisanie;
            GListEd.DayCount = GEdit.DayCount;
            GListEd.KBrigad = GEdit.KBrigad;
            GListEd.KSmen = GEdit.KSmen;
            GListEd.Massiv = GEdit.Massiv;
            GListEd.ShiftKindId = GEdit.ShiftKindId;
            GListEd.ShtNazvanie = GEdit.ShtNazvanie;
            GListEd.ShtOpisanie = GEdit.ShtOpisanie;
            GListEd.Id = GEdit.Id;
            GListEd.UserAccountId = GEdit.UserAccountId;

            // conn.Update finds the row by the primary key value now held in the stored object.
            conn.Update(GListEd);

            GList = App.BModelRepo.GetAllG();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования графика {0}. Error: {1}", GEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking read of all work groups; returns a fresh empty list on error and does not assign
    /// GList.
    /// </summary>
    public List<WorkGroup> GetAllG() //Получение списка графики из базы данных
    {
        try
        {
            Init();

            var listG = conn.Table<WorkGroup>().ToList();

            return listG;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка загрузки данных графиков. {0}", ex.Message);
        }

        return new List<WorkGroup>();
    }

    /// <summary>
    /// Blocking cascade delete, in the same order as DeleteGAsync: holidays, days off and shifts of
    /// the work group, then each brigade after its assignments, then the work group row.
    /// </summary>
    public void DeleteG(WorkGroup GDelete) //Удаление графика из базы данных
    {
        try
        {
            Init();

            if (GDelete == null)
                throw new Exception("Требуется не пустое значение график");

            // Удаление связанных  Prs

            var ListPr = (App.BModelRepo.GetAllPr()).Where(todo => todo.WorkGroupId == GDelete.WorkGroupKey);
            // Holidays whose WorkGroupId equals this WorkGroupKey are removed first; the list
            // being filtered was read before the loop, so the deletions do not affect it.
            foreach (var item in ListPr)
            {
                conn.Delete(item);
            }

            //Удаление связанных  Vs


            var ListV = (App.BModelRepo.GetAllV()).Where(todo => todo.WorkGroupId == GDelete.WorkGroupKey);
            // Days off of the work group go next, matched on the same key pair.
            foreach (var item in ListV)
            {
                conn.Delete(item);
            }

            //Удаление связанных  Sms

            var ListSm = (App.BModelRepo.GetAllSm()).Where(todo => todo.WorkGroupId == GDelete.WorkGroupKey);
            // Shifts of the work group are removed before its brigades.
            foreach (var item in ListSm)
            {
                conn.Delete(item);
            }

            //Удаление связанных  Bs

            var ListB = (App.BModelRepo.GetAllB()).Where(todo => todo.WorkGroupId == GDelete.WorkGroupKey);
            // Brigades are matched on WorkGroupId. Each one's assignments are removed before the
            // brigade itself.
            foreach (var itemB in ListB)
            {
                //Удаление связанных  Ps

                var ListP = (App.BModelRepo.GetAllP()).Where(todo => todo.BrigadeId == itemB.BrigadeKey);
                // The assignments table is reread for each brigade and filtered on BrigadeId equal
                // to the brigade's BrigadeKey.
                foreach (var item in ListP)
                {
                    conn.Delete(item);
                }

                // Deleting the brigade after its assignments keeps any interruption from leaving
                // assignments without their brigade.
                conn.Delete(itemB);
            }

            // The parent row is removed last. Every earlier Delete has already been committed, so
            // an exception here leaves the work group with none of its dependents.
            conn.Delete(GDelete);
            GList = App.BModelRepo.GetAllG();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка удаления графика {0}. Error: {1}", GDelete.Unikal.ToString(), ex.Message);
        }
    }

    #endregion

    #region Обработка переводов

    /// <summary>
    /// Inserts an assignment (the link between EmployeeId and BrigadeId with its Otschet and
    /// Okonchan values) and reloads PList through App.BModelRepo. No check is made here that the
    /// employee or brigade it names exists.
    /// </summary>
    public async Task AddPAsync(Assignment PNew) //Добавление перевода в базу данных
    {
        try
        {
            await InitAsync();

            if (PNew == null)
                throw new Exception("Требуется не пустое значение перевод");

            await connAsync.InsertAsync(PNew);

            // Runs only after a successful insert; a failed reload stores an empty list in PList.
            PList = await App.BModelRepo.GetAllPAsync();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка добавления перевода {0}. Error: {1}", PNew.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Finds the stored assignment by AssignmentKey and copies thirteen fields onto it, including
    /// both link ids and the EmployeeRef and BrigadeRef fields, before writing it back. Changing
    /// EmployeeId or BrigadeId here moves the assignment to another employee or brigade.
    /// </summary>
    public async Task EditPAsync(Assignment PEdit) //Редактирование перевода в базе данных
    {
        try
        {
            await InitAsync();

            if (PEdit == null)
                throw new Exception("Требуется не пустое значение перевод");

            // Single on AssignmentKey: an absent or repeated key throws, the catch records it, and
            // the update below never runs.
            Assignment PListEd = (await App.BModelRepo.GetAllPAsync()).Where(todo => todo.AssignmentKey == PEdit.AssignmentKey).Single();
            PListEd.Unikal = PEdit.Unikal;
            PListEd.Sozdan = PEdit.Sozdan;
            PListEd.Izmenen = PEdit.Izmenen;
            PListEd.EmployeeId = PEdit.EmployeeId;
            PListEd.BrigadeId = PEdit.BrigadeId;
            PListEd.Otschet = PEdit.Otschet;
            PListEd.Okonchan = PEdit.Okonchan;
            PListEd.IsOwn = PEdit.IsOwn;
            PListEd.Opisanie = PEdit.Opisanie;
            PListEd.Kind = PEdit.Kind;
            PListEd.EmployeeRef = PEdit.EmployeeRef;
            PListEd.BrigadeRef = PEdit.BrigadeRef;
            PListEd.Id = PEdit.Id;

            // Writes the stored object, with the copied values, by its primary key.
            await connAsync.UpdateAsync(PListEd);

            List<Assignment> PListVr = await App.BModelRepo.GetAllPAsync();
            PList = PListVr;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования перевода {0}. Error: {1}", PEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Reads the full assignment table. The cascade deletes for work groups and employees call this
    /// through App.BModelRepo to find the rows they remove. On failure it yields an empty list, so
    /// those cascades then find nothing to remove.
    /// </summary>
    public async Task<List<Assignment>> GetAllPAsync() //Получение списка переводов из базы данных
    {
        try
        {
            await InitAsync();

            var listP = await connAsync.Table<Assignment>().ToListAsync();

            return listP;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка загрузки данных переводов. {0}", ex.Message);
        }

        return new List<Assignment>();
    }

    /// <summary>
    /// Deletes one assignment by primary key and reloads PList. Nothing depends on assignments, so
    /// no further rows are touched.
    /// </summary>
    public async Task DeletePAsync(Assignment PDelete) //Удаление перевода из базы данных
    {
        try
        {
            await InitAsync();

            if (PDelete == null)
                throw new Exception("Требуется не пустое значение перевод");

            await connAsync.DeleteAsync(PDelete);
            PList = await App.BModelRepo.GetAllPAsync();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка удаления перевода {0}. Error: {1}", PDelete.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking insert of an assignment, then a blocking reload of PList.
    /// </summary>
    public void AddP(Assignment PNew) //Добавление перевода в базу данных
    {
        try
        {
            Init();

            if (PNew == null)
                throw new Exception("Требуется не пустое значение перевод");

            conn.Insert(PNew);
            PList = App.BModelRepo.GetAllP();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка добавления перевода {0}. Error: {1}", PNew.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking edit: finds the assignment by AssignmentKey and copies the same thirteen fields as
    /// EditPAsync before updating.
    /// </summary>
    public void EditP(Assignment PEdit) //Редактирование перевода в базе данных
    {
        try
        {
            Init();

            if (PEdit == null)
                throw new Exception("Требуется не пустое значение перевод");

            // A missing or duplicated AssignmentKey makes Single throw, and no row changes.
            Assignment PListEd = (App.BModelRepo.GetAllP()).Where(todo => todo.AssignmentKey == PEdit.AssignmentKey).Single();
            PListEd.Unikal = PEdit.Unikal;
            PListEd.Sozdan = PEdit.Sozdan;
            PListEd.Izmenen = PEdit.Izmenen;
            PListEd.EmployeeId = PEdit.EmployeeId;
            PListEd.BrigadeId = PEdit.BrigadeId;
            PListEd.Otschet = PEdit.Otschet;
            PListEd.Okonchan = PEdit.Okonchan;
            PListEd.IsOwn = PEdit.IsOwn;
            PListEd.Opisanie = PEdit.Opisanie;
            PListEd.Kind = PEdit.Kind;
            PListEd.EmployeeRef = PEdit.EmployeeRef;
            PListEd.BrigadeRef = PEdit.BrigadeRef;
            PListEd.Id = PEdit.Id;

            // The stored row receives every copied field; AssignmentKey itself is not among them
            // and keeps its stored value.
            conn.Update(PListEd);

            PList = App.BModelRepo.GetAllP();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования перевода {0}. Error: {1}", PEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking read of all assignments, used by DeleteG and DeleteS to find dependent rows. On
    /// error it returns an empty list.
    /// </summary>
    public List<Assignment> GetAllP() //Получение списка переводы из базы данных
    {
        try
        {
            Init();

            var listP = conn.Table<Assignment>().ToList();

            return listP;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка загрузки данных переводов. {0}", ex.Message);
        }

        return new List<Assignment>();
    }

    /// <summary>
    /// Blocking delete of one assignment by primary key, followed by a reload of PList.
    /// </summary>
    public void DeleteP(Assignment PDelete) //Удаление перевода из базы данных
    {
        try
        {
            Init();

            if (PDelete == null)
                throw new Exception("Требуется не пустое значение перевод");

            conn.Delete(PDelete);

            PList = App.BModelRepo.GetAllP();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка удаления перевода {0}. Error: {1}", PDelete.Unikal.ToString(), ex.Message);
        }
    }

    #endregion

    #region Обработка праздников

    /// <summary>
    /// Inserts a holiday and reloads PrList. A holiday is tied to a work group through WorkGroupId
    /// and is removed automatically when that work group is deleted.
    /// </summary>
    public async Task AddPrAsync(Holiday PrNew) //Добавление праздника в базу данных
    {
        try
        {
            await InitAsync();

            if (PrNew == null)
                throw new Exception("Требуется не пустое значение праздник");

            await connAsync.InsertAsync(PrNew);
            // Skipped when the insert throws, so PrList then still lacks the new holiday.
            PrList = await App.BModelRepo.GetAllPrAsync();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка добавления праздника {0}. Error: {1}", PrNew.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Finds the stored holiday by HolidayKey and copies twelve fields (Data, Kind, Nazvanie,
    /// Opisanie, IsOwn, WorkGroupId, Vichodnoi, WorkGroupRef and the bookkeeping fields) onto it.
    /// Changing WorkGroupId moves the holiday to another work group and thus into that group's
    /// cascade delete.
    /// </summary>
    public async Task EditPrAsync(Holiday PrEdit) //Редактирование праздника в базе данных
    {
        try
        {
            await InitAsync();

            if (PrEdit == null)
                throw new Exception("Требуется не пустое значение праздник");

            // Single on HolidayKey throws for zero or several matches, which cancels the edit.
            Holiday PrListEd = (await App.BModelRepo.GetAllPrAsync()).Where(todo => todo.HolidayKey == PrEdit.HolidayKey).Single();
            PrListEd.Unikal = PrEdit.Unikal;
            PrListEd.Sozdan = PrEdit.Sozdan;
            PrListEd.Izmenen = PrEdit.Izmenen;
            PrListEd.Data = PrEdit.Data;
            PrListEd.Kind = PrEdit.Kind;
            PrListEd.Nazvanie = PrEdit.Nazvanie;
            PrListEd.Opisanie = PrEdit.Opisanie;
            PrListEd.IsOwn = PrEdit.IsOwn;
            PrListEd.WorkGroupId = PrEdit.WorkGroupId;
            PrListEd.Vichodnoi = PrEdit.Vichodnoi;
            PrListEd.WorkGroupRef = PrEdit.WorkGroupRef;
            PrListEd.Id = PrEdit.Id;

            // SQLite-net updates the row whose primary key equals that of the stored object.
            await connAsync.UpdateAsync(PrListEd);

            List<Holiday> PrListVr = await App.BModelRepo.GetAllPrAsync();
            PrList = PrListVr;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования праздника {0}. Error: {1}", PrEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Returns every holiday of every work group unfiltered. Callers such as DeleteGAsync filter
    /// the result by WorkGroupId themselves. On error it returns an empty list.
    /// </summary>
    public async Task<List<Holiday>> GetAllPrAsync() //Получение списка праздников из базы данных
    {
        try
        {
            await InitAsync();

            var listP = await connAsync.Table<Holiday>().ToListAsync();

            return listP;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка загрузки данных праздников. {0}", ex.Message);
        }

        return new List<Holiday>();
    }

    /// <summary>
    /// Deletes a single holiday row by primary key; nothing else references holidays, so no cascade
    /// is needed.
    /// </summary>
    public async Task DeletePrAsync(Holiday PrDelete) //Удаление праздника из базы данных
    {
        try
        {
            await InitAsync();

            if (PrDelete == null)
                throw new Exception("Требуется не пустое значение праздник");

            await connAsync.DeleteAsync(PrDelete);

            PrList = await App.BModelRepo.GetAllPrAsync();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка удаления праздника {0}. Error: {1}", PrDelete.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking insert of a holiday and reload of PrList.
    /// </summary>
    public void AddPr(Holiday PrNew) //Добавление праздника в базу данных
    {
        try
        {
            Init();

            if (PrNew == null)
                throw new Exception("Требуется не пустое значение праздник");

            conn.Insert(PrNew);

            PrList = App.BModelRepo.GetAllPr();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка добавления праздника {0}. Error: {1}", PrNew.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking edit of a holiday found by HolidayKey; the same twelve fields are copied as in
    /// EditPrAsync.
    /// </summary>
    public void EditPr(Holiday PrEdit) //Редактирование праздника в базе данных
    {
        try
        {
            Init();

            if (PrEdit == null)
                throw new Exception("Требуется не пустое значение праздник");

            // The whole holiday table is read to locate one row, and Single rejects a missing or
            // duplicated key.
            Holiday PrListEd = (App.BModelRepo.GetAllPr()).Where(todo => todo.HolidayKey == PrEdit.HolidayKey).Single();
            PrListEd.Unikal = PrEdit.Unikal;
            PrListEd.Sozdan = PrEdit.Sozdan;
            PrListEd.Izmenen = PrEdit.Izmenen;
            PrListEd.Data = PrEdit.Data;
            PrListEd.Kind = PrEdit.Kind;
            PrListEd.Nazvanie = PrEdit.Nazvanie;
            PrListEd.Opisanie = PrEdit.Opisanie;
            PrListEd.IsOwn = PrEdit.IsOwn;
            PrListEd.WorkGroupId = PrEdit.WorkGroupId;
            PrListEd.Vichodnoi = PrEdit.Vichodnoi;
            PrListEd.WorkGroupRef = PrEdit.WorkGroupRef;
            PrListEd.Id = PrEdit.Id;

            // Writes the updated holiday by its primary key before the list is reloaded.
            conn.Update(PrListEd);

            PrList = App.BModelRepo.GetAllPr();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования праздника {0}. Error: {1}", PrEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking read of all holidays; on error it returns a new empty list and records the message.
    /// </summary>
    public List<Holiday> GetAllPr() //Получение списка праздников из базы данных
    {
        try
        {
            Init();

            var listP = conn.Table<Holiday>().ToList();

            return listP;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка загрузки данных праздников. {0}", ex.Message);
        }

        return new List<Holiday>();
    }

    /// <summary>
    /// Blocking delete of one holiday by primary key, then a reload of PrList.
    /// </summary>
    public void DeletePr(Holiday PrDelete) //Удаление праздника из базы данных
    {
        try
        {
            Init();

            if (PrDelete == null)
                throw new Exception("Требуется не пустое значение праздник");

            conn.Delete(PrDelete);

            PrList = App.BModelRepo.GetAllPr();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка удаления праздника {0}. Error: {1}", PrDelete.Unikal.ToString(), ex.Message);
        }
    }

    #endregion

    #region Обработка сменщиков

    /// <summary>
    /// Inserts an employee and reloads SList. Assignments and scheduled shifts that reference the
    /// employee through EmployeeId are added separately.
    /// </summary>
    public async Task AddSAsync(Employee SNew) //Добавление сменщика в базу данных
    {
        try
        {
            await InitAsync();

            if (SNew == null)
                throw new Exception("Требуется не пустое значение сменщик");

            await connAsync.InsertAsync(SNew);
            // The reload happens only after a successful insert and stores an empty list if the
            // read fails.
            SList = await App.BModelRepo.GetAllSAsync();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка добавления сменщика {0}. Error: {1}", SNew.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Finds the stored employee by EmployeeKey and copies eleven fields (names, Opisanie, Otschet,
    /// IsOwn, UserAccountId, Id and bookkeeping fields) before updating. EmployeeKey is not copied,
    /// so assignments and scheduled shifts that point at it stay linked.
    /// </summary>
    public async Task EditSAsync(Employee SEdit) //Редактирование сменщика в базе данных
    {
        try
        {
            await InitAsync();

            if (SEdit == null)
                throw new Exception("Требуется не пустое значение сменщик");

            // Single throws when no employee or more than one has this EmployeeKey, and the edit
            // is then abandoned.
            Employee SListEd = (await App.BModelRepo.GetAllSAsync()).Where(todo => todo.EmployeeKey == SEdit.EmployeeKey).Single();
            SListEd.Unikal = SEdit.Unikal;
            SListEd.Sozdan = SEdit.Sozdan;
            SListEd.Izmenen = SEdit.Izmenen;
            SListEd.Nazvanie = SEdit.Nazvanie;
            SListEd.Imia = SEdit.Imia;
            SListEd.Familia = SEdit.Familia;
            SListEd.Opisanie = SEdit.Opisanie;
            SListEd.Otschet = SEdit.Otschet;
            SListEd.IsOwn = SEdit.IsOwn;
            SListEd.UserAccountId = SEdit.UserAccountId;
            SListEd.Id = SEdit.Id;

            // The update writes the stored object, which now holds the caller's values for the
            // eleven fields.
            await connAsync.UpdateAsync(SListEd);

            List<Employee> SListVr = await App.BModelRepo.GetAllSAsync();
            SList = SListVr;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования сменщика {0}. Error: {1}", SEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Returns all employees unfiltered, or a new empty list after recording an error.
    /// </summary>
    public async Task<List<Employee>> GetAllSAsync() //Получение списка сменщиков из базы данных
    {
        try
        {
            await InitAsync();

            var listP = await connAsync.Table<Employee>().ToListAsync();

            return listP;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка загрузки данных сменщиков. {0}", ex.Message);
        }

        return new List<Employee>();
    }

    /// <summary>
    /// Deletes an employee after first removing its assignments and its scheduled shifts, both
    /// matched on EmployeeId equal to the employee's EmployeeKey. An employee with 2 assignments
    /// and 5 scheduled shifts causes 7 single-row deletes before its own.
    /// </summary>
    public async Task DeleteSAsync(Employee SDelete) //Удаление сменщика из базы данных
    {
        try
        {
            await InitAsync();

            if (SDelete == null)
                throw new Exception("Требуется не пустое значение сменщик");

            //Удаление связанных  Ps

            var ListP = (await App.BModelRepo.GetAllPAsync()).Where(todo => todo.EmployeeId == SDelete.EmployeeKey);
            // Assignments go first. The list was read before the loop, so the deletions do not
            // change what is being iterated.
            foreach (var item in ListP)
            {
                await connAsync.DeleteAsync(item);
            }

            //Удаление связанных  Smos

            var ListSmo = (await App.BModelRepo.GetAllSmoAsync()).Where(todo => todo.EmployeeId == SDelete.EmployeeKey);
            // Scheduled shifts of the employee go next, matched on the same EmployeeId.
            foreach (var item in ListSmo)
            {
                await connAsync.DeleteAsync(item);
            }

            // The employee row is removed only after both kinds of dependent row. Each delete
            // commits by itself, so an error part-way leaves the rows already removed gone while
            // the employee remains.
            await connAsync.DeleteAsync(SDelete);
            // Only SList is reloaded; PList and SmoList are not refreshed by this cascade.
            SList = await App.BModelRepo.GetAllSAsync();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка удаления сменщика {0}. Error: {1}", SDelete.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking insert of an employee and reload of SList.
    /// </summary>
    public void AddS(Employee SNew) //Добавление сменщика в базу данных
    {
        try
        {
            Init();

            if (SNew == null)
                throw new Exception("Требуется не пустое значение сменщик");

            conn.Insert(SNew);
            SList = App.BModelRepo.GetAllS();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка добавления сменщика {0}. Error: {1}", SNew.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking edit of an employee found by EmployeeKey, copying the same eleven fields as
    /// EditSAsync.
    /// </summary>
    public void EditS(Employee SEdit) //Редактирование сменщика в базе данных
    {
        try
        {
            Init();

            if (SEdit == null)
                throw new Exception("Требуется не пустое значение сменщик");

            // A missing or duplicated EmployeeKey makes Single throw and leaves the row unchanged.
            Employee SListEd = (App.BModelRepo.GetAllS()).Where(todo => todo.EmployeeKey == SEdit.EmployeeKey).Single();
            SListEd.Unikal = SEdit.Unikal;
            SListEd.Sozdan = SEdit.Sozdan;
            SListEd.Izmenen = SEdit.Izmenen;
            SListEd.Nazvanie = SEdit.Nazvanie;
            SListEd.Imia = SEdit.Imia;
            SListEd.Familia = SEdit.Familia;
            SListEd.Opisanie = SEdit.Opisanie;
            SListEd.Otschet = SEdit.Otschet;
            SListEd.IsOwn = SEdit.IsOwn;
            SListEd.UserAccountId = SEdit.UserAccountId;
            SListEd.Id = SEdit.Id;

            // The row is located by primary key and overwritten with the stored object's values.
            conn.Update(SListEd);

            SList = App.BModelRepo.GetAllS();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования сменщика {0}. Error: {1}", SEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking read of all employees; an empty list after an error.
    /// </summary>
    public List<Employee> GetAllS() //Получение списка сменщики из базы данных
    {
        try
        {
            Init();

            var listP = conn.Table<Employee>().ToList();

            return listP;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка загрузки данных сменщиков. {0}", ex.Message);
        }

        return new List<Employee>();
    }

    /// <summary>
    /// Blocking cascade: the employee's assignments, then its scheduled shifts, then the employee
    /// itself, each deleted one row at a time.
    /// </summary>
    public void DeleteS(Employee SDelete) //Удаление сменщика из базы данных
    {
        try
        {
            Init();

            if (SDelete == null)
                throw new Exception("Требуется не пустое значение сменщик");

            //Удаление связанных  Ps

            var ListP = (App.BModelRepo.GetAllP()).Where(todo => todo.EmployeeId == SDelete.EmployeeKey);
            // Assignments whose EmployeeId equals this EmployeeKey are deleted first.
            foreach (var item in ListP)
            {
                conn.Delete(item);
            }

            //Удаление связанных  Smos

            var ListB = (App.BModelRepo.GetAllSmo()).Where(todo => todo.EmployeeId == SDelete.EmployeeKey);
            // The scheduled shifts of the employee are gathered from a full read and deleted one
            // by one.
            foreach (var item in ListB)
            {
                conn.Delete(item);
            }

            // The employee goes last, so no assignment or scheduled shift is left referring to a
            // removed employee, unless an earlier delete failed.
            conn.Delete(SDelete);
            SList = App.BModelRepo.GetAllS();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка удаления сменщика {0}. Error: {1}", SDelete.Unikal.ToString(), ex.Message);
        }
    }

    #endregion

    #region Обработка шаблонов

    /// <summary>
    /// Inserts a shift pattern and reloads ShList. A pattern belongs to a shift kind through
    /// ShiftKindId and is deleted automatically when that kind is deleted.
    /// </summary>
    public async Task AddShAsync(ShiftPattern ShNew) //Добавление шаблона в базу данных
    {
        try
        {
            await InitAsync();

            if (ShNew == null)
                throw new Exception("Требуется не пустое значение шаблон");

            await connAsync.InsertAsync(ShNew);
            // Skipped when the insert fails, so ShList keeps its earlier contents.
            ShList = await App.BModelRepo.GetAllShAsync();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка добавления шаблона {0}. Error: {1}", ShNew.Unikal.ToString(), ex.Message);
        }
    }


    /// <summary>
    /// Finds the stored pattern by ShiftPatternKey and copies thirteen fields, including DayCount,
    /// KBrigad, KSmen, Massiv and the ShiftKindId link, before updating. Work groups hold their own
    /// copies of these values, which this edit does not change.
    /// </summary>
    public async Task EditShAsync(ShiftPattern ShEdit) //Редактирование шаблона в базе данных
    {
        try
        {
            await InitAsync();

            if (ShEdit == null)
                throw new Exception("Требуется не пустое значение шаблон");

            // Single on ShiftPatternKey throws for a missing or duplicated key, and nothing is
            // written.
            ShiftPattern ShListEd = (await App.BModelRepo.GetAllShAsync()).Where(todo => todo.ShiftPatternKey == ShEdit.ShiftPatternKey).Single();
            ShListEd.Unikal = ShEdit.Unikal;
            ShListEd.Sozdan = ShEdit.Sozdan;
            ShListEd.Izmenen = ShEdit.Izmenen;
            ShListEd.Nazvanie = ShEdit.Nazvanie;
            ShListEd.Opisanie = ShEdit.Opisanie;
            ShListEd.IsOwn = ShEdit.IsOwn;
            ShListEd.DayCount = ShEdit.DayCount;
            ShListEd.KBrigad = ShEdit.KBrigad;
            ShListEd.KSmen = ShEdit.KSmen;
            ShListEd.Massiv = ShEdit.Massiv;
            ShListEd.ShiftKindId = ShEdit.ShiftKindId;
            ShListEd.ShiftKindRef = ShEdit.ShiftKindRef;
            ShListEd.Id = ShEdit.Id;

            // Writes the pattern by primary key; ShiftPatternKey is not copied and keeps its
            // stored value.
            await connAsync.UpdateAsync(ShListEd);

            List<ShiftPattern> ShListVr = await App.BModelRepo.GetAllShAsync();
            ShList = ShListVr;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования шаблона {0}. Error: {1}", ShEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Reads all shift patterns. DeleteShtAsync uses it to find the patterns of a kind being
    /// removed. On error it returns an empty list.
    /// </summary>
    public async Task<List<ShiftPattern>> GetAllShAsync() //Получение списка шаблонов из базы данных
    {
        try
        {
            await InitAsync();

            var listSh = await connAsync.Table<ShiftPattern>().ToListAsync();

            return listSh;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка загрузки данных шаблонов. {0}", ex.Message);
        }

        return new List<ShiftPattern>();
    }

    /// <summary>
    /// Deletes one pattern by primary key. Work groups that copied its values or hold its
    /// ShiftPatternId are left as they are.
    /// </summary>
    public async Task DeleteShAsync(ShiftPattern ShDelete) //Удаление шаблона из базы данных
    {
        try
        {
            await InitAsync();

            if (ShDelete == null)
                throw new Exception("Требуется не пустое значение шаблон");

            await connAsync.DeleteAsync(ShDelete);
            ShList = await App.BModelRepo.GetAllShAsync();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка удаления шаблона {0}. Error: {1}", ShDelete.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking insert of a shift pattern and reload of ShList.
    /// </summary>
    public void AddSh(ShiftPattern ShNew) //Добавление шаблона в базу данных
    {
        try
        {
            Init();

            if (ShNew == null)
                throw new Exception("Требуется не пустое значение шаблон");

            conn.Insert(ShNew);
            ShList = App.BModelRepo.GetAllSh();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка добавления шаблона {0}. Error: {1}", ShNew.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking edit of a pattern found by ShiftPatternKey, copying the same thirteen fields as
    /// EditShAsync.
    /// </summary>
    public void EditSh(ShiftPattern ShEdit) //Редактирование шаблона в базе данных
    {
        try
        {
            Init();

            if (ShEdit == null)
                throw new Exception("Требуется не пустое значение шаблон");

            // A full read of the pattern table precedes the match; zero or several matches make
            // Single throw.
            ShiftPattern ShListEd = (App.BModelRepo.GetAllSh()).Where(todo => todo.ShiftPatternKey == ShEdit.ShiftPatternKey).Single();
            ShListEd.Unikal = ShEdit.Unikal;
            ShListEd.Sozdan = ShEdit.Sozdan;
            ShListEd.Izmenen = ShEdit.Izmenen;
            ShListEd.Nazvanie = ShEdit.Nazvanie;
            ShListEd.Opisanie = ShEdit.Opisanie;
            ShListEd.IsOwn = ShEdit.IsOwn;
            ShListEd.DayCount = ShEdit.DayCount;
            ShListEd.KBrigad = ShEdit.KBrigad;
            ShListEd.KSmen = ShEdit.KSmen;
            ShListEd.Massiv = ShEdit.Massiv;
            ShListEd.ShiftKindId = ShEdit.ShiftKindId;
            ShListEd.ShiftKindRef = ShEdit.ShiftKindRef;
            ShListEd.Id = ShEdit.Id;

            // The update goes by the stored object's primary key.
            conn.Update(ShListEd);

            ShList = App.BModelRepo.GetAllSh();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования шаблона {0}. Error: {1}", ShEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking read of all shift patterns; a new empty list after a logged error.
    /// </summary>
    public List<ShiftPattern> GetAllSh() //Получение списка шаблоны из базы данных
    {
        try
        {
            Init();

            var listSh = conn.Table<ShiftPattern>().ToList();

            return listSh;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка загрузки данных шаблонов. {0}", ex.Message);
        }

        return new List<ShiftPattern>();
    }

    /// <summary>
    /// Blocking delete of one pattern by primary key, then a reload of ShList.
    /// </summary>
    public void DeleteSh(ShiftPattern ShDelete) //Удаление шаблона из базы данных
    {
        try
        {
            Init();

            if (ShDelete == null)
                throw new Exception("Требуется не пустое значение шаблон");

            conn.Delete(ShDelete);
            
            ShList = App.BModelRepo.GetAllSh();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка удаления шаблона {0}. Error: {1}", ShDelete.Unikal.ToString(), ex.Message);
        }
    }

    #endregion

    #region Обработка типов шаблонов

    /// <summary>
    /// Inserts a shift kind and reloads ShtList. Kinds sit at the top of the chain: patterns point
    /// to them through ShiftKindId.
    /// </summary>
    public async Task AddShtAsync(ShiftKind ShtNew) //Добавление типа шаблона в базу данных
    {
        try
        {
            await InitAsync();

            if (ShtNew == null)
                throw new Exception("Требуется не пустое значение тип шаблон");

            await connAsync.InsertAsync(ShtNew);

            // Runs only after a successful insert.
            ShtList = await App.BModelRepo.GetAllShtAsync();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка добавления типа шаблона {0}. Error: {1}", ShtNew.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Finds the stored kind by ShiftKindKey and copies only Unikal, Nazvanie, Opisanie and Id.
    /// Every other field of the stored kind, such as Sozdan or Izmenen if the class has them, keeps
    /// its database value.
    /// </summary>
    public async Task EditShtAsync(ShiftKind ShtEdit) //Редактирование типа шаблона в базе данных
    {
        try
        {
            await InitAsync();

            if (ShtEdit == null)
                throw new Exception("Требуется не пустое значение тип шаблон");

            // Single on ShiftKindKey throws for zero or several matches, which stops the edit
            // before the update.
            ShiftKind ShtListEd = (await App.BModelRepo.GetAllShtAsync()).Where(todo => todo.ShiftKindKey == ShtEdit.ShiftKindKey).Single();
            ShtListEd.Unikal = ShtEdit.Unikal;
            ShtListEd.Nazvanie = ShtEdit.Nazvanie;
            ShtListEd.Opisanie = ShtEdit.Opisanie;
            ShtListEd.Id = ShtEdit.Id;

            // The update writes the stored object, so fields not copied above are written back
            // unchanged.
            await connAsync.UpdateAsync(ShtListEd);

            List<ShiftKind> ShtListV = await App.BModelRepo.GetAllShtAsync();
            ShtList = ShtListV;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования типа шаблона {0}. Error: {1}", ShtEdit.Unikal.ToString(), ex.Message);
        }
    }


    /// <summary>
    /// Reads all shift kinds, or returns a new empty list after recording the error.
    /// </summary>
    public async Task<List<ShiftKind>> GetAllShtAsync() //Получение списка типов шаблонов из базы данных
    {
        try
        {
            await InitAsync();

            var listSh = await connAsync.Table<ShiftKind>().ToListAsync();

            return listSh;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка загрузки данных типов шаблонов. {0}", ex.Message);
        }

        return new List<ShiftKind>();
    }

    /// <summary>
    /// Deletes a shift kind after removing every shift pattern whose ShiftKindId equals its
    /// ShiftKindKey. A kind with 3 patterns causes 3 pattern deletes before its own. Work groups
    /// carrying the same ShiftKindId are not touched.
    /// </summary>
    public async Task DeleteShtAsync(ShiftKind ShtDelete) //Удаление типа шаблона из базы данных
    {
        try
        {
            await InitAsync();

            if (ShtDelete == null)
                throw new Exception("Требуется не пустое значение тип шаблон");

            //Удаление связанных  Sh

            var ListSh = (await App.BModelRepo.GetAllShAsync()).Where(todo => todo.ShiftKindId == ShtDelete.ShiftKindKey);
            // The pattern list was read in full before the loop, so the deletions do not change
            // the sequence being walked.
            foreach (var item in ListSh)
            {
                await connAsync.DeleteAsync(item);
            }

            // The kind is removed only after its patterns. An error in the loop leaves the kind in
            // place with some patterns already gone.
            await connAsync.DeleteAsync(ShtDelete);

            // Only ShtList is reloaded; ShList still lists the deleted patterns until it is next
            // refreshed.
            ShtList = await App.BModelRepo.GetAllShtAsync();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка удаления типа шаблона {0}. Error: {1}", ShtDelete.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking insert of a shift kind and reload of ShtList.
    /// </summary>
    public void AddSht(ShiftKind ShtNew) //Добавление типа шаблона в базу данных
    {
        try
        {
            Init();

            if (ShtNew == null)
                throw new Exception("Требуется не пустое значение тип шаблон");

            conn.Insert(ShtNew);

            ShtList = App.BModelRepo.GetAllSht();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка добавления типа шаблона {0}. Error: {1}", ShtNew.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking edit of a shift kind found by ShiftKindKey; as in the async form, only four fields
    /// are copied.
    /// </summary>
    public void EditSht(ShiftKind ShtEdit) //Редактирование типа шаблона в базе данных
    {
        try
        {
            Init();

            if (ShtEdit == null)
                throw new Exception("Требуется не пустое значение тип шаблон");

            // The whole kind table is read to locate one row; Single rejects an absent or
            // duplicated key.
            ShiftKind ShtListEd = (App.BModelRepo.GetAllSht()).Where(todo => todo.ShiftKindKey == ShtEdit.ShiftKindKey).Single();
            ShtListEd.Unikal = ShtEdit.Unikal;
            ShtListEd.Nazvanie = ShtEdit.Nazvanie;
            ShtListEd.Opisanie = ShtEdit.Opisanie;
            ShtListEd.Id = ShtEdit.Id;

            // Written by primary key, including the unchanged fields of the stored object.
            conn.Update(ShtListEd);

            ShtList = App.BModelRepo.GetAllSht();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования типа шаблона {0}. Error: {1}", ShtEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking read of all shift kinds; a fresh empty list after an error.
    /// </summary>
    public List<ShiftKind> GetAllSht() //Получение списка типы шаблоны из базы данных
    {
        try
        {
            Init();

            var listSht = conn.Table<ShiftKind>().ToList();

            return listSht;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка загрузки данных типов шаблонов. {0}", ex.Message);
        }

        return new List<ShiftKind>();
    }

    /// <summary>
    /// Blocking cascade: deletes the kind's shift patterns, matched on ShiftKindId, and then the
    /// kind itself.
    /// </summary>
    public void DeleteSht(ShiftKind ShtDelete) //Удаление типа шаблона из базы данных
    {
        try
        {
            Init();

            if (ShtDelete == null)
                throw new Exception("Требуется не пустое значение тип шаблон");

            //Удаление связанных  Sh

            var ListSh = (App.BModelRepo.GetAllSh()).Where(todo => todo.ShiftKindId == ShtDelete.ShiftKindKey);
            // Each matching pattern is deleted by its own primary key.
            foreach (var item in ListSh)
            {
                conn.Delete(item);
            }

            // The kind is deleted after its patterns, so no remaining pattern points at a removed
            // kind unless the loop failed.
            conn.Delete(ShtDelete);

            ShtList = App.BModelRepo.GetAllSht();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка удаления типа шаблона {0}. Error: {1}", ShtDelete.Unikal.ToString(), ex.Message);
        }
    }

    #endregion

    #region Обработка смен

    /// <summary>
    /// Inserts a shift and reloads SmList. A shift belongs to a work group through WorkGroupId and
    /// is removed automatically when that work group is deleted.
    /// </summary>
    public async Task AddSmAsync(Shift SmNew) //Добавление смены в базу данных
    {
        try
        {
            await InitAsync();

            if (SmNew == null)
                throw new Exception("Требуется не пустое значение смена");

            await connAsync.InsertAsync(SmNew);

            // Skipped if the insert throws, leaving SmList as it was.
            SmList = await App.BModelRepo.GetAllSmAsync();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка добавления смены {0}. Error: {1}", SmNew.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Finds the stored shift by ShiftKey and copies twenty fields (names, Tsvet, DayNumber, the
    /// start and end pairs Nachalo/NachaloGal and Konets/KonetsGal, Nomer, the break and briefing
    /// fields, the work group link and bookkeeping fields) before updating.
    /// </summary>
    public async Task EditSmAsync(Shift SmEdit) //Редактирование смены в базе данных
    {
        try
        {
            await InitAsync();

            if (SmEdit == null)
                throw new Exception("Требуется не пустое значение смена");

            // Single on ShiftKey throws for a missing or duplicated key; the update is then
            // skipped.
            Shift SmListEd = (await App.BModelRepo.GetAllSmAsync()).Where(todo => todo.ShiftKey == SmEdit.ShiftKey).Single();
            SmListEd.Unikal = SmEdit.Unikal;
            SmListEd.Sozdan = SmEdit.Sozdan;
            SmListEd.Izmenen = SmEdit.Izmenen;
            SmListEd.Nazvanie = SmEdit.Nazvanie;
            SmListEd.NazvanieKrat = SmEdit.NazvanieKrat;
            SmListEd.Tsvet = SmEdit.Tsvet;
            SmListEd.DayNumber = SmEdit.DayNumber;
            SmListEd.Nachalo = SmEdit.Nachalo;
            SmListEd.NachaloGal = SmEdit.NachaloGal;
            SmListEd.Konets = SmEdit.Konets;
            SmListEd.KonetsGal = SmEdit.KonetsGal;
            SmListEd.Nomer = SmEdit.Nomer;
            SmListEd.IsOwn = SmEdit.IsOwn;
            SmListEd.WorkGroupId = SmEdit.WorkGroupId;
            SmListEd.Pereriv = SmEdit.Pereriv;
            SmListEd.PererivNachalo = SmEdit.PererivNachalo;
            SmListEd.Instruktag = SmEdit.Instruktag;
            SmListEd.InstruktagNachalo = SmEdit.InstruktagNachalo;
            SmListEd.WorkGroupRef = SmEdit.WorkGroupRef;
            SmListEd.Id = SmEdit.Id;

            // Writes the stored object by primary key; ShiftKey is not copied and stays as stored.
            await connAsync.UpdateAsync(SmListEd);

            List<Shift> SmListVr = await App.BModelRepo.GetAllSmAsync();
            SmList = SmListVr;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования смены {0}. Error: {1}", SmEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Reads every shift of every work group unfiltered; DeleteGAsync filters the result by
    /// WorkGroupId. On error it returns an empty list.
    /// </summary>
    public async Task<List<Shift>> GetAllSmAsync() //Получение списка смен из базы данных
    {
        try
        {
            await InitAsync();
            var listSm = await connAsync.Table<Shift>().ToListAsync();

            return listSm;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка загрузки данных смен. {0}", ex.Message);
        }

        return new List<Shift>();
    }

    /// <summary>
    /// Deletes one shift by primary key and reloads SmList. No other table is cleaned up.
    /// </summary>
    public async Task DeleteSmAsync(Shift SmDelete) //Удаление смены из базы данных
    {
        try
        {
            await InitAsync();

            if (SmDelete == null)
                throw new Exception("Требуется не пустое значение смена");

            await connAsync.DeleteAsync(SmDelete);

            SmList = await App.BModelRepo.GetAllSmAsync();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка удаления смены {0}. Error: {1}", SmDelete.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking insert of a shift and reload of SmList.
    /// </summary>
    public void AddSm(Shift SmNew) //Добавление смены в базу данных
    {
        try
        {
            Init();

            if (SmNew == null)
                throw new Exception("Требуется не пустое значение смена");

            conn.Insert(SmNew);

            SmList = App.BModelRepo.GetAllSm();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка добавления смены {0}. Error: {1}", SmNew.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking edit of a shift found by ShiftKey, copying the same twenty fields as EditSmAsync.
    /// </summary>
    public void EditSm(Shift SmEdit) //Редактирование смены в базе данных
    {
        try
        {
            Init();

            if (SmEdit == null)
                throw new Exception("Требуется не пустое значение смена");

            // Reads the whole shift table first; zero or several matches make Single throw.
            Shift SmListEd = (App.BModelRepo.GetAllSm()).Where(todo => todo.ShiftKey == SmEdit.ShiftKey).Single();
            SmListEd.Unikal = SmEdit.Unikal;
            SmListEd.Sozdan = SmEdit.Sozdan;
            SmListEd.Izmenen = SmEdit.Izmenen;
            SmListEd.Nazvanie = SmEdit.Nazvanie;
            SmListEd.NazvanieKrat = SmEdit.NazvanieKrat;
            SmListEd.Tsvet = SmEdit.Tsvet;
            SmListEd.DayNumber = SmEdit.DayNumber;
            SmListEd.Nachalo = SmEdit.Nachalo;
            SmListEd.NachaloGal = SmEdit.NachaloGal;
            SmListEd.Konets = SmEdit.Konets;
            SmListEd.KonetsGal = SmEdit.KonetsGal;
            SmListEd.Nomer = SmEdit.Nomer;
            SmListEd.IsOwn = SmEdit.IsOwn;
            SmListEd.WorkGroupId = SmEdit.WorkGroupId;
            SmListEd.Pereriv = SmEdit.Pereriv;
            SmListEd.PererivNachalo = SmEdit.PererivNachalo;
            SmListEd.Instruktag = SmEdit.Instruktag;
            SmListEd.InstruktagNachalo = SmEdit.InstruktagNachalo;
            SmListEd.WorkGroupRef = SmEdit.WorkGroupRef;
            SmListEd.Id = SmEdit.Id;

            // The update targets the row with the stored object's primary key.
            conn.Update(SmListEd);

            SmList = App.BModelRepo.GetAllSm();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования смены {0}. Error: {1}", SmEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking read of all shifts; on error it returns a new empty list after recording the
    /// message.
    /// </summary>
    public List<Shift> GetAllSm() //Получение списка смены из базы данных
    {
        try
        {
            Init();
            var listSm = conn.Table<Shift>().ToList();

            return listSm;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка загрузки данных смен. {0}", ex.Message);
        }

        return new List<Shift>();
    }

    /// <summary>
    /// Blocking delete of one shift by primary key, then a reload of SmList.
    /// </summary>
    public void DeleteSm(Shift SmDelete) //Удаление смены из базы данных
    {
        try
        {
            Init();

            if (SmDelete == null)
                throw new Exception("Требуется не пустое значение смена");

            conn.Delete(SmDelete);

            SmList = App.BModelRepo.GetAllSm();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка удаления смены {0}. Error: {1}", SmDelete.Unikal.ToString(), ex.Message);
        }
    }

    #endregion

    #region Обработка смен особых

    /// <summary>
    /// Inserts a scheduled shift and reloads SmoList. Unlike a plain shift, it is linked to an
    /// employee through EmployeeId and carries its own Data, so it is removed when that employee is
    /// deleted.
    /// </summary>
    public async Task AddSmoAsync(ScheduledShift SmoNew) //Добавление смены особой в базу данных
    {
        try
        {
            await InitAsync();

            if (SmoNew == null)
                throw new Exception("Требуется не пустое значение смена особой");

            await connAsync.InsertAsync(SmoNew);

            // Runs only after a successful insert.
            SmoList = await App.BModelRepo.GetAllSmoAsync();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка добавления смены особой {0}. Error: {1}", SmoNew.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Finds the stored scheduled shift by ScheduledShiftKey and copies twenty fields (Data, names,
    /// Opisanie, Tsvet, start and end pairs, break and briefing fields, EmployeeId, EmployeeRef and
    /// bookkeeping fields) before updating. Changing EmployeeId moves it to another employee.
    /// </summary>
    public async Task EditSmoAsync(ScheduledShift SmoEdit) //Редактирование смены особой в базе данных
    {
        try
        {
            await InitAsync();

            if (SmoEdit == null)
                throw new Exception("Требуется не пустое значение смена особой");

            // Single on ScheduledShiftKey throws for zero or several matches, which ends the edit
            // without a write.
            ScheduledShift SmoListEd = (await App.BModelRepo.GetAllSmoAsync()).Where(todo => todo.ScheduledShiftKey == SmoEdit.ScheduledShiftKey).Single();
            SmoListEd.Unikal = SmoEdit.Unikal;
            SmoListEd.Sozdan = SmoEdit.Sozdan;
            SmoListEd.Izmenen = SmoEdit.Izmenen;
            SmoListEd.Data = SmoEdit.Data;
            SmoListEd.Nazvanie = SmoEdit.Nazvanie;
            SmoListEd.NazvanieKrat = SmoEdit.NazvanieKrat;
            SmoListEd.Opisanie = SmoEdit.Opisanie;
            SmoListEd.Tsvet = SmoEdit.Tsvet;
            SmoListEd.Nachalo = SmoEdit.Nachalo;
            SmoListEd.NachaloGal = SmoEdit.NachaloGal;
            SmoListEd.Konets = SmoEdit.Konets;
            SmoListEd.KonetsGal = SmoEdit.KonetsGal;
            SmoListEd.IsOwn = SmoEdit.IsOwn;
            SmoListEd.EmployeeId = SmoEdit.EmployeeId;
            SmoListEd.Pereriv = SmoEdit.Pereriv;
            SmoListEd.PererivNachalo = SmoEdit.PererivNachalo;
            SmoListEd.Instruktag = SmoEdit.Instruktag;
            SmoListEd.InstruktagNachalo = SmoEdit.InstruktagNachalo;
            SmoListEd.EmployeeRef = SmoEdit.EmployeeRef;
            SmoListEd.Id = SmoEdit.Id;

            // Updates by the stored object's primary key; ScheduledShiftKey keeps its stored
            // value.
            await connAsync.UpdateAsync(SmoListEd);

            List<ScheduledShift> SmoListVr = await App.BModelRepo.GetAllSmoAsync();
            SmoList = SmoListVr;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования смены особой {0}. Error: {1}", SmoEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Reads all scheduled shifts of all employees. DeleteSAsync filters this list by EmployeeId to
    /// find the rows to remove.
    /// </summary>
    public async Task<List<ScheduledShift>> GetAllSmoAsync() //Получение списка смен особых из базы данных
    {
        try
        {
            await InitAsync();
            var listSmo = await connAsync.Table<ScheduledShift>().ToListAsync();

            return listSmo;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка загрузки данных смен особой. {0}", ex.Message);
        }

        return new List<ScheduledShift>();
    }


    /// <summary>
    /// Deletes one scheduled shift by primary key and reloads SmoList; nothing depends on it.
    /// </summary>
    public async Task DeleteSmoAsync(ScheduledShift SmoDelete) //Удаление смены особой из базы данных
    {
        try
        {
            await InitAsync();

            if (SmoDelete == null)
                throw new Exception("Требуется не пустое значение смена особой");

            await connAsync.DeleteAsync(SmoDelete);

            SmoList = await App.BModelRepo.GetAllSmoAsync();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка удаления смены особой {0}. Error: {1}", SmoDelete.Unikal.ToString(), ex.Message);
        }

    }

    /// <summary>
    /// Blocking insert of a scheduled shift and reload of SmoList.
    /// </summary>
    public void AddSmo(ScheduledShift SmoNew) //Добавление смены особой в базу данных
    {
        try
        {
            Init();

            if (SmoNew == null)
                throw new Exception("Требуется не пустое значение смена особой");

            conn.Insert(SmoNew);

            SmoList = App.BModelRepo.GetAllSmo();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка добавления смены особой {0}. Error: {1}", SmoNew.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking edit of a scheduled shift found by ScheduledShiftKey, copying the same twenty
    /// fields as EditSmoAsync.
    /// </summary>
    public void EditSmo(ScheduledShift SmoEdit) //Редактирование смены особой в базе данных
    {
        try
        {
            Init();

            if (SmoEdit == null)
                throw new Exception("Требуется не пустое значение смена особой");

            // A full read precedes the match; Single rejects an absent or duplicated key.
            ScheduledShift SmoListEd = (App.BModelRepo.GetAllSmo()).Where(todo => todo.ScheduledShiftKey == SmoEdit.ScheduledShiftKey).Single();
            SmoListEd.Unikal = SmoEdit.Unikal;
            SmoListEd.Sozdan = SmoEdit.Sozdan;
            SmoListEd.Izmenen = SmoEdit.Izmenen;
            SmoListEd.Data = SmoEdit.Data;
            SmoListEd.Nazvanie = SmoEdit.Nazvanie;
            SmoListEd.NazvanieKrat = SmoEdit.NazvanieKrat;
            SmoListEd.Opisanie = SmoEdit.Opisanie;
            SmoListEd.Tsvet = SmoEdit.Tsvet;
            SmoListEd.Nachalo = SmoEdit.Nachalo;
            SmoListEd.NachaloGal = SmoEdit.NachaloGal;
            SmoListEd.Konets = SmoEdit.Konets;
            SmoListEd.KonetsGal = SmoEdit.KonetsGal;
            SmoListEd.IsOwn = SmoEdit.IsOwn;
            SmoListEd.EmployeeId = SmoEdit.EmployeeId;
            SmoListEd.Pereriv = SmoEdit.Pereriv;
            SmoListEd.PererivNachalo = SmoEdit.PererivNachalo;
            SmoListEd.Instruktag = SmoEdit.Instruktag;
            SmoListEd.InstruktagNachalo = SmoEdit.InstruktagNachalo;
            SmoListEd.EmployeeRef = SmoEdit.EmployeeRef;
            SmoListEd.Id = SmoEdit.Id;

            // The row is found by primary key and overwritten with the stored object's values.
            conn.Update(SmoListEd);

            SmoList = App.BModelRepo.GetAllSmo();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования смены особой {0}. Error: {1}", SmoEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking read of all scheduled shifts; a fresh empty list after an error.
    /// </summary>
    public List<ScheduledShift> GetAllSmo() //Получение списка смен особых из базы данных
    {
        try
        {
            Init();
            var listSmo = conn.Table<ScheduledShift>().ToList();

            return listSmo;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка загрузки данных смен особой. {0}", ex.Message);
        }

        return new List<ScheduledShift>();
    }

    /// <summary>
    /// Blocking delete of one scheduled shift by primary key, then a reload of SmoList.
    /// </summary>
    public void DeleteSmo(ScheduledShift SmoDelete) //Удаление смены особой из базы данных
    {
        try
        {
            Init();

            if (SmoDelete == null)
                throw new Exception("Требуется не пустое значение смена особой");

            conn.Delete(SmoDelete);

            SmoList = App.BModelRepo.GetAllSmo();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка удаления смены особой {0}. Error: {1}", SmoDelete.Unikal.ToString(), ex.Message);
        }
    }

    #endregion

    #region Обработка выходных

    /// <summary>
    /// Inserts a day off and reloads VList. A day off is tied to a work group through WorkGroupId
    /// and is deleted with it.
    /// </summary>
    public async Task AddVAsync(DayOff VNew) //Добавление выходного в базу данных
    {
        try
        {
            await InitAsync();

            if (VNew == null)
                throw new Exception("Требуется не пустое значение выходной");

            await connAsync.InsertAsync(VNew);

            // Skipped when the insert fails, so VList keeps its previous value.
            VList = await App.BModelRepo.GetAllVAsync();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка добавления выходного {0}. Error: {1}", VNew.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Finds the stored day off by DayOffKey and copies eight fields (DayNumber, IsOwn,
    /// WorkGroupId, WorkGroupRef, Id and bookkeeping fields) before updating.
    /// </summary>
    public async Task EditVAsync(DayOff VEdit) //Редактирование выходного в базе данных
    {
        try
        {
            await InitAsync();

            if (VEdit == null)
                throw new Exception("Требуется не пустое значение выходной");

            // Single on DayOffKey throws for a missing or repeated key and the update is skipped.
            DayOff VListEd = (await App.BModelRepo.GetAllVAsync()).Where(todo => todo.DayOffKey == VEdit.DayOffKey).Single();
            VListEd.Unikal = VEdit.Unikal;
            VListEd.Sozdan = VEdit.Sozdan;
            VListEd.Izmenen = VEdit.Izmenen;
            VListEd.DayNumber = VEdit.DayNumber;
            VListEd.IsOwn = VEdit.IsOwn;
            VListEd.WorkGroupId = VEdit.WorkGroupId;
            VListEd.WorkGroupRef = VEdit.WorkGroupRef;
            VListEd.Id = VEdit.Id;

            // The update is keyed on the stored object's primary key.
            await connAsync.UpdateAsync(VListEd);

            List<DayOff> VListV = await App.BModelRepo.GetAllVAsync();
            VList = VListV;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования выходного {0}. Error: {1}", VEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Reads all days off of all work groups; DeleteGAsync filters the result by WorkGroupId. On
    /// error it returns an empty list.
    /// </summary>
    public async Task<List<DayOff>> GetAllVAsync() //Получение списка выходных из базы данных
    {
        try
        {
            await InitAsync();

            var listV = await connAsync.Table<DayOff>().ToListAsync();

            return listV;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка загрузки данных выходных. {0}", ex.Message);
        }

        return new List<DayOff>();
    }

    /// <summary>
    /// Deletes a single day off by primary key and reloads VList.
    /// </summary>
    public async Task DeleteVAsync(DayOff VDelete) //Удаление выходного из базы данных
    {
        try
        {
            await InitAsync();

            if (VDelete == null)
                throw new Exception("Требуется не пустое значение выходной");

            await connAsync.DeleteAsync(VDelete);

            VList = await App.BModelRepo.GetAllVAsync();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка удаления выходного {0}. Error: {1}", VDelete.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking insert of a day off and reload of VList.
    /// </summary>
    public void AddV(DayOff VNew) //Добавление выходного в базу данных
    {
        try
        {
            Init();

            if (VNew == null)
                throw new Exception("Требуется не пустое значение выходной");

            conn.Insert(VNew);
            VList = App.BModelRepo.GetAllV();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка добавления выходного {0}. Error: {1}", VNew.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking edit of a day off found by DayOffKey, copying the same eight fields as EditVAsync.
    /// </summary>
    public void EditV(DayOff VEdit) //Редактирование выходного в базе данных
    {
        try
        {
            Init();

            if (VEdit == null)
                throw new Exception("Требуется не пустое значение выходной");

            // The full day-off table is read; zero or several matches make Single throw.
            DayOff VListEd = (App.BModelRepo.GetAllV()).Where(todo => todo.DayOffKey == VEdit.DayOffKey).Single();
            VListEd.Unikal = VEdit.Unikal;
            VListEd.Sozdan = VEdit.Sozdan;
            VListEd.Izmenen = VEdit.Izmenen;
            VListEd.DayNumber = VEdit.DayNumber;
            VListEd.IsOwn = VEdit.IsOwn;
            VListEd.WorkGroupId = VEdit.WorkGroupId;
            VListEd.WorkGroupRef = VEdit.WorkGroupRef;
            VListEd.Id = VEdit.Id;

            // Writes the stored object back by primary key.
            conn.Update(VListEd);

            VList = App.BModelRepo.GetAllV();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования выходного {0}. Error: {1}", VEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking read of all days off; a new empty list after a logged error.
    /// </summary>
    public List<DayOff> GetAllV() //Получение списка выходные из базы данных
    {
        try
        {
            Init();

            var listV = conn.Table<DayOff>().ToList();

            return listV;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка загрузки данных выходных. {0}", ex.Message);
        }

        return new List<DayOff>();
    }

    /// <summary>
    /// Blocking delete of one day off by primary key, then a reload of VList.
    /// </summary>
    public void DeleteV(DayOff VDelete) //Удаление выходного из базы данных
    {
        try
        {
            Init();

            if (VDelete == null)
                throw new Exception("Требуется не пустое значение выходной");

            conn.Delete(VDelete);

            VList = App.BModelRepo.GetAllV();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка удаления выходного {0}. Error: {1}", VDelete.Unikal.ToString(), ex.Message);
        }
    }

    #endregion

    #region ObservableCollection Обработка бригад

    /// <summary>
    /// Same insert as AddBAsync, but the reload goes into BListOb as a new ObservableCollection.
    /// Views bound to the previous collection do not see the new brigade unless they pick up the
    /// replacement.
    /// </summary>
    public async Task AddBAsyncOb(Brigade BNew) //Добавление бригады в базу данных
    {
        try
        {
            await InitAsync();

            if (BNew == null)
                throw new Exception("Требуется не пустое значение бригада");

            await connAsync.InsertAsync(BNew);
            // This assigns the collection returned by App.BModelRepo, so after the call BListOb
            // refers to the same collection object that the repository call handed back.
            BListOb = await App.BModelRepo.GetAllBAsyncOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка добавления бригады {0}. Error: {1}", BNew.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Observable-collection version of EditBAsync: the brigade is found by BrigadeKey in a freshly
    /// read collection, nine fields are copied onto it, it is written back, and BListOb is replaced
    /// by another fresh read.
    /// </summary>
    public async Task EditBAsyncOb(Brigade BEdit) //Редактирование бригады в базе данных
    {
        try
        {
            await InitAsync();

            if (BEdit == null)
                throw new Exception("Требуется не пустое значение бригада");

            // Cast does not change the element type here. Single still requires exactly one
            // brigade with the given BrigadeKey and throws otherwise.
            Brigade BListEd = (await App.BModelRepo.GetAllBAsyncOb()).Where(todo => todo.BrigadeKey == BEdit.BrigadeKey).Single();
            BListEd.Unikal = BEdit.Unikal;
            BListEd.Sozdan = BEdit.Sozdan;
            BListEd.Izmenen = BEdit.Izmenen;
            BListEd.Nazvanie = BEdit.Nazvanie;
            BListEd.IsOwn = BEdit.IsOwn;
            BListEd.WorkGroupId = BEdit.WorkGroupId;
            BListEd.Nomer = BEdit.Nomer;
            BListEd.WorkGroupRef = BEdit.WorkGroupRef;
            BListEd.Id = BEdit.Id;

            // The element being updated belongs to a collection that is discarded just below, so
            // the edit is visible to callers only through the database and the reloaded BListOb.
            await connAsync.UpdateAsync(BListEd);

            ObservableCollection<Brigade> BListVr = await App.BModelRepo.GetAllBAsyncOb();
            BListOb = BListVr; // Обновляем ObservableCollection
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования бригады {0}. Error: {1}", BEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Variant of EditBAsyncOb that locates the brigade by Id instead of BrigadeKey. A caller
    /// holding an object whose key field differs from the stored one can still update the row with
    /// Id 12 by passing Id 12. BrigadeKey is not copied, so the stored key survives.
    /// </summary>
    public async Task EditB_IdAsyncOb(Brigade BEdit) //Редактирование бригады в базе данных
    {
        try
        {
            await InitAsync();

            if (BEdit == null)
                throw new Exception("Требуется не пустое значение бригада");

            // Single on Id throws when no brigade, or more than one, has that Id.
            Brigade BListEd = (await App.BModelRepo.GetAllBAsyncOb()).Where(todo => todo.Id == BEdit.Id).Single();
            BListEd.Unikal = BEdit.Unikal;
            BListEd.Sozdan = BEdit.Sozdan;
            BListEd.Izmenen = BEdit.Izmenen;
            BListEd.Nazvanie = BEdit.Nazvanie;
            BListEd.IsOwn = BEdit.IsOwn;
            BListEd.WorkGroupId = BEdit.WorkGroupId;
            BListEd.Nomer = BEdit.Nomer;
            BListEd.WorkGroupRef = BEdit.WorkGroupRef;
            BListEd.Id = BEdit.Id;

            await connAsync.UpdateAsync(BListEd);

            ObservableCollection<Brigade> BListVr = await App.BModelRepo.GetAllBAsyncOb();
            BListOb = BListVr; // Обновляем ObservableCollection
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования бригады {0}. Error: {1}", BEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Variant that locates the brigade by Unikal. Since Unikal is copied from the argument onto
    /// itself, it stays unchanged; every other copied field may change.
    /// </summary>
    public async Task EditB_UnikalAsyncOb(Brigade BEdit) //Редактирование бригады в базе данных
    {
        try
        {
            await InitAsync();

            if (BEdit == null)
                throw new Exception("Требуется не пустое значение бригада");

            // The match uses ==, so the result depends on how Unikal's type defines equality. A
            // duplicated Unikal makes Single throw and stops the edit.
            Brigade BListEd = (await App.BModelRepo.GetAllBAsyncOb()).Where(todo => todo.Unikal == BEdit.Unikal).Single();
            BListEd.Unikal = BEdit.Unikal;
            BListEd.Sozdan = BEdit.Sozdan;
            BListEd.Izmenen = BEdit.Izmenen;
            BListEd.Nazvanie = BEdit.Nazvanie;
            BListEd.IsOwn = BEdit.IsOwn;
            BListEd.WorkGroupId = BEdit.WorkGroupId;
            BListEd.Nomer = BEdit.Nomer;
            BListEd.WorkGroupRef = BEdit.WorkGroupRef;
            BListEd.Id = BEdit.Id;

            await connAsync.UpdateAsync(BListEd);

            ObservableCollection<Brigade> BListVr = await App.BModelRepo.GetAllBAsyncOb();
            BListOb = BListVr; // Обновляем ObservableCollection
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования бригады {0}. Error: {1}", BEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Reads every brigade into a new ObservableCollection, stores it in BListOb and returns the
    /// same object. If the read fails, BListOb is left as it was and a separate empty collection is
    /// returned.
    /// </summary>
    public async Task<ObservableCollection<Brigade>> GetAllBAsyncOb() //Получение списка бригад из базы данных
    {
        try
        {
            await InitAsync();

            // The collection is built from the fully materialised list, so it raises no change
            // notifications for the initial items.
            BListOb = new ObservableCollection<Brigade>(await connAsync.Table<Brigade>().ToListAsync());
            
            return BListOb;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка загрузки данных бригад. {0}", ex.Message);
        }

        return new ObservableCollection<Brigade>();
    }

    /// <summary>
    /// Deletes the brigade by primary key and replaces BListOb with a fresh read. As in
    /// DeleteBAsync, the brigade's assignments remain.
    /// </summary>
    public async Task DeleteBAsyncOb(Brigade BDelete) //Удаление бригады из базы данных
    {
        try
        {
            await InitAsync();

            if (BDelete == null)
                throw new Exception("Требуется не пустое значение бригада");

            await connAsync.DeleteAsync(BDelete);
            // Replacing rather than removing the item means a view must rebind to the new BListOb
            // to stop showing the deleted brigade.
            BListOb =await App.BModelRepo.GetAllBAsyncOb(); //Обновляем ObservableCollection
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка удаления бригады {0}. Error: {1}", BDelete.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking insert of a brigade, after which BListOb is replaced by App.BModelRepo's blocking
    /// observable read.
    /// </summary>
    public void AddBOb(Brigade BNew) //Добавление бригады в базу данных
    {
        try
        {
            Init();

            if (BNew == null)
                throw new Exception("Требуется не пустое значение бригада");

            conn.Insert(BNew);
            BListOb = App.BModelRepo.GetAllBOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка добавления бригады {0}. Error: {1}", BNew.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking edit by BrigadeKey through the observable read, followed by an update and a
    /// replacement of BListOb.
    /// </summary>
    public void EditBOb(Brigade BEdit) //Редактирование бригады в базе данных
    {
        try
        {
            Init();

            if (BEdit == null)
                throw new Exception("Требуется не пустое значение бригада");

            // A full read into a new collection just to find one row; Single throws for zero or
            // several matches.
            Brigade BListEd = (App.BModelRepo.GetAllBOb()).Where(todo => todo.BrigadeKey == BEdit.BrigadeKey).Single();
            BListEd.Unikal = BEdit.Unikal;
            BListEd.Sozdan = BEdit.Sozdan;
            BListEd.Izmenen = BEdit.Izmenen;
            BListEd.Nazvanie = BEdit.Nazvanie;
            BListEd.IsOwn = BEdit.IsOwn;
            BListEd.WorkGroupId = BEdit.WorkGroupId;
            BListEd.Nomer = BEdit.Nomer;
            BListEd.WorkGroupRef = BEdit.WorkGroupRef;
            BListEd.Id = BEdit.Id;

            // The update locates the row by primary key, not by the BrigadeKey used for the
            // search.
            conn.Update(BListEd);

            BListOb = App.BModelRepo.GetAllBOb();
            
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования бригады {0}. Error: {1}", BEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking edit that finds the brigade by Id, copies the nine fields and updates it;
    /// BrigadeKey keeps its stored value.
    /// </summary>
    public void EditB_IdOb(Brigade BEdit) //Редактирование бригады в базе данных
    {
        try
        {
            Init();

            if (BEdit == null)
                throw new Exception("Требуется не пустое значение бригада");

            // Exactly one brigade must have this Id, or Single throws and the edit is dropped.
            Brigade BListEd = (App.BModelRepo.GetAllBOb()).Where(todo => todo.Id == BEdit.Id).Single();
            BListEd.Unikal = BEdit.Unikal;
            BListEd.Sozdan = BEdit.Sozdan;
            BListEd.Izmenen = BEdit.Izmenen;
            BListEd.Nazvanie = BEdit.Nazvanie;
            BListEd.IsOwn = BEdit.IsOwn;
            BListEd.WorkGroupId = BEdit.WorkGroupId;
            BListEd.Nomer = BEdit.Nomer;
            BListEd.WorkGroupRef = BEdit.WorkGroupRef;
            BListEd.Id = BEdit.Id;

            conn.Update(BListEd);

            BListOb = App.BModelRepo.GetAllBOb();

        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования бригады {0}. Error: {1}", BEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking edit that finds the brigade by Unikal; Unikal is rewritten with the same value it
    /// was found by.
    /// </summary>
    public void EditB_UnikalOb(Brigade BEdit) //Редактирование бригады в базе данных
    {
        try
        {
            Init();

            if (BEdit == null)
                throw new Exception("Требуется не пустое значение бригада");

            // Single requires Unikal to be unique among all brigades; a duplicate ends the edit in
            // the catch.
            Brigade BListEd = (App.BModelRepo.GetAllBOb()).Where(todo => todo.Unikal == BEdit.Unikal).Single();
            BListEd.Unikal = BEdit.Unikal;
            BListEd.Sozdan = BEdit.Sozdan;
            BListEd.Izmenen = BEdit.Izmenen;
            BListEd.Nazvanie = BEdit.Nazvanie;
            BListEd.IsOwn = BEdit.IsOwn;
            BListEd.WorkGroupId = BEdit.WorkGroupId;
            BListEd.Nomer = BEdit.Nomer;
            BListEd.WorkGroupRef = BEdit.WorkGroupRef;
            BListEd.Id = BEdit.Id;

            conn.Update(BListEd);

            BListOb = App.BModelRepo.GetAllBOb();

        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования бригады {0}. Error: {1}", BEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking read into a new ObservableCollection that is both stored in BListOb and returned.
    /// On error BListOb keeps its old value and a separate empty collection is returned.
    /// </summary>
    public ObservableCollection<Brigade> GetAllBOb() //Получение списка бригады из базы данных
    {
        try
        {
            Init();

            BListOb = new ObservableCollection<Brigade>(conn.Table<Brigade>().ToList()); //Обновляем ObservableCollection

            return BListOb;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка загрузки данных бригад. {0}", ex.Message);
        }

        return new ObservableCollection<Brigade>();
    }

    /// <summary>
    /// Blocking delete of one brigade by primary key, then BListOb is replaced by a fresh read.
    /// </summary>
    public void DeleteBOb(Brigade BDelete) //Удаление бригады из базы данных
    {
        try
        {
            Init();

            if (BDelete == null)
                throw new Exception("Требуется не пустое значение бригада");

            conn.Delete(BDelete);
            BListOb = App.BModelRepo.GetAllBOb(); //Обновляем ObservableCollection
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка удаления бригады {0}. Error: {1}", BDelete.Unikal.ToString(), ex.Message);
        }
    }

    #endregion

    #region ObservableCollection Обработка графиков

    /// <summary>
    /// Async insert of a work group, then GListOb is replaced by a new collection from
    /// App.BModelRepo.
    /// </summary>
    public async Task AddGAsyncOb(WorkGroup GNew) //Добавление графика в базу данных
    {
        try
        {
            await InitAsync();

            if (GNew == null)
                throw new Exception("Требуется не пустое значение график");

            await connAsync.InsertAsync(GNew);
            GListOb = await App.BModelRepo.GetAllGAsyncOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка добавления графика {0}. Error: {1}", GNew.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Finds the work group by WorkGroupKey in a fresh observable read, copies the same twenty-one
    /// fields as EditGAsync and updates it, then replaces GListOb.
    /// </summary>
    public async Task EditGAsyncOb(WorkGroup GEdit) //Редактирование графика в базе данных
    {
        try
        {
            await InitAsync();

            if (GEdit == null)
                throw new Exception("Требуется не пустое значение график");

            // Single throws for a missing or duplicated WorkGroupKey; nothing is then written.
            WorkGroup GListEd = (await App.BModelRepo.GetAllGAsyncOb()).Where(todo => todo.WorkGroupKey == GEdit.WorkGroupKey).Single();
            GListEd.Unikal = GEdit.Unikal;
            GListEd.Sozdan = GEdit.Sozdan;
            GListEd.Izmenen = GEdit.Izmenen;
            GListEd.Nazvanie = GEdit.Nazvanie;
            GListEd.Opisanie = GEdit.Opisanie;
            GListEd.IsOwn = GEdit.IsOwn;
            GListEd.Avtor = GEdit.Avtor;
            GListEd.Otschet = GEdit.Otschet;
            GListEd.DenPoShab = GEdit.DenPoShab;
            GListEd.ShiftPatternId = GEdit.ShiftPatternId;
            GListEd.ShNazvanie = GEdit.ShNazvanie;
            GListEd.ShOpisanie = GEdit.ShOpisanie;
            GListEd.DayCount = GEdit.DayCount;
            GListEd.KBrigad = GEdit.KBrigad;
            GListEd.KSmen = GEdit.KSmen;
            GListEd.Massiv = GEdit.Massiv;
            GListEd.ShiftKindId = GEdit.ShiftKindId;
            GListEd.ShtNazvanie = GEdit.ShtNazvanie;
            GListEd.ShtOpisanie = GEdit.ShtOpisanie;
            GListEd.Id = GEdit.Id;
            GListEd.UserAccountId = GEdit.UserAccountId;

            // The update targets the stored object's primary key.
            await connAsync.UpdateAsync(GListEd);

            ObservableCollection<WorkGroup> GListVr = await App.BModelRepo.GetAllGAsyncOb();
            GListOb = GListVr; // Обновляем ObservableCollection
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования графика {0}. Error: {1}", GEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Finds the work group by Id rather than WorkGroupKey, so the caller's WorkGroupKey is ignored
    /// and the stored one kept. The same twenty-one fields are copied.
    /// </summary>
    public async Task EditG_IdAsyncOb(WorkGroup GEdit) //Редактирование графика в базе данных
    {
        try
        {
            await InitAsync();

            if (GEdit == null)
                throw new Exception("Требуется не пустое значение график");

            // Exactly one work group must carry this Id, or the edit fails inside Single.
            WorkGroup GListEd = (await App.BModelRepo.GetAllGAsyncOb()).Where(todo => todo.Id == GEdit.Id).Single();
            GListEd.Unikal = GEdit.Unikal;
            GListEd.Sozdan = GEdit.Sozdan;
            GListEd.Izmenen = GEdit.Izmenen;
            GListEd.Nazvanie = GEdit.Nazvanie;
            GListEd.Opisanie = GEdit.Opisanie;
            GListEd.IsOwn = GEdit.IsOwn;
            GListEd.Avtor = GEdit.Avtor;
            GListEd.Otschet = GEdit.Otschet;
            GListEd.DenPoShab = GEdit.DenPoShab;
            GListEd.ShiftPatternId = GEdit.ShiftPatternId;
            GListEd.ShNazvanie = GEdit.ShNazvanie;
            GListEd.ShOpisanie = GEdit.ShOpisanie;
            GListEd.DayCount = GEdit.DayCount;
            GListEd.KBrigad = GEdit.KBrigad;
            GListEd.KSmen = GEdit.KSmen;
            GListEd.Massiv = GEdit.Massiv;
            GListEd.ShiftKindId = GEdit.ShiftKindId;
            GListEd.ShtNazvanie = GEdit.ShtNazvanie;
            GListEd.ShtOpisanie = GEdit.ShtOpisanie;
            GListEd.Id = GEdit.Id;
            GListEd.UserAccountId = GEdit.UserAccountId;

            await connAsync.UpdateAsync(GListEd);

            ObservableCollection<WorkGroup> GListVr = await App.BModelRepo.GetAllGAsyncOb();
            GListOb = GListVr; // Обновляем ObservableCollection
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования графика {0}. Error: {1}", GEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Finds the work group by Unikal. All twenty-one fields are copied, Unikal included, which
    /// rewrites it with the value it was matched on.
    /// </summary>
    public async Task EditG_UnikalAsyncOb(WorkGroup GEdit) //Редактирование графика в базе данных
    {
        try
        {
            await InitAsync();

            if (GEdit == null)
                throw new Exception("Требуется не пустое значение график");

            // A Unikal shared by two work groups makes Single throw and leaves both rows
            // unchanged.
            WorkGroup GListEd = (await App.BModelRepo.GetAllGAsyncOb()).Where(todo => todo.Unikal == GEdit.Unikal).Single();
            GListEd.Unikal = GEdit.Unikal;
            GListEd.Sozdan = GEdit.Sozdan;
            GListEd.Izmenen = GEdit.Izmenen;
            GListEd.Nazvanie = GEdit.Nazvanie;
            GListEd.Opisanie = GEdit.Opisanie;
            GListEd.IsOwn = GEdit.IsOwn;
            GListEd.Avtor = GEdit.Avtor;
            GListEd.Otschet = GEdit.Otschet;
            GListEd.DenPoShab = GEdit.DenPoShab;
            GListEd.ShiftPatternId = GEdit.ShiftPatternId;
            GListEd.ShNazvanie = GEdit.ShNazvanie;
            GListEd.ShOpisanie = GEdit.ShOpisanie;
            GListEd.DayCount = GEdit.DayCount;
            GListEd.KBrigad = GEdit.KBrigad;
            GListEd.KSmen = GEdit.KSmen;
            GListEd.Massiv = GEdit.Massiv;
            GListEd.ShiftKindId = GEdit.ShiftKindId;
            GListEd.ShtNazvanie = GEdit.ShtNazvanie;
            GListEd.ShtOpisanie = GEdit.ShtOpisanie;
            GListEd.Id = GEdit.Id;
            GListEd.UserAccountId = GEdit.UserAccountId;

            await connAsync.UpdateAsync(GListEd);

            ObservableCollection<WorkGroup> GListVr = await App.BModelRepo.GetAllGAsyncOb();
            GListOb = GListVr; // Обновляем ObservableCollection
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования графика {0}. Error: {1}", GEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Reads all work groups into a new collection stored in GListOb and returned. A failed read
    /// leaves GListOb unchanged and returns a separate empty collection.
    /// </summary>
    public async Task<ObservableCollection<WorkGroup>> GetAllGAsyncOb()//Получение списка графиков из базы данных
    {
        try
        {
            await InitAsync();

            GListOb = new ObservableCollection<WorkGroup>(await connAsync.Table<WorkGroup>().ToListAsync());

            return GListOb;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка загрузки данных графиков. {0}", ex.Message);
        }

        return new ObservableCollection<WorkGroup>();
    }

    /// <summary>
    /// Observable-collection version of DeleteGAsync with the same order: holidays, days off and
    /// shifts of the work group, then each brigade after its assignments, then the work group. Only
    /// GListOb is replaced at the end.
    /// </summary>
    public async Task DeleteGAsyncOb(WorkGroup GDelete) //Удаление графика из базы данных
    {
        try
        {
            await InitAsync();


            // A null argument is rejected before any dependent row is looked up.
            if (GDelete == null)
                throw new Exception("Требуется не пустое значение график");

            // Удаление связанных  Prs

            var ListPr = (await App.BModelRepo.GetAllPrAsyncOb()).Where(todo => todo.WorkGroupId == GDelete.WorkGroupKey);
            // Holidays are gathered from a fresh observable read and filtered on WorkGroupId; the
            // collection is not changed by the deletes in the loop.
            foreach (var item in ListPr)
            {
                await connAsync.DeleteAsync(item);
            }

            //Удаление связанных  Vs


            var ListV = (await App.BModelRepo.GetAllVAsyncOb()).Where(todo => todo.WorkGroupId == GDelete.WorkGroupKey);
            // Days off with this WorkGroupId are deleted one by one.
            foreach (var item in ListV)
            {
                await connAsync.DeleteAsync(item);
            }

            //Удаление связанных  Sms

            var ListSm = (await App.BModelRepo.GetAllSmAsyncOb()).Where(todo => todo.WorkGroupId == GDelete.WorkGroupKey);
            // Shifts of the work group are removed before its brigades.
            foreach (var item in ListSm)
            {
                await connAsync.DeleteAsync(item);
            }

            //Удаление связанных  Bs

            var ListB = (await App.BModelRepo.GetAllBAsync()).Where(todo => todo.WorkGroupId == GDelete.WorkGroupKey);
            // Brigades come from the plain-list read, not the observable one; either way they are
            // matched on WorkGroupId.
            foreach (var itemB in ListB)
            {
                //Удаление связанных  Ps

                var ListP = (await App.BModelRepo.GetAllPAsyncOb()).Where(todo => todo.BrigadeId == itemB.BrigadeKey);
                // Assignments are reread for every brigade and matched on BrigadeId equal to the
                // brigade's BrigadeKey, so a work group with 4 brigades reads the assignment table
                // 4 times.
                foreach (var item in ListP)
                {
                    await connAsync.DeleteAsync(item);
                }

                // Each brigade is deleted after its own assignments.
                await connAsync.DeleteAsync(itemB);
            }

            // The work group is removed last. Each earlier delete has already been committed, so
            // an exception here leaves it without dependents.
            await connAsync.DeleteAsync(GDelete);

            GListOb = await App.BModelRepo.GetAllGAsyncOb(); // Обновляем ObservableCollection
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка удаления графика {0}. Error: {1}", GDelete.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking insert of a work group and replacement of GListOb with a fresh read.
    /// </summary>
    public void AddGOb(WorkGroup GNew) //Добавление графика в базу данных
    {
        try
        {
            Init();

            if (GNew == null)
                throw new Exception("Требуется не пустое значение график");

            conn.Insert(GNew);
            GListOb = App.BModelRepo.GetAllGOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка добавления графика {0}. Error: {1}", GNew.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking edit by WorkGroupKey, using a fresh observable read for the look-up; the twenty-one
    /// fields are copied before the update.
    /// </summary>
    public void EditGOb(WorkGroup GEdit) //Редактирование графика в базе данных
    {
        try
        {
            Init();

            if (GEdit == null)
                throw new Exception("Требуется не пустое значение график");

            // Single on WorkGroupKey; zero or several matches end the edit in the catch.
            WorkGroup GListEd = (App.BModelRepo.GetAllGOb()).Where(todo => todo.WorkGroupKey == GEdit.WorkGroupKey).Single();
            GListEd.Unikal = GEdit.Unikal;
            GListEd.Sozdan = GEdit.Sozdan;
            GListEd.Izmenen = GEdit.Izmenen;
            GListEd.Nazvanie = GEdit.Nazvanie;
            GListEd.Opisanie = GEdit.Opisanie;
            GListEd.IsOwn = GEdit.IsOwn;
            GListEd.Avtor = GEdit.Avtor;
            GListEd.Otschet = GEdit.Otschet;
            GListEd.DenPoShab = GEdit.DenPoShab;
            GListEd.ShiftPatternId = GEdit.ShiftPatternId;
            GListEd.ShNazvanie = GEdit.ShNazvanie;
            GListEd.ShOpisanie = GEdit.ShOpisanie;
            GListEd.DayCount = GEdit.DayCount;
            GListEd.KBrigad = GEdit.KBrigad;
            GListEd.KSmen = GEdit.KSmen;
            GListEd.Massiv = GEdit.Massiv;
            GListEd.ShiftKindId = GEdit.ShiftKindId;
            GListEd.ShtNazvanie = GEdit.ShtNazvanie;
            GListEd.ShtOpisanie = GEdit.ShtOpisanie;
            GListEd.Id = GEdit.Id;
            GListEd.UserAccountId = GEdit.UserAccountId;

            conn.Update(GListEd);

            GListOb = App.BModelRepo.GetAllGOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования графика {0}. Error: {1}", GEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking edit that matches on Id and keeps the stored WorkGroupKey.
    /// </summary>
    public void EditG_IdOb(WorkGroup GEdit) //Редактирование графика в базе данных
    {
        try
        {
            Init();

            if (GEdit == null)
                throw new Exception("Требуется не пустое значение график");

            // Fails in Single when the Id is absent or shared by more than one work group.
            WorkGroup GListEd = (App.BModelRepo.GetAllGOb()).Where(todo => todo.Id == GEdit.Id).Single();
            GListEd.Unikal = GEdit.Unikal;
            GListEd.Sozdan = GEdit.Sozdan;
            GListEd.Izmenen = GEdit.Izmenen;
            GListEd.Nazvanie = GEdit.Nazvanie;
            GListEd.Opisanie = GEdit.Opisanie;
            GListEd.IsOwn = GEdit.IsOwn;
            GListEd.Avtor = GEdit.Avtor;
            GListEd.Otschet = GEdit.Otschet;
            GListEd.DenPoShab = GEdit.DenPoShab;
            GListEd.ShiftPatternId = GEdit.ShiftPatternId;
            GListEd.ShNazvanie = GEdit.ShNazvanie;
            GListEd.ShOpisanie = GEdit.ShOpisanie;
            GListEd.DayCount = GEdit.DayCount;
            GListEd.KBrigad = GEdit.KBrigad;
            GListEd.KSmen = GEdit.KSmen;
            GListEd.Massiv = GEdit.Massiv;
            GListEd.ShiftKindId = GEdit.ShiftKindId;
            GListEd.ShtNazvanie = GEdit.ShtNazvanie;
            GListEd.ShtOpisanie = GEdit.ShtOpisanie;
            GListEd.Id = GEdit.Id;
            GListEd.UserAccountId = GEdit.UserAccountId;

            conn.Update(GListEd);

            GListOb = App.BModelRepo.GetAllGOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования графика {0}. Error: {1}", GEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking edit that matches on Unikal and copies the twenty-one fields, Unikal among them.
    /// </summary>
    public void EditG_UnikalOb(WorkGroup GEdit) //Редактирование графика в базе данных
    {
        try
        {
            Init();

            if (GEdit == null)
                throw new Exception("Требуется не пустое значение график");

            // Requires Unikal to be unique among work groups.
            WorkGroup GListEd = (App.BModelRepo.GetAllGOb()).Where(todo => todo.Unikal == GEdit.Unikal).Single();
            GListEd.Unikal = GEdit.Unikal;
            GListEd.Sozdan = GEdit.Sozdan;
            GListEd.Izmenen = GEdit.Izmenen;
            GListEd.Nazvanie = GEdit.Nazvanie;
            GListEd.Opisanie = GEdit.Opisanie;
            GListEd.IsOwn = GEdit.IsOwn;
            GListEd.Avtor = GEdit.Avtor;
            GListEd.Otschet = GEdit.Otschet;
            GListEd.DenPoShab = GEdit.DenPoShab;
            GListEd.ShiftPatternId = GEdit.ShiftPatternId;
            GListEd.ShNazvanie = GEdit.ShNazvanie;
            GListEd.ShOpisanie = GEdit.ShOpisanie;
            GListEd.DayCount = GEdit.DayCount;
            GListEd.KBrigad = GEdit.KBrigad;
            GListEd.KSmen = GEdit.KSmen;
            GListEd.Massiv = GEdit.Massiv;
            GListEd.ShiftKindId = GEdit.ShiftKindId;
            GListEd.ShtNazvanie = GEdit.ShtNazvanie;
            GListEd.ShtOpisanie = GEdit.ShtOpisanie;
            GListEd.Id = GEdit.Id;
            GListEd.UserAccountId = GEdit.UserAccountId;

            conn.Update(GListEd);

            GListOb = App.BModelRepo.GetAllGOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования графика {0}. Error: {1}", GEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking read of all work groups into a new collection held in GListOb and returned; on
    /// error GListOb is left as it was.
    /// </summary>
    public ObservableCollection<WorkGroup> GetAllGOb() //Получение списка графики из базы данных
    {
        try
        {
            Init();

            GListOb = new ObservableCollection<WorkGroup>(conn.Table<WorkGroup>().ToList());

            return GListOb;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка загрузки данных графиков. {0}", ex.Message);
        }

        return new ObservableCollection<WorkGroup>();
    }

    /// <summary>
    /// Blocking cascade delete in the same order as DeleteGAsync, reading every dependent table
    /// through the observable getters.
    /// </summary>
    public void DeleteGOb(WorkGroup GDelete) //Удаление графика из базы данных
    {
        try
        {
            Init();

            if (GDelete == null)
                throw new Exception("Требуется не пустое значение график");

            // Удаление связанных  Prs

            var ListPr = (App.BModelRepo.GetAllPrOb()).Where(todo => todo.WorkGroupId == GDelete.WorkGroupKey);
            // Holidays with this WorkGroupId go first.
            foreach (var item in ListPr)
            {
                conn.Delete(item);
            }

            //Удаление связанных  Vs


            var ListV = (App.BModelRepo.GetAllVOb()).Where(todo => todo.WorkGroupId == GDelete.WorkGroupKey);
            // Then the days off of the work group.
            foreach (var item in ListV)
            {
                conn.Delete(item);
            }

            //Удаление связанных  Sms

            var ListSm = (App.BModelRepo.GetAllSmOb()).Where(todo => todo.WorkGroupId == GDelete.WorkGroupKey);
            // Then its shifts.
            foreach (var item in ListSm)
            {
                conn.Delete(item);
            }

            //Удаление связанных  Bs

            var ListB = (App.BModelRepo.GetAllBOb()).Where(todo => todo.WorkGroupId == GDelete.WorkGroupKey);
            // Brigades of the work group follow, each preceded by its assignments.
            foreach (var itemB in ListB)
            {
                //Удаление связанных  Ps

                var ListP = (App.BModelRepo.GetAllPOb()).Where(todo => todo.BrigadeId == itemB.BrigadeKey);
                // The assignment collection is reread for every brigade and filtered on BrigadeId.
                foreach (var item in ListP)
                {
                    conn.Delete(item);
                }

                conn.Delete(itemB);
            }

            // The work group row is deleted last, after all rows that refer to it.
            conn.Delete(GDelete);
            GListOb = App.BModelRepo.GetAllGOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка удаления графика {0}. Error: {1}", GDelete.Unikal.ToString(), ex.Message);
        }
    }
    #endregion

    #region ObservableCollection Обработка переводов

    /// <summary>
    /// Async insert of an assignment, then PListOb is replaced with a fresh collection.
    /// </summary>
    public async Task AddPAsyncOb(Assignment PNew) //Добавление перевода в базу данных
    {
        try
        {
            await InitAsync();

            if (PNew == null)
                throw new Exception("Требуется не пустое значение перевод");

            await connAsync.InsertAsync(PNew);

            PListOb = await App.BModelRepo.GetAllPAsyncOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка добавления перевода {0}. Error: {1}", PNew.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Finds the assignment by AssignmentKey in a fresh observable read, copies thirteen fields and
    /// updates it; PListOb is replaced afterwards.
    /// </summary>
    public async Task EditPAsyncOb(Assignment PEdit) //Редактирование перевода в базе данных
    {
        try
        {
            await InitAsync();

            if (PEdit == null)
                throw new Exception("Требуется не пустое значение перевод");

            // Single throws if the AssignmentKey is missing or duplicated.
            Assignment PListEd = (await App.BModelRepo.GetAllPAsyncOb()).Where(todo => todo.AssignmentKey == PEdit.AssignmentKey).Single();
            PListEd.Unikal = PEdit.Unikal;
            PListEd.Sozdan = PEdit.Sozdan;
            PListEd.Izmenen = PEdit.Izmenen;
            PListEd.EmployeeId = PEdit.EmployeeId;
            PListEd.BrigadeId = PEdit.BrigadeId;
            PListEd.Otschet = PEdit.Otschet;
            PListEd.Okonchan = PEdit.Okonchan;
            PListEd.IsOwn = PEdit.IsOwn;
            PListEd.Opisanie = PEdit.Opisanie;
            PListEd.Kind = PEdit.Kind;
            PListEd.EmployeeRef = PEdit.EmployeeRef;
            PListEd.BrigadeRef = PEdit.BrigadeRef;
            PListEd.Id = PEdit.Id;

            // Updated by primary key; AssignmentKey is not copied.
            await connAsync.UpdateAsync(PListEd);

            ObservableCollection<Assignment> PListVr = await App.BModelRepo.GetAllPAsyncOb();
            PListOb= PListVr; // Обновляем ObservableCollection
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования перевода {0}. Error: {1}", PEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Matches the assignment by Id and keeps the stored AssignmentKey; the thirteen fields, link
    /// ids included, are copied.
    /// </summary>
    public async Task EditP_IdAsyncOb(Assignment PEdit) //Редактирование перевода в базе данных
    {
        try
        {
            await InitAsync();

            if (PEdit == null)
                throw new Exception("Требуется не пустое значение перевод");

            // Exactly one assignment must carry this Id.
            Assignment PListEd = (await App.BModelRepo.GetAllPAsyncOb()).Where(todo => todo.Id == PEdit.Id).Single();
            PListEd.Unikal = PEdit.Unikal;
            PListEd.Sozdan = PEdit.Sozdan;
            PListEd.Izmenen = PEdit.Izmenen;
            PListEd.EmployeeId = PEdit.EmployeeId;
            PListEd.BrigadeId = PEdit.BrigadeId;
            PListEd.Otschet = PEdit.Otschet;
            PListEd.Okonchan = PEdit.Okonchan;
            PListEd.IsOwn = PEdit.IsOwn;
            PListEd.Opisanie = PEdit.Opisanie;
            PListEd.Kind = PEdit.Kind;
            PListEd.EmployeeRef = PEdit.EmployeeRef;
            PListEd.BrigadeRef = PEdit.BrigadeRef;
            PListEd.Id = PEdit.Id;

            await connAsync.UpdateAsync(PListEd);

            ObservableCollection<Assignment> PListVr = await App.BModelRepo.GetAllPAsyncOb();
            PListOb = PListVr; // Обновляем ObservableCollection
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования перевода {0}. Error: {1}", PEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Matches the assignment by Unikal; all thirteen fields are then copied over the stored row.
    /// </summary>
    public async Task EditP_UnikalAsyncOb(Assignment PEdit) //Редактирование перевода в базе данных
    {
        try
        {
            await InitAsync();

            if (PEdit == null)
                throw new Exception("Требуется не пустое значение перевод");

            // A duplicated Unikal makes Single throw and the edit is dropped.
            Assignment PListEd = (await App.BModelRepo.GetAllPAsyncOb()).Where(todo => todo.Unikal == PEdit.Unikal).Single();
            PListEd.Unikal = PEdit.Unikal;
            PListEd.Sozdan = PEdit.Sozdan;
            PListEd.Izmenen = PEdit.Izmenen;
            PListEd.EmployeeId = PEdit.EmployeeId;
            PListEd.BrigadeId = PEdit.BrigadeId;
            PListEd.Otschet = PEdit.Otschet;
            PListEd.Okonchan = PEdit.Okonchan;
            PListEd.IsOwn = PEdit.IsOwn;
            PListEd.Opisanie = PEdit.Opisanie;
            PListEd.Kind = PEdit.Kind;
            PListEd.EmployeeRef = PEdit.EmployeeRef;
            PListEd.BrigadeRef = PEdit.BrigadeRef;
            PListEd.Id = PEdit.Id;

            await connAsync.UpdateAsync(PListEd);

            ObservableCollection<Assignment> PListVr = await App.BModelRepo.GetAllPAsyncOb();
            PListOb = PListVr; // Обновляем ObservableCollection
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования перевода {0}. Error: {1}", PEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Reads all assignments into a new collection that becomes PListOb and is returned. On error
    /// PListOb is kept and an empty collection is returned.
    /// </summary>
    public async Task<ObservableCollection<Assignment>> GetAllPAsyncOb() //Получение списка переводов из базы данных
    {
        try
        {
            await InitAsync();

            PListOb = new ObservableCollection<Assignment>(await connAsync.Table<Assignment>().ToListAsync());
            
            return PListOb;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка загрузки данных переводов. {0}", ex.Message);
        }

        return new ObservableCollection<Assignment>();
    }

    /// <summary>
    /// Deletes one assignment by primary key and replaces PListOb with a fresh read.
    /// </summary>
    public async Task DeletePAsyncOb(Assignment PDelete) //Удаление перевода из базы данных
    {
        try
        {
            await InitAsync();

            if (PDelete == null)
                throw new Exception("Требуется не пустое значение перевод");

            await connAsync.DeleteAsync(PDelete);
            PListOb = await App.BModelRepo.GetAllPAsyncOb(); // Обновляем ObservableCollection
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка удаления перевода {0}. Error: {1}", PDelete.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking insert of an assignment, then PListOb is replaced.
    /// </summary>
    public void AddPOb(Assignment PNew) //Добавление перевода в базу данных
    {
        try
        {
            Init();

            if (PNew == null)
                throw new Exception("Требуется не пустое значение перевод");

            conn.Insert(PNew);
            PListOb = App.BModelRepo.GetAllPOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка добавления перевода {0}. Error: {1}", PNew.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking edit by AssignmentKey with the thirteen-field copy.
    /// </summary>
    public void EditPOb(Assignment PEdit) //Редактирование перевода в базе данных
    {
        try
        {
            Init();

            if (PEdit == null)
                throw new Exception("Требуется не пустое значение перевод");

            // A full read, then Single on AssignmentKey; a missing or repeated key aborts the
            // edit.
            Assignment PListEd = (App.BModelRepo.GetAllPOb()).Where(todo => todo.AssignmentKey == PEdit.AssignmentKey).Single();
            PListEd.Unikal = PEdit.Unikal;
            PListEd.Sozdan = PEdit.Sozdan;
            PListEd.Izmenen = PEdit.Izmenen;
            PListEd.EmployeeId = PEdit.EmployeeId;
            PListEd.BrigadeId = PEdit.BrigadeId;
            PListEd.Otschet = PEdit.Otschet;
            PListEd.Okonchan = PEdit.Okonchan;
            PListEd.IsOwn = PEdit.IsOwn;
            PListEd.Opisanie = PEdit.Opisanie;
            PListEd.Kind = PEdit.Kind;
            PListEd.EmployeeRef = PEdit.EmployeeRef;
            PListEd.BrigadeRef = PEdit.BrigadeRef;
            PListEd.Id = PEdit.Id;

            conn.Update(PListEd);
            
            PListOb = App.BModelRepo.GetAllPOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования перевода {0}. Error: {1}", PEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking edit that matches on Id instead of AssignmentKey.
    /// </summary>
    public void EditP_IdOb(Assignment PEdit) //Редактирование перевода в базе данных
    {
        try
        {
            Init();

            if (PEdit == null)
                throw new Exception("Требуется не пустое значение перевод");

            // Zero or several assignments with this Id make Single throw.
            Assignment PListEd = (App.BModelRepo.GetAllPOb()).Where(todo => todo.Id == PEdit.Id).Single();
            PListEd.Unikal = PEdit.Unikal;
            PListEd.Sozdan = PEdit.Sozdan;
            PListEd.Izmenen = PEdit.Izmenen;
            PListEd.EmployeeId = PEdit.EmployeeId;
            PListEd.BrigadeId = PEdit.BrigadeId;
            PListEd.Otschet = PEdit.Otschet;
            PListEd.Okonchan = PEdit.Okonchan;
            PListEd.IsOwn = PEdit.IsOwn;
            PListEd.Opisanie = PEdit.Opisanie;
            PListEd.Kind = PEdit.Kind;
            PListEd.EmployeeRef = PEdit.EmployeeRef;
            PListEd.BrigadeRef = PEdit.BrigadeRef;
            PListEd.Id = PEdit.Id;

            conn.Update(PListEd);
            
            PListOb = App.BModelRepo.GetAllPOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования перевода {0}. Error: {1}", PEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking edit that matches on Unikal.
    /// </summary>
    public void EditP_UnikalOb(Assignment PEdit) //Редактирование перевода в базе данных
    {
        try
        {
            Init();

            if (PEdit == null)
                throw new Exception("Требуется не пустое значение перевод");

            // Requires Unikal to be unique among assignments.
            Assignment PListEd = (App.BModelRepo.GetAllPOb()).Where(todo => todo.Unikal == PEdit.Unikal).Single();
            PListEd.Unikal = PEdit.Unikal;
            PListEd.Sozdan = PEdit.Sozdan;
            PListEd.Izmenen = PEdit.Izmenen;
            PListEd.EmployeeId = PEdit.EmployeeId;
            PListEd.BrigadeId = PEdit.BrigadeId;
            PListEd.Otschet = PEdit.Otschet;
            PListEd.Okonchan = PEdit.Okonchan;
            PListEd.IsOwn = PEdit.IsOwn;
            PListEd.Opisanie = PEdit.Opisanie;
            PListEd.Kind = PEdit.Kind;
            PListEd.EmployeeRef = PEdit.EmployeeRef;
            PListEd.BrigadeRef = PEdit.BrigadeRef;
            PListEd.Id = PEdit.Id;

            conn.Update(PListEd);

            PListOb = App.BModelRepo.GetAllPOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования перевода {0}. Error: {1}", PEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking read into a new collection stored in PListOb and returned; on error PListOb is kept
    /// and an empty collection is returned.
    /// </summary>
    public ObservableCollection<Assignment> GetAllPOb() //Получение списка переводы из базы данных
    {
        try
        {
            Init();

            PListOb = new ObservableCollection<Assignment>(conn.Table<Assignment>().ToList());
            
            return PListOb;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка загрузки данных переводов. {0}", ex.Message);
        }

        return new ObservableCollection<Assignment>();
    }

    /// <summary>
    /// Blocking delete of one assignment by primary key and replacement of PListOb.
    /// </summary>
    public void DeletePOb(Assignment PDelete) //Удаление перевода из базы данных
    {
        try
        {
            Init();

            if (PDelete == null)
                throw new Exception("Требуется не пустое значение перевод");

            conn.Delete(PDelete);

            PListOb = App.BModelRepo.GetAllPOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка удаления перевода {0}. Error: {1}", PDelete.Unikal.ToString(), ex.Message);
        }
    }
    #endregion

    #region ObservableCollection Обработка праздников

    /// <summary>
    /// Async insert of a holiday, after which PrListOb is replaced by a new collection.
    /// </summary>
    public async Task AddPrAsyncOb(Holiday PrNew) //Добавление праздника в базу данных
    {
        try
        {
            await InitAsync();

            if (PrNew == null)
                throw new Exception("Требуется не пустое значение праздник");

            await connAsync.InsertAsync(PrNew);
            PrListOb = await App.BModelRepo.GetAllPrAsyncOb(); // Обновляем ObservableCollection
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка добавления праздника {0}. Error: {1}", PrNew.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Finds the holiday by HolidayKey in a fresh observable read, copies the twelve fields and
    /// updates it; PrListOb is replaced afterwards.
    /// </summary>
    public async Task EditPrAsyncOb(Holiday PrEdit) //Редактирование праздника в базе данных
    {
        try
        {
            await InitAsync();

            if (PrEdit == null)
                throw new Exception("Требуется не пустое значение праздник");

            // Single on HolidayKey throws for a missing or duplicated key.
            Holiday PrListEd = (await App.BModelRepo.GetAllPrAsyncOb()).Where(todo => todo.HolidayKey == PrEdit.HolidayKey).Single();
            PrListEd.Unikal = PrEdit.Unikal;
            PrListEd.Sozdan = PrEdit.Sozdan;
            PrListEd.Izmenen = PrEdit.Izmenen;
            PrListEd.Data = PrEdit.Data;
            PrListEd.Kind = PrEdit.Kind;
            PrListEd.Nazvanie = PrEdit.Nazvanie;
            PrListEd.Opisanie = PrEdit.Opisanie;
            PrListEd.IsOwn = PrEdit.IsOwn;
            PrListEd.WorkGroupId = PrEdit.WorkGroupId;
            PrListEd.Vichodnoi = PrEdit.Vichodnoi;
            PrListEd.WorkGroupRef = PrEdit.WorkGroupRef;
            PrListEd.Id = PrEdit.Id;

            // The row is located by primary key.
            await connAsync.UpdateAsync(PrListEd);

            ObservableCollection<Holiday> PrListVr = await App.BModelRepo.GetAllPrAsyncOb();
            PrListOb = PrListVr; // Обновляем ObservableCollection
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования праздника {0}. Error: {1}", PrEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Matches the holiday by Id and leaves HolidayKey as stored.
    /// </summary>
    public async Task EditPr_IdAsyncOb(Holiday PrEdit) //Редактирование праздника в базе данных
    {
        try
        {
            await InitAsync();

            if (PrEdit == null)
                throw new Exception("Требуется не пустое значение праздник");

            // Exactly one holiday must have this Id.
            Holiday PrListEd = (await App.BModelRepo.GetAllPrAsyncOb()).Where(todo => todo.Id == PrEdit.Id).Single();
            PrListEd.Unikal = PrEdit.Unikal;
            PrListEd.Sozdan = PrEdit.Sozdan;
            PrListEd.Izmenen = PrEdit.Izmenen;
            PrListEd.Data = PrEdit.Data;
            PrListEd.Kind = PrEdit.Kind;
            PrListEd.Nazvanie = PrEdit.Nazvanie;
            PrListEd.Opisanie = PrEdit.Opisanie;
            PrListEd.IsOwn = PrEdit.IsOwn;
            PrListEd.WorkGroupId = PrEdit.WorkGroupId;
            PrListEd.Vichodnoi = PrEdit.Vichodnoi;
            PrListEd.WorkGroupRef = PrEdit.WorkGroupRef;
            PrListEd.Id = PrEdit.Id;

            await connAsync.UpdateAsync(PrListEd);

            ObservableCollection<Holiday> PrListVr = await App.BModelRepo.GetAllPrAsyncOb();
            PrListOb = PrListVr; // Обновляем ObservableCollection
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования праздника {0}. Error: {1}", PrEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Matches the holiday by Unikal and copies all twelve fields.
    /// </summary>
    public async Task EditPr_UnikalAsyncOb(Holiday PrEdit) //Редактирование праздника в базе данных
    {
        try
        {
            await InitAsync();

            if (PrEdit == null)
                throw new Exception("Требуется не пустое значение праздник");

            // A Unikal shared by two holidays ends the edit in the catch.
            Holiday PrListEd = (await App.BModelRepo.GetAllPrAsyncOb()).Where(todo => todo.Unikal == PrEdit.Unikal).Single();
            PrListEd.Unikal = PrEdit.Unikal;
            PrListEd.Sozdan = PrEdit.Sozdan;
            PrListEd.Izmenen = PrEdit.Izmenen;
            PrListEd.Data = PrEdit.Data;
            PrListEd.Kind = PrEdit.Kind;
            PrListEd.Nazvanie = PrEdit.Nazvanie;
            PrListEd.Opisanie = PrEdit.Opisanie;
            PrListEd.IsOwn = PrEdit.IsOwn;
            PrListEd.WorkGroupId = PrEdit.WorkGroupId;
            PrListEd.Vichodnoi = PrEdit.Vichodnoi;
            PrListEd.WorkGroupRef = PrEdit.WorkGroupRef;
            PrListEd.Id = PrEdit.Id;

            await connAsync.UpdateAsync(PrListEd);

            ObservableCollection<Holiday> PrListVr = await App.BModelRepo.GetAllPrAsyncOb();
            PrListOb = PrListVr; // Обновляем ObservableCollection
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования праздника {0}. Error: {1}", PrEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Reads all holidays into a new collection stored in PrListOb and returned. A failed read
    /// leaves PrListOb unchanged.
    /// </summary>
    public async Task<ObservableCollection<Holiday>> GetAllPrAsyncOb() //Получение списка праздников из базы данных
    {
        try
        {
            await InitAsync();

            PrListOb = new ObservableCollection<Holiday>(await connAsync.Table<Holiday>().ToListAsync());
            
            return PrListOb;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка загрузки данных праздников. {0}", ex.Message);
        }

        return new ObservableCollection<Holiday>();
    }

    /// <summary>
    /// Deletes one holiday by primary key and replaces PrListOb.
    /// </summary>
    public async Task DeletePrAsyncOb(Holiday PrDelete) //Удаление праздника из базы данных
    {
        try
        {
            await InitAsync();

            if (PrDelete == null)
                throw new Exception("Требуется не пустое значение праздник");

            await connAsync.DeleteAsync(PrDelete);

            PrListOb = await App.BModelRepo.GetAllPrAsyncOb(); // Обновляем ObservableCollection
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка удаления праздника {0}. Error: {1}", PrDelete.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking insert of a holiday and replacement of PrListOb.
    /// </summary>
    public void AddPrOb(Holiday PrNew) //Добавление праздника в базу данных
    {
        try
        {
            Init();

            if (PrNew == null)
                throw new Exception("Требуется не пустое значение праздник");

            conn.Insert(PrNew);

            PrListOb = App.BModelRepo.GetAllPrOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка добавления праздника {0}. Error: {1}", PrNew.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking edit by HolidayKey with the twelve-field copy.
    /// </summary>
    public void EditPrOb(Holiday PrEdit) //Редактирование праздника в базе данных
    {
        try
        {
            Init();

            if (PrEdit == null)
                throw new Exception("Требуется не пустое значение праздник");

            // A full read, then Single on HolidayKey.
            Holiday PrListEd = (App.BModelRepo.GetAllPrOb()).Where(todo => todo.HolidayKey == PrEdit.HolidayKey).Single();
            PrListEd.Unikal = PrEdit.Unikal;
            PrListEd.Sozdan = PrEdit.Sozdan;
            PrListEd.Izmenen = PrEdit.Izmenen;
            PrListEd.Data = PrEdit.Data;
            PrListEd.Kind = PrEdit.Kind;
            PrListEd.Nazvanie = PrEdit.Nazvanie;
            PrListEd.Opisanie = PrEdit.Opisanie;
            PrListEd.IsOwn = PrEdit.IsOwn;
            PrListEd.WorkGroupId = PrEdit.WorkGroupId;
            PrListEd.Vichodnoi = PrEdit.Vichodnoi;
            PrListEd.WorkGroupRef = PrEdit.WorkGroupRef;
            PrListEd.Id = PrEdit.Id;

            conn.Update(PrListEd);

            PrListOb = App.BModelRepo.GetAllPrOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования праздника {0}. Error: {1}", PrEdit.Unikal.ToString(), ex.Message);
        }
    }


    /// <summary>
    /// Blocking edit that matches on Id.
    /// </summary>
    public void EditPr_IdOb(Holiday PrEdit) //Редактирование праздника в базе данных
    {
        try
        {
            Init();

            if (PrEdit == null)
                throw new Exception("Требуется не пустое значение праздник");

            // Fails if no holiday, or more than one, has this Id.
            Holiday PrListEd = (App.BModelRepo.GetAllPrOb()).Where(todo => todo.Id == PrEdit.Id).Single();
            PrListEd.Unikal = PrEdit.Unikal;
            PrListEd.Sozdan = PrEdit.Sozdan;
            PrListEd.Izmenen = PrEdit.Izmenen;
            PrListEd.Data = PrEdit.Data;
            PrListEd.Kind = PrEdit.Kind;
            PrListEd.Nazvanie = PrEdit.Nazvanie;
            PrListEd.Opisanie = PrEdit.Opisanie;
            PrListEd.IsOwn = PrEdit.IsOwn;
            PrListEd.WorkGroupId = PrEdit.WorkGroupId;
            PrListEd.Vichodnoi = PrEdit.Vichodnoi;
            PrListEd.WorkGroupRef = PrEdit.WorkGroupRef;
            PrListEd.Id = PrEdit.Id;

            conn.Update(PrListEd);

            PrListOb = App.BModelRepo.GetAllPrOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования праздника {0}. Error: {1}", PrEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking edit that matches on Unikal.
    /// </summary>
    public void EditPr_UnikalOb(Holiday PrEdit) //Редактирование праздника в базе данных
    {
        try
        {
            Init();

            if (PrEdit == null)
                throw new Exception("Требуется не пустое значение праздник");

            // Requires a unique Unikal among holidays.
            Holiday PrListEd = (App.BModelRepo.GetAllPrOb()).Where(todo => todo.Unikal == PrEdit.Unikal).Single();
            PrListEd.Unikal = PrEdit.Unikal;
            PrListEd.Sozdan = PrEdit.Sozdan;
            PrListEd.Izmenen = PrEdit.Izmenen;
            PrListEd.Data = PrEdit.Data;
            PrListEd.Kind = PrEdit.Kind;
            PrListEd.Nazvanie = PrEdit.Nazvanie;
            PrListEd.Opisanie = PrEdit.Opisanie;
            PrListEd.IsOwn = PrEdit.IsOwn;
            PrListEd.WorkGroupId = PrEdit.WorkGroupId;
            PrListEd.Vichodnoi = PrEdit.Vichodnoi;
            PrListEd.WorkGroupRef = PrEdit.WorkGroupRef;
            PrListEd.Id = PrEdit.Id;

            conn.Update(PrListEd);

            PrListOb = App.BModelRepo.GetAllPrOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования праздника {0}. Error: {1}", PrEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking read of all holidays into a new collection that becomes PrListOb.
    /// </summary>
    public ObservableCollection<Holiday> GetAllPrOb() //Получение списка праздников из базы данных
    {
        try
        {
            Init();

            PrListOb = new ObservableCollection<Holiday>(conn.Table<Holiday>().ToList());

            return PrListOb;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка загрузки данных праздников. {0}", ex.Message);
        }

        return new ObservableCollection<Holiday>();
    }

    /// <summary>
    /// Blocking delete of one holiday by primary key, then PrListOb is replaced.
    /// </summary>
    public void DeletePrOb(Holiday PrDelete) //Удаление праздника из базы данных
    {
        try
        {
            Init();

            if (PrDelete == null)
                throw new Exception("Требуется не пустое значение праздник");

            conn.Delete(PrDelete);

            PrListOb = App.BModelRepo.GetAllPrOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка удаления праздника {0}. Error: {1}", PrDelete.Unikal.ToString(), ex.Message);
        }
    }

    #endregion

    #region ObservableCollection Обработка сменщиков

    /// <summary>
    /// Async insert of an employee, after which SListOb is replaced with a fresh collection.
    /// </summary>
    public async Task AddSAsyncOb(Employee SNew) //Добавление сменщика в базу данных
    {
        try
        {
            await InitAsync();

            if (SNew == null)
                throw new Exception("Требуется не пустое значение сменщик");

            await connAsync.InsertAsync(SNew);
            SListOb = await App.BModelRepo.GetAllSAsyncOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка добавления сменщика {0}. Error: {1}", SNew.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Finds the employee by EmployeeKey in a fresh observable read, copies eleven fields and
    /// updates it. EmployeeKey is kept, so dependent assignments and scheduled shifts stay linked.
    /// </summary>
    public async Task EditSAsyncOb(Employee SEdit) //Редактирование сменщика в базе данных
    {
        try
        {
            await InitAsync();

            if (SEdit == null)
                throw new Exception("Требуется не пустое значение сменщик");

            // Single throws when the EmployeeKey is absent or duplicated.
            Employee SListEd = (await App.BModelRepo.GetAllSAsyncOb()).Where(todo => todo.EmployeeKey == SEdit.EmployeeKey).Single();
            SListEd.Unikal = SEdit.Unikal;
            SListEd.Sozdan = SEdit.Sozdan;
            SListEd.Izmenen = SEdit.Izmenen;
            SListEd.Nazvanie = SEdit.Nazvanie;
            SListEd.Imia = SEdit.Imia;
            SListEd.Familia = SEdit.Familia;
            SListEd.Opisanie = SEdit.Opisanie;
            SListEd.Otschet = SEdit.Otschet;
            SListEd.IsOwn = SEdit.IsOwn;
            SListEd.UserAccountId = SEdit.UserAccountId;
            SListEd.Id = SEdit.Id;

            // Updated by the stored object's primary key.
            await connAsync.UpdateAsync(SListEd);

            ObservableCollection<Employee> SListVr = await App.BModelRepo.GetAllSAsyncOb();
            SListOb = SListVr; // Обновляем ObservableCollection
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования сменщика {0}. Error: {1}", SEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Matches the employee by Id; the stored EmployeeKey is kept whatever the argument holds.
    /// </summary>
    public async Task EditS_IdAsyncOb(Employee SEdit) //Редактирование сменщика в базе данных
    {
        try
        {
            await InitAsync();

            if (SEdit == null)
                throw new Exception("Требуется не пустое значение сменщик");

            // Exactly one employee must have this Id.
            Employee SListEd = (await App.BModelRepo.GetAllSAsyncOb()).Where(todo => todo.Id == SEdit.Id).Single();
            SListEd.Unikal = SEdit.Unikal;
            SListEd.Sozdan = SEdit.Sozdan;
            SListEd.Izmenen = SEdit.Izmenen;
            SListEd.Nazvanie = SEdit.Nazvanie;
            SListEd.Imia = SEdit.Imia;
            SListEd.Familia = SEdit.Familia;
            SListEd.Opisanie = SEdit.Opisanie;
            SListEd.Otschet = SEdit.Otschet;
            SListEd.IsOwn = SEdit.IsOwn;
            SListEd.UserAccountId = SEdit.UserAccountId;
            SListEd.Id = SEdit.Id;

            await connAsync.UpdateAsync(SListEd);

            ObservableCollection<Employee> SListVr = await App.BModelRepo.GetAllSAsyncOb();
            SListOb = SListVr; // Обновляем ObservableCollection
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования сменщика {0}. Error: {1}", SEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Matches the employee by Unikal and copies the eleven fields.
    /// </summary>
    public async Task EditS_UnikalAsyncOb(Employee SEdit) //Редактирование сменщика в базе данных
    {
        try
        {
            await InitAsync();

            if (SEdit == null)
                throw new Exception("Требуется не пустое значение сменщик");

            // Requires a unique Unikal among employees.
            Employee SListEd = (await App.BModelRepo.GetAllSAsyncOb()).Where(todo => todo.Unikal == SEdit.Unikal).Single();
            SListEd.Unikal = SEdit.Unikal;
            SListEd.Sozdan = SEdit.Sozdan;
            SListEd.Izmenen = SEdit.Izmenen;
            SListEd.Nazvanie = SEdit.Nazvanie;
            SListEd.Imia = SEdit.Imia;
            SListEd.Familia = SEdit.Familia;
            SListEd.Opisanie = SEdit.Opisanie;
            SListEd.Otschet = SEdit.Otschet;
            SListEd.IsOwn = SEdit.IsOwn;
            SListEd.UserAccountId = SEdit.UserAccountId;
            SListEd.Id = SEdit.Id;

            await connAsync.UpdateAsync(SListEd);

            ObservableCollection<Employee> SListVr = await App.BModelRepo.GetAllSAsyncOb();
            SListOb = SListVr; // Обновляем ObservableCollection
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования сменщика {0}. Error: {1}", SEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Reads all employees into a new collection stored in SListOb and returned; on error SListOb
    /// is kept as it was.
    /// </summary>
    public async Task<ObservableCollection<Employee>> GetAllSAsyncOb() //Получение списка сменщиков из базы данных
    {
        try
        {
            await InitAsync();

            SListOb = new ObservableCollection<Employee>(await connAsync.Table<Employee>().ToListAsync());

            return SListOb;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка загрузки данных сменщиков. {0}", ex.Message);
        }

        return new ObservableCollection<Employee>();
    }

    /// <summary>
    /// Cascade delete like DeleteSAsync: assignments and scheduled shifts whose EmployeeId equals
    /// the employee's EmployeeKey are removed first, found through the plain-list reads, then the
    /// employee. Only SListOb is replaced afterwards.
    /// </summary>
    public async Task DeleteSAsyncOb(Employee SDelete) //Удаление сменщика из базы данных
    {
        try
        {
            await InitAsync();

            if (SDelete == null)
                throw new Exception("Требуется не пустое значение сменщик");

            //Удаление связанных  Ps

            var ListP = (await App.BModelRepo.GetAllPAsync()).Where(todo => todo.EmployeeId == SDelete.EmployeeKey);
            // Assignments are removed first, one delete per row.
            foreach (var item in ListP)
            {
                await connAsync.DeleteAsync(item);
            }

            //Удаление связанных  Smos

            var ListSmo = (await App.BModelRepo.GetAllSmoAsync()).Where(todo => todo.EmployeeId == SDelete.EmployeeKey);
            // Then the employee's scheduled shifts.
            foreach (var item in ListSmo)
            {
                await connAsync.DeleteAsync(item);
            }

            // The employee is deleted last; an earlier error leaves it in place with some
            // dependents already gone.
            await connAsync.DeleteAsync(SDelete);

            SListOb = await App.BModelRepo.GetAllSAsyncOb(); // Обновляем ObservableCollection
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка удаления сменщика {0}. Error: {1}", SDelete.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking insert of an employee and replacement of SListOb.
    /// </summary>
    public void AddSOb(Employee SNew) //Добавление сменщика в базу данных
    {
        try
        {
            Init();

            if (SNew == null)
                throw new Exception("Требуется не пустое значение сменщик");

            conn.Insert(SNew);
            SListOb = App.BModelRepo.GetAllSOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка добавления сменщика {0}. Error: {1}", SNew.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking edit by EmployeeKey with the eleven-field copy.
    /// </summary>
    public void EditSOb(Employee SEdit) //Редактирование сменщика в базе данных
    {
        try
        {
            Init();

            if (SEdit == null)
                throw new Exception("Требуется не пустое значение сменщик");

            // A full read, then Single on EmployeeKey.
            Employee SListEd = (App.BModelRepo.GetAllSOb()).Where(todo => todo.EmployeeKey == SEdit.EmployeeKey).Single();
            SListEd.Unikal = SEdit.Unikal;
            SListEd.Sozdan = SEdit.Sozdan;
            SListEd.Izmenen = SEdit.Izmenen;
            SListEd.Nazvanie = SEdit.Nazvanie;
            SListEd.Imia = SEdit.Imia;
            SListEd.Familia = SEdit.Familia;
            SListEd.Opisanie = SEdit.Opisanie;
            SListEd.Otschet = SEdit.Otschet;
            SListEd.IsOwn = SEdit.IsOwn;
            SListEd.UserAccountId = SEdit.UserAccountId;
            SListEd.Id = SEdit.Id;

            conn.Update(SListEd);

            SListOb = App.BModelRepo.GetAllSOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования сменщика {0}. Error: {1}", SEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking edit that matches on Id.
    /// </summary>
    public void EditS_IdOb(Employee SEdit) //Редактирование сменщика в базе данных
    {
        try
        {
            Init();

            if (SEdit == null)
                throw new Exception("Требуется не пустое значение сменщик");

            // Fails when the Id is absent or shared.
            Employee SListEd = (App.BModelRepo.GetAllSOb()).Where(todo => todo.Id == SEdit.Id).Single();
            SListEd.Unikal = SEdit.Unikal;
            SListEd.Sozdan = SEdit.Sozdan;
            SListEd.Izmenen = SEdit.Izmenen;
            SListEd.Nazvanie = SEdit.Nazvanie;
            SListEd.Imia = SEdit.Imia;
            SListEd.Familia = SEdit.Familia;
            SListEd.Opisanie = SEdit.Opisanie;
            SListEd.Otschet = SEdit.Otschet;
            SListEd.IsOwn = SEdit.IsOwn;
            SListEd.UserAccountId = SEdit.UserAccountId;
            SListEd.Id = SEdit.Id;

            conn.Update(SListEd);

            SListOb = App.BModelRepo.GetAllSOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования сменщика {0}. Error: {1}", SEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking edit that matches on Unikal.
    /// </summary>
    public void EditS_UnikalOb(Employee SEdit) //Редактирование сменщика в базе данных
    {
        try
        {
            Init();

            if (SEdit == null)
                throw new Exception("Требуется не пустое значение сменщик");

            // Requires Unikal to be unique among employees.
            Employee SListEd = (App.BModelRepo.GetAllSOb()).Where(todo => todo.Unikal == SEdit.Unikal).Single();
            SListEd.Unikal = SEdit.Unikal;
            SListEd.Sozdan = SEdit.Sozdan;
            SListEd.Izmenen = SEdit.Izmenen;
            SListEd.Nazvanie = SEdit.Nazvanie;
            SListEd.Imia = SEdit.Imia;
            SListEd.Familia = SEdit.Familia;
            SListEd.Opisanie = SEdit.Opisanie;
            SListEd.Otschet = SEdit.Otschet;
            SListEd.IsOwn = SEdit.IsOwn;
            SListEd.UserAccountId = SEdit.UserAccountId;
            SListEd.Id = SEdit.Id;

            conn.Update(SListEd);

            SListOb = App.BModelRepo.GetAllSOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования сменщика {0}. Error: {1}", SEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking read of all employees into a new collection that becomes SListOb.
    /// </summary>
    public ObservableCollection<Employee> GetAllSOb() //Получение списка сменщики из базы данных
    {
        try
        {
            Init();

            SListOb = new ObservableCollection<Employee>(conn.Table<Employee>().ToList());
            
            return SListOb;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка загрузки данных сменщиков. {0}", ex.Message);
        }

        return new ObservableCollection<Employee>();
    }

    /// <summary>
    /// Blocking cascade: assignments, then scheduled shifts, then the employee, all matched on
    /// EmployeeId equal to EmployeeKey.
    /// </summary>
    public void DeleteSOb(Employee SDelete) //Удаление сменщика из базы данных
    {
        try
        {
            Init();

            if (SDelete == null)
                throw new Exception("Требуется не пустое значение сменщик");

            //Удаление связанных  Ps

            var ListP = (App.BModelRepo.GetAllPOb()).Where(todo => todo.EmployeeId == SDelete.EmployeeKey);
            // Assignments of the employee go first.
            foreach (var item in ListP)
            {
                conn.Delete(item);
            }

            //Удаление связанных  Smos

            var ListB = (App.BModelRepo.GetAllSmoOb()).Where(todo => todo.EmployeeId == SDelete.EmployeeKey);
            // Scheduled shifts are read from the observable getter and filtered on EmployeeId.
            foreach (var item in ListB)
            {
                conn.Delete(item);
            }

            // The employee row goes last.
            conn.Delete(SDelete);
            SListOb = App.BModelRepo.GetAllSOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка удаления сменщика {0}. Error: {1}", SDelete.Unikal.ToString(), ex.Message);
        }
    }

    #endregion

    #region ObservableCollection Обработка шаблонов

    /// <summary>
    /// Async insert of a shift pattern and replacement of ShListOb.
    /// </summary>
    public async Task AddShAsyncOb(ShiftPattern ShNew) //Добавление шаблона в базу данных
    {
        try
        {
            await InitAsync();

            if (ShNew == null)
                throw new Exception("Требуется не пустое значение шаблон");

            await connAsync.InsertAsync(ShNew);
            ShListOb = await App.BModelRepo.GetAllShAsyncOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка добавления шаблона {0}. Error: {1}", ShNew.Unikal.ToString(), ex.Message);
        }
    }


    /// <summary>
    /// Finds the pattern by ShiftPatternKey in a fresh observable read, copies thirteen fields and
    /// updates it; ShListOb is replaced afterwards.
    /// </summary>
    public async Task EditShAsyncOb(ShiftPattern ShEdit) //Редактирование шаблона в базе данных
    {
        try
        {
            await InitAsync();

            if (ShEdit == null)
                throw new Exception("Требуется не пустое значение шаблон");

            // Single on ShiftPatternKey throws for zero or several matches.
            ShiftPattern ShListEd = (await App.BModelRepo.GetAllShAsyncOb()).Where(todo => todo.ShiftPatternKey == ShEdit.ShiftPatternKey).Single();
            ShListEd.Unikal = ShEdit.Unikal;
            ShListEd.Sozdan = ShEdit.Sozdan;
            ShListEd.Izmenen = ShEdit.Izmenen;
            ShListEd.Nazvanie = ShEdit.Nazvanie;
            ShListEd.Opisanie = ShEdit.Opisanie;
            ShListEd.IsOwn = ShEdit.IsOwn;
            ShListEd.DayCount = ShEdit.DayCount;
            ShListEd.KBrigad = ShEdit.KBrigad;
            ShListEd.KSmen = ShEdit.KSmen;
            ShListEd.Massiv = ShEdit.Massiv;
            ShListEd.ShiftKindId = ShEdit.ShiftKindId;
            ShListEd.ShiftKindRef = ShEdit.ShiftKindRef;
            ShListEd.Id = ShEdit.Id;

            // The update uses the stored object's primary key.
            await connAsync.UpdateAsync(ShListEd);

            ObservableCollection<ShiftPattern> ShListV = await App.BModelRepo.GetAllShAsyncOb();
            ShListOb = ShListV; // Обновляем ObservableCollection
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования шаблона {0}. Error: {1}", ShEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Reads all patterns into a new collection stored in ShListOb and returned. DeleteShtAsyncOb
    /// uses it to find the patterns of a kind.
    /// </summary>
    public async Task<ObservableCollection<ShiftPattern>> GetAllShAsyncOb() //Получение списка шаблонов из базы данных
    {
        try
        {
            await InitAsync();

            ShListOb = new ObservableCollection<ShiftPattern>(await connAsync.Table<ShiftPattern>().ToListAsync());

            return ShListOb;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка загрузки данных шаблонов. {0}", ex.Message);
        }

        return new ObservableCollection<ShiftPattern>();
    }

    /// <summary>
    /// Deletes one pattern by primary key and replaces ShListOb; work groups that reference it are
    /// not changed.
    /// </summary>
    public async Task DeleteShAsyncOb(ShiftPattern ShDelete) //Удаление шаблона из базы данных
    {
        try
        {
            await InitAsync();

            if (ShDelete == null)
                throw new Exception("Требуется не пустое значение шаблон");

            await connAsync.DeleteAsync(ShDelete);

            ShListOb = await App.BModelRepo.GetAllShAsyncOb(); // Обновляем ObservableCollection
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка удаления шаблона {0}. Error: {1}", ShDelete.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking insert of a pattern and replacement of ShListOb.
    /// </summary>
    public void AddShOb(ShiftPattern ShNew) //Добавление шаблона в базу данных
    {
        try
        {
            Init();

            if (ShNew == null)
                throw new Exception("Требуется не пустое значение шаблон");

            conn.Insert(ShNew);

            ShListOb = App.BModelRepo.GetAllShOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка добавления шаблона {0}. Error: {1}", ShNew.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking edit by ShiftPatternKey with the thirteen-field copy.
    /// </summary>
    public void EditShOb(ShiftPattern ShEdit) //Редактирование шаблона в базе данных
    {
        try
        {
            Init();

            if (ShEdit == null)
                throw new Exception("Требуется не пустое значение шаблон");

            // A full read, then Single on ShiftPatternKey.
            ShiftPattern ShListEd = (App.BModelRepo.GetAllShOb()).Where(todo => todo.ShiftPatternKey == ShEdit.ShiftPatternKey).Single();
            ShListEd.Unikal = ShEdit.Unikal;
            ShListEd.Sozdan = ShEdit.Sozdan;
            ShListEd.Izmenen = ShEdit.Izmenen;
            ShListEd.Nazvanie = ShEdit.Nazvanie;
            ShListEd.Opisanie = ShEdit.Opisanie;
            ShListEd.IsOwn = ShEdit.IsOwn;
            ShListEd.DayCount = ShEdit.DayCount;
            ShListEd.KBrigad = ShEdit.KBrigad;
            ShListEd.KSmen = ShEdit.KSmen;
            ShListEd.Massiv = ShEdit.Massiv;
            ShListEd.ShiftKindId = ShEdit.ShiftKindId;
            ShListEd.ShiftKindRef = ShEdit.ShiftKindRef;
            ShListEd.Id = ShEdit.Id;

            conn.Update(ShListEd);

            ShListOb = App.BModelRepo.GetAllShOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования шаблона {0}. Error: {1}", ShEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking read of all patterns into a new collection that becomes ShListOb.
    /// </summary>
    public ObservableCollection<ShiftPattern> GetAllShOb() //Получение списка шаблоны из базы данных
    {
        try
        {
            Init();

            ShListOb = new ObservableCollection<ShiftPattern>(conn.Table<ShiftPattern>().ToList());

            return ShListOb;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка загрузки данных шаблонов. {0}", ex.Message);
        }

        return new ObservableCollection<ShiftPattern>();
    }

    /// <summary>
    /// Blocking delete of one pattern by primary key and replacement of ShListOb.
    /// </summary>
    public void DeleteShOb(ShiftPattern ShDelete) //Удаление шаблона из базы данных
    {
        try
        {
            Init();

            if (ShDelete == null)
                throw new Exception("Требуется не пустое значение шаблон");

            conn.Delete(ShDelete);

            ShListOb = App.BModelRepo.GetAllShOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка удаления шаблона {0}. Error: {1}", ShDelete.Unikal.ToString(), ex.Message);
        }
    }

    #endregion

    #region ObservableCollection Обработка типов шаблонов

    /// <summary>
    /// Async insert of a shift kind and replacement of ShtListOb.
    /// </summary>
    public async Task AddShtAsyncOb(ShiftKind ShtNew) //Добавление типа шаблона в базу данных
    {
        try
        {
            await InitAsync();

            if (ShtNew == null)
                throw new Exception("Требуется не пустое значение тип шаблон");

            await connAsync.InsertAsync(ShtNew);

            ShtListOb = await App.BModelRepo.GetAllShtAsyncOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка добавления типа шаблона {0}. Error: {1}", ShtNew.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Finds the kind by ShiftKindKey and copies only Unikal, Nazvanie, Opisanie and Id before
    /// updating; other stored fields are written back unchanged.
    /// </summary>
    public async Task EditShtAsyncOb(ShiftKind ShtEdit) //Редактирование типа шаблона в базе данных
    {
        try
        {
            await InitAsync();

            if (ShtEdit == null)
                throw new Exception("Требуется не пустое значение тип шаблон");

            // Single throws for a missing or duplicated ShiftKindKey.
            ShiftKind ShtListEd = (await App.BModelRepo.GetAllShtAsyncOb()).Where(todo => todo.ShiftKindKey == ShtEdit.ShiftKindKey).Single();
            ShtListEd.Unikal = ShtEdit.Unikal;
            ShtListEd.Nazvanie = ShtEdit.Nazvanie;
            ShtListEd.Opisanie = ShtEdit.Opisanie;
            ShtListEd.Id = ShtEdit.Id;

            await connAsync.UpdateAsync(ShtListEd);

            ObservableCollection<ShiftKind> ShtListV = await App.BModelRepo.GetAllShtAsyncOb();
            ShtListOb = ShtListV; // Обновляем ObservableCollection
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования типа шаблона {0}. Error: {1}", ShtEdit.Unikal.ToString(), ex.Message);
        }
    }


    /// <summary>
    /// Reads all kinds into a new collection stored in ShtListOb and returned; on error ShtListOb
    /// is kept.
    /// </summary>
    public async Task<ObservableCollection<ShiftKind>> GetAllShtAsyncOb() //Получение списка типов шаблонов из базы данных
    {
        try
        {
            await InitAsync();

            ShtListOb = new ObservableCollection<ShiftKind>(await connAsync.Table<ShiftKind>().ToListAsync());

            return ShtListOb;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка загрузки данных типов шаблонов. {0}", ex.Message);
        }

        return new ObservableCollection<ShiftKind>();
    }

    /// <summary>
    /// Cascade delete: patterns whose ShiftKindId equals the kind's ShiftKindKey are removed first,
    /// then the kind. Only ShtListOb is refreshed.
    /// </summary>
    public async Task DeleteShtAsyncOb(ShiftKind ShtDelete) //Удаление типа шаблона из базы данных
    {
        try
        {
            await InitAsync();

            if (ShtDelete == null)
                throw new Exception("Требуется не пустое значение тип шаблон");

            //Удаление связанных  Sh

            var ListSh = (await App.BModelRepo.GetAllShAsyncOb()).Where(todo => todo.ShiftKindId == ShtDelete.ShiftKindKey);
            // Each matching pattern is deleted by primary key.
            foreach (var item in ListSh)
            {
                await connAsync.DeleteAsync(item);
            }

            // The kind goes after its patterns; a failure in the loop leaves it in place.
            await connAsync.DeleteAsync(ShtDelete);

            ShtListOb = await App.BModelRepo.GetAllShtAsyncOb(); // Обновляем ObservableCollection
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка удаления типа шаблона {0}. Error: {1}", ShtDelete.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking insert of a kind and replacement of ShtListOb.
    /// </summary>
    public void AddShtOb(ShiftKind ShtNew) //Добавление типа шаблона в базу данных
    {
        try
        {
            Init();

            if (ShtNew == null)
                throw new Exception("Требуется не пустое значение тип шаблон");

            conn.Insert(ShtNew);

            ShtListOb = App.BModelRepo.GetAllShtOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка добавления типа шаблона {0}. Error: {1}", ShtNew.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking edit by ShiftKindKey copying the same four fields.
    /// </summary>
    public void EditShtOb(ShiftKind ShtEdit) //Редактирование типа шаблона в базе данных
    {
        try
        {
            Init();

            if (ShtEdit == null)
                throw new Exception("Требуется не пустое значение тип шаблон");

            // A full read, then Single on ShiftKindKey.
            ShiftKind ShtListEd = (App.BModelRepo.GetAllShtOb()).Where(todo => todo.ShiftKindKey == ShtEdit.ShiftKindKey).Single();
            ShtListEd.Unikal = ShtEdit.Unikal;
            ShtListEd.Nazvanie = ShtEdit.Nazvanie;
            ShtListEd.Opisanie = ShtEdit.Opisanie;
            ShtListEd.Id = ShtEdit.Id;

            conn.Update(ShtListEd);

            ShtListOb = App.BModelRepo.GetAllShtOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования типа шаблона {0}. Error: {1}", ShtEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking read of all kinds into a new collection that becomes ShtListOb.
    /// </summary>
    public ObservableCollection<ShiftKind> GetAllShtOb() //Получение списка типы шаблоны из базы данных
    {
        try
        {
            Init();

            ShtListOb = new ObservableCollection<ShiftKind>(conn.Table<ShiftKind>().ToList());

            return ShtListOb;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка загрузки данных типов шаблонов. {0}", ex.Message);
        }

        return new ObservableCollection<ShiftKind>();
    }

    /// <summary>
    /// Blocking cascade: the kind's patterns, matched on ShiftKindId, then the kind.
    /// </summary>
    public void DeleteShtOb(ShiftKind ShtDelete) //Удаление типа шаблона из базы данных
    {
        try
        {
            Init();

            if (ShtDelete == null)
                throw new Exception("Требуется не пустое значение тип шаблон");

            //Удаление связанных  Sh

            var ListSh = (App.BModelRepo.GetAllShOb()).Where(todo => todo.ShiftKindId == ShtDelete.ShiftKindKey);
            // Pattern rows are deleted one at a time.
            foreach (var item in ListSh)
            {
                conn.Delete(item);
            }

            // The kind is deleted only after its patterns.
            conn.Delete(ShtDelete);

            ShtListOb = App.BModelRepo.GetAllShtOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка удаления типа шаблона {0}. Error: {1}", ShtDelete.Unikal.ToString(), ex.Message);
        }
    }

    #endregion

    #region ObservableCollection Обработка смен

    /// <summary>
    /// Async insert of a shift and replacement of SmListOb.
    /// </summary>
    public async Task AddSmAsyncOb(Shift SmNew) //Добавление смены в базу данных
    {
        try
        {
            await InitAsync();

            if (SmNew == null)
                throw new Exception("Требуется не пустое значение смена");

            await connAsync.InsertAsync(SmNew);

            SmListOb = await App.BModelRepo.GetAllSmAsyncOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка добавления смены {0}. Error: {1}", SmNew.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Finds the shift by ShiftKey in a fresh observable read, copies twenty fields and updates it;
    /// SmListOb is replaced afterwards.
    /// </summary>
    public async Task EditSmAsyncOb(Shift SmEdit) //Редактирование смены в базе данных
    {
        try
        {
            await InitAsync();

            if (SmEdit == null)
                throw new Exception("Требуется не пустое значение смена");

            // Single on ShiftKey throws for zero or several matches.
            Shift SmListEd = (await App.BModelRepo.GetAllSmAsyncOb()).Where(todo => todo.ShiftKey == SmEdit.ShiftKey).Single();
            SmListEd.Unikal = SmEdit.Unikal;
            SmListEd.Sozdan = SmEdit.Sozdan;
            SmListEd.Izmenen = SmEdit.Izmenen;
            SmListEd.Nazvanie = SmEdit.Nazvanie;
            SmListEd.NazvanieKrat = SmEdit.NazvanieKrat;
            SmListEd.Tsvet = SmEdit.Tsvet;
            SmListEd.DayNumber = SmEdit.DayNumber;
            SmListEd.Nachalo = SmEdit.Nachalo;
            SmListEd.NachaloGal = SmEdit.NachaloGal;
            SmListEd.Konets = SmEdit.Konets;
            SmListEd.KonetsGal = SmEdit.KonetsGal;
            SmListEd.Nomer = SmEdit.Nomer;
            SmListEd.IsOwn = SmEdit.IsOwn;
            SmListEd.WorkGroupId = SmEdit.WorkGroupId;
            SmListEd.Pereriv = SmEdit.Pereriv;
            SmListEd.PererivNachalo = SmEdit.PererivNachalo;
            SmListEd.Instruktag = SmEdit.Instruktag;
            SmListEd.InstruktagNachalo = SmEdit.InstruktagNachalo;
            SmListEd.WorkGroupRef = SmEdit.WorkGroupRef;
            SmListEd.Id = SmEdit.Id;

            // The update targets the stored object's primary key.
            await connAsync.UpdateAsync(SmListEd);

            ObservableCollection<Shift> SmListVr = await App.BModelRepo.GetAllSmAsyncOb();
            SmListOb = SmListVr; // Обновляем ObservableCollection
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования смены {0}. Error: {1}", SmEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Matches the shift by Id and keeps the stored ShiftKey.
    /// </summary>
    public async Task EditSm_IdAsyncOb(Shift SmEdit) //Редактирование смены в базе данных
    {
        try
        {
            await InitAsync();

            if (SmEdit == null)
                throw new Exception("Требуется не пустое значение смена");

            // Exactly one shift must have this Id.
            Shift SmListEd = (await App.BModelRepo.GetAllSmAsyncOb()).Where(todo => todo.Id == SmEdit.Id).Single();
            SmListEd.Unikal = SmEdit.Unikal;
            SmListEd.Sozdan = SmEdit.Sozdan;
            SmListEd.Izmenen = SmEdit.Izmenen;
            SmListEd.Nazvanie = SmEdit.Nazvanie;
            SmListEd.NazvanieKrat = SmEdit.NazvanieKrat;
            SmListEd.Tsvet = SmEdit.Tsvet;
            SmListEd.DayNumber = SmEdit.DayNumber;
            SmListEd.Nachalo = SmEdit.Nachalo;
            SmListEd.NachaloGal = SmEdit.NachaloGal;
            SmListEd.Konets = SmEdit.Konets;
            SmListEd.KonetsGal = SmEdit.KonetsGal;
            SmListEd.Nomer = SmEdit.Nomer;
            SmListEd.IsOwn = SmEdit.IsOwn;
            SmListEd.WorkGroupId = SmEdit.WorkGroupId;
            SmListEd.Pereriv = SmEdit.Pereriv;
            SmListEd.PererivNachalo = SmEdit.PererivNachalo;
            SmListEd.Instruktag = SmEdit.Instruktag;
            SmListEd.InstruktagNachalo = SmEdit.InstruktagNachalo;
            SmListEd.WorkGroupRef = SmEdit.WorkGroupRef;
            SmListEd.Id = SmEdit.Id;

            await connAsync.UpdateAsync(SmListEd);

            ObservableCollection<Shift> SmListVr = await App.BModelRepo.GetAllSmAsyncOb();
            SmListOb = SmListVr; // Обновляем ObservableCollection
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования смены {0}. Error: {1}", SmEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Matches the shift by Unikal and copies the twenty fields.
    /// </summary>
    public async Task EditSm_UnikalAsyncOb(Shift SmEdit) //Редактирование смены в базе данных
    {
        try
        {
            await InitAsync();

            if (SmEdit == null)
                throw new Exception("Требуется не пустое значение смена");

            // Requires a unique Unikal among shifts.
            Shift SmListEd = (await App.BModelRepo.GetAllSmAsyncOb()).Where(todo => todo.Unikal == SmEdit.Unikal).Single();
            SmListEd.Unikal = SmEdit.Unikal;
            SmListEd.Sozdan = SmEdit.Sozdan;
            SmListEd.Izmenen = SmEdit.Izmenen;
            SmListEd.Nazvanie = SmEdit.Nazvanie;
            SmListEd.NazvanieKrat = SmEdit.NazvanieKrat;
            SmListEd.Tsvet = SmEdit.Tsvet;
            SmListEd.DayNumber = SmEdit.DayNumber;
            SmListEd.Nachalo = SmEdit.Nachalo;
            SmListEd.NachaloGal = SmEdit.NachaloGal;
            SmListEd.Konets = SmEdit.Konets;
            SmListEd.KonetsGal = SmEdit.KonetsGal;
            SmListEd.Nomer = SmEdit.Nomer;
            SmListEd.IsOwn = SmEdit.IsOwn;
            SmListEd.WorkGroupId = SmEdit.WorkGroupId;
            SmListEd.Pereriv = SmEdit.Pereriv;
            SmListEd.PererivNachalo = SmEdit.PererivNachalo;
            SmListEd.Instruktag = SmEdit.Instruktag;
            SmListEd.InstruktagNachalo = SmEdit.InstruktagNachalo;
            SmListEd.WorkGroupRef = SmEdit.WorkGroupRef;
            SmListEd.Id = SmEdit.Id;

            await connAsync.UpdateAsync(SmListEd);

            ObservableCollection<Shift> SmListVr = await App.BModelRepo.GetAllSmAsyncOb();
            SmListOb = SmListVr; // Обновляем ObservableCollection
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования смены {0}. Error: {1}", SmEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Reads all shifts into a new collection stored in SmListOb and returned; DeleteGAsyncOb and
    /// DeleteGOb filter such reads by WorkGroupId.
    /// </summary>
    public async Task<ObservableCollection<Shift>> GetAllSmAsyncOb() //Получение списка смен из базы данных
    {
        try
        {
            await InitAsync();
            SmListOb = new ObservableCollection<Shift>(await connAsync.Table<Shift>().ToListAsync());

            return SmListOb;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка загрузки данных смен. {0}", ex.Message);
        }

        return new ObservableCollection<Shift>();
    }

    /// <summary>
    /// Deletes one shift by primary key and replaces SmListOb.
    /// </summary>
    public async Task DeleteSmAsyncOb(Shift SmDelete) //Удаление смены из базы данных
    {
        try
        {
            await InitAsync();

            if (SmDelete == null)
                throw new Exception("Требуется не пустое значение смена");

            await connAsync.DeleteAsync(SmDelete);

            SmListOb = await App.BModelRepo.GetAllSmAsyncOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка удаления смены {0}. Error: {1}", SmDelete.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking insert of a shift and replacement of SmListOb.
    /// </summary>
    public void AddSmOb(Shift SmNew) //Добавление смены в базу данных
    {
        try
        {
            Init();

            if (SmNew == null)
                throw new Exception("Требуется не пустое значение смена");

            conn.Insert(SmNew);

            SmListOb = App.BModelRepo.GetAllSmOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка добавления смены {0}. Error: {1}", SmNew.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking edit by ShiftKey with the twenty-field copy.
    /// </summary>
    public void EditSmOb(Shift SmEdit) //Редактирование смены в базе данных
    {
        try
        {
            Init();

            if (SmEdit == null)
                throw new Exception("Требуется не пустое значение смена");

            // A full read, then Single on ShiftKey.
            Shift SmListEd = (App.BModelRepo.GetAllSmOb()).Where(todo => todo.ShiftKey == SmEdit.ShiftKey).Single();
            SmListEd.Unikal = SmEdit.Unikal;
            SmListEd.Sozdan = SmEdit.Sozdan;
            SmListEd.Izmenen = SmEdit.Izmenen;
            SmListEd.Nazvanie = SmEdit.Nazvanie;
            SmListEd.NazvanieKrat = SmEdit.NazvanieKrat;
            SmListEd.Tsvet = SmEdit.Tsvet;
            SmListEd.DayNumber = SmEdit.DayNumber;
            SmListEd.Nachalo = SmEdit.Nachalo;
            SmListEd.NachaloGal = SmEdit.NachaloGal;
            SmListEd.Konets = SmEdit.Konets;
            SmListEd.KonetsGal = SmEdit.KonetsGal;
            SmListEd.Nomer = SmEdit.Nomer;
            SmListEd.IsOwn = SmEdit.IsOwn;
            SmListEd.WorkGroupId = SmEdit.WorkGroupId;
            SmListEd.Pereriv = SmEdit.Pereriv;
            SmListEd.PererivNachalo = SmEdit.PererivNachalo;
            SmListEd.Instruktag = SmEdit.Instruktag;
            SmListEd.InstruktagNachalo = SmEdit.InstruktagNachalo;
            SmListEd.WorkGroupRef = SmEdit.WorkGroupRef;
            SmListEd.Id = SmEdit.Id;

            conn.Update(SmListEd);

            SmListOb = App.BModelRepo.GetAllSmOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования смены {0}. Error: {1}", SmEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking edit that matches on Id.
    /// </summary>
    public void EditSm_IdOb(Shift SmEdit) //Редактирование смены в базе данных
    {
        try
        {
            Init();

            if (SmEdit == null)
                throw new Exception("Требуется не пустое значение смена");

            // Fails when the Id is missing or duplicated.
            Shift SmListEd = (App.BModelRepo.GetAllSmOb()).Where(todo => todo.Id == SmEdit.Id).Single();
            SmListEd.Unikal = SmEdit.Unikal;
            SmListEd.Sozdan = SmEdit.Sozdan;
            SmListEd.Izmenen = SmEdit.Izmenen;
            SmListEd.Nazvanie = SmEdit.Nazvanie;
            SmListEd.NazvanieKrat = SmEdit.NazvanieKrat;
            SmListEd.Tsvet = SmEdit.Tsvet;
            SmListEd.DayNumber = SmEdit.DayNumber;
            SmListEd.Nachalo = SmEdit.Nachalo;
            SmListEd.NachaloGal = SmEdit.NachaloGal;
            SmListEd.Konets = SmEdit.Konets;
            SmListEd.KonetsGal = SmEdit.KonetsGal;
            SmListEd.Nomer = SmEdit.Nomer;
            SmListEd.IsOwn = SmEdit.IsOwn;
            SmListEd.WorkGroupId = SmEdit.WorkGroupId;
            SmListEd.Pereriv = SmEdit.Pereriv;
            SmListEd.PererivNachalo = SmEdit.PererivNachalo;
            SmListEd.Instruktag = SmEdit.Instruktag;
            SmListEd.InstruktagNachalo = SmEdit.InstruktagNachalo;
            SmListEd.WorkGroupRef = SmEdit.WorkGroupRef;
            SmListEd.Id = SmEdit.Id;

            conn.Update(SmListEd);

            SmListOb = App.BModelRepo.GetAllSmOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования смены {0}. Error: {1}", SmEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking edit that matches on Unikal.
    /// </summary>
    public void EditSm_UnikalOb(Shift SmEdit) //Редактирование смены в базе данных
    {
        try
        {
            Init();

            if (SmEdit == null)
                throw new Exception("Требуется не пустое значение смена");

            // Requires Unikal to be unique among shifts.
            Shift SmListEd = (App.BModelRepo.GetAllSmOb()).Where(todo => todo.Unikal == SmEdit.Unikal).Single();
            SmListEd.Unikal = SmEdit.Unikal;
            SmListEd.Sozdan = SmEdit.Sozdan;
            SmListEd.Izmenen = SmEdit.Izmenen;
            SmListEd.Nazvanie = SmEdit.Nazvanie;
            SmListEd.NazvanieKrat = SmEdit.NazvanieKrat;
            SmListEd.Tsvet = SmEdit.Tsvet;
            SmListEd.DayNumber = SmEdit.DayNumber;
            SmListEd.Nachalo = SmEdit.Nachalo;
            SmListEd.NachaloGal = SmEdit.NachaloGal;
            SmListEd.Konets = SmEdit.Konets;
            SmListEd.KonetsGal = SmEdit.KonetsGal;
            SmListEd.Nomer = SmEdit.Nomer;
            SmListEd.IsOwn = SmEdit.IsOwn;
            SmListEd.WorkGroupId = SmEdit.WorkGroupId;
            SmListEd.Pereriv = SmEdit.Pereriv;
            SmListEd.PererivNachalo = SmEdit.PererivNachalo;
            SmListEd.Instruktag = SmEdit.Instruktag;
            SmListEd.InstruktagNachalo = SmEdit.InstruktagNachalo;
            SmListEd.WorkGroupRef = SmEdit.WorkGroupRef;
            SmListEd.Id = SmEdit.Id;

            conn.Update(SmListEd);

            SmListOb = App.BModelRepo.GetAllSmOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования смены {0}. Error: {1}", SmEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking read of all shifts into a new collection that becomes SmListOb.
    /// </summary>
    public ObservableCollection<Shift> GetAllSmOb() //Получение списка смены из базы данных
    {
        try
        {
            Init();
            SmListOb = new ObservableCollection<Shift>(conn.Table<Shift>().ToList());

            return SmListOb;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка загрузки данных смен. {0}", ex.Message);
        }

        return new ObservableCollection<Shift>();
    }

    /// <summary>
    /// Blocking delete of one shift by primary key and replacement of SmListOb.
    /// </summary>
    public void DeleteSmOb(Shift SmDelete) //Удаление смены из базы данных
    {
        try
        {
            Init();

            if (SmDelete == null)
                throw new Exception("Требуется не пустое значение смена");

            conn.Delete(SmDelete);

            SmListOb = App.BModelRepo.GetAllSmOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка удаления смены {0}. Error: {1}", SmDelete.Unikal.ToString(), ex.Message);
        }
    }

    #endregion

    #region ObservableCollection Обработка смен особых

    /// <summary>
    /// Async insert of a scheduled shift and replacement of SmoListOb. Its error text uses the
    /// plain-shift wording, so StatusMessage alone does not show which table was involved.
    /// </summary>
    public async Task AddSmoAsyncOb(ScheduledShift SmoNew) //Добавление смены особой в базу данных
    {
        try
        {
            await InitAsync();

            if (SmoNew == null)
                throw new Exception("Требуется не пустое значение смена");

            await connAsync.InsertAsync(SmoNew);

            SmoListOb = await App.BModelRepo.GetAllSmoAsyncOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка добавления смены {0}. Error: {1}", SmoNew.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Finds the scheduled shift by ScheduledShiftKey, copies twenty fields including Data and
    /// EmployeeId, updates it and replaces SmoListOb.
    /// </summary>
    public async Task EditSmoAsyncOb(ScheduledShift SmoEdit) //Редактирование смены особой в базе данных
    {
        try
        {
            await InitAsync();

            if (SmoEdit == null)
                throw new Exception("Требуется не пустое значение смена");

            // Single on ScheduledShiftKey throws for zero or several matches.
            ScheduledShift SmoListEd = (await App.BModelRepo.GetAllSmoAsyncOb()).Where(todo => todo.ScheduledShiftKey == SmoEdit.ScheduledShiftKey).Single();
            SmoListEd.Unikal = SmoEdit.Unikal;
            SmoListEd.Sozdan = SmoEdit.Sozdan;
            SmoListEd.Izmenen = SmoEdit.Izmenen;
            SmoListEd.Data = SmoEdit.Data;
            SmoListEd.Nazvanie = SmoEdit.Nazvanie;
            SmoListEd.NazvanieKrat = SmoEdit.NazvanieKrat;
            SmoListEd.Opisanie = SmoEdit.Opisanie;
            SmoListEd.Tsvet = SmoEdit.Tsvet;
            SmoListEd.Nachalo = SmoEdit.Nachalo;
            SmoListEd.NachaloGal = SmoEdit.NachaloGal;
            SmoListEd.Konets = SmoEdit.Konets;
            SmoListEd.KonetsGal = SmoEdit.KonetsGal;
            SmoListEd.IsOwn = SmoEdit.IsOwn;
            SmoListEd.EmployeeId = SmoEdit.EmployeeId;
            SmoListEd.Pereriv = SmoEdit.Pereriv;
            SmoListEd.PererivNachalo = SmoEdit.PererivNachalo;
            SmoListEd.Instruktag = SmoEdit.Instruktag;
            SmoListEd.InstruktagNachalo = SmoEdit.InstruktagNachalo;
            SmoListEd.EmployeeRef = SmoEdit.EmployeeRef;
            SmoListEd.Id = SmoEdit.Id;

            // Updated by the stored object's primary key.
            await connAsync.UpdateAsync(SmoListEd);

            ObservableCollection<ScheduledShift> SmoListVr = await App.BModelRepo.GetAllSmoAsyncOb();
            SmoListOb = SmoListVr; // Обновляем ObservableCollection
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования смены {0}. Error: {1}", SmoEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Matches the scheduled shift by Id; the stored ScheduledShiftKey is kept.
    /// </summary>
    public async Task EditSmo_IdAsyncOb(ScheduledShift SmoEdit) //Редактирование смены особой в базе данных
    {
        try
        {
            await InitAsync();

            if (SmoEdit == null)
                throw new Exception("Требуется не пустое значение смена");

            // Exactly one scheduled shift must have this Id.
            ScheduledShift SmoListEd = (await App.BModelRepo.GetAllSmoAsyncOb()).Where(todo => todo.Id == SmoEdit.Id).Single();
            SmoListEd.Unikal = SmoEdit.Unikal;
            SmoListEd.Sozdan = SmoEdit.Sozdan;
            SmoListEd.Izmenen = SmoEdit.Izmenen;
            SmoListEd.Data = SmoEdit.Data;
            SmoListEd.Nazvanie = SmoEdit.Nazvanie;
            SmoListEd.NazvanieKrat = SmoEdit.NazvanieKrat;
            SmoListEd.Opisanie = SmoEdit.Opisanie;
            SmoListEd.Tsvet = SmoEdit.Tsvet;
            SmoListEd.Nachalo = SmoEdit.Nachalo;
            SmoListEd.NachaloGal = SmoEdit.NachaloGal;
            SmoListEd.Konets = SmoEdit.Konets;
            SmoListEd.KonetsGal = SmoEdit.KonetsGal;
            SmoListEd.IsOwn = SmoEdit.IsOwn;
            SmoListEd.EmployeeId = SmoEdit.EmployeeId;
            SmoListEd.Pereriv = SmoEdit.Pereriv;
            SmoListEd.PererivNachalo = SmoEdit.PererivNachalo;
            SmoListEd.Instruktag = SmoEdit.Instruktag;
            SmoListEd.InstruktagNachalo = SmoEdit.InstruktagNachalo;
            SmoListEd.EmployeeRef = SmoEdit.EmployeeRef;
            SmoListEd.Id = SmoEdit.Id;

            await connAsync.UpdateAsync(SmoListEd);

            ObservableCollection<ScheduledShift> SmoListVr = await App.BModelRepo.GetAllSmoAsyncOb();
            SmoListOb = SmoListVr; // Обновляем ObservableCollection
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования смены {0}. Error: {1}", SmoEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Matches the scheduled shift by Unikal and copies the twenty fields.
    /// </summary>
    public async Task EditSmo_UnikalAsyncOb(ScheduledShift SmoEdit) //Редактирование смены особой в базе данных
    {
        try
        {
            await InitAsync();

            if (SmoEdit == null)
                throw new Exception("Требуется не пустое значение смена");

            // Requires a unique Unikal among scheduled shifts.
            ScheduledShift SmoListEd = (await App.BModelRepo.GetAllSmoAsyncOb()).Where(todo => todo.Unikal == SmoEdit.Unikal).Single();
            SmoListEd.Unikal = SmoEdit.Unikal;
            SmoListEd.Sozdan = SmoEdit.Sozdan;
            SmoListEd.Izmenen = SmoEdit.Izmenen;
            SmoListEd.Data = SmoEdit.Data;
            SmoListEd.Nazvanie = SmoEdit.Nazvanie;
            SmoListEd.NazvanieKrat = SmoEdit.NazvanieKrat;
            SmoListEd.Opisanie = SmoEdit.Opisanie;
            SmoListEd.Tsvet = SmoEdit.Tsvet;
            SmoListEd.Nachalo = SmoEdit.Nachalo;
            SmoListEd.NachaloGal = SmoEdit.NachaloGal;
            SmoListEd.Konets = SmoEdit.Konets;
            SmoListEd.KonetsGal = SmoEdit.KonetsGal;
            SmoListEd.IsOwn = SmoEdit.IsOwn;
            SmoListEd.EmployeeId = SmoEdit.EmployeeId;
            SmoListEd.Pereriv = SmoEdit.Pereriv;
            SmoListEd.PererivNachalo = SmoEdit.PererivNachalo;
            SmoListEd.Instruktag = SmoEdit.Instruktag;
            SmoListEd.InstruktagNachalo = SmoEdit.InstruktagNachalo;
            SmoListEd.EmployeeRef = SmoEdit.EmployeeRef;
            SmoListEd.Id = SmoEdit.Id;

            await connAsync.UpdateAsync(SmoListEd);

            ObservableCollection<ScheduledShift> SmoListVr = await App.BModelRepo.GetAllSmoAsyncOb();
            SmoListOb = SmoListVr; // Обновляем ObservableCollection
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования смены {0}. Error: {1}", SmoEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Reads all scheduled shifts into a new collection stored in SmoListOb and returned; DeleteSOb
    /// filters such a read by EmployeeId.
    /// </summary>
    public async Task<ObservableCollection<ScheduledShift>> GetAllSmoAsyncOb() //Получение списка смен особых из базы данных
    {
        try
        {
            await InitAsync();
            SmoListOb = new ObservableCollection<ScheduledShift>(await connAsync.Table<ScheduledShift>().ToListAsync());

            return SmoListOb;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка загрузки данных смен. {0}", ex.Message);
        }

        return new ObservableCollection<ScheduledShift>();
    }


    /// <summary>
    /// Deletes one scheduled shift by primary key and replaces SmoListOb.
    /// </summary>
    public async Task DeleteSmoAsyncOb(ScheduledShift SmoDelete) //Удаление смены особой из базы данных
    {
        try
        {
            await InitAsync();

            if (SmoDelete == null)
                throw new Exception("Требуется не пустое значение смена");

            await connAsync.DeleteAsync(SmoDelete);

            SmoListOb = await App.BModelRepo.GetAllSmoAsyncOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка удаления смены {0}. Error: {1}", SmoDelete.Unikal.ToString(), ex.Message);
        }

    }

    /// <summary>
    /// Blocking insert of a scheduled shift and replacement of SmoListOb.
    /// </summary>
    public void AddSmoOb(ScheduledShift SmoNew) //Добавление смены особой в базу данных
    {
        try
        {
            Init();

            if (SmoNew == null)
                throw new Exception("Требуется не пустое значение смена");

            conn.Insert(SmoNew);

            SmoListOb = App.BModelRepo.GetAllSmoOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка добавления смены {0}. Error: {1}", SmoNew.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking edit by ScheduledShiftKey with the twenty-field copy.
    /// </summary>
    public void EditSmoOb(ScheduledShift SmoEdit) //Редактирование смены особой в базе данных
    {
        try
        {
            Init();

            if (SmoEdit == null)
                throw new Exception("Требуется не пустое значение смена");

            // A full read, then Single on ScheduledShiftKey.
            ScheduledShift SmoListEd = (App.BModelRepo.GetAllSmoOb()).Where(todo => todo.ScheduledShiftKey == SmoEdit.ScheduledShiftKey).Single();
            SmoListEd.Unikal = SmoEdit.Unikal;
            SmoListEd.Sozdan = SmoEdit.Sozdan;
            SmoListEd.Izmenen = SmoEdit.Izmenen;
            SmoListEd.Data = SmoEdit.Data;
            SmoListEd.Nazvanie = SmoEdit.Nazvanie;
            SmoListEd.NazvanieKrat = SmoEdit.NazvanieKrat;
            SmoListEd.Opisanie = SmoEdit.Opisanie;
            SmoListEd.Tsvet = SmoEdit.Tsvet;
            SmoListEd.Nachalo = SmoEdit.Nachalo;
            SmoListEd.NachaloGal = SmoEdit.NachaloGal;
            SmoListEd.Konets = SmoEdit.Konets;
            SmoListEd.KonetsGal = SmoEdit.KonetsGal;
            SmoListEd.IsOwn = SmoEdit.IsOwn;
            SmoListEd.EmployeeId = SmoEdit.EmployeeId;
            SmoListEd.Pereriv = SmoEdit.Pereriv;
            SmoListEd.PererivNachalo = SmoEdit.PererivNachalo;
            SmoListEd.Instruktag = SmoEdit.Instruktag;
            SmoListEd.InstruktagNachalo = SmoEdit.InstruktagNachalo;
            SmoListEd.EmployeeRef = SmoEdit.EmployeeRef;
            SmoListEd.Id = SmoEdit.Id;

            conn.Update(SmoListEd);
            
            SmoListOb = App.BModelRepo.GetAllSmoOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования смены {0}. Error: {1}", SmoEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking edit that matches on Id.
    /// </summary>
    public void EditSmo_IdOb(ScheduledShift SmoEdit) //Редактирование смены особой в базе данных
    {
        try
        {
            Init();

            if (SmoEdit == null)
                throw new Exception("Требуется не пустое значение смена");

            // Fails when the Id is absent or shared.
            ScheduledShift SmoListEd = (App.BModelRepo.GetAllSmoOb()).Where(todo => todo.Id == SmoEdit.Id).Single();
            SmoListEd.Unikal = SmoEdit.Unikal;
            SmoListEd.Sozdan = SmoEdit.Sozdan;
            SmoListEd.Izmenen = SmoEdit.Izmenen;
            SmoListEd.Data = SmoEdit.Data;
            SmoListEd.Nazvanie = SmoEdit.Nazvanie;
            SmoListEd.NazvanieKrat = SmoEdit.NazvanieKrat;
            SmoListEd.Opisanie = SmoEdit.Opisanie;
            SmoListEd.Tsvet = SmoEdit.Tsvet;
            SmoListEd.Nachalo = SmoEdit.Nachalo;
            SmoListEd.NachaloGal = SmoEdit.NachaloGal;
            SmoListEd.Konets = SmoEdit.Konets;
            SmoListEd.KonetsGal = SmoEdit.KonetsGal;
            SmoListEd.IsOwn = SmoEdit.IsOwn;
            SmoListEd.EmployeeId = SmoEdit.EmployeeId;
            SmoListEd.Pereriv = SmoEdit.Pereriv;
            SmoListEd.PererivNachalo = SmoEdit.PererivNachalo;
            SmoListEd.Instruktag = SmoEdit.Instruktag;
            SmoListEd.InstruktagNachalo = SmoEdit.InstruktagNachalo;
            SmoListEd.EmployeeRef = SmoEdit.EmployeeRef;
            SmoListEd.Id = SmoEdit.Id;

            conn.Update(SmoListEd);

            SmoListOb = App.BModelRepo.GetAllSmoOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования смены {0}. Error: {1}", SmoEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking edit that matches on Unikal.
    /// </summary>
    public void EditSmo_UnikalOb(ScheduledShift SmoEdit) //Редактирование смены особой в базе данных
    {
        try
        {
            Init();

            if (SmoEdit == null)
                throw new Exception("Требуется не пустое значение смена");

            // Requires Unikal to be unique among scheduled shifts.
            ScheduledShift SmoListEd = (App.BModelRepo.GetAllSmoOb()).Where(todo => todo.Unikal == SmoEdit.Unikal).Single();
            SmoListEd.Unikal = SmoEdit.Unikal;
            SmoListEd.Sozdan = SmoEdit.Sozdan;
            SmoListEd.Izmenen = SmoEdit.Izmenen;
            SmoListEd.Data = SmoEdit.Data;
            SmoListEd.Nazvanie = SmoEdit.Nazvanie;
            SmoListEd.NazvanieKrat = SmoEdit.NazvanieKrat;
            SmoListEd.Opisanie = SmoEdit.Opisanie;
            SmoListEd.Tsvet = SmoEdit.Tsvet;
            SmoListEd.Nachalo = SmoEdit.Nachalo;
            SmoListEd.NachaloGal = SmoEdit.NachaloGal;
            SmoListEd.Konets = SmoEdit.Konets;
            SmoListEd.KonetsGal = SmoEdit.KonetsGal;
            SmoListEd.IsOwn = SmoEdit.IsOwn;
            SmoListEd.EmployeeId = SmoEdit.EmployeeId;
            SmoListEd.Pereriv = SmoEdit.Pereriv;
            SmoListEd.PererivNachalo = SmoEdit.PererivNachalo;
            SmoListEd.Instruktag = SmoEdit.Instruktag;
            SmoListEd.InstruktagNachalo = SmoEdit.InstruktagNachalo;
            SmoListEd.EmployeeRef = SmoEdit.EmployeeRef;
            SmoListEd.Id = SmoEdit.Id;

            conn.Update(SmoListEd);

            SmoListOb = App.BModelRepo.GetAllSmoOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования смены {0}. Error: {1}", SmoEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking read of all scheduled shifts into a new collection that becomes SmoListOb.
    /// </summary>
    public ObservableCollection<ScheduledShift> GetAllSmoOb() //Получение списка смен особых из базы данных
    {
        try
        {
            Init();
            SmoListOb = new ObservableCollection<ScheduledShift>(conn.Table<ScheduledShift>().ToList());

            return SmoListOb;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка загрузки данных смен. {0}", ex.Message);
        }

        return new ObservableCollection<ScheduledShift>();
    }

    /// <summary>
    /// Blocking delete of one scheduled shift by primary key and replacement of SmoListOb.
    /// </summary>
    public void DeleteSmoOb(ScheduledShift SmoDelete) //Удаление смены особой из базы данных
    {
        try
        {
            Init();

            if (SmoDelete == null)
                throw new Exception("Требуется не пустое значение смена");

            conn.Delete(SmoDelete);

            SmoListOb = App.BModelRepo.GetAllSmoOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка удаления смены {0}. Error: {1}", SmoDelete.Unikal.ToString(), ex.Message);
        }
    }

    #endregion

    #region ObservableCollection Обработка выходных

    /// <summary>
    /// Async insert of a day off and replacement of VListOb.
    /// </summary>
    public async Task AddVAsyncOb(DayOff VNew) //Добавление выходного в базу данных
    {
        try
        {
            await InitAsync();

            if (VNew == null)
                throw new Exception("Требуется не пустое значение выходной");

            await connAsync.InsertAsync(VNew);

            VListOb = await App.BModelRepo.GetAllVAsyncOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка добавления выходного {0}. Error: {1}", VNew.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Finds the day off by DayOffKey in a fresh observable read, copies eight fields and updates
    /// it; VListOb is replaced afterwards.
    /// </summary>
    public async Task EditVAsyncOb(DayOff VEdit) //Редактирование выходного в базе данных
    {
        try
        {
            await InitAsync();

            if (VEdit == null)
                throw new Exception("Требуется не пустое значение выходной");

            // Single on DayOffKey throws for a missing or duplicated key.
            DayOff VListEd = (await App.BModelRepo.GetAllVAsyncOb()).Where(todo => todo.DayOffKey == VEdit.DayOffKey).Single();
            VListEd.Unikal = VEdit.Unikal;
            VListEd.Sozdan = VEdit.Sozdan;
            VListEd.Izmenen = VEdit.Izmenen;
            VListEd.DayNumber = VEdit.DayNumber;
            VListEd.IsOwn = VEdit.IsOwn;
            VListEd.WorkGroupId = VEdit.WorkGroupId;
            VListEd.WorkGroupRef = VEdit.WorkGroupRef;
            VListEd.Id = VEdit.Id;

            // The update uses the stored object's primary key.
            await connAsync.UpdateAsync(VListEd);

            ObservableCollection<DayOff> VListVr = await App.BModelRepo.GetAllVAsyncOb();
            VListOb = VListVr; // Обновляем ObservableCollection
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования выходного {0}. Error: {1}", VEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Matches the day off by Id and keeps the stored DayOffKey.
    /// </summary>
    public async Task EditV_IdAsyncOb(DayOff VEdit) //Редактирование выходного в базе данных
    {
        try
        {
            await InitAsync();

            if (VEdit == null)
                throw new Exception("Требуется не пустое значение выходной");

            // Exactly one day off must carry this Id.
            DayOff VListEd = (await App.BModelRepo.GetAllVAsyncOb()).Where(todo => todo.Id == VEdit.Id).Single();
            VListEd.Unikal = VEdit.Unikal;
            VListEd.Sozdan = VEdit.Sozdan;
            VListEd.Izmenen = VEdit.Izmenen;
            VListEd.DayNumber = VEdit.DayNumber;
            VListEd.IsOwn = VEdit.IsOwn;
            VListEd.WorkGroupId = VEdit.WorkGroupId;
            VListEd.WorkGroupRef = VEdit.WorkGroupRef;
            VListEd.Id = VEdit.Id;

            await connAsync.UpdateAsync(VListEd);

            ObservableCollection<DayOff> VListVr = await App.BModelRepo.GetAllVAsyncOb();
            VListOb = VListVr; // Обновляем ObservableCollection
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования выходного {0}. Error: {1}", VEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Matches the day off by Unikal and copies the eight fields.
    /// </summary>
    public async Task EditV_UnikalAsyncOb(DayOff VEdit) //Редактирование выходного в базе данных
    {
        try
        {
            await InitAsync();

            if (VEdit == null)
                throw new Exception("Требуется не пустое значение выходной");

            // Requires a unique Unikal among days off.
            DayOff VListEd = (await App.BModelRepo.GetAllVAsyncOb()).Where(todo => todo.Unikal == VEdit.Unikal).Single();
            VListEd.Unikal = VEdit.Unikal;
            VListEd.Sozdan = VEdit.Sozdan;
            VListEd.Izmenen = VEdit.Izmenen;
            VListEd.DayNumber = VEdit.DayNumber;
            VListEd.IsOwn = VEdit.IsOwn;
            VListEd.WorkGroupId = VEdit.WorkGroupId;
            VListEd.WorkGroupRef = VEdit.WorkGroupRef;
            VListEd.Id = VEdit.Id;

            await connAsync.UpdateAsync(VListEd);

            ObservableCollection<DayOff> VListVr = await App.BModelRepo.GetAllVAsyncOb();
            VListOb = VListVr; // Обновляем ObservableCollection
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования выходного {0}. Error: {1}", VEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Reads all days off into a new collection stored in VListOb and returned; on error VListOb is
    /// kept.
    /// </summary>
    public async Task<ObservableCollection<DayOff>> GetAllVAsyncOb() //Получение списка выходных из базы данных
    {
        try
        {
            await InitAsync();
            VListOb = new ObservableCollection<DayOff>(await connAsync.Table<DayOff>().ToListAsync());

            return VListOb;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка загрузки данных выходных. {0}", ex.Message);
        }

        return new ObservableCollection<DayOff>();
    }

    /// <summary>
    /// Deletes one day off by primary key and replaces VListOb.
    /// </summary>
    public async Task DeleteVAsyncOb(DayOff VDelete) //Удаление выходного из базы данных
    {
        try
        {
            await InitAsync();

            if (VDelete == null)
                throw new Exception("Требуется не пустое значение выходной");

            await connAsync.DeleteAsync(VDelete);

            VListOb = await App.BModelRepo.GetAllVAsyncOb(); // Обновляем ObservableCollection
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка удаления выходного {0}. Error: {1}", VDelete.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking insert of a day off and replacement of VListOb.
    /// </summary>
    public void AddVOb(DayOff VNew) //Добавление выходного в базу данных
    {
        try
        {
            Init();

            if (VNew == null)
                throw new Exception("Требуется не пустое значение выходной");

            conn.Insert(VNew);
            VListOb = App.BModelRepo.GetAllVOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка добавления выходного {0}. Error: {1}", VNew.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking edit by DayOffKey with the eight-field copy.
    /// </summary>
    public void EditVOb(DayOff VEdit) //Редактирование выходного в базе данных
    {
        try
        {
            Init();

            if (VEdit == null)
                throw new Exception("Требуется не пустое значение выходной");

            // A full read, then Single on DayOffKey.
            DayOff VListEd = (App.BModelRepo.GetAllVOb()).Where(todo => todo.DayOffKey == VEdit.DayOffKey).Single();
            VListEd.Unikal = VEdit.Unikal;
            VListEd.Sozdan = VEdit.Sozdan;
            VListEd.Izmenen = VEdit.Izmenen;
            VListEd.DayNumber = VEdit.DayNumber;
            VListEd.IsOwn = VEdit.IsOwn;
            VListEd.WorkGroupId = VEdit.WorkGroupId;
            VListEd.WorkGroupRef = VEdit.WorkGroupRef;
            VListEd.Id = VEdit.Id;

            conn.Update(VListEd);

            VListOb = App.BModelRepo.GetAllVOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования выходного {0}. Error: {1}", VEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking edit that matches on Id.
    /// </summary>
    public void EditV_IdOb(DayOff VEdit) //Редактирование выходного в базе данных
    {
        try
        {
            Init();

            if (VEdit == null)
                throw new Exception("Требуется не пустое значение выходной");

            // Fails when the Id is missing or duplicated.
            DayOff VListEd = (App.BModelRepo.GetAllVOb()).Where(todo => todo.Id == VEdit.Id).Single();
            VListEd.Unikal = VEdit.Unikal;
            VListEd.Sozdan = VEdit.Sozdan;
            VListEd.Izmenen = VEdit.Izmenen;
            VListEd.DayNumber = VEdit.DayNumber;
            VListEd.IsOwn = VEdit.IsOwn;
            VListEd.WorkGroupId = VEdit.WorkGroupId;
            VListEd.WorkGroupRef = VEdit.WorkGroupRef;
            VListEd.Id = VEdit.Id;

            conn.Update(VListEd);

            VListOb = App.BModelRepo.GetAllVOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования выходного {0}. Error: {1}", VEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking edit that matches on Unikal.
    /// </summary>
    public void EditV_UnikalOb(DayOff VEdit) //Редактирование выходного в базе данных
    {
        try
        {
            Init();

            if (VEdit == null)
                throw new Exception("Требуется не пустое значение выходной");

            // Requires Unikal to be unique among days off.
            DayOff VListEd = (App.BModelRepo.GetAllVOb()).Where(todo => todo.Unikal == VEdit.Unikal).Single();
            VListEd.Unikal = VEdit.Unikal;
            VListEd.Sozdan = VEdit.Sozdan;
            VListEd.Izmenen = VEdit.Izmenen;
            VListEd.DayNumber = VEdit.DayNumber;
            VListEd.IsOwn = VEdit.IsOwn;
            VListEd.WorkGroupId = VEdit.WorkGroupId;
            VListEd.WorkGroupRef = VEdit.WorkGroupRef;
            VListEd.Id = VEdit.Id;

            conn.Update(VListEd);

            VListOb = App.BModelRepo.GetAllVOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка редактирования выходного {0}. Error: {1}", VEdit.Unikal.ToString(), ex.Message);
        }
    }

    /// <summary>
    /// Blocking read of all days off into a new collection that becomes VListOb.
    /// </summary>
    public ObservableCollection<DayOff> GetAllVOb() //Получение списка выходные из базы данных
    {
        try
        {
            Init();

            VListOb = new ObservableCollection<DayOff>(conn.Table<DayOff>().ToList());

            return VListOb;
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка загрузки данных выходных. {0}", ex.Message);
        }

        return new ObservableCollection<DayOff>();
    }

    /// <summary>
    /// Blocking delete of one day off by primary key and replacement of VListOb.
    /// </summary>
    public void DeleteVOb(DayOff VDelete) //Удаление выходного из базы данных
    {
        try
        {
            Init();

            if (VDelete == null)
                throw new Exception("Требуется не пустое значение выходной");

            conn.Delete(VDelete);

            VListOb = App.BModelRepo.GetAllVOb();
        }
        catch (Exception ex)
        {
            this.StatusMessage = string.Format("Ошибка удаления выходного {0}. Error: {1}", VDelete.Unikal.ToString(), ex.Message);
        }
    }

    #endregion

    #region Общие методы обработки данных

    /// <summary>
    /// Empties the whole database: drops all ten tables through the blocking connection and creates
    /// them again from the current class definitions, so every stored row is lost. None of the
    /// cached lists or collections are cleared, so they keep showing the old rows until they are
    /// next reloaded.
    /// </summary>
    public void ReloadBaza() //пересоздание всех таблиц в базе данных
    {
        try
        {
            Init();

            // All drops come before any create, so each table is rebuilt with its current columns
            // rather than merged with the old ones.
            conn.DropTable<Brigade>();
            conn.DropTable<WorkGroup>();
            conn.DropTable<Assignment>();
            conn.DropTable<Holiday>();
            conn.DropTable<Employee>();
            conn.DropTable<ShiftPattern>();
            conn.DropTable<ShiftKind>();
            conn.DropTable<Shift>();
            conn.DropTable<ScheduledShift>();
            conn.DropTable<DayOff>();

            // The create order matches Init and InitAsync; a table left out here would stay
            // dropped until the next fresh connection creates it.
            conn.CreateTable<Brigade>();
            conn.CreateTable<WorkGroup>();
            conn.CreateTable<Assignment>();
            conn.CreateTable<Holiday>();
            conn.CreateTable<Employee>();
            conn.CreateTable<ShiftPattern>();
            conn.CreateTable<ShiftKind>();
            conn.CreateTable<Shift>();
            conn.CreateTable<ScheduledShift>();
            conn.CreateTable<DayOff>();
        }
        catch (Exception ex)
        {
            // An error in any drop or create stops the sequence there, leaving some tables dropped
            // and not yet recreated, with the message in StatusMessage.
            this.StatusMessage = string.Format("Ошибка перезагрузки базы, удаление старых и создание новых . Error: {0}", ex.Message);
        }
    }

    #endregion

}
