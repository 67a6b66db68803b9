// Stand-in for UnityEngine.RectTransformUtility, written for this project: headless, not Unity.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        /// <summary>For a screen-space canvas (cam null): the screen point relative to the rect's position.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }
}
