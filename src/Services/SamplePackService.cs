using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Extensions;
using Resonance.Components;
using Resonance.Models.ImportExport;

namespace Resonance.Services
{
    /// <summary>
    /// Imports the bundled sample pack on demand, translated in the app's current language. The pack and its tracks remain
    /// user data once imported. The bundle ships one asset per supported locale; an unsupported
    /// language falls back to English.
    /// </summary>
    public class SamplePackService
    {
        /// <summary>
        /// Stored in Preferences, so the flag survives app restarts.
        /// </summary>
        private const string ImportedPreferenceKey = "sample_campaign_imported";
        private const string FallbackLanguage = "en";

        private readonly PackImportService _packImportService;

        private static LocalizationService Loc => LocalizationService.Instance;

        public SamplePackService(PackImportService packImportService)
        {
            _packImportService = packImportService;
        }

        /// <summary>
        /// True once the sample pack has been imported at least once — a subsequent import adds a
        /// <em>duplicate</em>, so the caller confirms first.
        /// </summary>
        public bool HasImportedSample => Preferences.Default.Get(ImportedPreferenceKey, false);

        /// <summary>
        /// Performs the import, opening its own progress popup. The caller is
        /// responsible for any earlier steps (confirming a re-import, etc.) and for refreshing the
        /// view afterwards.
        /// </summary>
        public async Task<ImportResult> ImportAsync(Page host)
        {
            ImportProgressPopupView popupView = new ImportProgressPopupView();
            popupView.ViewModel.Title = Loc["SampleImportInProgress"];
            // Tapping outside cannot close the popup; only the finally block closes it, whether
            // the import succeeds or throws.
            host.ShowPopup(popupView, new PopupOptions { CanBeDismissedByTappingOutsideOfPopup = false });

            // Copy the asset to a seekable temporary file before unpacking it.
            string tempPath = Path.Combine(FileSystem.CacheDirectory, $"sample-{Guid.NewGuid():N}.dmpack");
            try
            {
                using (Stream asset = await FileSystem.OpenAppPackageFileAsync(AssetName(Loc.Language)))
                using (FileStream copy = File.Create(tempPath))
                {
                    await asset.CopyToAsync(copy);
                }

                ImportResult result;
                using (FileStream source = File.OpenRead(tempPath))
                {
                    (result, _) = await _packImportService.ImportAsync(source, popupView.ViewModel);
                }

                // Set only after the import returns, so a failed import leaves the flag unset and
                // the next attempt needs no duplicate confirmation.
                Preferences.Default.Set(ImportedPreferenceKey, true);
                return result;
            }
            finally
            {
                await host.ClosePopupAsync();
                // The random file name keeps each import's copy apart. A delete failing with
                // IOException is ignored and leaves the file in the cache directory.
                try { File.Delete(tempPath); } catch (IOException) { }
            }
        }

        // The shipped asset for the active language, with English as the fallback for every
        // unsupported language so the import never fails on an unknown locale code.
        private static string AssetName(string language)
        {
            // Only fr and en ship as assets. For example, de resolves to
            // sample-campaign.en.dmpack.
            string locale = language is "fr" or FallbackLanguage ? language : FallbackLanguage;
            return $"SamplePack/sample-campaign.{locale}.dmpack";
        }
    }
}
