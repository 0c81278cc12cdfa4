/*
 * Sets a grid CollectionView's column count from its width on each resize, subscribing to
 * SizeChanged when attached and unsubscribing when detached.
 */
namespace Resonance.Components;

/// <summary>Fits a grid CollectionView's column count to its width.</summary>
public class ResponsiveGridSpanBehavior : Behavior<CollectionView>
{
    /// <summary>The width one tile takes, spacing included.</summary>
    public double TileWidth { get; set; } = 140;

    protected override void OnAttachedTo(CollectionView bindable)
    {
        base.OnAttachedTo(bindable);
        bindable.SizeChanged += OnSizeChanged;
    }

    protected override void OnDetachingFrom(CollectionView bindable)
    {
        bindable.SizeChanged -= OnSizeChanged;
        base.OnDetachingFrom(bindable);
    }

    private void OnSizeChanged(object sender, EventArgs e)
    {
        var view = (CollectionView)sender;
        // Zero width before layout and non-grid layouts are skipped; a width of 500 gives 500 /
        // 140 = 3.57, truncated to 3 columns, and 100 gives 0, raised to 1.
        if (view.Width > 0 && view.ItemsLayout is GridItemsLayout grid)
            grid.Span = Math.Max(1, (int)(view.Width / TileWidth));
    }
}
