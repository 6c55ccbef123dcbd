// Stand-in for the Unity engine's AudioClip and AudioSource, written from the callers: nothing is heard;
// a source keeps its clip, volume and play state, and a non-looping clip stops once its length has played.
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
        public AudioClip() { }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, time;
        public bool loop, playOnAwake = true;
        public bool isPlaying { get; private set; }
        bool _woke;

        public void Play()
        {
            if (!clip || !enabled || !gameObject.activeInHierarchy) return;
            time = 0;
            isPlaying = true;
        }
        public void Stop() { isPlaying = false; time = 0; }
        public void Pause() => isPlaying = false;

        internal static void AdvanceAll(float dt)
        {
            foreach (var s in Object.Live<AudioSource>().ToList())
            {
                if (!s._woke) { s._woke = true; if (s.playOnAwake) s.Play(); }
                if (!s.isPlaying) continue;
                if (!s.clip) { s.Stop(); continue; }
                s.time += dt * s.pitch;
                if (s.time < s.clip.length) continue;
                if (s.loop && s.clip.length > 0) s.time %= s.clip.length;
                else s.Stop();
            }
        }
    }
}
