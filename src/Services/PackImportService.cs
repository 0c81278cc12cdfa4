using CommunityToolkit.Mvvm.Messaging;
using Resonance.Components;
using Resonance.Features.Campaigns;
using Resonance.Features.Library;
using Resonance.Models.ImportExport;
using Resonance.Models.Library;
using System.Diagnostics;

namespace Resonance.Services
{
    /// <summary>
    /// Imports a <c>.dmpack</c> bundle end-to-end — unpacking it, reconciling category translations,
    /// warming the cover-art cache, and notifying the campaign and library lists to refresh once the
    /// data lands.
    /// </summary>
    public class PackImportService
    {
        // Default category keys, used to reconcile records across locale variants.
        private static readonly string[] DefaultCategoryKeys =
        {
            "LibCategoryMusic",
            "LibCategoryAmbience",
            "LibCategorySoundEffect"
        };

        private readonly IImportExportService _importExportService;
        private readonly ILibraryDataService _libraryDataService;
        private readonly CoverArtService _coverArtService;

        private static LocalizationService Loc => LocalizationService.Instance;

        public PackImportService(
            IImportExportService importExportService,
            ILibraryDataService libraryDataService,
            CoverArtService coverArtService)
        {
            _importExportService = importExportService;
            _libraryDataService = libraryDataService;
            _coverArtService = coverArtService;
        }

        /// <summary>
        /// Imports <paramref name="source"/> as a pack, then reconciles default category labels across
        /// every supported locale variant, and finally warms the imported tracks' cover-art cache and
        /// notifies the campaign and library lists. Returns the import result together with the
        /// duration of the cover pre-warm stage.
        /// </summary>
        public async Task<(ImportResult Result, TimeSpan CoverPrewarmDuration)> ImportAsync(
            Stream source,
            ImportProgressViewModel progressViewModel,
            CancellationToken cancellationToken = default)
        {
            // During track verification a localized label replaces the item name. Progress<T>
            // raises this callback on the context captured when it was created.
            Progress<ImportProgress> progress = new Progress<ImportProgress>(p =>
            {
                progressViewModel.CurrentFileName = p.IsVerifyingTracks ? Loc["ImportExportVerifyingTracks"] : p.CurrentItem;
                progressViewModel.TotalCount = p.Total;
                progressViewModel.ProcessedCount = p.Processed;
            });

            ImportResult result = await _importExportService.ImportAsync(source, progress, cancellationToken);

            // Reconcile default category translations before notifying the UI: rewrite any records
            // stored under another locale's variant of a default label to the current language's
            // label so every surface shows a single consistent label.
            await ReconcileDefaultCategoryTranslationsAsync();

            // Warm the cover-art cache, then notify each list.
            TimeSpan coverPrewarmDuration = await WarmUpImportedCoversAsync(result.ImportedTracks, progressViewModel);

            // Sent last, so the lists reload only after categories are reconciled and covers are
            // cached.
            NotifyListsChanged();

            return (result, coverPrewarmDuration);
        }

        /// <summary>
        /// Notifies the campaign and library lists that their underlying data changed, prompting an
        /// immediate reload.
        /// </summary>
        public static void NotifyListsChanged()
        {
            // Recipients are held weakly, so lists that were already collected receive nothing.
            WeakReferenceMessenger.Default.Send(new CampaignsUpdatedMessage());
            WeakReferenceMessenger.Default.Send(new LibraryUpdatedMessage());
        }

        /// <summary>
        /// Rewrites every existing library default-category record stored under a locale variant of the
        /// current language's label to that label, so a category is not left forked into several
        /// visually identical entries.
        /// </summary>
        private async Task ReconcileDefaultCategoryTranslationsAsync()
        {
            foreach (string key in DefaultCategoryKeys)
            {
                // The canonical label is the active language's translation of the key. Every other
                // language's translation is folded into it.
                string canonical = Loc[key];

                foreach (string lang in LocalizationService.SupportedLanguages.Keys)
                {
                    string variant = LocalizationService.GetString(key, lang);
                    // Skips the active language, and any language whose translation matches it,
                    // because renaming a label onto itself changes nothing.
                    if (string.Equals(variant, canonical, StringComparison.Ordinal)) continue;

                    // Tracks and spells both carry category labels, so each type is renamed
                    // separately.
                    await _libraryDataService.RenameCategoryAsync(typeof(Track), variant, canonical);
                    await _libraryDataService.RenameCategoryAsync(typeof(Spell), variant, canonical);
                }
            }
        }

        /// <summary>
        /// Pre-extracts cover art for the whole batch in parallel, reporting each completed track to
        /// the progress overlay, and returns how long that stage took.
        /// </summary>
        private async Task<TimeSpan> WarmUpImportedCoversAsync(List<Track> tracks, ImportProgressViewModel progressViewModel)
        {
            // An empty batch skips this stage, leaves the progress untouched and reports zero
            // duration.
            if (tracks.Count == 0) return TimeSpan.Zero;

            Stopwatch stopwatch = Stopwatch.StartNew();
            progressViewModel.CurrentFileName = Loc["ImportExportLoadingCovers"];
            // Reset the progress line for the cover stage.
            progressViewModel.ProcessedCount = 0;
            progressViewModel.TotalCount = tracks.Count;

            int warmed = 0;
            await Task.WhenAll(tracks.Select(async track =>
            {
                // A cover that fails to load is ignored, so one bad file never fails the import.
                try { await _coverArtService.GetCoverAsync(track); }
                catch { /* best-effort */ }
                // Completions may run concurrently, and Interlocked gives each one a distinct
                // count. Failed covers still count, so progress reaches the total.
                progressViewModel.ProcessedCount = Interlocked.Increment(ref warmed);
            }));

            return stopwatch.Elapsed;
        }
    }
}
