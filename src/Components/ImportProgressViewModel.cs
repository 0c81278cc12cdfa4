using CommunityToolkit.Mvvm.ComponentModel;

namespace Resonance.Components;

/// <summary>What the import progress popup shows; the import updates it as it goes.</summary>
public partial class ImportProgressViewModel : ObservableObject
{
    [ObservableProperty]
    private string title;

    [ObservableProperty]
    private string currentFileName;

    [ObservableProperty]
    private int totalCount;

    [ObservableProperty]
    private int processedCount;
}
