using Resonance.Components;
using Resonance.Features.AudioMixer;
using Resonance.Features.Library;

namespace Resonance.Tests;

public class StartTests
{
    [Fact]
    public async Task The_app_opens_its_shell_with_the_mixer_and_library_tabs()
    {
        var platform = await TestApp.StartAsync();

        var shell = Assert.IsType<AppShell>(platform.Window.Page);
        var pages = shell.Items.SelectMany(i => i.Items).SelectMany(s => s.Items).Select(c => c.Content).ToList();
        var mixer = Assert.IsType<AudioMixerPage>(pages[0]);
        var library = Assert.IsType<LibraryPage>(pages[1]);
        Assert.Equal(2, pages.Count);
        Assert.Same(mixer, shell.CurrentPage);
        Assert.Single(mixer.GetVisualTreeDescendants().OfType<MixerSceneSelectorView>());
        Assert.Single(mixer.GetVisualTreeDescendants().OfType<MixerGlobalControlsView>());
        Assert.True(Assert.Single(library.GetVisualTreeDescendants().OfType<LibrarySpellView>()).IsCrud);
        Assert.IsType<AudioMixerViewModel>(mixer.BindingContext);
        Assert.IsType<LibrarySpellViewModel>(library.BindingContext);
    }
}
