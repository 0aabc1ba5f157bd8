// Заменитель сервера приложения AldeNor (stand-in for the app's REST server, which is its maker's and can't be had).
// Только маршруты, которые вызывает приложение (AppGlobals.UriHostApi + маршрут), с настоящей работой над своим
// хранилищем: записи получают новый Id, хранятся как присланы, ищутся по полям маршрута, удаляются с дочерними.
// Слушает только 127.0.0.1. Хранилище в памяти; если дана папка, ещё и в файле store.json в ней. Живёт, пока жив процесс.
// Запуск:  dotnet run --project stubs/Server -- [порт] [папка]     (или --port N, --data DIR; порт 0 = любой свободный)
// Адрес для приложения (Preferences "UriHostApi"): http://127.0.0.1:<порт>/api/  (пути без /api/ тоже принимаются).
// Производственные календари (Ka, Kd) читаются из calendars.json рядом с программой.
using System.Globalization;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Unicode;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Scheduler.Models;

// Reads the port and data folder from the arguments, then sends every request through one
// middleware that holds a single SemaphoreSlim, so handlers run one at a time over the shared Db.
// That middleware maps a Bearer token to an account Id in ctx.Items["au"], answers 401 to a
// request without a valid token unless it is POST token or Aus or a GET of the Au_ lookups, and
// rewrites all of store.json after each non-GET answered below 300. Dobavit records the caller as
// a new row's owner; Proverka, used by Izmenit and Udalit, compares Table.OwnerOf with the caller.
int port = 5080;
string? dataDir = null;
var pos = new List<string>();
for (int i = 0; i < args.Length; i++)
{
    if (args[i] == "--port" && i + 1 < args.Length) port = int.Parse(args[++i]);
    else if (args[i] == "--data" && i + 1 < args.Length) dataDir = args[++i];
    else if (args[i] == "--urls" && i + 1 < args.Length) port = new Uri(args[++i]).Port;
    else pos.Add(args[i]);
}
if (pos.Count > 0) port = int.Parse(pos[0]);
if (pos.Count > 1) dataDir = pos[1];

var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.Services.ConfigureHttpJsonOptions(o =>
{
    o.SerializerOptions.PropertyNamingPolicy = null;   // PascalCase, как у моделей приложения
    o.SerializerOptions.Encoder = JavaScriptEncoder.Create(UnicodeRanges.All);
});
var app = builder.Build();

// ---------- хранилище ----------
string? storeFile = dataDir == null ? null : Path.Combine(dataDir, "store.json");
Db db = storeFile != null && File.Exists(storeFile) ? JsonSerializer.Deserialize<Db>(File.ReadAllText(storeFile))! : new Db();
var tokens = new Dictionary<string, int>();   // токен -> Id аккаунта (только в памяти)
var (ka, kd) = Calendars.Load(Path.Combine(AppContext.BaseDirectory, "calendars.json"));
var gate = new SemaphoreSlim(1);
var ru = new[] { "dd.MM.yyyy H:mm:ss", "dd.MM.yyyy HH:mm:ss", "dd.MM.yyyy" };

app.UsePathBase("/api");
app.Use(async (ctx, next) =>
{
    // путь со слешем на конце = путь без него
    string p = ctx.Request.Path.Value ?? "/";
    if (p.Length > 1 && p.EndsWith('/')) ctx.Request.Path = p.TrimEnd('/');
    string[] seg = (ctx.Request.Path.Value ?? "").Trim('/').Split('/');
    string m = ctx.Request.Method;
    bool anonim = (m == "POST" && seg.Length == 1 && (Is(seg[0], "token") || Is(seg[0], "Aus")))
               || (m == "GET" && (Is(seg[0], "Au_LoginUser") || Is(seg[0], "Au_EmailUser") || Is(seg[0], "Au_TelefUser")));
    await gate.WaitAsync();
    try
    {
        string h = ctx.Request.Headers.Authorization.ToString();
        if (h.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) && tokens.TryGetValue(h[7..].Trim(), out int au) && db.Aus.Get(au) != null)
            ctx.Items["au"] = au;
        else if (!anonim)
        {
            ctx.Response.StatusCode = 401;
            Console.WriteLine($"{m} {ctx.Request.PathBase}{ctx.Request.Path} -> 401");
            return;
        }
        await next();
        Console.WriteLine($"{m} {ctx.Request.PathBase}{ctx.Request.Path} -> {ctx.Response.StatusCode}");
        if (storeFile != null && m != "GET" && ctx.Response.StatusCode < 300)
        {
            Directory.CreateDirectory(dataDir!);
            File.WriteAllText(storeFile, JsonSerializer.Serialize(db));
        }
    }
    finally { gate.Release(); }
});
app.UseRouting();

int Me(HttpContext c) => (int)c.Items["au"]!;
UserAccount MeAu(HttpContext c) => db.Aus.Get(Me(c))!;
static bool Is(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

// ---------- аккаунты и токен ----------
bool Zaniat(Func<UserAccount, string?> pole, string? v, int krome = 0) =>
    !string.IsNullOrEmpty(v) && db.Aus.Rows.Any(a => a.Id != krome && Is(pole(a) ?? "", v));

app.MapPost("/token", async (HttpRequest r) =>
{
    if (!r.HasFormContentType) return Results.BadRequest(new { error = "invalid_request" });
    var f = await r.ReadFormAsync();
    if (f["grant_type"].ToString() != "password") return Results.BadRequest(new { error = "unsupported_grant_type" });
    string login = f["username"].ToString(), pasport = f["password"].ToString();
    var au = db.Aus.Rows.FirstOrDefault(a => login != "" && Is(a.LoginUser ?? "", login) && a.PasportUser == pasport);
    if (au == null) return Results.BadRequest(new { error = "invalid_grant" });
    string t = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
    tokens[t] = au.Id;
    return Results.Json(new TokenAut { access_token = t, UserId = au.Id.ToString(), UserParam = au.Param?.ToString() });
});
app.MapGet("/Au_LoginUser/{v}", (string v) => Zaniat(a => a.LoginUser, v));
app.MapGet("/Au_EmailUser/{v}", (string v) => Zaniat(a => a.EmailUser, v));
app.MapGet("/Au_TelefUser/{v}", (string v) => Zaniat(a => a.TelefUser, v));
app.MapPost("/Aus", (UserAccount au) =>
{
    if (string.IsNullOrEmpty(au.LoginUser) || string.IsNullOrEmpty(au.PasportUser)) return Results.BadRequest();
    if (Zaniat(a => a.LoginUser, au.LoginUser) || Zaniat(a => a.EmailUser, au.EmailUser) || Zaniat(a => a.TelefUser, au.TelefUser))
        return Results.Conflict();
    string idUser;   // публичный Id аккаунта: 7 цифр, у каждого свой
    do idUser = RandomNumberGenerator.GetInt32(1000000, 10000000).ToString(); while (db.Aus.Rows.Any(a => a.IdUser == idUser));
    au.IdUser = idUser;
    db.Aus.Add(au, 0);
    db.Aus.Owner[au.Id] = au.Id;
    return Results.Json(au);
});
app.MapGet("/Aus/{id:int}", (int id, HttpContext c) =>
{
    var au = db.Aus.Get(id);
    if (au == null) return Results.NotFound();
    if (id == Me(c)) return Results.Json(au);
    var copia = Copia(au);
    copia.PasportUser = null;   // пароль видит только сам владелец
    return Results.Json(copia);
});
app.MapPut("/Aus/{id:int}", (int id, UserAccount au, HttpContext c) =>
{
    var old = db.Aus.Get(id);
    if (old == null) return Results.NotFound();
    if (id != Me(c)) return Results.StatusCode(403);
    if (string.IsNullOrEmpty(au.LoginUser)) au.LoginUser = old.LoginUser;
    if (string.IsNullOrEmpty(au.PasportUser)) au.PasportUser = old.PasportUser;
    if (Zaniat(a => a.LoginUser, au.LoginUser, id) || Zaniat(a => a.EmailUser, au.EmailUser, id) || Zaniat(a => a.TelefUser, au.TelefUser, id))
        return Results.Conflict();
    au.IdUser = old.IdUser;
    // подписки, адресованные аккаунту, несут его номер телефона (см. POST Poes): новый номер - и им
    foreach (var b in db.Po.Rows.Where(b => b.UserAccountId == id && b.TelefUser == old.TelefUser)) b.TelefUser = au.TelefUser;
    db.Aus.Put(id, au);
    return Results.NoContent();
});

// ---------- общие действия над таблицами ----------
// Добавить: строка принадлежит приславшему; в чужую родительскую запись добавлять нельзя.
IResult Dobavit<T>(Table<T> t, T x, HttpContext c, int? vladelecRoditelia = null) where T : class
{
    if (vladelecRoditelia is int v && v != 0 && v != Me(c)) return Results.StatusCode(403);
    return Results.Json(t.Add(x, Me(c)));
}
// Изменить или удалить: только своё
IResult? Proverka<T>(Table<T> t, int id, HttpContext c) where T : class =>
    t.Get(id) == null ? Results.NotFound() : t.OwnerOf(id) != Me(c) ? Results.StatusCode(403) : null;
IResult Izmenit<T>(Table<T> t, int id, T x, HttpContext c) where T : class
{
    if (Proverka(t, id, c) is IResult r) return r;
    t.Put(id, x);
    return Results.NoContent();
}
IResult Udalit<T>(Table<T> t, int id, HttpContext c, Action? dochernie = null) where T : class
{
    if (Proverka(t, id, c) is IResult r) return r;
    dochernie?.Invoke();
    t.Del(x => Table<T>.IdOf(x) == id);
    return Results.NoContent();
}
int? VladelecS(int sid) => db.S.Get(sid) != null ? db.S.OwnerOf(sid) : null;
int? VladelecG(int gid) => db.G.Get(gid) != null ? db.G.OwnerOf(gid) : null;
int? VladelecGp(int gpid) => db.Gp.Get(gpid) != null ? db.Gp.OwnerOf(gpid) : null;

// ---------- работники S, переводы P, особые смены Smo ----------
app.MapGet("/S/{id:int}", (int id) => db.S.Get(id) is Employee s ? Results.Json(s) : Results.NotFound());
app.MapPost("/S", (Employee s, HttpContext c) => { s.UserAccountId = Me(c); return Dobavit(db.S, s, c); });
Employee? SPoUnikal(int id, string unikal) =>
    db.S.Rows.FirstOrDefault(x => x.Id == id && Guid.TryParse(unikal, out var u) && x.Unikal == u);
app.MapPut("/S/{id:int}/{unikal}", (int id, string unikal, Employee s, HttpContext c) =>
{
    var old = SPoUnikal(id, unikal);
    if (old == null) return Results.NotFound();
    s.UserAccountId = old.UserAccountId;
    return Izmenit(db.S, id, s, c);
});
app.MapDelete("/S/{id:int}/{unikal}", (int id, string unikal, HttpContext c) =>
    SPoUnikal(id, unikal) == null ? Results.NotFound() : Udalit(db.S, id, c, () =>
    {
        db.P.Del(p => p.EmployeeRef == id);
        db.Smo.Del(p => p.EmployeeRef == id);
        db.Po.Del(p => p.EmployeeId == id);
    }));
app.MapGet("/S_AuId/{auId:int}", (int auId) => db.S.Rows.Where(s => s.UserAccountId == auId).ToList());
app.MapGet("/int_S_AuId/{auId:int}", (int auId) => db.S.Rows.Count(s => s.UserAccountId == auId));
// {date} - DateTime.Now приложения в ru-RU: только подписки, действующие на эту дату (NachaloParam..KonetsParam, тоже ru-RU)
var ruRu = CultureInfo.GetCultureInfo("ru-RU");
bool Deistvuet(Booking p, string date) => DateTime.TryParseExact(date, ru, ruRu, DateTimeStyles.None, out var d)
    && DateTime.TryParse(p.NachaloParam, ruRu, out var n) && DateTime.TryParse(p.KonetsParam, ruRu, out var k) && n <= d && d <= k;
app.MapGet("/S_Po_AuId/{auId:int}/{*date}", (int auId, string date) =>
{
    var sids = db.Po.Rows.Where(p => p.UserAccountId == auId && Deistvuet(p, date)).Select(p => p.EmployeeId).ToHashSet();
    return db.S.Rows.Where(s => sids.Contains(s.Id) && s.UserAccountId != auId).ToList();
});
// предложения по номеру телефона; подписки, уже привязанные к аккаунту спрашивающего, приходят через S_Po_AuId
app.MapGet("/S_Po_TelefUser/{telef}/{*date}", (string telef, string date, HttpContext c) =>
{
    var sids = db.Po.Rows.Where(p => p.TelefUser == telef && p.UserAccountId != Me(c) && Deistvuet(p, date)).Select(p => p.EmployeeId).ToHashSet();
    return db.S.Rows.Where(s => sids.Contains(s.Id)).ToList();
});

app.MapGet("/P_SId/{sid:int}", (int sid) => db.P.Rows.Where(p => p.EmployeeRef == sid).ToList());
app.MapPost("/P", (Assignment p, HttpContext c) => Dobavit(db.P, p, c, VladelecS(p.EmployeeRef)));
app.MapPut("/P/{id:int}", (int id, Assignment p, HttpContext c) => Izmenit(db.P, id, p, c));
app.MapDelete("/P/{id:int}", (int id, HttpContext c) => Udalit(db.P, id, c));

app.MapGet("/Smo_SId/{sid:int}", (int sid) => db.Smo.Rows.Where(p => p.EmployeeRef == sid).ToList());
app.MapPost("/Smoes", (ScheduledShift p, HttpContext c) => Dobavit(db.Smo, p, c, VladelecS(p.EmployeeRef)));
app.MapPut("/Smoes/{id:int}", (int id, ScheduledShift p, HttpContext c) => Izmenit(db.Smo, id, p, c));
app.MapDelete("/Smoes/{id:int}", (int id, HttpContext c) => Udalit(db.Smo, id, c));

// ---------- графики G и их смены Sm, бригады B, праздники Pr, выходные V ----------
app.MapGet("/G/{id:int}", (int id) => db.G.Get(id) is WorkGroup g ? Results.Json(g) : Results.NotFound());
app.MapPost("/G", (WorkGroup g, HttpContext c) => { g.UserAccountId = Me(c); return Dobavit(db.G, g, c); });
app.MapPut("/G/{id:int}", (int id, WorkGroup g, HttpContext c) =>
{
    if (db.G.Get(id) is WorkGroup old) g.UserAccountId = old.UserAccountId;
    return Izmenit(db.G, id, g, c);
});
app.MapDelete("/G/{id:int}", (int id, HttpContext c) => Udalit(db.G, id, c, () =>
{
    var bids = db.B.Rows.Where(b => b.WorkGroupRef == id).Select(b => b.Id).ToHashSet();
    db.P.Del(p => bids.Contains(p.BrigadeRef));
    db.Sm.Del(x => x.WorkGroupRef == id);
    db.B.Del(x => x.WorkGroupRef == id);
    db.Pr.Del(x => x.WorkGroupRef == id);
    db.V.Del(x => x.WorkGroupRef == id);
}));
app.MapGet("/G_AuId/{auId:int}", (int auId) => db.G.Rows.Where(g => g.UserAccountId == auId).ToList());
app.MapGet("/int_G_AuId/{auId:int}", (int auId) => db.G.Rows.Count(g => g.UserAccountId == auId));
// графики работника: через его переводы P на бригады B
app.MapGet("/G_SId/{sid:int}", (int sid) =>
{
    var bids = db.P.Rows.Where(p => p.EmployeeRef == sid).Select(p => p.BrigadeRef).ToHashSet();
    var gids = db.B.Rows.Where(b => bids.Contains(b.Id)).Select(b => b.WorkGroupRef).ToHashSet();
    return db.G.Rows.Where(g => gids.Contains(g.Id)).ToList();
});

app.MapGet("/Sm_GId/{gid:int}", (int gid) => db.Sm.Rows.Where(x => x.WorkGroupRef == gid).ToList());
app.MapPost("/Sms", (Shift x, HttpContext c) => Dobavit(db.Sm, x, c, VladelecG(x.WorkGroupRef)));
app.MapPut("/Sms/{id:int}", (int id, Shift x, HttpContext c) => Izmenit(db.Sm, id, x, c));
app.MapDelete("/Sms/{id:int}", (int id, HttpContext c) => Udalit(db.Sm, id, c));

app.MapGet("/B_GId/{gid:int}", (int gid) => db.B.Rows.Where(x => x.WorkGroupRef == gid).ToList());
app.MapPost("/B", (Brigade x, HttpContext c) => Dobavit(db.B, x, c, VladelecG(x.WorkGroupRef)));
app.MapPut("/B/{id:int}", (int id, Brigade x, HttpContext c) => Izmenit(db.B, id, x, c));
app.MapDelete("/B/{id:int}", (int id, HttpContext c) => Udalit(db.B, id, c, () => db.P.Del(p => p.BrigadeRef == id)));

app.MapGet("/Pr_GId/{gid:int}", (int gid) => db.Pr.Rows.Where(x => x.WorkGroupRef == gid).ToList());
app.MapPost("/Prs", (Holiday x, HttpContext c) => Dobavit(db.Pr, x, c, VladelecG(x.WorkGroupRef)));
app.MapPut("/Prs/{id:int}", (int id, Holiday x, HttpContext c) => Izmenit(db.Pr, id, x, c));
app.MapDelete("/Prs/{id:int}", (int id, HttpContext c) => Udalit(db.Pr, id, c));

app.MapGet("/V_GId/{gid:int}", (int gid) => db.V.Rows.Where(x => x.WorkGroupRef == gid).ToList());
app.MapPost("/V", (DayOff x, HttpContext c) => Dobavit(db.V, x, c, VladelecG(x.WorkGroupRef)));
app.MapPut("/V/{id:int}", (int id, DayOff x, HttpContext c) => Izmenit(db.V, id, x, c));
app.MapDelete("/V/{id:int}", (int id, HttpContext c) => Udalit(db.V, id, c));

// ---------- подписки Po ----------
// DateTimeDelete - когда сервер удалит подписку: в конце года её последнего изменения (приложение берёт только этот год)
void SrokPo(Booking b) => b.DateTimeDelete = new DateTime(DateTime.Now.Year, 12, 31, 23, 59, 59);
// подписку меняет её автор (владелец работника) или тот, кому она адресована (по аккаунту или номеру телефона)
bool SvoiaPo(int id, HttpContext c)
{
    var b = db.Po.Get(id)!;
    var me = MeAu(c);
    return db.Po.OwnerOf(id) == me.Id || b.UserAccountId == me.Id || (!string.IsNullOrEmpty(me.TelefUser) && b.TelefUser == me.TelefUser);
}
app.MapGet("/Poes_SId/{sid:int}", (int sid) => db.Po.Rows.Where(p => p.EmployeeId == sid).ToList());
app.MapGet("/Poes_SId_AuId/{sid:int}/{auId:int}", (int sid, int auId) => db.Po.Rows.Where(p => p.EmployeeId == sid && p.UserAccountId == auId).ToList());
app.MapGet("/Poes_SId_TelefUser/{sid:int}/{telef}", (int sid, string telef) => db.Po.Rows.Where(p => p.EmployeeId == sid && p.TelefUser == telef).ToList());
app.MapPost("/Poes", (Booking b, HttpContext c) =>
{
    // кому подписка: аккаунт с публичным IdUser, иначе (предложение по телефону) - аккаунт предложившего
    // по аккаунту: телефон подписки - телефон этого аккаунта
    var komu = db.Aus.Rows.FirstOrDefault(a => !string.IsNullOrEmpty(b.IdUser) && a.IdUser == b.IdUser);
    if (b.UserAccountId == 0)
        b.UserAccountId = komu?.Id ?? Me(c);
    if (komu != null && string.IsNullOrEmpty(b.TelefUser)) b.TelefUser = komu.TelefUser;
    SrokPo(b);
    return Dobavit(db.Po, b, c, VladelecS(b.EmployeeId));
});
app.MapPut("/Poes/{id:int}", (int id, Booking b, HttpContext c) =>
{
    if (db.Po.Get(id) == null) return Results.NotFound();
    if (!SvoiaPo(id, c)) return Results.StatusCode(403);
    SrokPo(b);
    db.Po.Put(id, b);
    return Results.NoContent();
});
app.MapDelete("/Poes/{id:int}", (int id, HttpContext c) =>
{
    if (db.Po.Get(id) == null) return Results.NotFound();
    if (!SvoiaPo(id, c)) return Results.StatusCode(403);
    db.Po.Del(p => p.Id == id);
    return Results.NoContent();
});

// ---------- опубликованные графики Gp и их Smp, Bp, Prp, Vp ----------
app.MapGet("/Gp_AuId/{auId:int}", (int auId) => db.Gp.Rows.Where(g => g.AuId == auId).ToList());
app.MapGet("/int_Gp_AuId/{auId:int}", (int auId) => db.Gp.Rows.Count(g => g.AuId == auId));
app.MapGet("/Gp_Preemnik/{preemnik}", (string preemnik) =>
    db.Gp.Rows.Where(g => Guid.TryParse(preemnik, out var u) && g.Preemnik == u).ToList());
// поиск по названию: общедоступные (Dostup == 0) и свои
app.MapGet("/Gp_NazvaniePre/{*text}", (string? text, HttpContext c) =>
    db.Gp.Rows.Where(g => (g.Dostup == 0 || g.AuId == Me(c)) && (g.NazvaniePre ?? "").Contains(text ?? "", StringComparison.OrdinalIgnoreCase)).ToList());
app.MapPost("/Gps", (Organization g, HttpContext c) => { g.AuId = Me(c); return Dobavit(db.Gp, g, c); });
app.MapPut("/Gps/{id:int}", (int id, Organization g, HttpContext c) =>
{
    if (db.Gp.Get(id) is Organization old) g.AuId = old.AuId;
    return Izmenit(db.Gp, id, g, c);
});
app.MapDelete("/Gps/{id:int}", (int id, HttpContext c) => Udalit(db.Gp, id, c, () =>
{
    db.Smp.Del(x => x.OrganizationId == id);
    db.Bp.Del(x => x.OrganizationId == id);
    db.Prp.Del(x => x.OrganizationId == id);
    db.Vp.Del(x => x.OrganizationId == id);
}));
app.MapGet("/Smp_GpId/{gpId:int}", (int gpId) => db.Smp.Rows.Where(x => x.OrganizationId == gpId).ToList());
app.MapPost("/Smps", (OrganizationShift x, HttpContext c) => Dobavit(db.Smp, x, c, VladelecGp(x.OrganizationId)));
app.MapGet("/Bp_GpId/{gpId:int}", (int gpId) => db.Bp.Rows.Where(x => x.OrganizationId == gpId).ToList());
app.MapPost("/Bps", (OrganizationUnit x, HttpContext c) => Dobavit(db.Bp, x, c, VladelecGp(x.OrganizationId)));
app.MapGet("/Prp_GpId/{gpId:int}", (int gpId) => db.Prp.Rows.Where(x => x.OrganizationId == gpId).ToList());
app.MapGet("/Prp_GId/{gpId:int}", (int gpId) => db.Prp.Rows.Where(x => x.OrganizationId == gpId).ToList());
app.MapPost("/Prps", (OrganizationHoliday x, HttpContext c) => Dobavit(db.Prp, x, c, VladelecGp(x.OrganizationId)));
app.MapDelete("/Prps/{id:int}", (int id, HttpContext c) => Udalit(db.Prp, id, c));
app.MapGet("/Vp_GpId/{gpId:int}", (int gpId) => db.Vp.Rows.Where(x => x.OrganizationId == gpId).ToList());
app.MapPost("/Vps", (OrganizationDayOff x, HttpContext c) => Dobavit(db.Vp, x, c, VladelecGp(x.OrganizationId)));

// ---------- производственные календари (только чтение) ----------
app.MapGet("/Ka_Country_TipKa/{country}/{tip:int}", (string country, int tip) =>
    ka.Where(k => Is(k.Country ?? "", country) && k.Kind == tip).ToList());
app.MapGet("/Kd_KaId/{kaId:int}", (int kaId) => kd.Where(d => d.CalendarYearId == kaId).ToList());

await app.StartAsync();
foreach (var a in app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses)
    Console.WriteLine($"AldeNor: заменитель сервера слушает {a}/api/" + (storeFile != null ? $"  (хранилище {storeFile})" : ""));
await app.WaitForShutdownAsync();

static T Copia<T>(T x) => JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(x))!;

/// <summary>Таблица хранилища: строки, следующий Id и владелец каждой строки (Id аккаунта, приславшего её)</summary>
class Table<T> where T : class
{
    static readonly PropertyInfo IdProp = typeof(T).GetProperty("Id")!;
    public int NextId { get; set; } = 1;
    public List<T> Rows { get; set; } = new();
    public Dictionary<int, int> Owner { get; set; } = new();
    public static int IdOf(T x) => (int)IdProp.GetValue(x)!;
    public T? Get(int id) => Rows.FirstOrDefault(r => IdOf(r) == id);
    public int OwnerOf(int id) => Owner.TryGetValue(id, out int o) ? o : 0;
    public T Add(T x, int owner)
    {
        IdProp.SetValue(x, NextId++);
        Rows.Add(x);
        Owner[IdOf(x)] = owner;
        return x;
    }
    public void Put(int id, T x)
    {
        IdProp.SetValue(x, id);
        Rows[Rows.FindIndex(r => IdOf(r) == id)] = x;
    }
    public void Del(Func<T, bool> f)
    {
        foreach (var x in Rows.Where(f).ToList()) Owner.Remove(IdOf(x));
        Rows.RemoveAll(x => f(x));
    }
}

class Db
{
    public Table<UserAccount> Aus { get; set; } = new();
    public Table<Employee> S { get; set; } = new();
    public Table<Assignment> P { get; set; } = new();
    public Table<ScheduledShift> Smo { get; set; } = new();
    public Table<WorkGroup> G { get; set; } = new();
    public Table<Shift> Sm { get; set; } = new();
    public Table<Brigade> B { get; set; } = new();
    public Table<Holiday> Pr { get; set; } = new();
    public Table<DayOff> V { get; set; } = new();
    public Table<Booking> Po { get; set; } = new();
    public Table<Organization> Gp { get; set; } = new();
    public Table<OrganizationShift> Smp { get; set; } = new();
    public Table<OrganizationUnit> Bp { get; set; } = new();
    public Table<OrganizationHoliday> Prp { get; set; } = new();
    public Table<OrganizationDayOff> Vp { get; set; } = new();
}

/// <summary>Производственные календари из calendars.json: год (Ka) со списком дней (Kd)</summary>
static class Calendars
{
    class KaFile : CalendarYear { public List<CalendarDay> Days { get; set; } = new(); }

    public static (List<CalendarYear>, List<CalendarDay>) Load(string file)
    {
        var ka = new List<CalendarYear>();
        var kd = new List<CalendarDay>();
        foreach (var y in JsonSerializer.Deserialize<List<KaFile>>(File.ReadAllText(file))!)
        {
            var k = new CalendarYear { Id = ka.Count + 1, Year = y.Year, Country = y.Country, Kind = y.Kind ?? 0,
                Nazvanie = y.Nazvanie, Opisanie = y.Opisanie, Param = y.Param ?? 0 };
            k.Unikal = Kluch($"{k.Country}/{k.Kind}/{k.Year}");
            ka.Add(k);
            foreach (var d in y.Days)
            {
                d.Id = kd.Count + 1;
                d.CalendarYearId = k.Id;
                d.Unikal = Kluch($"{k.Country}/{k.Kind}/{d.Data}");
                d.Tip ??= 1;
                d.Vichodnoi ??= d.Tip == 3 ? 0 : 1;
                kd.Add(d);
            }
        }
        return (ka, kd);
    }

    static Guid Kluch(string kluch) => new(MD5.HashData(Encoding.UTF8.GetBytes(kluch)));
}
