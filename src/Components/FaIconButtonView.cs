/*
 * A transparent Button that copies its Icon property into its Text, drawn in the FASolid font and
 * the AppAccent colour, and hands its Tooltip to the platform tooltip.
 */
namespace Resonance.Components;

/// <summary>A button showing one icon glyph, its text as a tooltip, so icon bars read alike.</summary>
public class FaIconButtonView : Button
{
    /// <summary>
    /// Setting Icon overwrites Text, so a Text set directly is replaced on the next Icon change.
    /// </summary>
    public static readonly BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(string), typeof(FaIconButtonView),
        propertyChanged: (bindable, _, icon) => ((Button)bindable).Text = (string)icon);
    public static readonly BindableProperty TooltipProperty = BindableProperty.Create(nameof(Tooltip), typeof(string), typeof(FaIconButtonView),
        propertyChanged: (bindable, _, tooltip) => ToolTipProperties.SetText(bindable, tooltip));

    public FaIconButtonView()
    {
        FontFamily = "FASolid";
        BackgroundColor = Colors.Transparent;
        // A dynamic resource, so the colour follows a later change to the AppAccent resource.
        SetDynamicResource(TextColorProperty, "AppAccent");
    }

    public string Icon { get => (string)GetValue(IconProperty); set => SetValue(IconProperty, value); }
    public string Tooltip { get => (string)GetValue(TooltipProperty); set => SetValue(TooltipProperty, value); }
}
