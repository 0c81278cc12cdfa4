using Resonance.Models.Library;

namespace Resonance.Services
{
    /// <summary>
    /// Immutable orphan-scan result snapshot: the orphaned file keys and their total size in bytes.
    /// </summary>
    public record OrphanScanResult(
        List<string> OrphanedFiles,
        long TotalOrphanBytes);
}
