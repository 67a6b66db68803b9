// Stand-in for UnityEngine.AudioClip, written for this project: headless, not Unity.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private AudioClip()
        {
        }

        /// <summary>Length in seconds.</summary>
        public float length { get; private set; }

        /// <summary>A clip of lengthSamples samples per channel at frequency Hz; it lasts lengthSamples / frequency seconds.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
        }
    }
}
