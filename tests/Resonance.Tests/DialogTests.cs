using Plugin.Maui.Onboarding;
using Resonance.Components.Dialogs;
using Resonance.Models;
using Resonance.Services;

namespace Resonance.Tests;

public class DialogTests
{
    [Fact]
    public async Task The_action_sheet_returns_the_picked_index_and_minus_one_on_cancel()
    {
        var dialogs = (await TestApp.StartAsync()).Get<DialogService>();

        var pick = dialogs.ShowActionSheetAsync("Scene", new[] { "A", "B", "C" });
        var (_, sheet) = await TestApp.WaitForPopupAsync<ActionSheetDialog, ActionSheetDialogViewModel>();
        sheet.SelectCommand.Execute(sheet.Options[2]);
        Assert.Equal(2, await pick);
        Assert.Empty(Shell.Current.Navigation.ModalStack);

        var cancel = dialogs.ShowActionSheetAsync("Scene", new[] { "A" });
        (_, sheet) = await TestApp.WaitForPopupAsync<ActionSheetDialog, ActionSheetDialogViewModel>();
        sheet.CancelCommand.Execute(null);
        Assert.Equal(-1, await cancel);
    }

    [Fact]
    public async Task The_confirm_dialog_answers_and_without_cancel_label_shows_confirm_alone()
    {
        var dialogs = (await TestApp.StartAsync()).Get<DialogService>();

        var yes = dialogs.ConfirmAsync("T", "M", "Yes", "No");
        var (popup, confirm) = await TestApp.WaitForPopupAsync<ConfirmDialog, ConfirmDialogViewModel>();
        Assert.True(confirm.HasCancel);
        await TestApp.PressAsync(popup, "Yes");
        Assert.True(await yes);

        var no = dialogs.ConfirmAsync("T", "M", "Yes", "No");
        (popup, _) = await TestApp.WaitForPopupAsync<ConfirmDialog, ConfirmDialogViewModel>();
        await TestApp.PressAsync(popup, "No");
        Assert.False(await no);

        var notice = dialogs.ConfirmAsync("T", "M", "OK");
        (popup, confirm) = await TestApp.WaitForPopupAsync<ConfirmDialog, ConfirmDialogViewModel>();
        Assert.False(confirm.HasCancel);
        Assert.Equal(2, confirm.ConfirmButtonColumnSpan);
        Assert.DoesNotContain(popup.GetVisualTreeDescendants().OfType<Button>(), b => b.IsVisible && b.Text != "OK");
        await TestApp.PressAsync(popup, "OK");
        Assert.True(await notice);
    }

    [Fact]
    public async Task The_channel_settings_dialog_saves_or_cancels_and_shows_the_volume_in_percent()
    {
        var dialogs = (await TestApp.StartAsync()).Get<DialogService>();
        var settings = new ChannelSettingsDialogViewModel("Rain", new Channel { Volume = 0.5 });
        Assert.Equal("50%", settings.VolumePercent);
        settings.Volume = 0.8;
        Assert.Equal("80%", settings.VolumePercent);

        var save = dialogs.ShowAsync(new ChannelSettingsDialog(settings));
        // Its first opening starts the channel settings tour over it.
        await TestApp.PressAsync(await TestApp.WaitForModalAsync<OnboardingOverlayPage>(), Plugin.Maui.Onboarding.Views.OnboardingTooltipCard.SkipLabel);
        var (_, shown) = await TestApp.WaitForPopupAsync<ChannelSettingsDialog, ChannelSettingsDialogViewModel>();
        shown.SaveCommand.Execute(null);
        Assert.True(await save);

        var cancel = dialogs.ShowAsync(new ChannelSettingsDialog(settings));
        (_, shown) = await TestApp.WaitForPopupAsync<ChannelSettingsDialog, ChannelSettingsDialogViewModel>();
        shown.CancelCommand.Execute(null);
        Assert.False(await cancel);
    }
}
