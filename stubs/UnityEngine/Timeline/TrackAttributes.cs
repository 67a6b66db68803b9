// Stand-in for the UnityEngine.Timeline track attributes (TrackColor, TrackClipType, TrackBindingType),
// written for this project: headless, not Unity.
using System;

namespace UnityEngine.Timeline
{
    /// <summary>The colour of the track in the timeline editor.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TrackColorAttribute : Attribute
    {
        public TrackColorAttribute(float r, float g, float b)
        {
            color = new Color(r, g, b);
        }

        public Color color { get; }
    }

    /// <summary>A clip asset type the track accepts; TrackAsset.CreateClip refuses others.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class TrackClipTypeAttribute : Attribute
    {
        public TrackClipTypeAttribute(Type clipClass)
        {
            inspectedType = clipClass;
        }

        public readonly Type inspectedType;
    }

    /// <summary>The type of object the track is bound to (its PlayableDirector binding).</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TrackBindingTypeAttribute : Attribute
    {
        public TrackBindingTypeAttribute(Type type)
        {
            this.type = type;
        }

        public readonly Type type;
    }
}
