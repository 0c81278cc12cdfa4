using Resonance.Models.ImportExport;

namespace Resonance.Services
{
    /// <summary>Reads <c>.dmpack</c> archives into the library and the campaign store.</summary>
    public interface IImportExportService
    {
        /// <summary>Verifies the pack, storing nothing when a named file is missing, then adds its tracks and campaigns.</summary>
        Task<ImportResult> ImportAsync(Stream source, IProgress<ImportProgress> progress, CancellationToken cancellationToken);
    }
}
