using Resonance.Features.AudioMixer;
using Resonance.Features.Library;

namespace Resonance;

/// <summary>The two tabs; their pages come from the container with their view models.</summary>
public partial class AppShell : Shell
{
    public AppShell(AudioMixerPage mixerPage, LibraryPage libraryPage)
    {
        InitializeComponent();
        MixerTab.Content = mixerPage;
        LibraryTab.Content = libraryPage;
    }
}
