using System;
using System.Threading.Tasks;
using Resonance.Models.Library;

namespace Resonance.Services
{
    /// <summary>
    /// Manages navigation-level operations for the modal library track picker.
    /// Holds the shared completion source that returns the picker's selection.
    /// </summary>
    public class LibraryPickerNavigationService : ILibraryPickerNavigationService
    {
        private TaskCompletionSource<LibraryItem> _tcs;

        public void RegisterTaskSource(TaskCompletionSource<LibraryItem> tcs)
        {
            _tcs = tcs;
        }

        public async Task ClosePickerAsync(LibraryItem result)
        {
            // TrySetResult rather than SetResult: the picker's dismissal handler also completes
            // this source, and a second completion must be ignored instead of throwing.
            _tcs?.TrySetResult(result);

            // Popping with an empty modal stack would fail, so only an open modal is popped.
            if (Shell.Current.Navigation.ModalStack.Count > 0)
            {
                await Shell.Current.Navigation.PopModalAsync();
            }
        }
    }
}
