// Stand-in for UnityEngine.EventSystems.PointerEventData, written for this project: headless, not Unity.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }
}
