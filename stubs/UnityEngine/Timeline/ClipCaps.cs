// Stand-in for UnityEngine.Timeline.ClipCaps and ITimelineClipAsset, written for this project: headless, not Unity.
using System;

namespace UnityEngine.Timeline
{
    /// <summary>What a clip supports in the timeline editor.</summary>
    [Flags]
    public enum ClipCaps
    {
        Extrapolation = 1 << 1,
        ClipIn = 1 << 2,
        SpeedMultiplier = 1 << 3,
        Blending = 1 << 4
    }

    public interface ITimelineClipAsset
    {
        ClipCaps clipCaps { get; }
    }
}
