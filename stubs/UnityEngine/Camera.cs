// Stand-in for the Unity engine (UnityEngine.Camera): an orthographic camera that maps world points to screen pixels; renders nothing.
namespace UnityEngine {
    /// <summary>
    /// An orthographic camera looking down the z axis: its x,y sit at the screen centre and
    /// orthographicSize world units span half the screen height.
    /// </summary>
    public class Camera : Behaviour {
        /// <summary> Half the height of the view, in world units. </summary>
        public float orthographicSize { get; set; } = 5f;

        /// <summary> The enabled camera on the object tagged "MainCamera", or null. </summary>
        public static Camera main {
            get {
                var go = GameObject.FindGameObjectWithTag("MainCamera");
                if (go == null) return null;
                var camera = go.GetComponent<Camera>();
                return camera != null && camera.enabled ? camera : null;
            }
        }

        /// <summary> Screen pixels (origin bottom left); z is the distance in front of the camera. </summary>
        public Vector3 WorldToScreenPoint(Vector3 position) {
            var eye = transform.position;
            float pixelsPerUnit = Screen.height / 2f / orthographicSize;
            return new Vector3(
                Screen.width / 2f + (position.x - eye.x) * pixelsPerUnit,
                Screen.height / 2f + (position.y - eye.y) * pixelsPerUnit,
                position.z - eye.z);
        }
    }
}
