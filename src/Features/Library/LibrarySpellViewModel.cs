/*
 * Backs the library tab and its picker: it loads spells from the library store into SpellItems,
 * and each create, edit or delete writes to the store and then reloads the whole list. Because the
 * list is rebuilt, an edit selects its spell again by matching Id. ConfirmSelection and Cancel
 * close the picker with the chosen spell or with null.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Resonance.Models.Library;
using Resonance.Services;

namespace Resonance.Features.Library;

/// <summary>The library's spells: created, renamed and deleted, or picked.</summary>
public partial class LibrarySpellViewModel : ObservableObject
{
    private readonly ILibraryDataService _libraryDataService;
    private readonly ILibraryPickerNavigationService _navigationService;
    private readonly DialogService _dialogService;

    private static LocalizationService Loc => LocalizationService.Instance;

    public LibrarySpellViewModel(
        LoadingService loading,
        ILibraryDataService libraryDataService,
        ILibraryPickerNavigationService navigationService,
        DialogService dialogService)
    {
        Loading = loading;
        _libraryDataService = libraryDataService;
        _navigationService = navigationService;
        _dialogService = dialogService;
    }

    /// <summary>Shows the activity indicator while the spells load.</summary>
    public LoadingService Loading { get; }

    public ObservableCollection<Spell> SpellItems { get; } = new();

    [ObservableProperty]
    private Spell selectedSpellItem;

    /// <summary>Fills the list from the store.</summary>
    public Task LoadAsync() => Loading.RunAsync(async () =>
    {
        // The store is read before the list is cleared, so the old items stay shown during the
        // read.
        List<Spell> spells = await _libraryDataService.GetItemsAsync<Spell>();
        SpellItems.Clear();
        foreach (Spell spell in spells) SpellItems.Add(spell);
    });

    // Each change reloads the list from the store, which also reloads it when the page shows again.
    [RelayCommand]
    private async Task Create()
    {
        string title = await _dialogService.PromptAsync(Loc["LibAdd"]);
        // A cancelled prompt or blank text ends the command without saving.
        if (string.IsNullOrWhiteSpace(title)) return;
        await _libraryDataService.SaveItemAsync(new Spell { Title = title.Trim() });
        await LoadAsync();
    }

    [RelayCommand]
    private async Task Edit()
    {
        Spell spell = SelectedSpellItem;
        // With no selection the prompt is skipped, and the null title then stops the command.
        string title = spell == null ? null : await _dialogService.PromptAsync(Loc["LibEdit"], spell.Title);
        if (string.IsNullOrWhiteSpace(title)) return;
        spell.Title = title.Trim();
        await _libraryDataService.SaveItemAsync(spell);
        await LoadAsync();
        // Rebuilding the list can drop the selection, so the edited spell is found again by its
        // Id.
        SelectedSpellItem = SpellItems.FirstOrDefault(item => item.Id == spell.Id);
    }

    [RelayCommand]
    private async Task Delete()
    {
        Spell spell = SelectedSpellItem;
        // Nothing is deleted without a selection and a confirmation whose message is the spell's
        // title.
        if (spell == null || !await _dialogService.ConfirmAsync(Loc["LibDelete"], spell.Title, Loc["LibDelete"], Loc["BtnCancel"])) return;
        await _libraryDataService.DeleteItemAsync(spell);
        await LoadAsync();
        // The deleted spell is no longer in the list, so the selection is cleared.
        SelectedSpellItem = null;
    }

    /// <summary>
    /// Closes with the current selection, which is null when nothing is selected.
    /// </summary>
    [RelayCommand]
    private Task ConfirmSelection() => _navigationService.ClosePickerAsync(SelectedSpellItem);

    [RelayCommand]
    private Task Cancel() => _navigationService.ClosePickerAsync(null);
}
