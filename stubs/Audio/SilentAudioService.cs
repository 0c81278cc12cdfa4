// Stand-in for the device's audio output, which does not exist here: each player keeps its state
// (volume, looping, playing) and plays nothing. Compiled into the app for this target.
namespace Resonance.Services
{
    /// <summary>Gives silent players that keep the state a real output would have.</summary>
    public class SilentAudioService : IAudioService
    {
        public IAudioPlayer CreatePlayer(string filePath) => new SilentAudioPlayer();
    }

    /// <summary>A player with no sound: Play and Stop only change its state.</summary>
    public class SilentAudioPlayer : IAudioPlayer
    {
        public double Volume { get; set; } = 1;

        public bool IsLooping { get; set; }

        public bool IsPlaying { get; private set; }

        public void Play() => IsPlaying = true;

        public void Stop() => IsPlaying = false;

        public void Dispose() => Stop();
    }
}
