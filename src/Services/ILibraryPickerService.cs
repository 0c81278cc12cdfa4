using Resonance.Models.Library;

namespace Resonance.Services
{
    /// <summary>Lets a view ask the user for a library track without knowing the picker's page.</summary>
    public interface ILibraryPickerService
    {
        /// <summary>The picked track, or null when the picker is cancelled or dismissed.</summary>
        Task<LibraryItem> PickTrackAsync();
    }
}
