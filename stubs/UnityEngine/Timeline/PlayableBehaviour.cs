// Stand-in for UnityEngine.Playables.IPlayableBehaviour and PlayableBehaviour, written for this project: headless, not Unity.
namespace UnityEngine.Playables
{
    /// <summary>
    /// Unity's interface also declares OnGraphStop, OnBehaviourPlay, OnBehaviourPause, PrepareFrame
    /// and OnPlayableCreate.
    /// </summary>
    public interface IPlayableBehaviour
    {
        void OnGraphStart(Playable playable);

        void OnPlayableDestroy(Playable playable);

        void ProcessFrame(Playable playable, FrameData info, object playerData);
    }

    public abstract class PlayableBehaviour : IPlayableBehaviour
    {
        public virtual void OnGraphStart(Playable playable)
        {
        }

        public virtual void OnPlayableDestroy(Playable playable)
        {
        }

        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
        }
    }
}
