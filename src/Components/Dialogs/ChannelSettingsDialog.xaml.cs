/*
 * Shows a popup that yields a bool, bound to a view model whose close request ends it with that
 * result, and on opening starts the channel settings tour if one is pending.
 */
using CommunityToolkit.Maui.Views;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Resonance.Services;

namespace Resonance.Components.Dialogs;

public partial class ChannelSettingsDialog : Popup<bool>
{
    public ChannelSettingsDialog(ChannelSettingsDialogViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;

        // The view model closes the popup through this event, so it needs no reference to the
        // popup.
        viewModel.CloseRequested += async (result) => await CloseAsync(result);

        Opened += async (_, _) =>
        {
            // If there is no current platform application or no registered tour service, the
            // dialog opens without a tour.
            var tour = IPlatformApplication.Current?.Services.GetService<AppTourService>();
            if (tour == null || !tour.IsChannelSettingsTourPending) return;

            try
            {
                await tour.StartChannelSettingsTourAsync();
            }
            catch (Exception)
            {
                // The tour is optional; failures must not affect the dialog.
            }
        };
    }
}
