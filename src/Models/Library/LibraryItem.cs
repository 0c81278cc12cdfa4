namespace Resonance.Models.Library
{
    /// <summary>What tracks and spells share, so the store and the views handle them alike.</summary>
    public class LibraryItem
    {
        /// <summary>Given by the store on the first save; unique within its type.</summary>
        public int Id { get; set; }
        public string Title { get; set; } = string.Empty;
        public string Category { get; set; } = string.Empty;
        /// <summary>The tile's picture; null shows the view's glyph.</summary>
        public string ImagePath { get; set; }
    }

    /// <summary>An audio file in the library, played by the mixer's channels.</summary>
    public class Track : LibraryItem
    {
        public string FilePath { get; set; } = string.Empty;
    }

    /// <summary>A spell the game master keeps at hand.</summary>
    public class Spell : LibraryItem
    {
    }
}
