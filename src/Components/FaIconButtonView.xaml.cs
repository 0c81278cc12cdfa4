using System.Windows.Input;

namespace Resonance.Components;

/// <summary>A button showing one icon glyph, its text as a tooltip.</summary>
public partial class FaIconButtonView : ContentView
{
    public static readonly BindableProperty IconProperty =
        BindableProperty.Create(nameof(Icon), typeof(string), typeof(FaIconButtonView));
    public static readonly BindableProperty CommandProperty =
        BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(FaIconButtonView));
    public static readonly BindableProperty TooltipProperty =
        BindableProperty.Create(nameof(Tooltip), typeof(string), typeof(FaIconButtonView));

    public FaIconButtonView()
    {
        InitializeComponent();
    }

    /// <summary>The glyph shown, in the icon font.</summary>
    public string Icon { get => (string)GetValue(IconProperty); set => SetValue(IconProperty, value); }
    public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }

    /// <summary>Says what the icon does, since it has no label.</summary>
    public string Tooltip { get => (string)GetValue(TooltipProperty); set => SetValue(TooltipProperty, value); }
}
