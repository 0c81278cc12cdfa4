/*
 * Backs a MAUI content view; its constructor just builds the XAML-declared layout.
 */
namespace Resonance.Components;

public partial class MixerGlobalControlsView : Microsoft.Maui.Controls.ContentView
{
    public MixerGlobalControlsView()
    {
        InitializeComponent();
    }
}
