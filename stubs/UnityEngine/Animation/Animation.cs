// Stand-in for the Unity engine (Animator, AnimatorStateInfo, Animation, AnimationState): parameters and the current state are kept, nothing animates.
// An Animation's clips are blank placeholders (no art), so each has a length of 0.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();
        private readonly HashSet<int> _triggers = new HashSet<int>();
        private AnimatorStateInfo _state = new AnimatorStateInfo(0, 0f);

        public float speed { get; set; } = 1f;

        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char c in name)
                {
                    hash = (hash ^ c) * 16777619;
                }
                return hash;
            }
        }

        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);

        public void SetBool(int id, bool value)
        {
            _bools[id] = value;
        }

        public bool GetBool(string name) => _bools.TryGetValue(StringToHash(name), out bool value) && value;

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));

        public void SetTrigger(int id)
        {
            _triggers.Add(id);
        }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            _state = new AnimatorStateInfo(stateNameHash, normalizedTime);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => _state;
    }

    public struct AnimatorStateInfo
    {
        internal AnimatorStateInfo(int hash, float normalizedTime)
        {
            shortNameHash = hash;
            this.normalizedTime = normalizedTime;
        }

        public int shortNameHash { get; }
        public float normalizedTime { get; }
        /// <summary>
        /// Fixed at 1 here whatever state plays, unlike Unity, which reports the current clip's
        /// length in seconds.
        /// </summary>
        public float length => 1f;

        public bool IsName(string name) => Animator.StringToHash(name) == shortNameHash;
    }

    public class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                // Any name gets a new state here, so the indexer never gives null, unlike Unity,
                // where a name with no clip gives null.
                if (!_states.TryGetValue(name, out AnimationState state))
                {
                    _states[name] = state = new AnimationState(name);
                }
                return state;
            }
        }

        public bool Play(string animation)
        {
            this[animation].enabled = true;
            return true;
        }
    }

    public class AnimationState
    {
        internal AnimationState(string name)
        {
            this.name = name;
        }

        public string name { get; }
        public bool enabled { get; set; }
        public float length => 0f;
    }
}
