// Stand-in for UnityEngine.Canvas, written for this project: headless, not Unity.
namespace UnityEngine
{
    /// <summary>The root of a UI; screen-space in this stand-in.</summary>
    public class Canvas : Behaviour
    {
    }
}
