using System.IO.Compression;
using System.Text.Json;
using Resonance.Models;
using Resonance.Models.ImportExport;
using Resonance.Models.Library;

namespace Resonance.Services
{
    /// <summary>
    /// Reads a <c>.dmpack</c>: a zip with <c>pack.json</c> at its root naming the audio files it
    /// holds and the campaigns that play them.
    /// </summary>
    public class ImportExportService : IImportExportService
    {
        private const string ManifestName = "pack.json";

        private static readonly JsonSerializerOptions ManifestOptions = new() { PropertyNameCaseInsensitive = true };

        private readonly ILibraryDataService _libraryDataService;
        private readonly ICampaignDataService _campaignDataService;

        public ImportExportService(ILibraryDataService libraryDataService, ICampaignDataService campaignDataService)
        {
            _libraryDataService = libraryDataService;
            _campaignDataService = campaignDataService;
        }

        public async Task<ImportResult> ImportAsync(Stream source, IProgress<ImportProgress> progress, CancellationToken cancellationToken)
        {
            using ZipArchive archive = new ZipArchive(source, ZipArchiveMode.Read);
            ZipArchiveEntry manifestEntry = archive.GetEntry(ManifestName)
                ?? throw MissingFile(ManifestName);
            PackManifest manifest;
            using (Stream manifestStream = manifestEntry.Open())
            {
                manifest = await JsonSerializer.DeserializeAsync<PackManifest>(manifestStream, ManifestOptions, cancellationToken);
            }

            // Every named file must be in the archive before anything is stored, so a broken pack
            // leaves the library and the campaigns as they were.
            List<PackTrack> tracks = manifest.Tracks ?? new();
            for (int i = 0; i < tracks.Count; i++)
            {
                progress?.Report(new ImportProgress(tracks[i].File, tracks.Count, i, true));
                if (archive.GetEntry(tracks[i].File) == null)
                    throw MissingFile(tracks[i].File);
            }

            ImportResult result = new ImportResult();
            Dictionary<string, int> trackIds = new();
            string folder = Path.Combine(FileSystem.AppDataDirectory, "Tracks");
            Directory.CreateDirectory(folder);
            for (int i = 0; i < tracks.Count; i++)
            {
                cancellationToken.ThrowIfCancellationRequested();
                PackTrack packTrack = tracks[i];
                progress?.Report(new ImportProgress(packTrack.Title, tracks.Count, i, false));

                // A fresh name keeps a second import of the same pack from overwriting the first.
                string filePath = Path.Combine(folder, $"{Guid.NewGuid():N}{Path.GetExtension(packTrack.File)}");
                archive.GetEntry(packTrack.File).ExtractToFile(filePath);

                Track track = new Track { Title = packTrack.Title, Category = packTrack.Category ?? string.Empty, FilePath = filePath };
                await _libraryDataService.SaveItemAsync(track);
                trackIds[packTrack.File] = track.Id;
                result.ImportedTracks.Add(track);
            }
            progress?.Report(new ImportProgress(string.Empty, tracks.Count, tracks.Count, false));

            List<Campaign> campaigns = (manifest.Campaigns ?? new()).Select(campaign => new Campaign
            {
                Name = campaign.Name,
                Sessions = (campaign.Sessions ?? new()).Select(session => new Session
                {
                    Name = session.Name,
                    Scenes = (session.Scenes ?? new()).Select(scene => new Scene
                    {
                        Name = scene.Name,
                        Channels = (scene.Channels ?? new()).Select(channel => new Channel
                        {
                            TrackId = trackIds.GetValueOrDefault(channel.Track),
                            Volume = channel.Volume,
                            IsLooping = channel.IsLooping,
                            FadeIn = channel.FadeIn,
                            FadeOut = channel.FadeOut,
                            AutoPlay = channel.AutoPlay
                        }).ToList()
                    }).ToList()
                }).ToList()
            }).ToList();
            await _campaignDataService.AddCampaignsAsync(campaigns);

            return result;
        }

        private static FileNotFoundException MissingFile(string name) =>
            new FileNotFoundException(string.Format(LocalizationService.Instance["ImportMissingFile"], name), name);

        private record PackManifest(List<PackTrack> Tracks, List<PackCampaign> Campaigns);

        private record PackTrack(string File, string Title, string Category);

        private record PackCampaign(string Name, List<PackSession> Sessions);

        private record PackSession(string Name, List<PackScene> Scenes);

        private record PackScene(string Name, List<PackChannel> Channels);

        private record PackChannel(string Track, double Volume, bool IsLooping, bool FadeIn, bool FadeOut, bool AutoPlay);
    }
}
