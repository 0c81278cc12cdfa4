namespace Resonance.Services
{
    /// <summary>The device's audio output, behind an interface since each platform plays sound its own way.</summary>
    public interface IAudioService
    {
        /// <summary>A stopped player for the audio file at <paramref name="filePath"/>.</summary>
        IAudioPlayer CreatePlayer(string filePath);
    }

    /// <summary>Plays one file; the mixer's channels each hold one.</summary>
    public interface IAudioPlayer : IDisposable
    {
        /// <summary>From 0 (silent) to 1 (full).</summary>
        double Volume { get; set; }

        bool IsLooping { get; set; }

        bool IsPlaying { get; }

        void Play();

        void Stop();
    }
}
