namespace Resonance;

/// <summary>The application: its shared resources, and one window holding the shell.</summary>
public partial class App : Application
{
    private readonly IServiceProvider _services;

    public App(IServiceProvider services)
    {
        InitializeComponent();
        _services = services;
    }

    /// <summary>The shell is resolved once the app's resources are loaded, since its pages use them.</summary>
    protected override Window CreateWindow(IActivationState activationState) => new Window(_services.GetRequiredService<AppShell>());
}
