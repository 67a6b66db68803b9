// Stand-in for UnityEngine.Playables.FrameData, written for this project: headless, not Unity.
namespace UnityEngine.Playables
{
    public struct FrameData
    {
    }
}
