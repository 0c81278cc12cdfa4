using Resonance.Models.Library;

namespace Resonance.Models.ImportExport
{
    /// <summary>What an import added, so the caller can warm the covers.</summary>
    public class ImportResult
    {
        public List<Track> ImportedTracks { get; } = new();
    }

    /// <summary>One step of an import for the progress popup; IsVerifyingTracks before anything is stored.</summary>
    public record ImportProgress(string CurrentItem, int Total, int Processed, bool IsVerifyingTracks);
}
