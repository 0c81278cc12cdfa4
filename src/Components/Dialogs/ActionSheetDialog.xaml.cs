/*
 * Shows a popup with a title, option labels and a cancel label, and closes with the zero-based
 * index of the chosen option; -1 is declared as the cancel result.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Resonance.Components.Dialogs;

public partial class ActionSheetDialog : CommunityToolkit.Maui.Views.Popup<int>
{
	public ActionSheetDialog(ActionSheetDialogViewModel viewModel)
	{
		this.InitializeComponent();
		this.BindingContext = viewModel;

		// Forwards the view model's close request so the chosen index becomes the popup's result.
		viewModel.CloseRequested += async (index) => await this.CloseAsync(index);
    }
}

public record ActionSheetOption(int Index, string Label);

public partial class ActionSheetDialogViewModel : DialogViewModel<int>
{
	/// <summary>
	/// -1 cannot clash with an option, whose indexes start at zero.
	/// </summary>
	protected override int CancelResult => -1;

    public List<ActionSheetOption> Options { get; }

    [ObservableProperty]
    private string title = string.Empty;

    [ObservableProperty]
    private string cancelLabel = string.Empty;

    public ActionSheetDialogViewModel(string title, IEnumerable<string> options, string cancelLabel)
    {
        this.Title = title;
        this.CancelLabel = cancelLabel;
        // Indexes follow input order, so options "Copy", "Delete" become 0 and 1.
        this.Options = options.Select((label, index) => new ActionSheetOption(index, label)).ToList();
    }

    [RelayCommand]
    public void Select(ActionSheetOption option)
    {
        this.Close(option.Index);
    }
}
