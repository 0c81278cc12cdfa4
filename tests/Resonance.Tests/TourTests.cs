/*
 * These tests walk AppTourService's tours on the OnboardingOverlayPage. At each step they record
 * the step's TargetKey and press the overlay's last button, until Done closes the overlay. The
 * walk also checks that the first button reads TourNext, that the last one reads TourDone and that
 * a TourSkip button is present, all in the current language. Started with true, the campaigns and
 * library tours insert extra steps in the middle of their usual list.
 */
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
        // The tour is not skipped here, so the mixer tour's overlay stays open for the walk.
        var platform = await TestApp.StartAsync(skipTour: false);
        var tours = platform.Get<AppTourService>();
        var overlay = await TestApp.ModalAsync<OnboardingOverlayPage>();
        var targets = new List<View>();

        var steps = await WalkAsync(() => targets.Add(overlay.CurrentTarget));

        // The first step has an empty key and a null target, so it is not anchored to any view.
        Assert.Equal(new[] { "", MixerSceneSelectorKey, MixerGlobalKey, MixerFreeformKey, MixerAddChannelKey }, steps);
        Assert.Null(targets[0]);
        var mixer = platform.Get<AudioMixerPage>().GetVisualTreeDescendants();
        Assert.Contains(targets[1], mixer.OfType<MixerSceneSelectorView>().Single().GetVisualTreeDescendants());
        Assert.Contains(targets[2], mixer.OfType<MixerGlobalControlsView>().Single().GetVisualTreeDescendants());
        // Walking the tour to Done clears its pending flag, and ResetAll sets all five flags back
        // to pending.
        Assert.False(tours.IsMixerTourPending);

        tours.ResetAll();
        Assert.True(tours.IsMixerTourPending && tours.IsCampaignsTourPending && tours.IsLibraryTourPending
            && tours.IsImportExportTourPending && tours.IsChannelSettingsTourPending);
    }

    // Skipping a tour, and a completed one staying silent, are tested through the channel settings.
    [Fact]
    public async Task The_campaigns_and_library_tours_add_their_conditional_steps_in_place_in_the_current_language()
    {
        var tours = (await TestApp.StartAsync()).Get<AppTourService>();
        // French is set for these walks and restored to English in the finally block, so the tests
        // that follow see English texts.
        LocalizationService.Instance.Language = "fr";
        List<string> noScene, scene, noTracks, tracks;
        try
        {
            noScene = await WalkAsync(tours.StartCampaignsTourAsync(false));
            // ResetAll is needed between the two starts, because a completed tour stays silent and
            // would not show again.
            tours.ResetAll();
            scene = await WalkAsync(tours.StartCampaignsTourAsync(true));
            noTracks = await WalkAsync(tours.StartLibraryTourAsync(false));
            tours.ResetAll();
            tracks = await WalkAsync(tours.StartLibraryTourAsync(true));
        }
        finally
        {
            LocalizationService.Instance.Language = "en";
        }

        // With a scene present, three scene steps are inserted after the fourth step, and the
        // steps before and after them are unchanged.
        Assert.Equal(noScene.Take(4).Concat(new[] { SessionRowKey, SceneRowKey, SceneLaunchKey }).Concat(noScene.Skip(4)), scene);
        // With tracks present, three track steps are inserted after the third step.
        Assert.Equal(noTracks.Take(3).Concat(new[] { LibraryTrackTileKey, LibraryTrackPlayKey, LibraryTrackCheckKey }).Concat(noTracks.Skip(3)), tracks);
        Assert.Equal(new[] { CampaignDeleteKey, LibraryImportKey }, new[] { noScene[^1], noTracks[^1] });
    }

    /// <summary>
    /// The tour task is already running when the walk begins, and it is awaited only after the walk
    /// has closed the overlay.
    /// </summary>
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
        // The loop ends once pressing Done takes the overlay off the top of the modal stack.
        while (TestApp.Top == overlay)
        {
            steps.Add(overlay.CurrentStep.TargetKey);
            onStep();
            // The last button is the one that moves the tour forward; its text reads TourNext on
            // the way and TourDone on the final step.
            next = overlay.GetVisualTreeDescendants().OfType<Button>().Last().Text;
            if (steps.Count == 1) Assert.Equal(LocalizationService.Instance["TourNext"], next);
            await TestApp.PressAsync(overlay, next);
        }
        Assert.Equal(LocalizationService.Instance["TourDone"], next);
        Assert.Contains(overlay.GetVisualTreeDescendants().OfType<Button>(), b => b.Text == LocalizationService.Instance["TourSkip"]);
        return steps;
    }
}
