// Stand-in for UnityEngine.Gizmos, written for this project: headless, not Unity. Gizmos are editor drawing: nothing is drawn at run time.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }
}
