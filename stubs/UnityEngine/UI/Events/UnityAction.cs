// Stand-in for UnityEngine.Events.UnityAction, written for this project: headless, not Unity.
namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);
}
