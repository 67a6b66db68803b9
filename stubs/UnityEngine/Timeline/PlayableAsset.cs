// Stand-in for UnityEngine.Playables.PlayableAsset, written for this project: headless, not Unity.
namespace UnityEngine.Playables
{
    public abstract class PlayableAsset : ScriptableObject
    {
        /// <summary>Builds this asset's playable in graph for owner.</summary>
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);

        /// <summary>Seconds the asset lasts; infinite unless the asset knows its length.</summary>
        public virtual double duration => double.PositiveInfinity;
    }
}
