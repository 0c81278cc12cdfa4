using Resonance.Features.AudioMixer;
using Resonance.Features.Library;

namespace Resonance;

/// <summary>
/// The app's two tabs, the mixer and the library; their pages come from the container so each
/// gets its view model and services.
/// </summary>
public partial class AppShell : Shell
{
    public AppShell(AudioMixerPage mixerPage, LibraryPage libraryPage)
    {
        InitializeComponent();
        MixerTab.Content = mixerPage;
        LibraryTab.Content = libraryPage;
    }
}
