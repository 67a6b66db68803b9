// Stand-in for UnityEngine.Video.VideoClip, written for this project: headless, not Unity.
namespace UnityEngine.Video
{
    public sealed class VideoClip : Object
    {
        /// <summary>The host makes the clip asset.</summary>
        public VideoClip(string name, double length)
        {
            this.name = name;
            this.length = length;
        }

        /// <summary>Length in seconds.</summary>
        public double length { get; }
    }
}
