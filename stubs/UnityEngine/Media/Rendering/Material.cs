// Stand-in for UnityEngine.Material, written for this project: headless, not Unity.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<int, Color> _colors = new Dictionary<int, Color>();
        private readonly Dictionary<int, float> _floats = new Dictionary<int, float>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Shader shader { get; set; }

        public void SetColor(int nameID, Color value) => _colors[nameID] = value;

        public void SetFloat(int nameID, float value) => _floats[nameID] = value;

        /// <summary>The float set for the property, or 0 when none was set.</summary>
        public float GetFloat(int nameID) => _floats.TryGetValue(nameID, out float value) ? value : 0f;
    }
}
