/*
 * Declares the bindable properties that the view's XAML reads for its icon, text, colour, width
 * limit and tap command; this code only stores the values and sets their defaults.
 */
using System.Windows.Input;

namespace Resonance.Components;

/// <summary>A tappable icon and text, the text cut short past TextMaximumWidth.</summary>
public partial class IconTextButton : ContentView
{
    public static readonly BindableProperty IconProperty = Create<string>(nameof(Icon));
    /// <summary>
    /// With no value set, the icon is drawn at size 14.
    /// </summary>
    public static readonly BindableProperty IconSizeProperty = Create<double>(nameof(IconSize), 14d);
    public static readonly BindableProperty TextProperty = Create<string>(nameof(Text));
    public static readonly BindableProperty CommandProperty = Create<ICommand>(nameof(Command));
    public static readonly BindableProperty TextColorProperty = Create<Color>(nameof(TextColor));
    /// <summary>
    /// Positive infinity as the default means no limit, so the text is cut short only once a finite
    /// maximum is set.
    /// </summary>
    public static readonly BindableProperty TextMaximumWidthProperty = Create<double>(nameof(TextMaximumWidth), double.PositiveInfinity);

    /// <summary>
    /// Registers a property typed by T and owned by IconTextButton; without a given default, T's
    /// default is used, so Text, Icon, Command and TextColor start out null.
    /// </summary>
    private static BindableProperty Create<T>(string name, T defaultValue = default) =>
        BindableProperty.Create(name, typeof(T), typeof(IconTextButton), defaultValue);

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
