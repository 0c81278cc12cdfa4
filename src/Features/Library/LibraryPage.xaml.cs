using Resonance.Models.Library;
using Resonance.Services;

namespace Resonance.Features.Library;

/// <summary>The library tab: the spells, with add, edit and delete.</summary>
public partial class LibraryPage : ContentPage
{
    private readonly LibrarySpellViewModel _viewModel;
    private readonly AppTourService _tourService;
    private readonly ILibraryDataService _libraryDataService;

    public LibraryPage(LibrarySpellViewModel viewModel, AppTourService tourService, ILibraryDataService libraryDataService)
    {
        InitializeComponent();
        BindingContext = _viewModel = viewModel;
        _tourService = tourService;
        _libraryDataService = libraryDataService;
    }

    /// <summary>Loads the spells, then starts the library tour the first time the page shows.</summary>
    protected override async void OnAppearing()
    {
        base.OnAppearing();
        await _viewModel.LoadAsync();
        if (_tourService.IsLibraryTourPending)
            await _tourService.StartLibraryTourAsync((await _libraryDataService.GetItemIdsAsync(typeof(Track))).Count > 0);
    }
}
