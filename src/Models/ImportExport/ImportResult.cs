using Resonance.Models.Library;

namespace Resonance.Models.ImportExport
{
    /// <summary>What an import added, so the caller can warm covers and report.</summary>
    public class ImportResult
    {
        public List<Track> ImportedTracks { get; } = new();
    }

    /// <summary>One step of an import, reported to the progress popup.</summary>
    /// <param name="CurrentItem">The title of the item being stored.</param>
    /// <param name="IsVerifyingTracks">True while the archive is checked, before anything is stored.</param>
    public record ImportProgress(string CurrentItem, int Total, int Processed, bool IsVerifyingTracks);
}
