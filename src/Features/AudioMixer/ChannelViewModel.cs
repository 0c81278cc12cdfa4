using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Resonance.Models;
using Resonance.Models.Library;
using Resonance.Services;

namespace Resonance.Features.AudioMixer;

/// <summary>A channel of the active scene, with its track and player.</summary>
public partial class ChannelViewModel : ObservableObject
{
    private const int FadeSteps = 10;
    private static readonly TimeSpan FadeStepDelay = TimeSpan.FromMilliseconds(50);

    private readonly Func<ChannelViewModel, Task> _openSettings;

    public ChannelViewModel(Channel channel, Track track, IAudioPlayer player, Func<ChannelViewModel, Task> openSettings)
    {
        Channel = channel;
        Track = track;
        Player = player;
        Player.Volume = channel.Volume;
        Player.IsLooping = channel.IsLooping;
        _openSettings = openSettings;
    }

    public Channel Channel { get; }

    public Track Track { get; }

    public IAudioPlayer Player { get; }

    public string Title => Track.Title;

    /// <summary>Starts the player, from silence up to the channel's volume when it fades in.</summary>
    public async Task PlayAsync()
    {
        Player.Volume = Channel.FadeIn ? 0 : Channel.Volume;
        Player.Play();
        if (Channel.FadeIn) await RampAsync(0, Channel.Volume);
    }

    /// <summary>Brings a playing channel down to silence, then stops it.</summary>
    public async Task FadeOutAsync()
    {
        if (!Player.IsPlaying) return;
        await RampAsync(Player.Volume, 0);
        Player.Stop();
    }

    private async Task RampAsync(double from, double to)
    {
        for (int step = 1; step <= FadeSteps; step++)
        {
            await Task.Delay(FadeStepDelay);
            // A stop during the ramp ends it.
            if (!Player.IsPlaying) return;
            Player.Volume = from + (to - from) * step / FadeSteps;
        }
    }

    [RelayCommand]
    private Task OpenSettings() => _openSettings(this);
}
