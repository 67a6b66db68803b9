// Stand-in for UnityEngine.Shader, written for this project: headless, not Unity.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> Shaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, int> PropertyIds = new Dictionary<string, int>();

        private Shader(string name)
        {
            this.name = name;
        }

        /// <summary>The shader of that name; the same one each time.</summary>
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            lock (Shaders)
            {
                if (!Shaders.TryGetValue(name, out Shader shader) || !shader) Shaders[name] = shader = new Shader(name);
                return shader;
            }
        }

        /// <summary>A stable id per property name, for the lifetime of the process.</summary>
        public static int PropertyToID(string name)
        {
            lock (PropertyIds)
            {
                if (!PropertyIds.TryGetValue(name ?? "", out int id)) PropertyIds[name ?? ""] = id = PropertyIds.Count + 1;
                return id;
            }
        }
    }
}
