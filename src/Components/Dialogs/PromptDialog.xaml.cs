using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Resonance.Components.Dialogs;

/// <summary>Asks for one line of text, such as a name; made like ConfirmDialog.</summary>
public partial class PromptDialog : CommunityToolkit.Maui.Views.Popup<string>
{
    public PromptDialog(PromptDialogViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        // The entered text, or null on cancel, becomes the popup's result.
        viewModel.CloseRequested += async (result) => await CloseAsync(result);
    }
}

/// <summary>Confirm returns the text as entered; cancel returns null.</summary>
public partial class PromptDialogViewModel(string title, string initialText) : DialogViewModel<string>
{
    public string Title { get; } = title;

    [ObservableProperty]
    private string text = initialText;

    [RelayCommand]
    private void Confirm() => Close(Text);
}
