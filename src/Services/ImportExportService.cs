/*
 * Imports a zipped pack in two passes: first it checks that every audio file the manifest lists is
 * in the archive, throwing before anything is stored; then it extracts each file under a fresh
 * name, saves it as a library track and notes the id it got. Campaigns are then read as raw JSON,
 * each channel's file name is replaced by that stored id, and the result goes to the campaign
 * store.
 */
using System.IO.Compression;
using System.Text.Json;
using System.Text.Json.Nodes;
using Resonance.Models;
using Resonance.Models.ImportExport;
using Resonance.Models.Library;

namespace Resonance.Services
{
    /// <summary>Reads a <c>.dmpack</c>: a zip whose <c>pack.json</c> names its audio files and campaigns.</summary>
    public class ImportExportService(ILibraryDataService libraryDataService, ICampaignDataService campaignDataService) : IImportExportService
    {
        private const string ManifestName = "pack.json";

        /// <summary>
        /// Case-insensitive, so lower-case manifest keys such as file, title and trackId match the
        /// PascalCase members.
        /// </summary>
        private static readonly JsonSerializerOptions ManifestOptions = new() { PropertyNameCaseInsensitive = true };

        public async Task<ImportResult> ImportAsync(Stream source, IProgress<ImportProgress> progress, CancellationToken cancellationToken)
        {
            using ZipArchive archive = new ZipArchive(source, ZipArchiveMode.Read);
            JsonNode manifest;
            using (Stream manifestStream = (archive.GetEntry(ManifestName) ?? throw MissingFile(ManifestName)).Open())
                manifest = await JsonNode.ParseAsync(manifestStream, cancellationToken: cancellationToken);
            // A manifest without a tracks key gives an empty list, and the import then goes
            // straight to the campaigns.
            List<PackTrack> tracks = manifest["tracks"]?.Deserialize<List<PackTrack>>(ManifestOptions) ?? new();

            // Every file is checked before anything is stored.
            for (int i = 0; i < tracks.Count; i++)
            {
                // The checking pass reports with its last flag set; the storing pass below reports
                // with it cleared.
                progress?.Report(new ImportProgress(tracks[i].File, tracks.Count, i, true));
                if (archive.GetEntry(tracks[i].File) == null) throw MissingFile(tracks[i].File);
            }

            ImportResult result = new ImportResult();
            Dictionary<string, int> trackIds = new();
            string folder = Directory.CreateDirectory(Path.Combine(FileSystem.AppDataDirectory, "Tracks")).FullName;
            for (int i = 0; i < tracks.Count; i++)
            {
                // Cancellation is checked only here, once per track, so tracks saved before it
                // stay stored.
                cancellationToken.ThrowIfCancellationRequested();
                progress?.Report(new ImportProgress(tracks[i].Title, tracks.Count, i, false));
                // A fresh name keeps a second import of the same pack from overwriting the first.
                string filePath = Path.Combine(folder, $"{Guid.NewGuid():N}{Path.GetExtension(tracks[i].File)}");
                archive.GetEntry(tracks[i].File).ExtractToFile(filePath);

                // A track with no category in the manifest is stored with an empty one.
                Track track = new Track { Title = tracks[i].Title, Category = tracks[i].Category ?? string.Empty, FilePath = filePath };
                await libraryDataService.SaveItemAsync(track);
                // Keyed by archive file name so the channels below can look ids up; in an empty
                // library a.wav then gets 1 and b.wav gets 2.
                trackIds[tracks[i].File] = track.Id;
                result.ImportedTracks.Add(track);
            }
            // A last report with processed equal to total marks the end.
            progress?.Report(new ImportProgress(string.Empty, tracks.Count, tracks.Count, false));

            // Each channel names its track's file; it is stored with the id that file got.
            JsonArray campaigns = manifest["campaigns"]?.AsArray() ?? new JsonArray();
            foreach (JsonNode channel in campaigns.SelectMany(c => c["sessions"].AsArray()).SelectMany(s => s["scenes"].AsArray()).SelectMany(s => s["channels"].AsArray()))
                channel["trackId"] = trackIds.GetValueOrDefault((string)channel["track"]);
            await campaignDataService.AddCampaignsAsync(campaigns.Deserialize<List<Campaign>>(ManifestOptions));

            return result;
        }

        private static FileNotFoundException MissingFile(string name) =>
            new FileNotFoundException(string.Format(LocalizationService.Instance["ImportMissingFile"], name), name);

        private record PackTrack(string File, string Title, string Category);
    }
}
