/*
 * This test drives the library tab's spell list through LibrarySpellViewModel and checks the store
 * through ILibraryDataService. Create and edit go through a PromptDialog, and delete goes through
 * a ConfirmDialog. ConfirmSelection and Cancel complete a TaskCompletionSource that has been
 * registered beforehand with ILibraryPickerNavigationService.
 */
using CommunityToolkit.Mvvm.Input;
using Plugin.Maui.Onboarding;
using Resonance.Components.Dialogs;
using Resonance.Features.Library;
using Resonance.Models.Library;
using Resonance.Services;

namespace Resonance.Tests;

public class SpellTests
{
    [Fact]
    public async Task Spells_are_created_renamed_picked_and_deleted_after_confirmation()
    {
        var platform = await TestApp.StartAsync();
        var shell = (Shell)platform.Window.Page;
        // Switching to the second tab opens the library tour, which has to be skipped before the
        // list can be used.
        shell.CurrentItem.CurrentItem = shell.CurrentItem.Items[1];
        await TestApp.PressAsync(await TestApp.ModalAsync<OnboardingOverlayPage>(), "Skip");
        var spells = (LibrarySpellViewModel)platform.Get<LibraryPage>().BindingContext;
        var store = platform.Get<ILibraryDataService>();

        // The surrounding spaces are trimmed. A name that is only blank creates nothing, so
        // exactly one spell, "Fireball", is stored.
        await PromptAsync(spells.CreateCommand, " Fireball ");
        await PromptAsync(spells.CreateCommand, " ");
        Assert.Equal("Fireball", (await store.GetItemsAsync<Spell>()).Single().Title);
        // Edit renames the selected item, so a selection is needed first.
        spells.SelectedSpellItem = spells.SpellItems.Single();
        await PromptAsync(spells.EditCommand, "Ice storm");
        Assert.Equal("Ice storm", (await store.GetItemsAsync<Spell>()).Single().Title);

        var picked = new TaskCompletionSource<LibraryItem>();
        // The task source is registered before the command runs and receives the very same item
        // instance that is shown in SpellItems.
        platform.Get<ILibraryPickerNavigationService>().RegisterTaskSource(picked);
        await spells.ConfirmSelectionCommand.ExecuteAsync(null);
        Assert.Same(spells.SpellItems[0], await picked.Task);
        var cancelled = new TaskCompletionSource<LibraryItem>();
        platform.Get<ILibraryPickerNavigationService>().RegisterTaskSource(cancelled);
        // Cancelling completes the registered task source with null.
        await spells.CancelCommand.ExecuteAsync(null);
        Assert.Null(await cancelled.Task);

        // The first pass refuses and keeps the one spell. The second pass confirms, which empties
        // both the list and the store.
        foreach (bool confirm in new[] { false, true })
        {
            var delete = spells.DeleteCommand.ExecuteAsync(null);
            var question = await TestApp.PopupAsync<ConfirmDialog, ConfirmDialogViewModel>();
            (confirm ? question.ConfirmCommand : question.CancelCommand).Execute(null);
            await delete;
            Assert.Equal(confirm ? 0 : 1, spells.SpellItems.Count);
        }
        Assert.Empty(await store.GetItemsAsync<Spell>());
    }

    /// <summary>
    /// Starts the command, fills in the prompt that it opens, confirms the prompt, and then awaits
    /// the command.
    /// </summary>
    private static async Task PromptAsync(IAsyncRelayCommand command, string text)
    {
        var run = command.ExecuteAsync(null);
        var prompt = await TestApp.PopupAsync<PromptDialog, PromptDialogViewModel>();
        prompt.Text = text;
        prompt.ConfirmCommand.Execute(null);
        await run;
    }
}
