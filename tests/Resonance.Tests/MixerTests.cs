/*
 * These tests drive the mixer through its view model's commands, in a headless app started fresh
 * for each test with the sample pack already imported. A command that opens a dialog is started
 * without being awaited. The test then waits through TestApp for the popup or modal, answers it,
 * and only then awaits the command task, because the command is still waiting on that dialog.
 * Stored campaigns are read back through ICampaignDataService to check that each change was
 * persisted.
 */
using Plugin.Maui.Onboarding;
using Resonance.Components.Dialogs;
using Resonance.Features.AudioMixer;
using Resonance.Features.Library;
using Resonance.Services;

namespace Resonance.Tests;

public class MixerTests
{
    // The shown mixer's view model, after its toolbar imported the English sample pack.
    private static async Task<(ICampaignDataService, AudioMixerViewModel)> StartAsync()
    {
        // TestApp.StartAsync skips the first-start tour by default, so no onboarding overlay sits
        // above the mixer page.
        var platform = await TestApp.StartAsync();
        var mixer = (AudioMixerViewModel)platform.Get<AudioMixerPage>().BindingContext;
        await mixer.ImportSampleCommand.ExecuteAsync(null);
        return (platform.Get<ICampaignDataService>(), mixer);
    }

    /// <summary>
    /// An index of -1 cancels the action sheet, and any other index selects that option; either way
    /// the command task is awaited only after the sheet has been answered.
    /// </summary>
    private static async Task PickSessionAsync(AudioMixerViewModel mixer, int index)
    {
        var select = mixer.SelectSessionCommand.ExecuteAsync(null);
        var sheet = await TestApp.PopupAsync<ActionSheetDialog, ActionSheetDialogViewModel>();
        if (index < 0) sheet.CancelCommand.Execute(null);
        else sheet.SelectCommand.Execute(sheet.Options[index]);
        await select;
    }

    [Fact]
    public async Task A_picked_session_is_stepped_through_and_its_scenes_play_their_channels()
    {
        var (_, mixer) = await StartAsync();

        // Index 1 is the second session offered. Its first scene, "Crypt gate", becomes active,
        // with no scene before it and at least one after it.
        await PickSessionAsync(mixer, 1);
        Assert.Equal(("The crypt", "Crypt gate", true, false, true),
            (mixer.SelectedSessionLabel, mixer.SelectedSceneLabel, mixer.HasActiveScene, mixer.CanGoPrevScene, mixer.CanGoNextScene));
        // The two players are captured once, so every later assertion checks these same player
        // objects.
        var (rain, door) = (mixer.Channels[0].Player, mixer.Channels[1].Player);
        // Selecting the scene starts the first channel at volume 0.5 and leaves the second channel
        // stopped.
        Assert.Equal((true, 0.5, false), (rain.IsPlaying, rain.Volume, door.IsPlaying));

        await mixer.PlayAllCommand.ExecuteAsync(null);
        Assert.True(door.IsPlaying);
        // A fade-out leaves both players stopped and at volume zero, including the door channel
        // that PlayAll had just started.
        await mixer.FadeOutAllCommand.ExecuteAsync(null);
        Assert.Equal((false, 0.0, false, 0.0), (rain.IsPlaying, rain.Volume, door.IsPlaying, door.Volume));
        await mixer.PlayAllCommand.ExecuteAsync(null);
        mixer.StopAllCommand.Execute(null);
        Assert.False(rain.IsPlaying || door.IsPlaying);

        // "Final battle" is the last scene of this session, so only the previous-scene step stays
        // enabled.
        await mixer.NextSceneCommand.ExecuteAsync(null);
        Assert.Equal(("Final battle", true, false), (mixer.SelectedSceneLabel, mixer.CanGoPrevScene, mixer.CanGoNextScene));
        await mixer.PrevSceneCommand.ExecuteAsync(null);
        Assert.Equal("Crypt gate", mixer.SelectedSceneLabel);

        // Cancelling the session sheet keeps the current session.
        await PickSessionAsync(mixer, -1);
        Assert.Equal("The crypt", mixer.SelectedSessionLabel);
        // The freeform scene starts with no channels and offers no next scene.
        await mixer.SelectFreeformSceneCommand.ExecuteAsync(null);
        Assert.True(mixer.IsFreeformActive && mixer.Channels.Count == 0 && !mixer.CanGoNextScene);
    }

    [Fact]
    public async Task Channels_are_added_and_set_and_saved_and_a_second_sample_import_is_confirmed()
    {
        var (campaigns, mixer) = await StartAsync();
        // Index 0 selects the first session, whose first scene is stored at Sessions[0].Scenes[0]
        // of the first campaign.
        await PickSessionAsync(mixer, 0);

        // AddChannel shows the track picker in a modal NavigationPage, and TracksLoaded must
        // complete before Groups can be read.
        var add = mixer.AddChannelCommand.ExecuteAsync(null);
        var picker = (LibraryTrackSelectorPage)(await TestApp.ModalAsync<NavigationPage>()).CurrentPage;
        await picker.TracksLoaded;
        picker.PickCommand.Execute(picker.Groups.Single(g => g.Name == "Sound effect")[0]);
        await add;
        // This second AddChannel is dismissed by popping the modal without a pick. The count of 2
        // shows that only the picked track was added to the scene's one existing channel.
        var dismissed = mixer.AddChannelCommand.ExecuteAsync(null);
        await Shell.Current.Navigation.PopModalAsync();
        await dismissed;
        Assert.Equal(2, mixer.Channels.Count);
        Assert.Equal(2, (await campaigns.GetCampaignsAsync())[0].Sessions[0].Scenes[0].Channels.Count);

        var door = mixer.Channels[1];
        // The first opening of channel settings shows its tour, which is skipped before the dialog
        // appears.
        var save = door.OpenSettingsCommand.ExecuteAsync(null);
        await TestApp.PressAsync(await TestApp.ModalAsync<OnboardingOverlayPage>(), "Skip");
        var settings = await TestApp.PopupAsync<ChannelSettingsDialog, ChannelSettingsDialogViewModel>();
        (settings.Volume, settings.IsLooping) = (0.4, true);
        Assert.Equal("40%", settings.VolumePercent);
        settings.SaveCommand.Execute(null);
        await save;
        // This second opening shows no tour, because the skipped tour is not shown again.
        var cancel = door.OpenSettingsCommand.ExecuteAsync(null);
        settings = await TestApp.PopupAsync<ChannelSettingsDialog, ChannelSettingsDialogViewModel>();
        settings.Volume = 0.9;
        settings.CancelCommand.Execute(null);
        await cancel;
        // Cancelling discards the 0.9 volume, so both the channel model and its player keep the
        // saved 0.4 and looping.
        Assert.Equal((0.4, true, 0.4, true), (door.Channel.Volume, door.Channel.IsLooping, door.Player.Volume, door.Player.IsLooping));
        Assert.Equal(0.4, (await campaigns.GetCampaignsAsync())[0].Sessions[0].Scenes[0].Channels[1].Volume);

        // The toolbar import asks before importing the sample again; a refusal imports nothing.
        var again = mixer.ImportSampleCommand.ExecuteAsync(null);
        (await TestApp.PopupAsync<ConfirmDialog, ConfirmDialogViewModel>()).CancelCommand.Execute(null);
        await again;
        Assert.Single(await campaigns.GetCampaignsAsync());
    }
}
