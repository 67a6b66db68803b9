// Stand-in for UnityEngine.Timeline.TimelineClip, written for this project: headless, not Unity.
namespace UnityEngine.Timeline
{
    /// <summary>A clip on a track: its PlayableAsset, placed at start for duration seconds.</summary>
    public class TimelineClip
    {
        internal TimelineClip()
        {
        }

        public double start { get; set; }

        public double duration { get; set; }

        public double end => start + duration;

        public Object asset { get; set; }

        public string displayName { get; set; }
    }
}
