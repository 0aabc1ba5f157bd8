// Стенд телефона (stand-in for the phone): this is NOT part of the app. It does only what the phone's MAUI platform
// layer would do, which these machines lack (no MAUI workload, no device): installs the dispatcher, Preferences
// (kept in a file in the data folder), FileSystem, Launcher, Browser, Email, Sms and Contacts (they print what they
// would open or send), calls the app's own start MauiProgram.CreateMauiApp(), opens the App's window, gives every page
// a handler, answers alerts, and takes a user's actions as lines (see README).
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;

namespace AldeNor.Phone;

public class PhoneHost
{
    readonly TextWriter output;
    readonly Queue<string> answers = new();
    readonly PhoneContext context = new();
    MauiContext? mauiContext;
    Window? window;

    public PhoneHost(TextWriter output) => this.output = output;

    /// <summary>What the platform installs before the app starts.</summary>
    public void InstallPlatform(string dataFolder, string? serverAddress)
    {
        Directory.CreateDirectory(dataFolder);
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("ru-RU");
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("ru-RU");
        SynchronizationContext.SetSynchronizationContext(context);
        DispatcherProvider.SetCurrent(new InlineDispatcherProvider(context));
        SetInternal(typeof(MainThread), "SetCustomImplementation", new Func<bool>(() => true), new Action<Action>(a => a()));
        SetInternal(typeof(Preferences), "SetDefault", new FilePreferences(Path.Combine(dataFolder, "preferences.json")));
        SetInternal(typeof(FileSystem), "SetCurrent", new FolderFileSystem(dataFolder));
        SetInternal(typeof(Launcher), "SetDefault", new PrintingLauncher(output));
        SetInternal(typeof(Browser), "SetDefault", new PrintingLauncher(output));
        SetInternal(typeof(Email), "SetDefault", new PrintingLauncher(output));
        SetInternal(typeof(Sms), "SetDefault", new PrintingLauncher(output));
        SetInternal(typeof(Contacts), "SetDefault", new QueuedContacts(output, answers));
        System.Diagnostics.DiagnosticListener.AllListeners.Subscribe(new PhoneNetwork());
        if (!string.IsNullOrEmpty(serverAddress))
            Preferences.Default.Set("UriHostApi", serverAddress.EndsWith('/') ? serverAddress : serverAddress + "/");
    }

    static void SetInternal(Type type, string method, params object[] args) =>
        type.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)!.Invoke(null, args);

    /// <summary>The app's own start, and its window, as the phone opens them.</summary>
    public void Start()
    {
        MauiApp mauiApp = MauiProgram.CreateMauiApp();
        mauiContext = new MauiContext(new PhoneServices(mauiApp.Services, this));
        IApplication app = mauiApp.Services.GetRequiredService<IApplication>();
        Run(() =>
        {
            window = (Window)app.CreateWindow(new ActivationState(mauiContext));
            window.Handler = new PhoneHandler(this);
            ((IWindow)window).Created();
            ((IWindow)window).Activated();
            Attach(window.Page!);
        });
        output.WriteLine("СТАРТ: " + Describe(TopPage));
    }

    // ---------- handlers ----------

    /// <summary>Gives a page (and the pages it holds) a handler, as the platform does when it shows them.</summary>
    internal void Attach(Page page)
    {
        if (page.Handler == null)
        {
            page.Handler = new PhoneHandler(this);
            // Loaded came (with the window) before the handler: alerts asked for then are shown now, as on the phone
            typeof(Page).GetMethod("FlushPendingActions", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(page, new object[] { page, EventArgs.Empty });
        }
        if (page is TabbedPage tabs)
            foreach (Page child in tabs.Children) Attach(child);
        if (page is NavigationPage nav && nav.CurrentPage != null)
            Attach(nav.CurrentPage);
        if (!(bool)(typeof(VisualElement).GetProperty("IsLoadedFired", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(page) ?? true))
            typeof(VisualElement).GetMethod("SendLoaded", BindingFlags.Instance | BindingFlags.NonPublic, Type.EmptyTypes)!.Invoke(page, null);
    }

    internal void Navigated(NavigationPage nav, NavigationRequest request)
    {
        Page top = request.NavigationStack.Count > 0 ? (Page)request.NavigationStack[^1] : nav.CurrentPage;
        ((IStackNavigation)nav).NavigationFinished(request.NavigationStack);
        Attach(top);
        output.WriteLine("ПЕРЕХОД: " + Describe(top));
    }

    internal MauiContext MauiContext => mauiContext!;

    internal Task<bool> Alert(Page page, AlertArguments args)
    {
        output.WriteLine($"АЛЕРТ: {args.Title} | {args.Message} [{args.Accept}/{args.Cancel}]");
        // With no queued answer the alert returns at once, accepting whenever there is an accept
        // button. On MAUI, DisplayAlert waits until the user taps a button.
        if (answers.Count == 0) return Task.FromResult(args.Accept != null);
        string answer = answers.Dequeue();
        bool result = answer == args.Accept || answer is "да" or "yes" or "accept";
        output.WriteLine("  ОТВЕТ: " + (result ? args.Accept : args.Cancel));
        return Task.FromResult(result);
    }

    internal Task<string> ActionSheet(Page page, ActionSheetArguments args)
    {
        List<string> buttons = args.Buttons.ToList();
        output.WriteLine($"МЕНЮ: {args.Title} [{string.Join(" | ", buttons)}] ({args.Cancel})");
        string answer = answers.Count > 0 ? answers.Dequeue() : buttons.FirstOrDefault() ?? args.Cancel;
        output.WriteLine("  ОТВЕТ: " + answer);
        return Task.FromResult(answer);
    }

    internal Task<string> Prompt(Page page, PromptArguments args)
    {
        output.WriteLine($"ВВОД: {args.Title} | {args.Message}");
        string answer = answers.Count > 0 ? answers.Dequeue() : args.InitialValue ?? "";
        output.WriteLine("  ОТВЕТ: " + answer);
        return Task.FromResult(answer);
    }

    // ---------- the user's actions ----------

    public Page TopPage
    {
        get
        {
            if (window!.Navigation.ModalStack.Count > 0) return Top(window.Navigation.ModalStack[^1]);
            return Top(window.Page!);
        }
    }

    static Page Top(Page page) => page switch
    {
        TabbedPage tabs => Top(tabs.CurrentPage),
        NavigationPage nav => nav.CurrentPage,
        _ => page
    };

    /// <summary>Runs one action line and waits until the app is idle again.</summary>
    public void Do(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith('#')) return;
        output.WriteLine("> " + line);
        string[] parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        string verb = parts[0];
        string arg = parts.Length > 1 ? parts[1] : "";
        string rest = parts.Length > 2 ? parts[2] : "";
        Run(() =>
        {
            switch (verb)
            {
                case "tab": ChooseTab(line.Substring(4).Trim()); break;
                case "tap": Tap(arg, rest); break;
                case "swipe": Swipe(arg, Enum.Parse<SwipeDirection>(rest, true)); break;
                case "type": TypeText(arg, rest); break;
                case "pick": Pick(arg, rest); break;
                case "date": ((DatePicker)Find(arg)).Date = DateTime.ParseExact(rest, "dd.MM.yyyy", CultureInfo.InvariantCulture); break;
                case "time": ((TimePicker)Find(arg)).Time = TimeSpan.Parse(rest, CultureInfo.InvariantCulture); break;
                case "switch": SwitchOn(arg, rest is "on" or "1" or "да" or "true"); break;
                case "select": Select(arg, rest); break;
                case "back": _ = TopPage.Navigation.PopAsync(); break;
                case "answer": answers.Enqueue(line.Substring(6).Trim()); break;
                case "show": Show(TopPage); break;
                case "draw": Draw(arg); break;
                default: output.WriteLine("НЕИЗВЕСТНОЕ ДЕЙСТВИЕ: " + verb); break;
            }
        });
    }

    void Run(Action action)
    {
        try { action(); }
        catch (Exception ex) { output.WriteLine("ОШИБКА: " + (ex is TargetInvocationException t ? t.InnerException! : ex).ToString().Split('\n')[0]); }
        context.RunUntilIdle(ex => output.WriteLine("ОШИБКА: " + ex.ToString().Split('\n')[0]));
    }

    void ChooseTab(string name)
    {
        TabbedPage tabs = (TabbedPage)window!.Page!;
        Page tab = int.TryParse(name, out int i) ? tabs.Children[i] : tabs.Children.First(p => p.Title == name);
        tabs.CurrentPage = tab;
        Attach(tab);
        output.WriteLine("ВКЛАДКА: " + Describe(TopPage));
    }

    /// <summary>An element of the page on top, by its x:Name (or a toolbar item or button by its text).</summary>
    object Find(string name)
    {
        Page page = TopPage;
        for (Type? t = page.GetType(); t != null && t != typeof(Page); t = t.BaseType)
        {
            FieldInfo? field = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (field?.GetValue(page) is Element element) return element;
        }
        if (NameScope.GetNameScope(page) is INameScope scope && scope.FindByName(name) is object found) return found;
        if (page.ToolbarItems.FirstOrDefault(i => i.Text == name) is ToolbarItem item) return item;
        if (Walk(page).OfType<Button>().FirstOrDefault(b => b.Text == name) is Button button) return button;
        throw new InvalidOperationException("нет элемента " + name + " на странице " + Describe(page));
    }

    void Tap(string name, string position)
    {
        object element = Find(name);
        switch (element)
        {
            case Button b: ((IButtonController)b).SendClicked(); break;
            case ImageButton ib: ((IButtonController)ib).SendClicked(); break;
            case MenuItem m: ((IMenuItemController)m).Activate(); break;
            case SearchBar sb: ((ISearchBarController)sb).OnSearchButtonPressed(); break;
            case View v:
                TapGestureRecognizer tap = v.GestureRecognizers.OfType<TapGestureRecognizer>().First();
                Point? point = null;
                if (position.Length > 0)
                {
                    string[] xy = position.Split(' ');
                    point = new Point(double.Parse(xy[0], CultureInfo.InvariantCulture), double.Parse(xy[1], CultureInfo.InvariantCulture));
                }
                typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic)!
                    .Invoke(tap, new object?[] { v, new Func<IElement?, Point?>(_ => point) });
                break;
        }
    }

    void Swipe(string name, SwipeDirection direction)
    {
        View view = (View)Find(name);
        view.GestureRecognizers.OfType<SwipeGestureRecognizer>().First(s => s.Direction.HasFlag(direction)).SendSwiped(view, direction);
    }

    void TypeText(string name, string text) => ((InputView)Find(name)).Text = text;

    void Pick(string name, string index)
    {
        Picker picker = (Picker)Find(name);
        picker.SelectedIndex = int.TryParse(index, out int i) ? i : picker.Items.IndexOf(index);
    }

    void SwitchOn(string name, bool on)
    {
        switch (Find(name))
        {
            case Switch s: s.IsToggled = on; break;
            case CheckBox c: c.IsChecked = on; break;
        }
    }

    void Select(string name, string index)
    {
        object view = Find(name);
        IList items = (view is ItemsView iv ? iv.ItemsSource : ((ListView)view).ItemsSource)?.Cast<object>().ToList() ?? new List<object>();
        object item = items[int.Parse(index)]!;
        switch (view)
        {
            case SelectableItemsView cv when cv.SelectionMode == SelectionMode.Multiple: cv.SelectedItems.Add(item); break;
            case SelectableItemsView cv: cv.SelectedItem = item; break;
            case ListView lv:
                lv.SelectedItem = item;
                lv.NotifyRowTapped(int.Parse(index), null!);
                break;
        }
    }

    // ---------- what the screen shows ----------

    static string Describe(Page page) => $"{page.Title} ({page.GetType().Name})";

    static IEnumerable<Element> Walk(Element element)
    {
        if (element is VisualElement { IsVisible: false }) yield break;
        yield return element;
        foreach (IVisualTreeElement child in ((IVisualTreeElement)element).GetVisualChildren())
            if (child is Element e)
                foreach (Element inner in Walk(e)) yield return inner;
    }

    Dictionary<object, string> Names(Page page)
    {
        Dictionary<object, string> names = new(ReferenceEqualityComparer.Instance);
        for (Type? t = page.GetType(); t != null && t != typeof(Page); t = t.BaseType)
            foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                if (field.GetValue(page) is Element e && !names.ContainsKey(e)) names[e] = field.Name;
        return names;
    }

    void Show(Page page)
    {
        Dictionary<object, string> names = Names(page);
        output.WriteLine("== " + Describe(page));
        foreach (ToolbarItem item in page.ToolbarItems)
            output.WriteLine($"  Toolbar {names.GetValueOrDefault(item, "")}: {item.Text}");
        foreach (Element e in Walk(page))
        {
            string name = names.GetValueOrDefault(e, "");
            string? text = e switch
            {
                Label l => l.Text ?? l.FormattedText?.ToString(),
                Button b => b.Text,
                Entry en => en.Text + (string.IsNullOrEmpty(en.Text) ? " (" + en.Placeholder + ")" : ""),
                Editor ed => ed.Text,
                Picker p => $"[{(p.SelectedIndex >= 0 && p.SelectedIndex < p.Items.Count ? p.Items[p.SelectedIndex] : "")}] из {p.Items.Count}: {string.Join("; ", p.Items)}",
                DatePicker d => d.Date?.ToString("dd.MM.yyyy"),
                TimePicker tp => tp.Time?.ToString(@"hh\:mm"),
                Switch s => s.IsToggled ? "вкл" : "выкл",
                CheckBox c => c.IsChecked ? "вкл" : "выкл",
                ItemsView iv => Items(iv.ItemsSource, iv.ItemTemplate, iv),
                ListView lv => Items(lv.ItemsSource, lv.ItemTemplate, lv),
                _ => null
            };
            if (text != null) output.WriteLine($"  {e.GetType().Name} {name}: {text}");
        }
    }

    static string Items(IEnumerable? source, DataTemplate? template, Element owner)
    {
        List<string> rows = new();
        foreach (object item in source ?? Array.Empty<object>())
        {
            string row = item.ToString() ?? "";
            try
            {
                DataTemplate? t = template is DataTemplateSelector s ? s.SelectTemplate(item, owner) : template;
                if (t?.CreateContent() is object content)
                {
                    Element view = content is ViewCell cell ? cell.View : (Element)content;
                    view.Parent = owner;
                    view.BindingContext = item;
                    row = string.Join(" ", Walk(view).OfType<Label>().Select(l => l.Text).Where(x => !string.IsNullOrEmpty(x)));
                }
            }
            catch (Exception) { }
            rows.Add(row);
        }
        return rows.Count + " стр." + string.Concat(rows.Select((r, i) => $"\n    [{i}] {r}"));
    }

    void Draw(string name)
    {
        GraphicsView view = (GraphicsView)Find(name);
        float width = view.WidthRequest > 0 ? (float)view.WidthRequest : 400;
        float height = view.HeightRequest > 0 ? (float)view.HeightRequest : 300;
        output.WriteLine($"== {name}");
        ICanvas canvas = DispatchProxy.Create<ICanvas, PrintingCanvas>();
        ((PrintingCanvas)(object)canvas).Output = output;
        view.Drawable.Draw(canvas, new RectF(0, 0, width, height));
    }
}

/// <summary>A canvas that prints every string drawn on it, with its position, and the colour of each filled or outlined shape.</summary>
public class PrintingCanvas : DispatchProxy
{
    public TextWriter Output = TextWriter.Null;
    Color? fill, stroke;

    protected override object? Invoke(MethodInfo? method, object?[]? args)
    {
        if (method!.Name == "DrawString" && args![0] != null)
            Output.WriteLine(FormattableString.Invariant($"  \"{args[0]}\" @{args[1]:0},{args[2]:0}"));
        if (method.Name == "set_FillColor") fill = (Color?)args![0];
        if (method.Name == "set_StrokeColor") stroke = (Color?)args![0];
        if (method.Name is "FillRectangle" or "FillRoundedRectangle" or "FillEllipse" && args![0] is float)
            Output.WriteLine(FormattableString.Invariant($"  ■ {fill?.ToArgbHex()} @{args[0]:0},{args[1]:0}"));
        if (method.Name is "DrawRectangle" or "DrawRoundedRectangle" or "DrawEllipse" && args![0] is float)
            Output.WriteLine(FormattableString.Invariant($"  □ {stroke?.ToArgbHex()} @{args[0]:0},{args[1]:0}"));
        // Every string measures 10 by 10 whatever its text or font, whereas a real canvas measures
        // the text. Other calls return the default of their return type.
        if (method.Name == "GetStringSize") return new SizeF(10, 10);
        return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
    }
}

/// <summary>A handler for windows and pages: its platform view is a plain object; it answers navigation.</summary>
class PhoneHandler : IViewHandler
{
    readonly PhoneHost host;
    public PhoneHandler(PhoneHost host) { this.host = host; MauiContext = host.MauiContext; }
    public IMauiContext? MauiContext { get; private set; }
    public object? PlatformView { get; } = new object();
    public IElement? VirtualView { get; private set; }
    IView? IViewHandler.VirtualView => VirtualView as IView;
    public bool HasContainer { get; set; }
    public object? ContainerView => null;
    public void SetMauiContext(IMauiContext mauiContext) => MauiContext = mauiContext;
    public void SetVirtualView(IElement view) => VirtualView = view;
    /// <summary>
    /// Property changes are ignored and the desired size is always zero, so nothing is mapped or
    /// measured. A MAUI handler maps each property to its platform view and measures it.
    /// </summary>
    public void UpdateValue(string property) { }
    public void DisconnectHandler() { }
    public Size GetDesiredSize(double widthConstraint, double heightConstraint) => Size.Zero;
    public void PlatformArrange(Rect frame) { }
    public void Invoke(string command, object? args)
    {
        if (command == nameof(IStackNavigation.RequestNavigation) && VirtualView is NavigationPage nav)
            host.Navigated(nav, (NavigationRequest)args!);
    }
}

/// <summary>The services the platform gives the app, with the three dialogs answered by the host.</summary>
class PhoneServices : IServiceProvider, IKeyedServiceProvider
{
    readonly IServiceProvider app;
    readonly PhoneHost host;
    public PhoneServices(IServiceProvider app, PhoneHost host) { this.app = app; this.host = host; }
    public object? GetService(Type serviceType) => app.GetService(serviceType);
    public object? GetKeyedService(Type serviceType, object? serviceKey) => serviceKey switch
    {
        "Microsoft.Maui.Controls.DisplayAlert" => new Func<Page, AlertArguments, Task<bool>>(host.Alert),
        "Microsoft.Maui.Controls.DisplayActionSheet" => new Func<Page, ActionSheetArguments, Task<string>>(host.ActionSheet),
        "Microsoft.Maui.Controls.DisplayPrompt" => new Func<Page, PromptArguments, Task<string>>(host.Prompt),
        _ => (app as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey)
    };
    public object GetRequiredKeyedService(Type serviceType, object? serviceKey) =>
        GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException(serviceType.Name);
}

/// <summary>The phone's main thread: runs posted work and counts async void operations until all are done.</summary>
class PhoneContext : SynchronizationContext
{
    readonly System.Collections.Concurrent.BlockingCollection<(SendOrPostCallback, object?)> queue = new();
    int operations;
    public override void Post(SendOrPostCallback d, object? state) => queue.Add((d, state));
    public override void Send(SendOrPostCallback d, object? state) => d(state);
    public override void OperationStarted() => Interlocked.Increment(ref operations);
    public override void OperationCompleted() { Interlocked.Decrement(ref operations); queue.Add((_ => { }, null)); }
    public override SynchronizationContext CreateCopy() => this;

    public void RunUntilIdle(Action<Exception> error)
    {
        long waited = Environment.TickCount64;
        while (true)
        {
            bool busy = queue.Count > 0 || Volatile.Read(ref operations) > 0 || PhoneNetwork.Busy;
            // idle: a person takes a moment between two actions, and work the app started without awaiting it
            // (its database calls) posts its continuations meanwhile
            if (!queue.TryTake(out var work, TimeSpan.FromMilliseconds(busy ? 20 : 50)))
            {
                if (!busy) return;
                if (Environment.TickCount64 - waited > 60_000) { error(new TimeoutException("приложение не ответило за 60 с")); return; }
                continue;
            }
            waited = Environment.TickCount64;
            try { work.Item1(work.Item2); }
            catch (Exception ex) { error(ex); }
        }
    }
}

/// <summary>The phone's network: HTTP requests still on the way, also those the app starts without awaiting them
/// (the phone keeps running them, so an action is done only when they and what follows them are done).</summary>
class PhoneNetwork : IObserver<System.Diagnostics.DiagnosticListener>, IObserver<KeyValuePair<string, object?>>
{
    static int pending;
    static long lastDone;
    public static bool Busy => Volatile.Read(ref pending) > 0 || Environment.TickCount64 - Interlocked.Read(ref lastDone) < 100;
    public void OnNext(System.Diagnostics.DiagnosticListener listener)
    {
        if (listener.Name == "HttpHandlerDiagnosticListener") listener.Subscribe(this, name => name is "System.Net.Http.Request" or "System.Net.Http.Response");
    }
    public void OnNext(KeyValuePair<string, object?> e)
    {
        if (e.Key == "System.Net.Http.Request") Interlocked.Increment(ref pending);
        else if (e.Key == "System.Net.Http.Response") { Interlocked.Exchange(ref lastDone, Environment.TickCount64); Interlocked.Decrement(ref pending); }
    }
    public void OnCompleted() { }
    public void OnError(Exception error) { }
}

class InlineDispatcherProvider : IDispatcherProvider
{
    readonly IDispatcher dispatcher;
    public InlineDispatcherProvider(PhoneContext context) => dispatcher = new InlineDispatcher(context);
    /// <summary>
    /// The same dispatcher is returned on every thread. MAUI returns null on a thread that has no
    /// dispatcher.
    /// </summary>
    public IDispatcher? GetForCurrentThread() => dispatcher;
}

class InlineDispatcher : IDispatcher
{
    readonly PhoneContext context;
    public InlineDispatcher(PhoneContext context) => this.context = context;
    /// <summary>
    /// This reports false even on a background thread, where the MAUI dispatcher reports true.
    /// </summary>
    public bool IsDispatchRequired => false;
    /// <summary>
    /// The action runs at once on the calling thread. MAUI queues it to the UI thread and returns
    /// before it runs.
    /// </summary>
    public bool Dispatch(Action action) { action(); return true; }
    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        context.OperationStarted();
        Task.Delay(delay).ContinueWith(_ => context.Post(s => { action(); context.OperationCompleted(); }, null));
        return true;
    }
    public IDispatcherTimer CreateTimer() => new PhoneTimer(this);
}

class PhoneTimer : IDispatcherTimer
{
    readonly InlineDispatcher dispatcher;
    public PhoneTimer(InlineDispatcher dispatcher) => this.dispatcher = dispatcher;
    public TimeSpan Interval { get; set; }
    public bool IsRepeating { get; set; }
    public bool IsRunning { get; private set; }
    public event EventHandler? Tick;
    public void Start() { IsRunning = true; dispatcher.DispatchDelayed(Interval, Fire); }
    public void Stop() => IsRunning = false;
    void Fire()
    {
        if (!IsRunning) return;
        Tick?.Invoke(this, EventArgs.Empty);
        if (IsRepeating && IsRunning) dispatcher.DispatchDelayed(Interval, Fire); else IsRunning = false;
    }
}

/// <summary>Preferences kept in a JSON file, so a second start sees the first one's settings.</summary>
class FilePreferences : IPreferences
{
    readonly string file;
    readonly Dictionary<string, JsonElement> values;
    public FilePreferences(string file)
    {
        this.file = file;
        values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file))! : new();
    }
    static string Key(string key, string? sharedName) => sharedName == null ? key : sharedName + "/" + key;
    public bool ContainsKey(string key, string? sharedName = null) => values.ContainsKey(Key(key, sharedName));
    public void Remove(string key, string? sharedName = null) { values.Remove(Key(key, sharedName)); Save(); }
    /// <summary>
    /// The sharedName is ignored and every key is removed. In MAUI, Clear with a shared name
    /// empties only that container.
    /// </summary>
    public void Clear(string? sharedName = null) { values.Clear(); Save(); }
    public void Set<T>(string key, T value, string? sharedName = null)
    {
        if (value == null) values.Remove(Key(key, sharedName));
        else values[Key(key, sharedName)] = JsonSerializer.SerializeToElement(value);
        Save();
    }
    public T Get<T>(string key, T defaultValue, string? sharedName = null) =>
        values.TryGetValue(Key(key, sharedName), out JsonElement v) ? v.Deserialize<T>()! : defaultValue;
    void Save() => File.WriteAllText(file, JsonSerializer.Serialize(values));
}

class FolderFileSystem : IFileSystem
{
    public FolderFileSystem(string folder) { AppDataDirectory = folder; CacheDirectory = Path.Combine(folder, "cache"); Directory.CreateDirectory(CacheDirectory); }
    public string CacheDirectory { get; }
    public string AppDataDirectory { get; }
    /// <summary>
    /// Every file name throws FileNotFoundException. MAUI opens the file bundled with the app.
    /// </summary>
    public Task<Stream> OpenAppPackageFileAsync(string filename) => throw new FileNotFoundException(filename);
    /// <summary>
    /// This is false for every name, while MAUI reports true for a file bundled with the app.
    /// </summary>
    public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(false);
}

/// <summary>Launcher, browser, e-mail and SMS: print what they would open or send.</summary>
class PrintingLauncher : ILauncher, IBrowser, IEmail, ISms
{
    readonly TextWriter output;
    public PrintingLauncher(TextWriter output) => this.output = output;
    /// <summary>
    /// Every URI is reported as openable. MAUI checks whether an installed app can handle it.
    /// </summary>
    public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);
    public Task<bool> OpenAsync(Uri uri) { output.WriteLine("ОТКРЫТЬ: " + uri); return Task.FromResult(true); }
    public Task<bool> OpenAsync(OpenFileRequest request) { output.WriteLine("ОТКРЫТЬ ФАЙЛ: " + request.File?.FullPath); return Task.FromResult(true); }
    public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);
    public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options) { output.WriteLine("БРАУЗЕР: " + uri); return Task.FromResult(true); }
    public bool IsComposeSupported => true;
    public Task ComposeAsync(EmailMessage? message)
    {
        output.WriteLine($"EMAIL: {string.Join(",", message?.To ?? new())} | {message?.Subject} | {message?.Body}");
        return Task.CompletedTask;
    }
    public Task ComposeAsync(SmsMessage? message)
    {
        output.WriteLine($"SMS: {string.Join(",", message?.Recipients ?? new())} | {message?.Body}");
        return Task.CompletedTask;
    }
}

/// <summary>Contacts: the contact picked is the next queued answer, "Имя;телефон;email".</summary>
class QueuedContacts : IContacts
{
    readonly TextWriter output;
    readonly Queue<string> answers;
    public QueuedContacts(TextWriter output, Queue<string> answers) { this.output = output; this.answers = answers; }
    public Task<Contact?> PickContactAsync()
    {
        string answer = answers.Count > 0 ? answers.Dequeue() : "";
        output.WriteLine("КОНТАКТ: " + answer);
        if (answer.Length == 0) return Task.FromResult<Contact?>(null);
        string[] p = (answer + ";;").Split(';');
        return Task.FromResult<Contact?>(new Contact(Guid.NewGuid().ToString(), "", p[0], "", "", "",
            new[] { new ContactPhone(p[1]) }, new[] { new ContactEmail(p[2]) }, p[0]));
    }
    /// <summary>
    /// The list is always empty, whereas MAUI Contacts returns the device's contacts.
    /// </summary>
    public Task<IEnumerable<Contact>> GetAllAsync(CancellationToken cancellationToken = default) =>
        Task.FromResult(Enumerable.Empty<Contact>());
}
