using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Views;
using Resonance.Components.Dialogs;

namespace Resonance.Services
{
    /// <summary>Shows dialogs over the current page, so view models ask without knowing pages.</summary>
    public class DialogService
    {
        private static LocalizationService Loc => LocalizationService.Instance;

        /// <summary>The index of the picked option, or -1 when cancelled.</summary>
        public Task<int> ShowActionSheetAsync(string title, IEnumerable<string> options) =>
            ShowAsync(new ActionSheetDialog(new ActionSheetDialogViewModel(title, options, Loc["BtnCancel"])));

        /// <summary>True when confirmed; without <paramref name="cancelLabel"/> it is a notice.</summary>
        public Task<bool> ConfirmAsync(string title, string message, string confirmLabel, string cancelLabel = null) =>
            ShowAsync(new ConfirmDialog(new ConfirmDialogViewModel(title, message, confirmLabel, cancelLabel)));

        /// <summary>The text entered, or null when cancelled.</summary>
        public Task<string> PromptAsync(string title, string text = "") =>
            ShowAsync(new PromptDialog(new PromptDialogViewModel(title, text)));

        public Task<T> ShowAsync<T>(Popup<T> popup) => Shell.Current.CurrentPage.ShowPopupAsync(popup);
    }
}
