using System.Windows.Input;

namespace Resonance.Components;

/// <summary>A tappable icon and text, the text cut short past TextMaximumWidth.</summary>
public partial class IconTextButton : ContentView
{
    public static readonly BindableProperty IconProperty =
        BindableProperty.Create(nameof(Icon), typeof(string), typeof(IconTextButton));
    public static readonly BindableProperty IconSizeProperty =
        BindableProperty.Create(nameof(IconSize), typeof(double), typeof(IconTextButton), 14d);
    public static readonly BindableProperty TextProperty =
        BindableProperty.Create(nameof(Text), typeof(string), typeof(IconTextButton));
    public static readonly BindableProperty CommandProperty =
        BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(IconTextButton));
    public static readonly BindableProperty TextColorProperty =
        BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(IconTextButton));
    public static readonly BindableProperty TextMaximumWidthProperty =
        BindableProperty.Create(nameof(TextMaximumWidth), typeof(double), typeof(IconTextButton), double.PositiveInfinity);

    public IconTextButton()
    {
        InitializeComponent();
    }

    public string Icon { get => (string)GetValue(IconProperty); set => SetValue(IconProperty, value); }
    public double IconSize { get => (double)GetValue(IconSizeProperty); set => SetValue(IconSizeProperty, value); }
    public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
    public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
    public double TextMaximumWidth { get => (double)GetValue(TextMaximumWidthProperty); set => SetValue(TextMaximumWidthProperty, value); }
}
