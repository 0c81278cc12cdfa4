/*
 * Compiled XAML content view that exposes one two-way bindable boolean, IsCrud, which defaults to
 * false.
 */
namespace Resonance.Features.Library;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class LibrarySpellView : ContentView
{

    public static readonly BindableProperty IsCrudProperty = BindableProperty.Create(
        nameof(IsCrud), typeof(bool), typeof(LibrarySpellView), default(bool), BindingMode.TwoWay);

    public LibrarySpellView()
    {
        // Builds the elements declared in the paired XAML file, so it must run before they are
        // used.
        InitializeComponent();
    }

    public bool IsCrud
    {
        get => (bool)GetValue(IsCrudProperty);
        set => SetValue(IsCrudProperty, value);
    }
}
