// Stands in for Unity's legacy Animation, AnimationState, AnimationClip and the Animator: clips play for their length in simulated time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        internal float m_Length = 0.5f;
        internal AnimationClip() { }
        public float length => m_Length;
        public bool legacy { get; set; }
    }

    public sealed class AnimationState
    {
        internal AnimationState(string name, AnimationClip clip) { this.name = name; this.clip = clip; }
        public string name { get; }
        public AnimationClip clip { get; }
        internal float length => clip != null ? clip.length : 0;
        public float time { get; set; }
        public float speed { get; set; } = 1;
        public float weight { get; set; }
        public bool enabled { get; set; }

        public float normalizedTime
        {
            get => length > 0 ? time / length : 0;
            set => time = value * length;
        }

        // Moves the state on; a clip that runs past its end (or its start, playing backwards) stops and rewinds.
        internal void Advance(float dt)
        {
            if (!enabled) return;
            time += dt * speed;
            // Every clip stops and rewinds at its end as if its wrap mode were Once; Unity keeps
            // playing a clip whose wrap mode is Loop.
            if (speed >= 0 ? time >= length : time <= 0)
            {
                enabled = false;
                time = 0;
            }
        }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        internal List<AnimationClip> clips = new List<AnimationClip>();
        internal List<string> names = new List<string>();
        [NonSerialized] Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        AnimationClip m_Clip;

        internal override void Added()
        {
            // Unity's Animation starts with no clip, so its Play() fails until a clip is set; here
            // a blank clip named after the object, 0.5 seconds long, becomes the default, so
            // Play() succeeds.
            var blank = new AnimationClip { name = gameObject.name };
            AddClip(blank, blank.name);
            m_Clip = blank;
        }

        public AnimationClip clip
        {
            get => m_Clip;
            set
            {
                m_Clip = value;
                if (value != null && !names.Contains(value.name)) AddClip(value, value.name);
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            int i = names.IndexOf(newName);
            if (i >= 0) { clips[i] = clip; states.Remove(newName); }
            else { names.Add(newName); clips.Add(clip); }
        }

        public AnimationState this[string name]
        {
            get
            {
                if (states.TryGetValue(name, out var s)) return s;
                int i = names.IndexOf(name);
                return i < 0 ? null : states[name] = new AnimationState(name, clips[i]);
            }
        }

        IEnumerable<AnimationState> States()
        {
            foreach (var n in names.ToArray()) yield return this[n];
        }

        public IEnumerator GetEnumerator() => States().GetEnumerator();

        public bool isPlaying
        {
            get
            {
                foreach (var s in states.Values) if (s.enabled) return true;
                return false;
            }
        }

        public bool Play() => m_Clip != null && Play(m_Clip.name);

        public bool Play(string animation)
        {
            var state = this[animation];
            if (state == null)
            {
                Debug.LogError($"The animation state {animation} could not be played because it couldn't be found!");
                return false;
            }
            foreach (var s in States()) if (s != state) s.enabled = false;
            if (state.speed < 0 && state.time <= 0) state.time = state.length;
            state.enabled = true;
            state.weight = 1;
            return true;
        }

        public void Stop()
        {
            foreach (var s in States()) { s.enabled = false; s.time = 0; }
        }

        public void Rewind()
        {
            foreach (var s in States()) s.time = 0;
        }

        // No curves are kept, so sampling has nothing to apply.
        public void Sample() { }

        internal override void Tick(float dt)
        {
            foreach (var s in States()) s.Advance(dt);
        }
    }

    public sealed class Animator : Behaviour
    {
        internal string state;
        [NonSerialized] float time;
        // What the controller asset holds: a state's length and the method its clip's end event calls on the object's scripts.
        internal Dictionary<string, (float length, string method)> endEvents = new Dictionary<string, (float, string)>();

        public void Play(string stateName)
        {
            state = stateName;
            time = 0;
        }

        internal override void Tick(float dt)
        {
            // No transitions run and no events fire partway through: the method named for the
            // state is sent once, when time first passes its length, and the state then stays
            // unchanged until Play is called again.
            if (state == null || !endEvents.TryGetValue(state, out var e) || time > e.length || (time += dt) <= e.length) return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour b) StubEngine.Runtime.Send(b, e.method);
        }
    }
}
