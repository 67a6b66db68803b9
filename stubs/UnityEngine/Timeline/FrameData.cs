// Stand-in for UnityEngine.Playables.FrameData, written for this project: headless, not Unity.
namespace UnityEngine.Playables
{
    public struct FrameData
    {
        internal FrameData(float deltaTime)
        {
            this.deltaTime = deltaTime;
        }

        /// <summary>Seconds the graph advanced this frame.</summary>
        public float deltaTime { get; }
    }
}
