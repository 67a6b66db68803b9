// Stand-in for UnityEngine.Playables.Playable, written for this project: headless, not Unity.
// A handle to a node of a PlayableGraph: its inputs with their weights, its local time and duration.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    internal sealed class PlayableNode
    {
        public readonly List<PlayableNode> inputs = new List<PlayableNode>();
        public readonly List<float> weights = new List<float>();
        public IPlayableBehaviour behaviour;
        public double time;
        public double duration = double.PositiveInfinity;
    }

    public struct Playable
    {
        internal readonly PlayableNode node;

        internal Playable(PlayableNode node)
        {
            this.node = node;
        }

        internal static Playable Create(PlayableGraph graph, int inputCount, IPlayableBehaviour behaviour = null)
        {
            var node = new PlayableNode { behaviour = behaviour };
            for (int i = 0; i < inputCount; i++)
            {
                node.inputs.Add(null);
                node.weights.Add(0f);
            }
            graph.Add(node);
            return new Playable(node);
        }

        private PlayableNode Node => node ?? throw new InvalidOperationException("The playable is not valid.");

        public int GetInputCount() => Node.inputs.Count;

        public Playable GetInput(int inputIndex) => new Playable(Node.inputs[inputIndex]);

        public float GetInputWeight(int inputIndex) => Node.weights[inputIndex];

        public double GetTime() => Node.time;

        public double GetDuration() => Node.duration;

        /// <summary>
        /// Unity exposes SetInputWeight, SetTime and SetDuration publicly as PlayableExtensions
        /// methods; here only this assembly can call them.
        /// </summary>
        internal void SetInputWeight(int inputIndex, float weight) => Node.weights[inputIndex] = weight;

        internal void SetTime(double time) => Node.time = time;

        internal void SetDuration(double duration) => Node.duration = duration;

        // Plugs source into input slot inputIndex, adding slots up to it if needed.
        internal void ConnectInput(int inputIndex, Playable source, float weight)
        {
            while (Node.inputs.Count <= inputIndex)
            {
                Node.inputs.Add(null);
                Node.weights.Add(0f);
            }
            Node.inputs[inputIndex] = source.node;
            Node.weights[inputIndex] = weight;
        }

        internal IPlayableBehaviour behaviour => node?.behaviour;
    }
}
