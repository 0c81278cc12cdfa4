using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Resonance.Models;

namespace Resonance.Components.Dialogs;

/// <summary>Edits a copy of a channel's settings: Save returns true, cancel false.</summary>
public partial class ChannelSettingsDialogViewModel : DialogViewModel<bool>
{
    public string TrackName { get; }

    /// <summary>From 0 to 1, as the channel keeps it.</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(VolumePercent))]
    private double volume;

    [ObservableProperty]
    private bool isLooping;

    [ObservableProperty]
    private bool fadeIn;

    [ObservableProperty]
    private bool fadeOut;

    [ObservableProperty]
    private bool autoPlay;

    public ChannelSettingsDialogViewModel(string trackName, Channel channel)
    {
        TrackName = trackName;
        Volume = channel.Volume;
        IsLooping = channel.IsLooping;
        FadeIn = channel.FadeIn;
        FadeOut = channel.FadeOut;
        AutoPlay = channel.AutoPlay;
    }

    /// <summary>The volume as the slider's label shows it.</summary>
    public string VolumePercent => $"{Math.Round(Volume * 100)}%";

    [RelayCommand]
    private void Save() => Close(true);
}
