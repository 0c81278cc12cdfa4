namespace Resonance.Components;

/// <summary>An item's picture, or its glyph when it has none.</summary>
public partial class LibraryItemImageView : ContentView
{
    public static readonly BindableProperty ImagePathProperty =
        BindableProperty.Create(nameof(ImagePath), typeof(string), typeof(LibraryItemImageView),
            propertyChanged: (bindable, _, _) => ((LibraryItemImageView)bindable).OnPropertyChanged(nameof(HasImage)));
    public static readonly BindableProperty DefaultGlyphProperty =
        BindableProperty.Create(nameof(DefaultGlyph), typeof(string), typeof(LibraryItemImageView));

    public LibraryItemImageView()
    {
        InitializeComponent();
    }

    /// <summary>The picture file; null or a missing file shows the glyph.</summary>
    public string ImagePath { get => (string)GetValue(ImagePathProperty); set => SetValue(ImagePathProperty, value); }
    public string DefaultGlyph { get => (string)GetValue(DefaultGlyphProperty); set => SetValue(DefaultGlyphProperty, value); }
    public bool HasImage => !string.IsNullOrEmpty(ImagePath) && File.Exists(ImagePath);
}
