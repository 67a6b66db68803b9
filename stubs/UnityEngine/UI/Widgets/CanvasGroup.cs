// Stand-in for UnityEngine.CanvasGroup, written for this project: headless, not Unity.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        [field: SerializeField] public float alpha { get; set; } = 1f;

        [field: SerializeField] public bool interactable { get; set; } = true;

        [field: SerializeField] public bool blocksRaycasts { get; set; } = true;

        /// <summary>False when an enabled CanvasGroup on go or any parent has interactable or blocksRaycasts off.</summary>
        internal static bool AllowsInteraction(GameObject go) => AllGroups(go, g => g.interactable && g.blocksRaycasts);

        /// <summary>False when an enabled CanvasGroup on go or any parent has blocksRaycasts off.</summary>
        internal static bool AllowsRaycasts(GameObject go) => AllGroups(go, g => g.blocksRaycasts);

        private static bool AllGroups(GameObject go, System.Func<CanvasGroup, bool> allows)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.gameObject.GetComponents<CanvasGroup>())
                    if (group.enabled && !allows(group)) return false;
            }
            return true;
        }
    }
}
