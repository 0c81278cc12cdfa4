using Resonance.Components.Dialogs;
using Resonance.Services;

namespace Resonance.Tests;

// The dialogs' answers are tested through the mixer and the spells, which ask them.
public class DialogTests
{
    [Fact]
    public async Task A_confirm_dialog_without_cancel_label_shows_one_wide_confirm_button()
    {
        var notice = (await TestApp.StartAsync()).Get<DialogService>().ConfirmAsync("T", "M", "OK");

        Assert.Equal(2, (await TestApp.PopupAsync<ConfirmDialog, ConfirmDialogViewModel>()).ConfirmButtonColumnSpan);
        Assert.Equal(new[] { "OK" }, TestApp.Top.GetVisualTreeDescendants().OfType<Button>().Where(b => b.IsVisible).Select(b => b.Text));
        await TestApp.PressAsync(TestApp.Top, "OK");
        Assert.True(await notice);
    }
}
