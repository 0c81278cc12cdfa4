/*
 * Shows a confirm popup whose view model decides when it closes and with which bool result.
 */
namespace Resonance.Components.Dialogs;

public partial class ConfirmDialog : CommunityToolkit.Maui.Views.Popup<bool>
{
	public ConfirmDialog(ConfirmDialogViewModel viewModel)
	{
		InitializeComponent();
		BindingContext = viewModel;
		viewModel.CloseRequested += async (result) =>
		{
			// The view model's result becomes the popup's bool result.
			await CloseAsync(result);
		};
	}
}
