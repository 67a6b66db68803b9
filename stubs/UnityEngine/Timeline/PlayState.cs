// Stand-in for UnityEngine.Playables.PlayState, written for this project: headless, not Unity.
namespace UnityEngine.Playables
{
    public enum PlayState
    {
        Paused,
        Playing
    }
}
