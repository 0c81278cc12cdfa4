/*
 * These tests cover ILibraryPickerService.PickTrackAsync. It shows LibraryTrackSelectorPage in a
 * modal NavigationPage and completes with the track the user picks, or with null when the picker
 * is cancelled. Tracks are grouped by their Category, and the page's TracksLoaded task has to
 * finish before its groups are read.
 */
using Resonance.Features.Library;
using Resonance.Models.Library;
using Resonance.Services;

namespace Resonance.Tests;

public class PickerTests
{
    // A dismissal without a pick is tested through the mixer's AddChannel.
    [Fact]
    public async Task The_picker_returns_the_picked_track_and_null_when_cancelled()
    {
        var platform = await TestApp.StartAsync();
        var library = platform.Get<ILibraryDataService>();
        // Both tracks point to a file that is never created.
        await library.SaveItemAsync(new Track { Title = "Rain", Category = "Ambience", FilePath = "gone.wav" });
        await library.SaveItemAsync(new Track { Title = "Fight", Category = "Music", FilePath = "gone.wav" });
        var picker = platform.Get<ILibraryPickerService>();

        var pick = picker.PickTrackAsync();
        var page = await SelectorAsync();
        // One group is made per category, in the order Ambience, then Music.
        Assert.Equal(new[] { "Ambience", "Music" }, page.Groups.Select(group => group.Name));
        // A file that can't be read leaves the tile on its glyph.
        Assert.Null(page.Groups[0][0].ImagePath);
        // Picking the Music track closes the modal, so afterwards nothing is left on the modal
        // stack.
        page.PickCommand.Execute(page.Groups[1][0]);
        Assert.Equal("Fight", (await pick).Title);
        Assert.Null(TestApp.Top);

        var cancel = picker.PickTrackAsync();
        (await SelectorAsync()).CancelCommand.Execute(null);
        Assert.Null(await cancel);
    }

    /// <summary>
    /// Waits for the modal to appear, then for its tracks to finish loading, before the page is
    /// used.
    /// </summary>
    private static async Task<LibraryTrackSelectorPage> SelectorAsync()
    {
        var page = (LibraryTrackSelectorPage)(await TestApp.ModalAsync<NavigationPage>()).CurrentPage;
        await page.TracksLoaded;
        return page;
    }
}
