using Resonance.Models.ImportExport;

namespace Resonance.Services
{
    /// <summary>Reads <c>.dmpack</c> archives into the library and the campaign store.</summary>
    public interface IImportExportService
    {
        /// <summary>
        /// Verifies the pack first and stores nothing when a named track file is missing; then adds
        /// its tracks and campaigns, reporting each step to <paramref name="progress"/>.
        /// </summary>
        Task<ImportResult> ImportAsync(Stream source, IProgress<ImportProgress> progress, CancellationToken cancellationToken);
    }
}
