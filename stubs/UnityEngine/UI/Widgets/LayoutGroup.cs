// Stand-in for UnityEngine.UI.LayoutGroup and HorizontalLayoutGroup, written for this project: headless, not Unity.
namespace UnityEngine.UI
{
    public abstract class LayoutGroup : Behaviour
    {
    }

    public class HorizontalLayoutGroup : LayoutGroup
    {
        public float spacing;

        /// <summary>While enabled, each frame: the active children side by side from x = 0, each after the previous one's width and the spacing.</summary>
        private void LateUpdate()
        {
            float x = 0f;
            for (int i = 0; i < transform.childCount; i++)
            {
                if (transform.GetChild(i) is not RectTransform child || !child.gameObject.activeSelf) continue;
                child.anchoredPosition = new Vector2(x, 0f);
                x += child.sizeDelta.x + spacing;
            }
        }
    }
}
