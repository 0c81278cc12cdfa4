namespace Resonance.Models.Library
{
    /// <summary>
    /// What every library entry shares, so the store, the category reconciling and the views
    /// handle tracks and spells alike.
    /// </summary>
    public class LibraryItem
    {
        /// <summary>Given by the store when the item is first saved; unique within its type.</summary>
        public int Id { get; set; }

        public string Title { get; set; } = string.Empty;

        /// <summary>The label the item is grouped under in the library.</summary>
        public string Category { get; set; } = string.Empty;

        /// <summary>A picture for the tile; null shows the view's default glyph.</summary>
        public string ImagePath { get; set; }
    }

    /// <summary>An audio file in the library, played by the mixer's channels.</summary>
    public class Track : LibraryItem
    {
        /// <summary>Full path of the audio file in the app data folder.</summary>
        public string FilePath { get; set; } = string.Empty;
    }

    /// <summary>A spell the game master keeps at hand.</summary>
    public class Spell : LibraryItem
    {
    }
}
