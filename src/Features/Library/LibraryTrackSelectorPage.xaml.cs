/*
 * Lists the library's tracks by category so one can be picked, and hands the choice back through
 * the picker navigation service. The constructor starts loading at once and keeps that task in
 * TracksLoaded for callers to await. Loading fetches the tracks, finds each cover, then adds
 * groups ordered by category, each ordered by title.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.Input;
using Resonance.Models.Library;
using Resonance.Services;

namespace Resonance.Features.Library;

/// <summary>The track picker: tracks by category with covers; answers through ILibraryPickerNavigationService.</summary>
public partial class LibraryTrackSelectorPage : ContentPage
{
    private readonly ILibraryPickerNavigationService _navigationService;

    public LibraryTrackSelectorPage(ILibraryDataService libraryDataService, CoverArtService coverArtService, ILibraryPickerNavigationService navigationService)
    {
        InitializeComponent();
        _navigationService = navigationService;
        // The page is its own binding context, so its XAML binds to Groups and the commands.
        BindingContext = this;
        TracksLoaded = LoadAsync(libraryDataService, coverArtService);
    }

    public ObservableCollection<TrackGroup> Groups { get; } = new();

    /// <summary>Completes once every track and its cover is in <see cref="Groups"/>.</summary>
    public Task TracksLoaded { get; }

    private async Task LoadAsync(ILibraryDataService libraryDataService, CoverArtService coverArtService)
    {
        List<Track> tracks = await libraryDataService.GetItemsAsync<Track>();
        foreach (Track track in tracks)
        {
            // A file that can't be read shows the glyph instead of a cover.
            try { track.ImagePath = await coverArtService.GetCoverAsync(track); }
            catch (Exception) { track.ImagePath = null; }
        }
        // LibraryItem raises no change notices, so covers are set before the groups are added and
        // the tiles first bind.
        foreach (var category in tracks.GroupBy(track => track.Category).OrderBy(group => group.Key))
        {
            TrackGroup group = new TrackGroup(category.Key);
            foreach (Track track in category.OrderBy(track => track.Title)) group.Add(track);
            Groups.Add(group);
        }
    }

    [RelayCommand]
    private Task Pick(Track track) => _navigationService.ClosePickerAsync(track);

    /// <summary>
    /// A null answer tells the waiting caller the picker was cancelled.
    /// </summary>
    [RelayCommand]
    private Task Cancel() => _navigationService.ClosePickerAsync(null);
}
