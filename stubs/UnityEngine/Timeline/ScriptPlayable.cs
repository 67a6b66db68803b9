// Stand-in for UnityEngine.Playables.ScriptPlayable<T>, written for this project: headless, not Unity.
// A playable node driven by a PlayableBehaviour of type T.
using System;

namespace UnityEngine.Playables
{
    public struct ScriptPlayable<T> where T : class, IPlayableBehaviour, new()
    {
        private readonly PlayableNode _node;

        private ScriptPlayable(PlayableNode node)
        {
            _node = node;
        }

        /// <summary>
        /// Unity also offers an overload that copies a template behaviour; this stub only builds a
        /// fresh T with new T().
        /// </summary>
        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0) =>
            new ScriptPlayable<T>(Playable.Create(graph, inputCount, new T()).node);

        public T GetBehaviour() =>
            (_node ?? throw new InvalidOperationException("The playable is not valid.")).behaviour as T;

        public static implicit operator Playable(ScriptPlayable<T> playable) => new Playable(playable._node);

        public static explicit operator ScriptPlayable<T>(Playable playable)
        {
            if (playable.node != null && !(playable.node.behaviour is T))
                throw new InvalidCastException(
                    $"Can't cast a playable of {playable.node.behaviour?.GetType().Name ?? "no behaviour"} to ScriptPlayable<{typeof(T).Name}>.");
            return new ScriptPlayable<T>(playable.node);
        }
    }
}
