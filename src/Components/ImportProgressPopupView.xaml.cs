namespace Resonance.Components;

/// <summary>Shows an import's progress; the import closes it.</summary>
public partial class ImportProgressPopupView : CommunityToolkit.Maui.Views.Popup
{
    /// <summary>Set by the import as it goes; the popup's bindings follow it.</summary>
    public ImportProgressViewModel ViewModel { get; } = new ImportProgressViewModel();

    public ImportProgressPopupView()
    {
        InitializeComponent();
        BindingContext = ViewModel;
    }
}
