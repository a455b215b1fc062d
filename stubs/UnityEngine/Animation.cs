// Stand-in for Unity's legacy Animation: named clip states whose time advances with game time, with wrap modes, cross-fades and queued clips (nothing is posed).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity's WrapMode also has PingPong (4) and Clamp (the same value as Once), but this stub's
    /// WrapMode has neither.
    /// </summary>
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    public class AnimationClip : Object
    {
        /// <summary>
        /// A clip here lasts 1 second unless its length is set by hand, whereas in Unity length is
        /// read-only and comes from the clip's keyframes.
        /// </summary>
        public float length { get; set; } = 1f;
        public WrapMode wrapMode;
    }

    public class AnimationState
    {
        internal Animation owner;
        internal float fadeTo = -1f, fadeRate;
        internal bool stopWhenFaded;
        public AnimationClip clip;
        public string name;
        public bool enabled;
        public int layer;
        public float speed = 1f, time, weight;
        public WrapMode wrapMode;
        public float length { get { return clip != null ? clip.length : 0f; } }

        internal AnimationState Copy(Animation o)
        {
            var c = (AnimationState)MemberwiseClone();
            c.owner = o;
            return c;
        }

        // Unity's fallback: the state's mode, else the component's, else the clip's, else Once.
        internal WrapMode Mode
        {
            get
            {
                if (wrapMode != WrapMode.Default) return wrapMode;
                if (owner.wrapMode != WrapMode.Default) return owner.wrapMode;
                return clip != null && clip.wrapMode != WrapMode.Default ? clip.wrapMode : WrapMode.Once;
            }
        }
    }

    public class Animation : Behaviour
    {
        // States live in a holder that knows its component, so a field-by-field copy of the
        // component (Instantiate) gets its own states instead of sharing the original's.
        sealed class Store
        {
            public Animation owner;
            public bool wasLive;
            public List<AnimationState> states = new List<AnimationState>();
            public List<(string name, float fade, PlayMode mode)> queue = new List<(string, float, PlayMode)>();
        }

        Store store;
        public AnimationClip clip;
        public WrapMode wrapMode;
        public bool playAutomatically = true;

        static Animation() { Engine.Updating += Tick; }

        List<AnimationState> States
        {
            get
            {
                if (store == null || !ReferenceEquals(store.owner, this))
                {
                    var n = new Store { owner = this };
                    if (store != null)
                        foreach (var s in store.states) n.states.Add(s.Copy(this));
                    store = n;
                }
                return store.states;
            }
        }

        public AnimationState this[string name]
        {
            get
            {
                foreach (var s in States) if (s.name == name) return s;
                return null;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            RemoveClip(newName);
            States.Add(new AnimationState { owner = this, clip = clip, name = newName });
        }

        public void RemoveClip(string name) { States.RemoveAll(s => s.name == name); }

        public bool isPlaying { get { foreach (var s in States) if (s.enabled) return true; return false; } }

        public bool IsPlaying(string name) { var s = this[name]; return s != null && s.enabled; }

        public bool Play(PlayMode mode = PlayMode.StopSameLayer)
        {
            if (clip == null) return false;
            foreach (var s in States) if (s.clip == clip) return Play(s.name, mode);
            return Play(clip.name, mode);
        }

        public bool Play(string name, PlayMode mode = PlayMode.StopSameLayer)
        {
            var s = this[name];
            if (s == null) return false;
            StopOthers(s, mode, 0f);
            s.enabled = true;
            s.weight = 1f;
            s.fadeTo = -1f;
            return true;
        }

        public void CrossFade(string name, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer)
        {
            var s = this[name];
            if (s == null) return;
            StopOthers(s, mode, fadeLength);
            s.enabled = true;
            Fade(s, 1f, fadeLength, false);
        }

        /// <summary>
        /// Unity returns a duplicate state made for the queued play, but this stub returns the
        /// named state itself, or null when no clip has that name. In CompleteOthers mode it queues
        /// the name even when no clip has it.
        /// </summary>
        public AnimationState CrossFadeQueued(string name, float fadeLength = 0.3f, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer)
        {
            if (queue == QueueMode.PlayNow) CrossFade(name, fadeLength, mode);
            else { _ = States; store.queue.Add((name, fadeLength, mode)); }
            return this[name];
        }

        public void Stop(string name) { var s = this[name]; if (s != null) StopState(s); }

        void StopOthers(AnimationState s, PlayMode mode, float fade)
        {
            foreach (var o in States)
                if (o != s && o.enabled && (mode == PlayMode.StopAll || o.layer == s.layer))
                    Fade(o, 0f, fade, true);
        }

        static void Fade(AnimationState s, float to, float length, bool stop)
        {
            if (length <= 0f)
            {
                s.weight = to;
                s.fadeTo = -1f;
                if (stop) StopState(s);
                return;
            }
            s.fadeTo = to;
            s.fadeRate = 1f / length;
            s.stopWhenFaded = stop;
        }

        static void StopState(AnimationState s)
        {
            s.enabled = false;
            s.time = 0f;
            s.weight = 0f;
            s.fadeTo = -1f;
        }

        static void Tick()
        {
            float dt = Time.deltaTime;
            foreach (var root in Engine.Roots())
                foreach (var a in root.GetComponentsInChildren<Animation>(true))
                    a.Advance(dt);
        }

        // Time grows without bound for Loop and ClampForever, as Unity's AnimationState.time does;
        // a Once clip stops and rewinds at its end.
        void Advance(float dt)
        {
            bool live = enabled && gameObject.activeInHierarchy;
            _ = States;
            if (live && !store.wasLive && playAutomatically && clip != null && !isPlaying) Play();
            store.wasLive = live;
            if (!live) return;
            foreach (var s in States.ToArray())
            {
                if (!s.enabled) continue;
                s.time += dt * s.speed;
                if (s.fadeTo >= 0f)
                {
                    float step = s.fadeRate * dt;
                    s.weight = Math.Abs(s.fadeTo - s.weight) <= step ? s.fadeTo : s.weight + Math.Sign(s.fadeTo - s.weight) * step;
                    if (s.weight == s.fadeTo)
                    {
                        s.fadeTo = -1f;
                        if (s.stopWhenFaded) { StopState(s); continue; }
                    }
                }
                if (s.Mode == WrapMode.Once && (s.speed >= 0f ? s.time >= s.length : s.time <= 0f)) StopState(s);
            }
            if (store.queue.Count > 0 && !Busy())
            {
                var q = store.queue[0];
                store.queue.RemoveAt(0);
                CrossFade(q.name, q.fade, q.mode);
            }
        }

        // A queued clip waits for every playing clip to end; a clamped clip past its end counts as ended.
        bool Busy()
        {
            foreach (var s in States)
                if (s.enabled && !(s.stopWhenFaded && s.fadeTo >= 0f) && !(s.Mode == WrapMode.ClampForever && s.time >= s.length))
                    return true;
            return false;
        }
    }
}
