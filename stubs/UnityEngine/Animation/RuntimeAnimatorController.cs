// Stand-in for UnityEngine.RuntimeAnimatorController, written for this project: headless, not Unity.
// The host builds it in code: a default state that loops, and states reached by a trigger of the same name,
// each with a length and animation events (a method name sent at a time).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        internal sealed class State
        {
            public string name;
            public float length;
            public (float time, string method)[] events;
        }

        private readonly Dictionary<string, State> _states = new Dictionary<string, State>();

        internal string defaultState { get; }

        public RuntimeAnimatorController(string name, string defaultState = "Idle")
        {
            this.name = name;
            this.defaultState = defaultState;
        }

        /// <summary>Host-side: adds the state a trigger plays (its name is the trigger's), with its length and animation events.</summary>
        public RuntimeAnimatorController AddState(string trigger, float length, params (float time, string method)[] events)
        {
            if (string.IsNullOrEmpty(trigger)) throw new ArgumentException("A state needs a trigger name.", nameof(trigger));
            _states[trigger] = new State
            {
                name = trigger,
                length = length,
                events = (events ?? Array.Empty<(float, string)>()).OrderBy(e => e.time).ToArray()
            };
            return this;
        }

        internal State FindState(string trigger) => trigger != null && _states.TryGetValue(trigger, out State s) ? s : null;

        internal State DefaultState() =>
            FindState(defaultState) ?? new State { name = defaultState, length = 1f, events = Array.Empty<(float, string)>() };
    }
}
