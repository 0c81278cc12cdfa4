/*
 * These tests check three services. LoadingService counts nested Show calls. LocalizationService
 * looks up texts by key and language code. CoverArtService extracts a picture embedded in an audio
 * file's tags.
 */
using Resonance.Models.Library;
using Resonance.Services;

namespace Resonance.Tests;

public class ServiceTests
{
    [Fact]
    public async Task Loading_counts_nested_shows_and_is_lowered_after_a_failed_action()
    {
        var loading = (await TestApp.StartAsync()).Get<LoadingService>();
        // Two Show calls need two Hide calls: after only one Hide, IsLoading is still true.
        loading.Show();
        loading.Show();
        loading.Hide();
        Assert.True(loading.IsLoading);
        loading.Hide();
        Assert.False(loading.IsLoading);

        // RunAsync lets the action's exception through and still lowers IsLoading.
        await Assert.ThrowsAsync<InvalidOperationException>(() => loading.RunAsync(() => throw new InvalidOperationException()));
        Assert.False(loading.IsLoading);
    }

    [Fact]
    public void Texts_come_in_french_and_an_unsupported_language_falls_back_to_english()
    {
        Assert.Equal("Annuler", LocalizationService.GetString("BtnCancel", "fr"));
        // The language code "de" has no texts of its own, so the English text is returned.
        Assert.Equal("Cancel", LocalizationService.GetString("BtnCancel", "de"));
    }

    [Fact]
    public async Task A_cover_is_taken_from_the_audio_file_when_it_embeds_one()
    {
        var platform = await TestApp.StartAsync();
        var covers = platform.Get<CoverArtService>();
        // The files go in the fresh app's data folder.
        string[] files = new[] { "cover.wav", "plain.wav", "broken.wav" }.Select(name => Path.Combine(FileSystem.AppDataDirectory, name)).ToArray();
        byte[] picture = { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3, 4 };
        File.WriteAllBytes(files[0], TestData.Wav());
        File.WriteAllBytes(files[1], TestData.Wav());
        // The third file holds plain text, so it cannot be read as audio.
        File.WriteAllText(files[2], "not audio");
        // TagLib writes the picture into an ID3v2 tag of the first WAV file, and the using block
        // disposes the file after Save.
        using (var file = TagLib.File.Create(files[0]))
        {
            file.GetTag(TagLib.TagTypes.Id3v2, true).Pictures = new[] { new TagLib.Picture(new TagLib.ByteVector(picture)) };
            file.Save();
        }

        // GetCoverAsync returns a file path, and that file's bytes equal the embedded picture. A
        // WAV file without a picture gives null, and an unreadable file makes the call throw.
        Assert.Equal(picture, File.ReadAllBytes(await covers.GetCoverAsync(new Track { FilePath = files[0] })));
        Assert.Null(await covers.GetCoverAsync(new Track { FilePath = files[1] }));
        await Assert.ThrowsAnyAsync<Exception>(() => covers.GetCoverAsync(new Track { FilePath = files[2] }));
    }
}
