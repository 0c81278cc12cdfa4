using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Resonance.Components.Dialogs;

/// <summary>A yes-or-no question; without a cancel label, a notice.</summary>
public partial class ConfirmDialogViewModel : DialogViewModel<bool>
{
    [ObservableProperty]
    private string title;

    [ObservableProperty]
    private string message;

    [ObservableProperty]
    private string confirmLabel;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasCancel), nameof(ConfirmButtonColumnSpan))]
    private string cancelLabel;

    public ConfirmDialogViewModel(string title, string message, string confirmLabel, string cancelLabel = null)
    {
        Title = title;
        Message = message;
        ConfirmLabel = confirmLabel;
        CancelLabel = cancelLabel;
    }

    public bool HasCancel => !string.IsNullOrEmpty(CancelLabel);

    /// <summary>The confirm button takes the cancel button's column too when there is none.</summary>
    public int ConfirmButtonColumnSpan => HasCancel ? 1 : 2;

    [RelayCommand]
    private void Confirm() => Close(true);
}
