// Stand-in for UnityEngine.Sprite, written for this project: headless, not Unity (a sprite carries no image here).
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        /// <summary>The host makes sprite assets as blank placeholders; give them a name.</summary>
        public Sprite()
        {
        }
    }
}
