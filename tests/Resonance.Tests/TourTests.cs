using Plugin.Maui.Onboarding;
using Resonance.Components;
using Resonance.Features.AudioMixer;
using Resonance.Services;
using static Resonance.Services.AppTourService;

namespace Resonance.Tests;

public class TourTests
{
    [Fact]
    public async Task The_mixer_tour_walks_the_shown_mixer_until_done_and_ResetAll_makes_tours_pending()
    {
        var platform = await TestApp.StartAsync(skipTour: false);
        var tours = platform.Get<AppTourService>();
        var overlay = await TestApp.ModalAsync<OnboardingOverlayPage>();
        var targets = new List<View>();

        var steps = await WalkAsync(() => targets.Add(overlay.CurrentTarget));

        Assert.Equal(new[] { "", MixerSceneSelectorKey, MixerGlobalKey, MixerFreeformKey, MixerAddChannelKey }, steps);
        Assert.Null(targets[0]);
        var mixer = platform.Get<AudioMixerPage>().GetVisualTreeDescendants();
        Assert.Contains(targets[1], mixer.OfType<MixerSceneSelectorView>().Single().GetVisualTreeDescendants());
        Assert.Contains(targets[2], mixer.OfType<MixerGlobalControlsView>().Single().GetVisualTreeDescendants());
        Assert.False(tours.IsMixerTourPending);

        tours.ResetAll();
        Assert.True(tours.IsMixerTourPending && tours.IsCampaignsTourPending && tours.IsLibraryTourPending
            && tours.IsImportExportTourPending && tours.IsChannelSettingsTourPending);
    }

    [Fact]
    public async Task The_campaigns_and_library_tours_add_their_conditional_steps_in_place()
    {
        var tours = (await TestApp.StartAsync()).Get<AppTourService>();

        var noScene = await WalkAsync(tours.StartCampaignsTourAsync(false));
        tours.ResetAll();
        var scene = await WalkAsync(tours.StartCampaignsTourAsync(true));
        var noTracks = await WalkAsync(tours.StartLibraryTourAsync(false));
        tours.ResetAll();
        var tracks = await WalkAsync(tours.StartLibraryTourAsync(true));

        Assert.Equal(noScene.Take(4).Concat(new[] { SessionRowKey, SceneRowKey, SceneLaunchKey }).Concat(noScene.Skip(4)), scene);
        Assert.Equal(noTracks.Take(3).Concat(new[] { LibraryTrackTileKey, LibraryTrackPlayKey, LibraryTrackCheckKey }).Concat(noTracks.Skip(3)), tracks);
        Assert.Equal(new[] { CampaignDeleteKey, LibraryImportKey }, new[] { noScene[^1], noTracks[^1] });
    }

    [Fact]
    public async Task Skip_completes_a_tour_in_the_current_language_and_a_completed_tour_stays_silent()
    {
        var tours = (await TestApp.StartAsync()).Get<AppTourService>();
        LocalizationService.Instance.Language = "fr";
        try
        {
            var tour = tours.StartChannelSettingsTourAsync();
            var overlay = await TestApp.ModalAsync<OnboardingOverlayPage>();
            Assert.Equal(new[] { "Passer", "Suivant" }, overlay.GetVisualTreeDescendants().OfType<Button>().Select(b => b.Text));
            await TestApp.PressAsync(overlay, "Passer");
            await tour;
        }
        finally
        {
            LocalizationService.Instance.Language = "en";
        }

        Assert.False(tours.IsChannelSettingsTourPending);
        await tours.StartChannelSettingsTourAsync();
        Assert.Null(TestApp.Top);
    }

    private static async Task<List<string>> WalkAsync(Task tour)
    {
        var steps = await WalkAsync(() => { });
        await tour;
        return steps;
    }

    // Presses Next on every step, and Done on the last, and gives the steps' target keys.
    private static async Task<List<string>> WalkAsync(Action onStep)
    {
        var overlay = await TestApp.ModalAsync<OnboardingOverlayPage>();
        var steps = new List<string>();
        string next = null;
        while (TestApp.Top == overlay)
        {
            steps.Add(overlay.CurrentStep.TargetKey);
            onStep();
            next = overlay.GetVisualTreeDescendants().OfType<Button>().Last().Text;
            await TestApp.PressAsync(overlay, next);
        }
        Assert.Equal(LocalizationService.Instance["TourDone"], next);
        return steps;
    }
}
