using Resonance.Models.Library;

namespace Resonance.Services
{
    /// <summary>Joins an open picker to its waiting caller: the picker closes through it with its answer.</summary>
    public interface ILibraryPickerNavigationService
    {
        void RegisterTaskSource(TaskCompletionSource<LibraryItem> tcs);

        Task ClosePickerAsync(LibraryItem result);
    }
}
