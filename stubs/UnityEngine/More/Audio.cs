// Stand-in for the Unity engine (UnityEngine: AudioSource, AudioListener): only the members the game calls. No sound: a source keeps its state and plays for its clip's length on the simulated clock.
namespace UnityEngine
{
    public partial class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    public partial class AudioSource : Behaviour
    {
        float startedAt = float.NaN, pausedAt = float.NaN;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;

        static float Now => Time.realtimeSinceStartup;
        public bool isPlaying
        {
            get
            {
                if (float.IsNaN(startedAt) || !float.IsNaN(pausedAt) || clip == null || Now < startedAt) return false;
                return loop || Now - startedAt < clip.length;
            }
        }

        public void Play() { startedAt = Now; pausedAt = float.NaN; }
        public void PlayDelayed(float delay) { startedAt = Now + delay; pausedAt = float.NaN; }
        public void Stop() { startedAt = float.NaN; pausedAt = float.NaN; }
        public void Pause() { if (float.IsNaN(pausedAt)) pausedAt = Now; }
        public void UnPause() { if (!float.IsNaN(pausedAt)) { startedAt += Now - pausedAt; pausedAt = float.NaN; } }
        public void PlayOneShot(AudioClip clip) { }
    }
}
