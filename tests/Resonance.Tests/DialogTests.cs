using Plugin.Maui.Onboarding;
using Plugin.Maui.Onboarding.Views;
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
        var sheet = await TestApp.PopupAsync<ActionSheetDialog, ActionSheetDialogViewModel>();
        sheet.SelectCommand.Execute(sheet.Options[2]);
        Assert.Equal(2, await pick);
        Assert.Null(TestApp.Top);

        var cancel = dialogs.ShowActionSheetAsync("Scene", new[] { "A" });
        (await TestApp.PopupAsync<ActionSheetDialog, ActionSheetDialogViewModel>()).CancelCommand.Execute(null);
        Assert.Equal(-1, await cancel);
    }

    [Fact]
    public async Task The_confirm_dialog_answers_and_without_cancel_label_shows_confirm_alone()
    {
        var dialogs = (await TestApp.StartAsync()).Get<DialogService>();

        var yes = dialogs.ConfirmAsync("T", "M", "Yes", "No");
        Assert.True((await TestApp.PopupAsync<ConfirmDialog, ConfirmDialogViewModel>()).HasCancel);
        await TestApp.PressAsync(TestApp.Top, "Yes");
        Assert.True(await yes);

        var no = dialogs.ConfirmAsync("T", "M", "Yes", "No");
        await TestApp.PopupAsync<ConfirmDialog, ConfirmDialogViewModel>();
        await TestApp.PressAsync(TestApp.Top, "No");
        Assert.False(await no);

        var notice = dialogs.ConfirmAsync("T", "M", "OK");
        Assert.Equal(2, (await TestApp.PopupAsync<ConfirmDialog, ConfirmDialogViewModel>()).ConfirmButtonColumnSpan);
        Assert.Equal(new[] { "OK" }, TestApp.Top.GetVisualTreeDescendants().OfType<Button>().Where(b => b.IsVisible).Select(b => b.Text));
        await TestApp.PressAsync(TestApp.Top, "OK");
        Assert.True(await notice);
    }

    [Fact]
    public async Task The_channel_settings_dialog_saves_or_cancels_and_shows_the_volume_in_percent()
    {
        var dialogs = (await TestApp.StartAsync()).Get<DialogService>();
        var settings = new ChannelSettingsDialogViewModel("Rain", new Channel { Volume = 0.5 });
        settings.Volume = 0.8;
        Assert.Equal("80%", settings.VolumePercent);

        var save = dialogs.ShowAsync(new ChannelSettingsDialog(settings));
        // Its first opening starts the channel settings tour over it.
        await TestApp.PressAsync(await TestApp.ModalAsync<OnboardingOverlayPage>(), OnboardingTooltipCard.SkipLabel);
        (await TestApp.PopupAsync<ChannelSettingsDialog, ChannelSettingsDialogViewModel>()).SaveCommand.Execute(null);
        Assert.True(await save);

        var cancel = dialogs.ShowAsync(new ChannelSettingsDialog(settings));
        (await TestApp.PopupAsync<ChannelSettingsDialog, ChannelSettingsDialogViewModel>()).CancelCommand.Execute(null);
        Assert.False(await cancel);
    }
}
