// Stand-in for UnityEngine.Camera, written for this project: headless, not Unity. Nothing is drawn;
// the camera keeps its place and turns screen points into rays over a fixed screen of Screen.width x Screen.height.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        /// <summary>The enabled camera of an active object.</summary>
        public static Camera main => Engine.SceneObjects.ToArray()
            .Where(go => go.activeInHierarchy)
            .Select(go => go.GetComponent<Camera>())
            .FirstOrDefault(c => c != null && c.enabled);

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float tan = Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float aspect = (float)Screen.width / Screen.height;
            float x = (2f * pos.x / Screen.width - 1f) * tan * aspect;
            float y = (2f * pos.y / Screen.height - 1f) * tan;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1f));
        }
    }
}
