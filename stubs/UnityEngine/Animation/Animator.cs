// Stand-in for UnityEngine.Animator, written for this project: headless, not Unity.
// Plays the states of its RuntimeAnimatorController: a trigger plays its state from the start, the state's
// animation events go to this GameObject with SendMessage as its time crosses them, and at its end the
// animator returns to the default state, which loops.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        private static readonly Dictionary<int, string> HashNames = new Dictionary<int, string>();

        private RuntimeAnimatorController _controller;
        [NonSerialized] private RuntimeAnimatorController.State _state;
        [NonSerialized] private float _time;
        [NonSerialized] private bool _justEntered;
        [NonSerialized] private int _entries;
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => _controller;
            set
            {
                if (ReferenceEquals(_controller, value)) return;
                _controller = value;
                if (_controller) Enter(_controller.DefaultState());
                else Enter(null);
            }
        }

        /// <summary>Host-side, for the inspector: the name of the state playing now (null without a controller).</summary>
        public string CurrentStateName => _controller && _state != null ? _state.name : null;

        public static int StringToHash(string name)
        {
            // FNV-1a over the characters: stable across runs.
            unchecked
            {
                uint hash = 2166136261;
                foreach (char c in name ?? "")
                {
                    hash ^= c;
                    hash *= 16777619;
                }
                int id = (int)hash;
                HashNames[id] = name;
                return id;
            }
        }

        public void SetTrigger(string name)
        {
            if (!_controller) return;
            RuntimeAnimatorController.State state = _controller.FindState(name);
            if (state != null) Enter(state);
        }

        public void SetTrigger(int id)
        {
            if (HashNames.TryGetValue(id, out string name)) SetTrigger(name);
        }

        public void SetBool(string name, bool value) => _bools[name] = value;

        public void SetFloat(string name, float value) => _floats[name] = value;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (layerIndex != 0)
            {
                Debug.LogError($"Invalid Layer Index '{layerIndex}'");
                return default;
            }
            if (!_controller || _state == null) return default;
            return new AnimatorStateInfo(_state.name, _state.length > 0f ? _time / _state.length : 1f);
        }

        private bool IsDefault(RuntimeAnimatorController.State state) => _controller && state.name == _controller.defaultState;

        private void Enter(RuntimeAnimatorController.State state)
        {
            _state = state;
            _time = 0f;
            _justEntered = true;
            _entries++;
        }

        // An animator coming back on starts again from its default state.
        private void OnEnable()
        {
            if (_controller) Enter(_controller.DefaultState());
        }

        private void Update()
        {
            if (!_controller || _state == null) return;
            RuntimeAnimatorController.State state = _state;
            int entry = _entries;
            float from = _time;
            float to = _time + Time.deltaTime;
            bool inclusive = _justEntered;
            _justEntered = false;
            _time = to;

            if (IsDefault(state))
            {
                // The default state loops: each event fires once per lap.
                if (state.length <= 0f) return;
                int firstLap = (int)Math.Floor(from / state.length);
                int lastLap = (int)Math.Floor(to / state.length);
                for (int lap = firstLap; lap <= lastLap; lap++)
                    foreach ((float time, string method) e in state.events)
                    {
                        float at = lap * state.length + e.time;
                        if ((inclusive ? at >= from : at > from) && at <= to && !Send(e.method, entry)) return;
                    }
                return;
            }

            bool ended = to >= state.length;
            foreach ((float time, string method) e in state.events)
                if ((inclusive ? e.time >= from : e.time > from) && (ended || e.time <= to) && !Send(e.method, entry)) return;
            if (ended) Enter(_controller.DefaultState());
        }

        // Sends one animation event; false once a receiver has moved the animator to another state.
        private bool Send(string method, int entry)
        {
            gameObject.SendMessage(method);
            return entry == _entries && this;
        }
    }
}
