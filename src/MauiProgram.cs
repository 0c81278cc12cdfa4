/*
 * Builds the app's container. Services, view models and pages are all singletons, so the mixer and
 * library pages keep their state while the app runs. Only the track selector page is made anew
 * each time it is resolved.
 */
using Resonance.Features.AudioMixer;
using Resonance.Features.Library;
using Resonance.Services;

namespace Resonance;

/// <summary>Joins the app: every service, view model and page is registered here.</summary>
public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder.UseMauiApp<App>();

        builder.Services.AddSingleton<LoadingService>();
        builder.Services.AddSingleton<DialogService>();
        // Every mixer channel's player is created by the service registered here.
        builder.Services.AddSingleton<IAudioService, SilentAudioService>();
        builder.Services.AddSingleton<ILibraryDataService, LibraryDataService>();
        builder.Services.AddSingleton<ICampaignDataService, CampaignDataService>();
        builder.Services.AddSingleton<IImportExportService, ImportExportService>();
        builder.Services.AddSingleton<CoverArtService>();
        builder.Services.AddSingleton<PackImportService>();
        builder.Services.AddSingleton<SamplePackService>();
        builder.Services.AddSingleton<AppTourService>();
        builder.Services.AddSingleton<ILibraryPickerService, LibraryPickerService>();
        builder.Services.AddSingleton<ILibraryPickerNavigationService, LibraryPickerNavigationService>();

        // AppShell takes both pages in its constructor, so resolving it also builds the pages and
        // their view models.
        builder.Services.AddSingleton<AppShell>();
        builder.Services.AddSingleton<AudioMixerViewModel>();
        builder.Services.AddSingleton<AudioMixerPage>();
        builder.Services.AddSingleton<LibrarySpellViewModel>();
        builder.Services.AddSingleton<LibraryPage>();
        // Transient, so each request gets a new selector page.
        builder.Services.AddTransient<LibraryTrackSelectorPage>();

        return builder.Build();
    }
}
