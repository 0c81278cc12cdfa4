/*
 * Builds and launches guided tooltip tours for five screens (campaigns, library, mixer,
 * import/export and channel settings) with Plugin.Maui.Onboarding. Each Start method assembles an
 * ordered list of steps with OnboardingTourBuilder. Each step pairs a target key from the public
 * constants with a title and body looked up in the localization service. Some steps are added or
 * left out based on flags the caller passes about the current data. StartAsync then sets the
 * tooltip button labels and theme colors on the single shared coordinator before handing it the
 * tour. The plugin's OnboardingCompletionStore holds the completed state per tour key; the pending
 * properties read that state and ResetAll clears it.
 */
using Microsoft.Maui.Controls;
using Plugin.Maui.Onboarding;
using Plugin.Maui.Onboarding.Internals;
using Plugin.Maui.Onboarding.Views;
using Resonance.Models.Library;

namespace Resonance.Services;

/// <summary>Drives the first-launch in-app tutorial (Plugin.Maui.Onboarding).</summary>
public class AppTourService
{
    /// <summary>
    /// Target keys that steps point at; each step's TargetKey is one of these strings, so changing
    /// a value here changes which element that step looks for.
    /// </summary>
    public const string CampaignRowKey = "Tour.CampaignRow";
    public const string CampaignChevronKey = "Tour.CampaignChevron";
    public const string CampaignHandleKey = "Tour.CampaignHandle";
    public const string SessionRowKey = "Tour.SessionRow";
    public const string SceneRowKey = "Tour.SceneRow";
    public const string SceneLaunchKey = "Tour.SceneLaunch";
    public const string CampaignCreateKey = "Tour.CampaignCreate";
    public const string CampaignEditKey = "Tour.CampaignEdit";
    public const string CampaignDeleteKey = "Tour.CampaignDelete";
    public const string LibraryCategoryKey = "Tour.LibraryCategory";
    public const string LibraryManageCategoriesKey = "Tour.LibraryManageCategories";
    public const string LibraryTrackTileKey = "Tour.LibraryTrackTile";
    public const string LibraryTrackPlayKey = "Tour.LibraryTrackPlay";
    public const string LibraryTrackCheckKey = "Tour.LibraryTrackCheck";
    public const string LibrarySelectAllKey = "Tour.LibrarySelectAll";
    public const string LibraryAddKey = "Tour.LibraryAdd";
    public const string LibraryEditKey = "Tour.LibraryEdit";
    public const string LibraryDeleteKey = "Tour.LibraryDelete";
    public const string LibraryImportKey = "Tour.LibraryImport";
    public const string MixerSceneSelectorKey = "Tour.MixerSceneSelector";
    public const string MixerGlobalKey = "Tour.MixerGlobal";
    public const string MixerFreeformKey = "Tour.MixerFreeform";
    public const string MixerAddChannelKey = "Tour.MixerAddChannel";
    public const string MixerChannelKey = "Tour.MixerChannel";
    public const string MixerChannelBackgroundKey = "Tour.MixerChannelBackground";
    public const string MixerChannelPlayKey = "Tour.MixerChannelPlay";
    public const string MixerChannelStopKey = "Tour.MixerChannelStop";
    public const string MixerChannelVolumeKey = "Tour.MixerChannelVolume";
    public const string MixerChannelTrackKey = "Tour.MixerChannelTrack";
    public const string MixerChannelSettingsKey = "Tour.MixerChannelSettings";
    public const string MixerChannelRemoveKey = "Tour.MixerChannelRemove";
    public const string MixerChannelHandleKey = "Tour.MixerChannelHandle";
    public const string ChannelSettingsVolumeKey = "Tour.ChannelSettingsVolume";
    public const string ChannelSettingsLoopKey = "Tour.ChannelSettingsLoop";
    public const string ChannelSettingsFadeInKey = "Tour.ChannelSettingsFadeIn";
    public const string ChannelSettingsFadeOutKey = "Tour.ChannelSettingsFadeOut";
    public const string ChannelSettingsAutoPlayKey = "Tour.ChannelSettingsAutoPlay";
    public const string ImportExportExportKey = "Tour.ImportExportExport";
    public const string ImportExportLevelKey = "Tour.ImportExportLevel";
    public const string ImportExportCampaignKey = "Tour.ImportExportCampaign";
    public const string ImportExportImportKey = "Tour.ImportExportImport";

    // Completion keys (persisted by Plugin).
    private const string CampaignsTourKey = "resonance-campaigns";
    /// <summary>
    /// Changing a completion key's value makes the store report that tour as not completed, so it
    /// would count as pending again.
    /// </summary>
    private const string LibraryTourKey = "resonance-library";
    private const string MixerTourKey = "resonance-mixer";
    private const string ImportExportTourKey = "resonance-import-export";
    private const string ChannelSettingsTourKey = "resonance-channel-settings";

    /// <summary>
    /// Used only by the mixer tour, to learn whether the library holds any Track items.
    /// </summary>
    private readonly ILibraryDataService _libraryDataService;

    /// <summary>
    /// Always true, so the IsSupported checks in IsPending and StartAsync never block anything;
    /// pending then depends only on the stored completion flag.
    /// </summary>
    public static bool IsSupported => true;

    /// <summary>
    /// One coordinator per service instance; ApplyThemeColors overwrites its colors before every
    /// tour start.
    /// </summary>
    private readonly OnboardingCoordinator _coordinator = new();

    public AppTourService(ILibraryDataService libraryDataService)
    {
        _libraryDataService = libraryDataService;
    }

    /// <summary>
    /// Strings are resolved at the moment a step or label is built, not stored ahead of time.
    /// </summary>
    private static LocalizationService Loc => LocalizationService.Instance;

    /// <summary>
    /// True while the store has no completed flag for the campaigns key; the other four properties
    /// follow the same rule for their own keys.
    /// </summary>
    public bool IsCampaignsTourPending => IsPending(CampaignsTourKey);

    public bool IsLibraryTourPending => IsPending(LibraryTourKey);

    public bool IsMixerTourPending => IsPending(MixerTourKey);

    public bool IsImportExportTourPending => IsPending(ImportExportTourKey);

    public bool IsChannelSettingsTourPending => IsPending(ChannelSettingsTourKey);

    /// <summary>Marks all tours as not completed, so they can be replayed.</summary>
    public void ResetAll()
    {
        // Sets all five completion keys to false, so every pending property reads true again.
        foreach (var key in new[] { CampaignsTourKey, LibraryTourKey, MixerTourKey, ImportExportTourKey, ChannelSettingsTourKey })
            OnboardingCompletionStore.SetCompleted(key, false);
    }

    /// <summary>
    /// Without a scene the tour has 7 steps (intro, 3 campaign steps, 3 trailing action steps);
    /// with hasScene it has 10, because the session, scene and launch steps go after the handle
    /// step.
    /// </summary>
    public Task StartCampaignsTourAsync(bool hasScene)
    {
        var builder = OnboardingTourBuilder.Create(CampaignsTourKey)
            .AddStep(Intro("TourCampaignIntroTitle", "TourCampaignIntroBody"))
            .AddStep(Step(CampaignRowKey, "TourCampaignTitle", "TourCampaignBody"))
            .AddStep(Step(CampaignChevronKey, "TourChevronTitle", "TourChevronBody"))
            .AddStep(Step(CampaignHandleKey, "TourCampaignHandleTitle", "TourCampaignHandleBody"));

        // The optional steps sit in the middle of the sequence, so the builder is kept in a
        // variable and the trailing steps are appended afterward to keep that order.
        if (hasScene)
        {
            builder.AddStep(Step(SessionRowKey, "TourSessionTitle", "TourSessionBody"))
                   .AddStep(Step(SceneRowKey, "TourSceneTitle", "TourSceneBody"))
                   .AddStep(Step(SceneLaunchKey, "TourLaunchTitle", "TourLaunchBody"));
        }

        return StartAsync(builder
            .AddStep(Step(CampaignCreateKey, "TourCreateTitle", "TourCreateBody"))
            .AddStep(Step(CampaignEditKey, "TourEditTitle", "TourEditBody"))
            .AddStep(Step(CampaignDeleteKey, "TourDeleteTitle", "TourDeleteBody"))
            .Build());
    }

    /// <summary>
    /// Without tracks the tour has 8 steps (intro, category, manage categories, then five action
    /// steps); with hasTracks, 3 track-tile steps come before select-all, giving 11.
    /// </summary>
    public Task StartLibraryTourAsync(bool hasTracks)
    {
        var builder = OnboardingTourBuilder.Create(LibraryTourKey)
            .AddStep(Intro("TourLibraryIntroTitle", "TourLibraryIntroBody"))
            .AddStep(Step(LibraryCategoryKey, "TourLibraryCategoryTitle", "TourLibraryCategoryBody"))
            .AddStep(Step(LibraryManageCategoriesKey, "TourLibraryManageTitle", "TourLibraryManageBody"));

        if (hasTracks)
        {
            builder.AddStep(Step(LibraryTrackTileKey, "TourLibraryTileTitle", "TourLibraryTileBody"))
                   .AddStep(Step(LibraryTrackPlayKey, "TourLibraryPlayTitle", "TourLibraryPlayBody"))
                   .AddStep(Step(LibraryTrackCheckKey, "TourLibraryCheckTitle", "TourLibraryCheckBody"));
        }

        return StartAsync(builder
            .AddStep(Step(LibrarySelectAllKey, "TourLibrarySelectAllTitle", "TourLibrarySelectAllBody"))
            .AddStep(Step(LibraryAddKey, "TourLibraryAddTitle", "TourLibraryAddBody"))
            .AddStep(Step(LibraryEditKey, "TourLibraryEditTitle", "TourLibraryEditBody"))
            .AddStep(Step(LibraryDeleteKey, "TourLibraryDeleteTitle", "TourLibraryDeleteBody"))
            .AddStep(Step(LibraryImportKey, "TourLibraryImportTitle", "TourLibraryImportBody"))
            .Build());
    }

    /// <summary>
    /// The async track lookup is the reason this method is async, unlike the other starters.
    /// </summary>
    public async Task StartMixerTourAsync(bool hasChannels)
    {
        // Branch the text on whether a track exists at all so the tip matches the actual UI state.
        var hasAnyTracks = hasChannels || (await _libraryDataService.GetItemIdsAsync(typeof(Track))).Count > 0;

        // Picks one of three body texts: channels present gives the normal add text; no channels
        // but at least one track in the library gives the empty-scene text; no tracks at all gives
        // the no-tracks text.
        var addChannelBody = hasChannels ? "TourMixerAddBody" : hasAnyTracks ? "TourMixerAddEmptySceneBody" : "TourMixerAddNoTracksBody";

        var builder = OnboardingTourBuilder.Create(MixerTourKey)
            .AddStep(Intro("TourMixerIntroTitle", "TourMixerIntroBody"))
            .AddStep(Step(MixerSceneSelectorKey, "TourMixerSceneTitle", "TourMixerSceneBody"))
            .AddStep(Step(MixerGlobalKey, "TourMixerGlobalTitle", "TourMixerGlobalBody"))
            .AddStep(Step(MixerFreeformKey, "TourMixerFreeformTitle", "TourMixerFreeformBody"))
            .AddStep(Step(MixerAddChannelKey, "TourMixerAddTitle", addChannelBody));

        // Channel steps are appended last, so the tour has 5 steps without channels and 14 with
        // them.
        if (hasChannels)
        {
            builder.AddStep(Step(MixerChannelKey, "TourMixerChannelTitle", "TourMixerChannelBody"))
                   .AddStep(Step(MixerChannelBackgroundKey, "TourMixerChannelBackgroundTitle", "TourMixerChannelBackgroundBody"))
                   .AddStep(Step(MixerChannelPlayKey, "TourMixerChannelPlayTitle", "TourMixerChannelPlayBody"))
                   .AddStep(Step(MixerChannelStopKey, "TourMixerChannelStopTitle", "TourMixerChannelStopBody"))
                   .AddStep(Step(MixerChannelVolumeKey, "TourMixerChannelVolumeTitle", "TourMixerChannelVolumeBody"))
                   .AddStep(Step(MixerChannelTrackKey, "TourMixerChannelTrackTitle", "TourMixerChannelTrackBody"))
                   .AddStep(Step(MixerChannelSettingsKey, "TourMixerChannelSettingsTitle", "TourMixerChannelSettingsBody"))
                   .AddStep(Step(MixerChannelRemoveKey, "TourMixerChannelRemoveTitle", "TourMixerChannelRemoveBody"))
                   .AddStep(Step(MixerChannelHandleKey, "TourMixerChannelHandleTitle", "TourMixerChannelHandleBody"));
        }

        await StartAsync(builder.Build());
    }

    /// <summary>
    /// Fixed sequence of 5 steps with no data-dependent branches.
    /// </summary>
    public Task StartImportExportTourAsync()
    {
        return StartAsync(OnboardingTourBuilder.Create(ImportExportTourKey)
            .AddStep(Intro("TourImportExportIntroTitle", "TourImportExportIntroBody"))
            .AddStep(Step(ImportExportExportKey, "TourExportTitle", "TourExportBody"))
            .AddStep(Step(ImportExportLevelKey, "TourExportLevelTitle", "TourExportLevelBody"))
            .AddStep(Step(ImportExportCampaignKey, "TourExportCampaignTitle", "TourExportCampaignBody"))
            .AddStep(Step(ImportExportImportKey, "TourImportTitle", "TourImportBody"))
            .Build());
    }

    /// <summary>
    /// Fixed sequence of 6 steps: intro followed by one step per channel setting.
    /// </summary>
    public Task StartChannelSettingsTourAsync()
    {
        return StartAsync(OnboardingTourBuilder.Create(ChannelSettingsTourKey)
            .AddStep(Intro("TourSettingsIntroTitle", "TourSettingsIntroBody"))
            .AddStep(Step(ChannelSettingsVolumeKey, "TourSettingsVolumeTitle", "TourSettingsVolumeBody"))
            .AddStep(Step(ChannelSettingsLoopKey, "TourSettingsLoopTitle", "TourSettingsLoopBody"))
            .AddStep(Step(ChannelSettingsFadeInKey, "TourSettingsFadeInTitle", "TourSettingsFadeInBody"))
            .AddStep(Step(ChannelSettingsFadeOutKey, "TourSettingsFadeOutTitle", "TourSettingsFadeOutBody"))
            .AddStep(Step(ChannelSettingsAutoPlayKey, "TourSettingsAutoPlayTitle", "TourSettingsAutoPlayBody"))
            .Build());
    }

    private static bool IsPending(string tourKey)
    {
        return IsSupported && !OnboardingCompletionStore.IsCompleted(tourKey);
    }

    /// <summary>
    /// Title and description are looked up in the localization service here, when the tour is
    /// built, so they use the language active at the time of the Start call.
    /// </summary>
    private static OnboardingStep Step(string targetKey, string titleKey, string bodyKey)
    {
        return new OnboardingStep
        {
            TargetKey = targetKey,
            Title = Loc[titleKey],
            Description = Loc[bodyKey]
        };
    }

    /// <summary>Tooltip-only step without a target element.</summary>
    private static OnboardingStep Intro(string titleKey, string bodyKey)
    {
        // An empty target key gives the step no element to point at, so it shows only the tooltip.
        return Step(string.Empty, titleKey, bodyKey);
    }

    /// <summary>
    /// Labels and colors must be set before the coordinator starts, so the first tooltip already
    /// uses them.
    /// </summary>
    private async Task StartAsync(OnboardingTour tour)
    {
        if (!IsSupported)
            return;

        // These labels are static on OnboardingTooltipCard, so they are shared by every tooltip
        // card, not just this tour's.
        OnboardingTooltipCard.NextLabel = Loc["TourNext"];
        OnboardingTooltipCard.DoneLabel = Loc["TourDone"];
        OnboardingTooltipCard.SkipLabel = Loc["TourSkip"];
        ApplyThemeColors();
        // This service never writes completion itself; apart from ResetAll, the completion flags
        // are left to the plugin.
        await _coordinator.StartTourIfNotCompletedAsync(tour);
    }

    private void ApplyThemeColors()
    {
        // Requires a running Application whose resources contain AppAccent and AppSurface as Color
        // values; a missing key or a value of another type throws here, before the tour starts.
        var resources = Application.Current!.Resources;
        var accent = (Color)resources["AppAccent"];

        _coordinator.TooltipBackgroundColor = (Color)resources["AppSurface"];
        _coordinator.TooltipBorderColor = accent;
        // Glow keeps the accent hue at 0.8 alpha, while the scrim is always black at 0.7 alpha
        // whatever the theme.
        _coordinator.GlowColor = accent.WithAlpha(0.8f);
        _coordinator.ScrimColor = Colors.Black.WithAlpha(0.7f);
    }
}
