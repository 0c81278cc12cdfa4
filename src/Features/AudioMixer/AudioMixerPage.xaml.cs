using Resonance.Services;

namespace Resonance.Features.AudioMixer;

/// <summary>The mixer tab: the scene selector, the active scene's channels and the global controls.</summary>
public partial class AudioMixerPage : ContentPage
{
    private readonly AudioMixerViewModel _viewModel;
    private readonly AppTourService _tourService;

    public AudioMixerPage(AudioMixerViewModel viewModel, AppTourService tourService)
    {
        InitializeComponent();
        BindingContext = _viewModel = viewModel;
        _tourService = tourService;
    }

    /// <summary>Starts the mixer tour the first time the page shows.</summary>
    protected override async void OnAppearing()
    {
        base.OnAppearing();
        if (_tourService.IsMixerTourPending)
            await _tourService.StartMixerTourAsync(_viewModel.Channels.Count > 0);
    }
}
