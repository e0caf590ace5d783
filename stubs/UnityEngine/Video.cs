// Part of the stand-in for the Unity engine (not Unity itself): video playback, written from the calls
// the game scripts make. No picture is shown; the end of the clip is reached by Time.time.
namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        // Length in seconds (Unity reads it from the asset; the stand-in lets the scene set it).
        public double length { get; set; }
    }

    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        private float startTime;

        public VideoClip clip { get; set; }
        public bool isPlaying { get; private set; }

        // Raised once when the clip has played to its end (on the next frame when there is no clip).
        public event EventHandler loopPointReached;

        public void Play()
        {
            isPlaying = true;
            startTime = Time.time;
        }

        private void Update()
        {
            if (!isPlaying) return;
            if (clip != null && Time.time - startTime < clip.length) return;
            isPlaying = false;
            loopPointReached?.Invoke(this);
        }
    }
}
