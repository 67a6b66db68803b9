// Stand-in for UnityEngine.Playables.PlayableGraph, written for this project: headless, not Unity.
// The set of playable nodes a PlayableDirector builds when it plays.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public struct PlayableGraph
    {
        private readonly List<PlayableNode> _nodes;

        private PlayableGraph(List<PlayableNode> nodes)
        {
            _nodes = nodes;
        }

        internal static PlayableGraph Create() => new PlayableGraph(new List<PlayableNode>());

        internal bool IsSame(PlayableGraph other) => ReferenceEquals(_nodes, other._nodes);

        internal void Add(PlayableNode node) =>
            (_nodes ?? throw new InvalidOperationException("The PlayableGraph is not valid.")).Add(node);

        // Every node made in this graph, in order of creation.
        internal IEnumerable<Playable> Playables()
        {
            foreach (PlayableNode node in (_nodes ?? new List<PlayableNode>()).ToArray())
                yield return new Playable(node);
        }
    }
}
