using CommunityToolkit.Mvvm.Input;

namespace Resonance.Components.Dialogs;

/// <summary>A yes-or-no question; without a cancel label, a notice.</summary>
public partial class ConfirmDialogViewModel(string title, string message, string confirmLabel, string cancelLabel = null) : DialogViewModel<bool>
{
    public string Title { get; } = title;

    public string Message { get; } = message;

    public string ConfirmLabel { get; } = confirmLabel;

    public string CancelLabel { get; } = cancelLabel;

    public bool HasCancel => !string.IsNullOrEmpty(CancelLabel);

    /// <summary>The confirm button takes the cancel button's column too when there is none.</summary>
    public int ConfirmButtonColumnSpan => HasCancel ? 1 : 2;

    [RelayCommand]
    private void Confirm() => Close(true);
}
