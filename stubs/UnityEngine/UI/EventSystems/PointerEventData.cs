// Stand-in for UnityEngine.EventSystems.PointerEventData, written for this project: headless, not Unity.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        /// <summary>Screen position of the pointer.</summary>
        public Vector2 position;

        public PointerEventData()
        {
        }

        public PointerEventData(Vector2 position)
        {
            this.position = position;
        }
    }
}
