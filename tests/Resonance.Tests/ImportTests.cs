/*
 * Runs pack imports against a freshly started test app and then checks the stored library, the
 * campaigns, the progress and the messages. Each test starts its own app and reads the results
 * back through the data services.
 */
using CommunityToolkit.Mvvm.Messaging;
using Resonance.Components;
using Resonance.Features.Campaigns;
using Resonance.Features.Library;
using Resonance.Models.Library;
using Resonance.Services;

namespace Resonance.Tests;

public class ImportTests
{
    /// <summary>
    /// Two tracks and one campaign whose only channel names b.wav, so that channel must end up
    /// pointing at the second stored track.
    /// </summary>
    private const string Manifest = """
        { "tracks": [ { "file": "a.wav", "title": "Rain", "category": "Ambiance" },
                      { "file": "b.wav", "title": "Fight", "category": "Musique" } ],
          "campaigns": [ { "name": "Keep", "sessions": [ { "name": "One", "scenes": [ { "name": "Gate",
              "channels": [ { "track": "b.wav", "volume": 0.8, "isLooping": true, "autoPlay": true } ] } ] } ] } ] }
        """;

    [Fact]
    public async Task A_pack_lands_in_the_library_and_campaigns_under_the_current_language_labels()
    {
        var platform = await TestApp.StartAsync();
        var messages = new List<object>();
        // The list itself is the recipient, so UnregisterAll below drops both handlers at once
        // before the messages are counted.
        WeakReferenceMessenger.Default.Register<CampaignsUpdatedMessage>(messages, (_, m) => messages.Add(m));
        WeakReferenceMessenger.Default.Register<LibraryUpdatedMessage>(messages, (_, m) => messages.Add(m));
        var progress = new ImportProgressViewModel();

        await platform.Get<PackImportService>().ImportAsync(TestData.Pack(Manifest, "a.wav", "b.wav"), progress);
        WeakReferenceMessenger.Default.UnregisterAll(messages);

        var tracks = await platform.Get<ILibraryDataService>().GetItemsAsync<Track>();
        // The categories are expected as Ambience and Music, not as the manifest's Ambiance and
        // Musique.
        Assert.Equal(new[] { "Rain:Ambience", "Fight:Music" }, tracks.Select(t => $"{t.Title}:{t.Category}"));
        Assert.All(tracks, t => Assert.True(File.Exists(t.FilePath)));
        var channel = Assert.Single((await platform.Get<ICampaignDataService>().GetCampaignsAsync()).Single().Sessions[0].Scenes[0].Channels);
        Assert.Equal(tracks[1].Id, channel.TrackId);
        Assert.Equal(0.8, channel.Volume);
        // The progress counts are polled until both reach 2 rather than read at once.
        await TestApp.WaitForAsync(() => progress.TotalCount == 2 && progress.ProcessedCount == 2);
        // Two messages in all, across both registered types.
        Assert.Equal(2, messages.Count);
    }

    [Fact]
    public async Task A_pack_missing_a_named_track_file_fails_and_stores_nothing()
    {
        var platform = await TestApp.StartAsync();

        // The pack holds only a.wav, while the manifest also lists b.wav.
        var error = await Assert.ThrowsAsync<FileNotFoundException>(() =>
            platform.Get<PackImportService>().ImportAsync(TestData.Pack(Manifest, "a.wav"), new ImportProgressViewModel()));

        Assert.Contains("b.wav", error.Message);
        // Nothing is stored, not even a.wav, which was present.
        Assert.Empty(await platform.Get<ILibraryDataService>().GetItemIdsAsync(typeof(Track)));
        Assert.Empty(await platform.Get<ICampaignDataService>().GetCampaignsAsync());
    }

    [Theory]
    [InlineData("fr", "Le donjon hanté")]
    [InlineData("de", "The Haunted Keep")]
    public async Task The_sample_pack_is_imported_in_the_app_language_or_english(string language, string campaign)
    {
        var platform = await TestApp.StartAsync();
        var samples = platform.Get<SamplePackService>();
        Assert.False(samples.HasImportedSample);

        // German is not among SupportedLanguages, so GetString looks texts up in the invariant
        // culture, and the expected English name relies on that.
        LocalizationService.Instance.Language = language;
        try
        {
            await samples.ImportAsync(Shell.Current.CurrentPage);
        }
        finally
        {
            // The language lives on the single shared instance, so it is restored even when the
            // import throws, which keeps later tests in English.
            LocalizationService.Instance.Language = "en";
        }

        Assert.True(samples.HasImportedSample);
        Assert.Equal(campaign, (await platform.Get<ICampaignDataService>().GetCampaignsAsync()).Single().Name);
        // No dialog or popup is left open over the shell.
        Assert.Empty(Shell.Current.Navigation.ModalStack);
    }
}
