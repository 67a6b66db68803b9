// Stand-in for UnityEngine.Audio.AudioMixer, written for this project: headless, not Unity.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _parameters = new Dictionary<string, float>();

        /// <summary>The host makes the mixer asset.</summary>
        public AudioMixer()
        {
        }

        public bool SetFloat(string name, float value)
        {
            _parameters[name] = value;
            return true;
        }

        /// <summary>False when the parameter was never set.</summary>
        public bool GetFloat(string name, out float value) => _parameters.TryGetValue(name, out value);
    }
}
