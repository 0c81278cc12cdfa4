using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Resonance.Models;

namespace Resonance.Components.Dialogs;

/// <summary>Edits a copy of a channel's settings: Save returns true, cancel false.</summary>
public partial class ChannelSettingsDialogViewModel(string trackName, Channel channel) : DialogViewModel<bool>
{
    public string TrackName { get; } = trackName;

    /// <summary>From 0 to 1, as the channel keeps it.</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(VolumePercent))]
    private double volume = channel.Volume;

    [ObservableProperty]
    private bool isLooping = channel.IsLooping;

    [ObservableProperty]
    private bool fadeIn = channel.FadeIn;

    [ObservableProperty]
    private bool fadeOut = channel.FadeOut;

    [ObservableProperty]
    private bool autoPlay = channel.AutoPlay;

    /// <summary>The volume as the slider's label shows it.</summary>
    public string VolumePercent => $"{Math.Round(Volume * 100)}%";

    [RelayCommand]
    private void Save() => Close(true);
}
