// Stand-in for UnityEngine.Animation, AnimationState, AnimationClip, Animator, AnimatorStateInfo
// and RuntimeAnimatorController (Unity engine). Nothing moves: each keeps what is
// played or set on it and reports it back.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>An animation clip, known by name.</summary>
    public class AnimationClip : Object
    {
    }

    /// <summary>The playback state of one clip of an Animation.</summary>
    public class AnimationState
    {
        private float _speed = 1f;

        public string name { get; internal set; }
        public float speed { get { return _speed; } set { _speed = value; } }
        public float time { get; set; }
        /// <summary>True while this clip is the one playing.</summary>
        public bool enabled { get; set; }
    }

    /// <summary>
    /// Plays clips by name. A state exists for each clip name used; Play makes a clip the playing one
    /// and isPlaying true from then on.
    /// </summary>
    public class Animation : Behaviour, IEnumerable
    {
        private readonly List<AnimationState> _states = new List<AnimationState>();

        /// <summary>The default clip, played by Play().</summary>
        public AnimationClip clip { get; set; }

        public bool isPlaying { get; private set; }

        /// <summary>The state of the named clip (made on first use).</summary>
        public AnimationState this[string name] { get { return State(name); } }

        /// <summary>Plays the default clip; false when there is none.</summary>
        public bool Play()
        {
            return clip != null && Play(clip.name);
        }

        /// <summary>Makes the named clip the playing one, from its start.</summary>
        public bool Play(string animation)
        {
            AnimationState playing = State(animation);
            foreach (AnimationState state in _states)
                state.enabled = state == playing;
            playing.time = 0f;
            isPlaying = true;
            return true;
        }

        /// <summary>Plays the named clip after the current one; with nothing playing, plays it now.</summary>
        public AnimationState PlayQueued(string animation)
        {
            if (!isPlaying)
                Play(animation);
            return State(animation);
        }

        public IEnumerator GetEnumerator()
        {
            // The default clip always has a state.
            if (clip != null)
                State(clip.name);
            return _states.ToArray().GetEnumerator();
        }

        private AnimationState State(string name)
        {
            foreach (AnimationState state in _states)
            {
                if (state.name == name)
                    return state;
            }
            AnimationState added = new AnimationState { name = name };
            _states.Add(added);
            return added;
        }
    }

    /// <summary>An animator controller asset, known by name.</summary>
    public class RuntimeAnimatorController : Object
    {
    }

    /// <summary>The state an Animator layer is in.</summary>
    public struct AnimatorStateInfo
    {
        internal string stateName;

        /// <summary>True when the state is the named one.</summary>
        public bool IsName(string name) { return stateName == name; }
    }

    /// <summary>
    /// Runs a state machine in Unity; here it keeps the state played, the parameters and triggers set
    /// (triggers read back as true through GetBool), speed and playback mode.
    /// </summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        private float _speed = 1f;
        private string _state;

        public float speed { get { return _speed; } set { _speed = value; } }
        /// <summary>True between StartPlayback and StopPlayback.</summary>
        public bool isInPlayback { get; private set; }

        public void Play(string stateName) { _state = stateName; }

        /// <summary>Plays a state given by hash; the state then has no name.</summary>
        public void Play(int stateNameHash, int layer, float normalizedTime) { _state = null; }

        public void SetTrigger(string name) { _bools[name] = true; }
        public void SetBool(string name, bool value) { _bools[name] = value; }
        public bool GetBool(string name) { bool v; return _bools.TryGetValue(name, out v) && v; }

        public void StartPlayback() { isInPlayback = true; }
        public void StopPlayback() { isInPlayback = false; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { stateName = _state };
        }
    }
}
