/*
 * Drives the mixer tab: it switches between the freeform scene and a scene of a picked campaign
 * session, turns each stored Channel into a ChannelViewModel with its own player, and writes
 * channel edits back to the campaign store. Every scene change goes through ActivateSceneAsync,
 * which disposes the old players before building new ones. SaveAsync writes to the campaign and
 * session positions recorded by SelectSession, so those positions must stay in step with _session.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Resonance.Components.Dialogs;
using Resonance.Models;
using Resonance.Models.Library;
using Resonance.Services;

namespace Resonance.Features.AudioMixer;

/// <summary>The mixer: the active scene, its channels and their commands; it starts on the in-memory freeform scene.</summary>
public partial class AudioMixerViewModel(
    LoadingService loading,
    ICampaignDataService campaignDataService,
    ILibraryDataService libraryDataService,
    ILibraryPickerService libraryPickerService,
    IAudioService audioService,
    DialogService dialogService,
    SamplePackService samplePackService) : ObservableObject
{
    /// <summary>
    /// Created once and never stored; since the view model is a singleton, its channels last only
    /// while the app runs.
    /// </summary>
    private readonly Scene _freeformScene = new();

    // Where the active session sits in the store, so a save writes it back in its place.
    private int _campaignIndex;
    private int _sessionIndex;
    /// <summary>
    /// _session stays null until a session is picked, and _scene is null for a session that has no
    /// scenes.
    /// </summary>
    private Session _session;
    private Scene _scene;

    private static LocalizationService Loc => LocalizationService.Instance;

    /// <summary>Disables the controls while a scene loads.</summary>
    public LoadingService Loading { get; } = loading;

    public ObservableCollection<ChannelViewModel> Channels { get; } = new();

    [ObservableProperty]
    private bool isFreeformActive = true;

    [ObservableProperty]
    private string selectedSessionLabel = Loc["MixerFreeform"];

    [ObservableProperty]
    private string selectedSceneLabel = string.Empty;

    /// <summary>False only for a session with no scene: there is nothing to add a channel to.</summary>
    public bool HasActiveScene => ActiveScene != null;

    public bool CanGoPrevScene => SceneIndex > 0;

    /// <summary>
    /// In freeform mode SceneIndex is -1, so _session is never read; with 3 scenes, index 1 allows
    /// Next and index 2 does not.
    /// </summary>
    public bool CanGoNextScene => SceneIndex >= 0 && SceneIndex < _session.Scenes.Count - 1;

    private Scene ActiveScene => IsFreeformActive ? _freeformScene : _scene;

    /// <summary>
    /// IndexOf compares by reference, since Scene does not override Equals.
    /// </summary>
    private int SceneIndex => IsFreeformActive || _session == null ? -1 : _session.Scenes.IndexOf(_scene);

    [RelayCommand]
    private async Task SelectSession()
    {
        // Flattens every campaign's sessions into tuples carrying the campaign name and both list
        // positions; the second session of the first campaign becomes (name, session, 0, 1), which
        // SaveAsync later uses to write it back.
        var sessions = (await campaignDataService.GetCampaignsAsync())
            .SelectMany((campaign, c) => campaign.Sessions.Select((session, s) => (campaign.Name, session, c, s)))
            .ToList();
        int picked = await dialogService.ShowActionSheetAsync(Loc["MixerSelectSession"], sessions.Select(e => $"{e.Name} · {e.session.Name}"));
        // A negative result is taken as no choice, and nothing changes.
        if (picked < 0) return;

        (_, _session, _campaignIndex, _sessionIndex) = sessions[picked];
        IsFreeformActive = false;
        SelectedSessionLabel = _session.Name;
        // A session without scenes activates null, which leaves no active scene and turns off
        // adding channels.
        await ActivateSceneAsync(_session.Scenes.FirstOrDefault());
    }

    [RelayCommand]
    private async Task SelectScene()
    {
        // Freeform has no scene list to choose from.
        if (IsFreeformActive) return;
        int picked = await dialogService.ShowActionSheetAsync(Loc["MixerSelectScene"], _session.Scenes.Select(scene => scene.Name));
        if (picked >= 0) await ActivateSceneAsync(_session.Scenes[picked]);
    }

    [RelayCommand]
    private Task PrevScene() => CanGoPrevScene ? ActivateSceneAsync(_session.Scenes[SceneIndex - 1]) : Task.CompletedTask;

    [RelayCommand]
    private Task NextScene() => CanGoNextScene ? ActivateSceneAsync(_session.Scenes[SceneIndex + 1]) : Task.CompletedTask;

    [RelayCommand]
    private Task SelectFreeformScene()
    {
        IsFreeformActive = true;
        SelectedSessionLabel = Loc["MixerFreeform"];
        return ActivateSceneAsync(_freeformScene);
    }

    [RelayCommand]
    private async Task AddChannel()
    {
        // Stops when there is no scene or when the picker gives anything other than a Track, such
        // as null.
        if (!HasActiveScene || await libraryPickerService.PickTrackAsync() is not Track track) return;
        Channel channel = new Channel { TrackId = track.Id };
        // Updates both the stored scene and the shown list, so the two agree without a reload.
        ActiveScene.Channels.Add(channel);
        Channels.Add(CreateChannel(channel, track));
        await SaveAsync();
    }

    [RelayCommand]
    private Task PlayAll() => Task.WhenAll(Channels.Select(channel => channel.PlayAsync()));

    [RelayCommand]
    private Task FadeOutAll() => Task.WhenAll(Channels.Select(channel => channel.FadeOutAsync()));

    [RelayCommand]
    private void StopAll()
    {
        // Stops at once, whatever FadeOut says; FadeOutAll ramps the volume down instead.
        foreach (ChannelViewModel channel in Channels) channel.Player.Stop();
    }

    /// <summary>Imports the bundled sample pack, asking first when it was imported before.</summary>
    [RelayCommand]
    private async Task ImportSample()
    {
        // Asks only when the pack was imported before; a declined confirmation ends the command.
        if (samplePackService.HasImportedSample
            && !await dialogService.ConfirmAsync(Loc["SampleImportTitle"], Loc["SampleImportAgain"], Loc["LibConfirm"], Loc["BtnCancel"]))
            return;
        try
        {
            await samplePackService.ImportAsync(Shell.Current.CurrentPage);
        }
        catch (Exception ex)
        {
            // Without a cancel label, the failure shows as a one-button notice carrying the
            // exception's message.
            await dialogService.ConfirmAsync(Loc["ImportFailed"], ex.Message, Loc["LibConfirm"]);
        }
    }

    /// <summary>Stops what plays, loads the scene's channels and plays those set to AutoPlay.</summary>
    private async Task ActivateSceneAsync(Scene scene)
    {
        await Loading.RunAsync(async () =>
        {
            // Each activation makes new players, so the old ones are disposed before the list is
            // cleared.
            foreach (ChannelViewModel channel in Channels) channel.Player.Dispose();
            Channels.Clear();
            _scene = scene;
            // The freeform scene shows no scene label, and a null scene gives a null label.
            SelectedSceneLabel = scene == _freeformScene ? string.Empty : scene?.Name;
            List<Track> tracks = await libraryDataService.GetItemsAsync<Track>();
            // A channel whose track left the library has nothing to play.
            foreach (Channel channel in scene?.Channels ?? new())
                if (tracks.FirstOrDefault(t => t.Id == channel.TrackId) is Track track)
                    Channels.Add(CreateChannel(channel, track));
            // These properties are computed, so their change is announced here after the scene
            // changes.
            OnPropertyChanged(nameof(HasActiveScene));
            OnPropertyChanged(nameof(CanGoPrevScene));
            OnPropertyChanged(nameof(CanGoNextScene));
        });
        // AutoPlay channels start together after the loading run has ended, so their fades do not
        // keep the controls disabled; this waits for every fade to finish.
        await Task.WhenAll(Channels.Where(channel => channel.Channel.AutoPlay).Select(channel => channel.PlayAsync()));
    }

    /// <summary>
    /// Each channel gets a player for its track's file and a callback into this view model for its
    /// settings button.
    /// </summary>
    private ChannelViewModel CreateChannel(Channel channel, Track track) =>
        new ChannelViewModel(channel, track, audioService.CreatePlayer(track.FilePath), OpenChannelSettingsAsync);

    private async Task OpenChannelSettingsAsync(ChannelViewModel channel)
    {
        var settings = new ChannelSettingsDialogViewModel(channel.Title, channel.Channel);
        // The dialog edits copies of the values, so a cancel leaves both the channel and its
        // player untouched.
        if (!await dialogService.ShowAsync(new ChannelSettingsDialog(settings))) return;

        (channel.Channel.Volume, channel.Channel.IsLooping) = (channel.Player.Volume, channel.Player.IsLooping) = (settings.Volume, settings.IsLooping);
        (channel.Channel.FadeIn, channel.Channel.FadeOut, channel.Channel.AutoPlay) = (settings.FadeIn, settings.FadeOut, settings.AutoPlay);
        // By now volume and looping have been applied to both the player and the stored channel,
        // and the fade and AutoPlay flags to the channel.
        await SaveAsync();
    }

    // The freeform scene lives in memory only; a campaign's session is written back to the store.
    private async Task SaveAsync()
    {
        // Freeform edits stay in memory only.
        if (IsFreeformActive) return;
        List<Campaign> campaigns = await campaignDataService.GetCampaignsAsync();
        // Puts the in-memory session, which holds the edits, back at the position recorded by
        // SelectSession, then writes the whole list.
        campaigns[_campaignIndex].Sessions[_sessionIndex] = _session;
        await campaignDataService.SaveCampaignsAsync(campaigns);
    }
}
