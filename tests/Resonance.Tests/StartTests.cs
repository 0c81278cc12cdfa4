/*
 * At startup the window holds an AppShell with exactly two content pages. The mixer page is the
 * current page, and the library page holds a single LibrarySpellView in CRUD mode.
 */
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
        // Flattens the shell's items, then their sections, then the section contents, down to the
        // pages themselves.
        var pages = shell.Items.SelectMany(i => i.Items).SelectMany(s => s.Items).Select(c => c.Content).ToList();
        Assert.Equal(2, pages.Count);
        Assert.Same(Assert.IsType<AudioMixerPage>(pages[0]), shell.CurrentPage);
        Assert.True(Assert.Single(Assert.IsType<LibraryPage>(pages[1]).GetVisualTreeDescendants().OfType<LibrarySpellView>()).IsCrud);
    }
}
