using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Resonance.Components.Dialogs;

/// <summary>A dialog's view model raises CloseRequested with its result; the popup closes with it.</summary>
public abstract partial class DialogViewModel<T> : ObservableObject
{
    /// <summary>Raised with the dialog's result; the popup closes with it.</summary>
    public event Action<T> CloseRequested;

    /// <summary>What a cancel returns; each dialog picks a value no real answer has.</summary>
    protected virtual T CancelResult => default;

    protected void Close(T result) => CloseRequested?.Invoke(result);

    [RelayCommand]
    private void Cancel() => Close(CancelResult);
}
