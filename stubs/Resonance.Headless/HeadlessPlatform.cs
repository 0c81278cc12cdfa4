// Stand-in for the platform's part of the app (what Android, iOS or Windows would play), as no MAUI
// workload exists here: a dispatcher, preferences, a file system and the app's window, no screen.
using System.Collections.Concurrent;
using System.Reflection;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Storage;
using Resonance;

namespace Resonance.Headless;

/// <summary>Starts the app without a screen and holds what the platform would.</summary>
public class HeadlessPlatform : IPlatformApplication
{
    public IServiceProvider Services { get; private set; }
    public IApplication Application { get; private set; }

    /// <summary>The window the app opened, holding its shell.</summary>
    public Window Window { get; private set; }

    /// <summary>Installs the platform services, builds the app and opens its window.</summary>
    public static HeadlessPlatform Start(string dataFolder)
    {
        DispatcherProvider.SetCurrent(new HeadlessDispatcherProvider());
        SetInternal(typeof(Preferences), "SetDefault", new MemoryPreferences());
        SetInternal(typeof(FileSystem), "SetCurrent", new HeadlessFileSystem(dataFolder));

        var platform = new HeadlessPlatform();
        IPlatformApplication.Current = platform;
        MauiApp app = MauiProgram.CreateMauiApp();
        platform.Services = app.Services;
        platform.Application = app.Services.GetRequiredService<IApplication>();
        platform.Window = (Window)platform.Application.CreateWindow(new ActivationState(new MauiContext(app.Services)));
        return platform;
    }

    // MAUI keeps these setters internal for the platforms' own start-up code.
    private static void SetInternal(Type type, string method, object implementation) =>
        type.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)!.Invoke(null, new[] { implementation });
}

/// <summary>Runs dispatched work at once on the calling thread; delayed work after its delay.</summary>
internal class HeadlessDispatcherProvider : IDispatcherProvider, IDispatcher
{
    public IDispatcher GetForCurrentThread() => this;

    public bool IsDispatchRequired => false;

    public bool Dispatch(Action action)
    {
        action();
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action) => Task.Delay(delay).ContinueWith(_ => action()) != null;

    public IDispatcherTimer CreateTimer() => throw new NotSupportedException();
}

/// <summary>Preferences kept in memory for the life of the process.</summary>
internal class MemoryPreferences : IPreferences
{
    private readonly ConcurrentDictionary<(string, string), object> _values = new();

    public bool ContainsKey(string key, string sharedName = null) => _values.ContainsKey((sharedName, key));

    public void Remove(string key, string sharedName = null) => _values.TryRemove((sharedName, key), out _);

    public void Clear(string sharedName = null)
    {
        foreach (var key in _values.Keys.Where(k => k.Item1 == sharedName)) _values.TryRemove(key, out _);
    }

    public void Set<T>(string key, T value, string sharedName = null) => _values[(sharedName, key)] = value;

    public T Get<T>(string key, T defaultValue, string sharedName = null) =>
        _values.TryGetValue((sharedName, key), out var value) ? (T)value : defaultValue;
}

/// <summary>App data and cache under one folder; package files beside the build.</summary>
internal class HeadlessFileSystem : IFileSystem
{
    public HeadlessFileSystem(string root)
    {
        AppDataDirectory = Directory.CreateDirectory(Path.Combine(root, "AppData")).FullName;
        CacheDirectory = Directory.CreateDirectory(Path.Combine(root, "Cache")).FullName;
    }

    public string CacheDirectory { get; }

    public string AppDataDirectory { get; }

    private static string PackagePath(string filename) =>
        Path.Combine(AppContext.BaseDirectory, "Resources", "Raw", filename.Replace('\\', '/'));

    public Task<Stream> OpenAppPackageFileAsync(string filename) => Task.FromResult<Stream>(File.OpenRead(PackagePath(filename)));

    public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(File.Exists(PackagePath(filename)));
}
