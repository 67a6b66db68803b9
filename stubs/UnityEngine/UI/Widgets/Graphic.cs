// Stand-in for UnityEngine.UI.Graphic and Image, written for this project: headless, not Unity.
namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour
    {
        [field: SerializeField] public virtual Color color { get; set; } = Color.white;

        /// <summary>The assigned material; null when none is assigned.</summary>
        [field: SerializeField] public virtual Material material { get; set; }
    }

    public class Image : Graphic
    {
        [field: SerializeField] public Sprite sprite { get; set; }
    }
}
