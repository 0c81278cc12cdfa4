/*
 * Opens the track selector page as a modal inside a NavigationPage and returns a task that
 * completes with the picked item, or with null if the modal is popped without a pick. The
 * completion source is registered with the navigation service, whose close call sets the selection
 * before popping. A ModalPopped handler on the window completes it with null otherwise, and
 * TrySetResult lets whichever comes first win.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Resonance.Features.Library;
using Resonance.Models.Library;

namespace Resonance.Services
{
    /// <summary>
    /// Presents the library track picker modally and returns the selected item.
    /// </summary>
    public class LibraryPickerService : ILibraryPickerService
    {
        private readonly IServiceProvider _provider;

        public LibraryPickerService(IServiceProvider provider)
        {
            _provider = provider;
        }

        public async Task<LibraryItem> PickTrackAsync()
        {
            TaskCompletionSource<LibraryItem> tcs = new TaskCompletionSource<LibraryItem>();

            // Register task completion layer
            ILibraryPickerNavigationService navigationService = _provider.GetRequiredService<ILibraryPickerNavigationService>();
            navigationService.RegisterTaskSource(tcs);

            LibraryTrackSelectorPage selector = _provider.GetRequiredService<LibraryTrackSelectorPage>();

            NavigationPage modal = new NavigationPage(selector);

            // Complete with no selection when the modal is dismissed without a pick
            Window window = Shell.Current.Window;
            // Assigned null first so the lambda can refer to itself when unsubscribing.
            EventHandler<ModalPoppedEventArgs> onModalPopped = null;
            onModalPopped = (sender, e) =>
            {
                // Pops of any other modal on the same window are ignored and leave the handler
                // attached.
                if (e.Modal != modal) return;

                window.ModalPopped -= onModalPopped;
                tcs.TrySetResult(null);
            };
            window.ModalPopped += onModalPopped;

            await Shell.Current.Navigation.PushModalAsync(modal);

            return await tcs.Task;
        }
    }
}
