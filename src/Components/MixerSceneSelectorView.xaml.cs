/*
 * A .NET MAUI content view whose constructor builds its XAML-declared layout.
 */
using Microsoft.Maui.Controls;

namespace Resonance.Components;

public partial class MixerSceneSelectorView : ContentView
{
    public MixerSceneSelectorView()
    {
        // Must run first so named XAML elements exist before use.
        InitializeComponent();
    }
}
