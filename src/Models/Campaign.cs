namespace Resonance.Models
{
    /// <summary>A campaign, the top of what the mixer plays: its sessions in order.</summary>
    public class Campaign
    {
        public string Name { get; set; } = string.Empty;
        public List<Session> Sessions { get; set; } = new();
    }

    /// <summary>One evening of play: the scenes the mixer steps through.</summary>
    public class Session
    {
        public string Name { get; set; } = string.Empty;
        public List<Scene> Scenes { get; set; } = new();
    }

    /// <summary>A moment of play and the channels that sound in it.</summary>
    public class Scene
    {
        public string Name { get; set; } = string.Empty;
        public List<Channel> Channels { get; set; } = new();
    }

    /// <summary>How one library track plays in a scene; Volume runs from 0 to 1.</summary>
    public class Channel
    {
        /// <summary>The library Track's id; its file is looked up when the scene loads.</summary>
        public int TrackId { get; set; }
        public double Volume { get; set; } = 1;
        public bool IsLooping { get; set; }
        public bool FadeIn { get; set; }
        public bool FadeOut { get; set; }
        public bool AutoPlay { get; set; }
    }
}
