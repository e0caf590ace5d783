// Part of the stand-in for the Unity engine (not Unity itself): audio components, written from the
// calls the game scripts make. No sound comes out; playback state follows Time.time.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private bool started;
        private float startTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        // Playing from Play() until the clip's length has passed (for ever when looping).
        public bool isPlaying =>
            started && clip != null && (loop || Time.time - startTime < clip.length);

        public void Play()
        {
            started = clip != null;
            startTime = Time.time;
        }

        public void Stop() { started = false; }
    }

    public class AudioListener : Behaviour
    {
    }
}

namespace UnityEngine.Audio
{
    // Placeholder: the scripts only write `using UnityEngine.Audio;`.
    internal class AudioNamespacePlaceholder { }
}
