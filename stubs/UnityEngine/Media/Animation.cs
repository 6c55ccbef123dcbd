// Stand-in for the Unity engine's legacy animation (AnimationClip, Animation, AnimationState, WrapMode),
// written from the callers: clips are blank placeholders with a name and a length; states keep time,
// weight fades, layers and wrap modes, advanced once a frame by the player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object
    {
        public float length;
        public WrapMode wrapMode;
        public AnimationClip() { }
        public AnimationClip(string name, float length, WrapMode wrapMode = WrapMode.Default)
        {
            this.name = name;
            this.length = length;
            this.wrapMode = wrapMode;
        }
    }

    [Serializable]
    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public int layer;
        public bool enabled;
        public float speed = 1f, time;
        public WrapMode wrapMode;
        float _weight, _target, _rate;
        bool _stopAtZero;

        public float weight { get => _weight; set => _weight = _target = value; }
        public float length => clip ? clip.length : 0f;
        public float normalizedTime
        {
            get => length > 0 ? time / length : 0f;
            set => time = value * length;
        }
        public static implicit operator bool(AnimationState s) => s != null;

        internal void Fade(float target, float fadeLength, bool stop)
        {
            enabled = true;
            _target = target;
            _stopAtZero = stop;
            _rate = fadeLength > 0 ? Mathf.Abs(target - _weight) / fadeLength : float.PositiveInfinity;
            if (fadeLength <= 0) Step(0);
        }
        internal void Stop() { enabled = false; time = 0; weight = 0; _stopAtZero = false; }
        internal void Step(float dt)
        {
            if (_weight != _target) _weight = float.IsInfinity(_rate) ? _target : Mathf.MoveTowards(_weight, _target, _rate * dt);
            if (_weight == 0 && _stopAtZero) Stop();
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;
        List<AnimationState> _states = new();
        List<int> _synced = new();
        bool _started;

        public AnimationState this[string name] => _states.Find(s => s.name == name);
        public bool isPlaying => _states.Any(s => s.enabled);
        public bool IsPlaying(string name) => this[name]?.enabled == true;
        public IEnumerator GetEnumerator() => _states.GetEnumerator();
        public AnimationClip GetClip(string name) => this[name]?.clip;

        public void AddClip(AnimationClip clip, string newName)
        {
            var s = this[newName];
            if (s == null) _states.Add(s = new AnimationState { name = newName });
            s.clip = clip;
        }

        public bool Play(PlayMode mode = PlayMode.StopSameLayer) => clip && Play(clip.name, mode);
        public bool Play(string name, PlayMode mode = PlayMode.StopSameLayer)
        {
            if (this[name] == null && clip && clip.name == name) AddClip(clip, name);
            return CrossFade(name, 0f, mode);
        }
        public bool CrossFade(string name, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer)
        {
            var s = this[name];
            if (s == null) return false;
            foreach (var o in _states)
                if (o != s && o.enabled && (mode == PlayMode.StopAll || o.layer == s.layer)) o.Fade(0, fadeLength, true);
            s.Fade(1, fadeLength, false);
            return true;
        }
        public void Blend(string name, float targetWeight = 1f, float fadeLength = 0.3f) => this[name]?.Fade(targetWeight, fadeLength, false);
        public void Stop() => _states.ForEach(s => s.Stop());
        public void Stop(string name) => this[name]?.Stop();
        public void Rewind() => _states.ForEach(s => s.time = 0);
        public void Rewind(string name) { var s = this[name]; if (s != null) s.time = 0; }
        /// <summary>
        /// Empty here, so nothing is sampled or applied, whereas Unity's Sample applies the current
        /// state of every clip to the object.
        /// </summary>
        public void Sample() { }
        public void SyncLayer(int layer) { if (!_synced.Contains(layer)) _synced.Add(layer); }

        void Advance(float dt)
        {
            if (!_started)
            {
                _started = true;
                if (playAutomatically && clip && !isPlaying) Play();
            }
            foreach (var layer in _synced)
            {
                var group = _states.Where(s => s.enabled && s.layer == layer && s.length > 0).ToList();
                float w = group.Sum(s => s.weight);
                if (group.Count == 0 || w <= 0) continue;
                float nt = group.OrderByDescending(s => s.weight).First().normalizedTime + dt * group.Sum(s => s.weight * s.speed / s.length) / w;
                foreach (var s in group) s.time = nt * s.length - dt * s.speed;
            }
            foreach (var s in _states.ToList())
            {
                s.Step(dt);
                if (!s.enabled) continue;
                s.time += dt * s.speed;
                var mode = s.wrapMode != WrapMode.Default ? s.wrapMode : s.clip && s.clip.wrapMode != WrapMode.Default ? s.clip.wrapMode : wrapMode;
                if ((mode == WrapMode.Default || mode == WrapMode.Once) && (s.time >= s.length || s.time < 0)) s.Stop();
            }
        }

        internal static void AdvanceAll(float dt)
        {
            foreach (var a in Object.Live<Animation>().ToList())
                if (a.enabled) a.Advance(dt);
        }
        internal static void ResetStatics() { }
    }
}
