namespace Resonance.Models
{
    /// <summary>A campaign, the top of what the mixer plays: its sessions in order.</summary>
    public class Campaign
    {
        public string Name { get; set; } = string.Empty;

        public List<Session> Sessions { get; set; } = new();
    }

    /// <summary>One evening of play, the scenes the mixer steps through.</summary>
    public class Session
    {
        public string Name { get; set; } = string.Empty;

        public List<Scene> Scenes { get; set; } = new();
    }

    /// <summary>A moment of play and the channels that sound during it.</summary>
    public class Scene
    {
        public string Name { get; set; } = string.Empty;

        public List<Channel> Channels { get; set; } = new();
    }

    /// <summary>How one library track plays in a scene.</summary>
    public class Channel
    {
        /// <summary>The id of the library Track; the track's file is looked up when the scene loads.</summary>
        public int TrackId { get; set; }

        /// <summary>From 0 (silent) to 1 (full).</summary>
        public double Volume { get; set; } = 1;

        public bool IsLooping { get; set; }

        /// <summary>Starts from silence up to Volume instead of at once.</summary>
        public bool FadeIn { get; set; }

        /// <summary>Goes down to silence before stopping instead of stopping at once.</summary>
        public bool FadeOut { get; set; }

        /// <summary>Starts playing as soon as its scene is activated.</summary>
        public bool AutoPlay { get; set; }
    }
}
