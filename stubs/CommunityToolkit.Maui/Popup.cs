// Stand-in for CommunityToolkit.Maui's popups, which no registry here serves, written from this
// project's calls alone: a popup is a modal page pushed on the host page's Navigation; Opened is
// raised once it is shown; closing pops it and hands its result back.
using Microsoft.Maui.Controls;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Views")]

namespace CommunityToolkit.Maui
{
    /// <summary>How a popup is shown.</summary>
    public class PopupOptions
    {
        /// <summary>False keeps the popup until its code closes it; headless there is no tap outside.</summary>
        public bool CanBeDismissedByTappingOutsideOfPopup { get; set; } = true;
    }
}

namespace CommunityToolkit.Maui.Views
{
    /// <summary>A view shown above the current page until it is closed.</summary>
    public class Popup : ContentView
    {
        private INavigation _navigation;
        private ContentPage _page;
        private TaskCompletionSource<object> _result;

        public event EventHandler Opened;

        internal async Task<object> ShowAsync(INavigation navigation)
        {
            (_navigation, _result) = (navigation, new TaskCompletionSource<object>());
            _page = new ContentPage { Content = this, BackgroundColor = Color.FromRgba(0, 0, 0, 0.5) };
            await navigation.PushModalAsync(_page, false);
            Opened?.Invoke(this, EventArgs.Empty);
            return await _result.Task;
        }

        public Task CloseAsync(CancellationToken token = default) => CloseWithAsync(null);

        internal async Task CloseWithAsync(object result)
        {
            if (_page == null) return;
            (ContentPage page, _page) = (_page, null);
            if (_navigation.ModalStack.LastOrDefault() == page) await _navigation.PopModalAsync(false);
            page.Content = null;
            _result.TrySetResult(result);
        }
    }

    /// <summary>A popup that returns a <typeparamref name="T"/> to the code that showed it.</summary>
    public class Popup<T> : Popup
    {
        public Task CloseAsync(T result, CancellationToken token = default) => CloseWithAsync(result);
    }
}

namespace CommunityToolkit.Maui.Extensions
{
    using CommunityToolkit.Maui.Views;

    /// <summary>Shows and closes popups from a page.</summary>
    public static class PopupExtensions
    {
        /// <summary>Shows <paramref name="view"/> as a popup without waiting for it.</summary>
        public static void ShowPopup(this Page page, View view, PopupOptions options = null) =>
            _ = (view as Popup ?? new Popup { Content = view }).ShowAsync(page.Navigation);

        /// <summary>Shows <paramref name="popup"/> and waits for the result it closes with.</summary>
        public static async Task<T> ShowPopupAsync<T>(this Page page, Popup<T> popup) =>
            await popup.ShowAsync(page.Navigation) is T result ? result : default;

        /// <summary>Closes the popup on top of the page's modal stack, if there is one.</summary>
        public static Task ClosePopupAsync(this Page page) =>
            (page.Navigation.ModalStack.LastOrDefault() as ContentPage)?.Content is Popup popup ? popup.CloseWithAsync(null) : Task.CompletedTask;
    }
}
