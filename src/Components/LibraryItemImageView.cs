namespace Resonance.Components;

/// <summary>An item's picture, or its glyph when it has none, so every tile shows something.</summary>
public class LibraryItemImageView : ContentView
{
    public static readonly BindableProperty ImagePathProperty =
        BindableProperty.Create(nameof(ImagePath), typeof(string), typeof(LibraryItemImageView), propertyChanged: Refresh);
    public static readonly BindableProperty DefaultGlyphProperty =
        BindableProperty.Create(nameof(DefaultGlyph), typeof(string), typeof(LibraryItemImageView), propertyChanged: Refresh);

    public LibraryItemImageView() => Content = new Image();

    /// <summary>The picture file; null or a missing file shows the glyph.</summary>
    public string ImagePath { get => (string)GetValue(ImagePathProperty); set => SetValue(ImagePathProperty, value); }
    public string DefaultGlyph { get => (string)GetValue(DefaultGlyphProperty); set => SetValue(DefaultGlyphProperty, value); }

    private static void Refresh(BindableObject bindable, object oldValue, object newValue)
    {
        var view = (LibraryItemImageView)bindable;
        ((Image)view.Content).Source = File.Exists(view.ImagePath)
            ? ImageSource.FromFile(view.ImagePath)
            : new FontImageSource { Glyph = view.DefaultGlyph, FontFamily = "FASolid", Color = Colors.Gray };
    }
}
