// Stand-in for UnityEngine.Light, written for this project: headless, not Unity.
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        [field: SerializeField] public float intensity { get; set; } = 1f;

        [field: SerializeField] public Color color { get; set; } = Color.white;
    }
}
