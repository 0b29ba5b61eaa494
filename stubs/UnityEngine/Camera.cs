// Stand-in for UnityEngine.Camera (Unity engine): a perspective projection from the
// camera's transform onto the full screen (Screen.width x Screen.height); the camera looks along +Z.
using System;

namespace UnityEngine
{
    /// <summary>Projects between world, viewport (0..1) and screen (pixel) space; draws nothing.</summary>
    public class Camera : Behaviour
    {
        private float _fieldOfView = 60f;
        private float _nearClipPlane = 0.3f;
        private int _cullingMask = -1;

        /// <summary>The vertical field of view in degrees.</summary>
        public float fieldOfView { get { return _fieldOfView; } set { _fieldOfView = value; } }
        /// <summary>The layers drawn, as a bit mask (kept only).</summary>
        public int cullingMask { get { return _cullingMask; } set { _cullingMask = value; } }

        /// <summary>Width over height of the screen.</summary>
        public float aspect
        {
            get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; }
        }

        /// <summary>The first enabled camera on an active object tagged "MainCamera", or null.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.AllLive)
                {
                    if (!go.activeInHierarchy || !go.CompareTag("MainCamera"))
                        continue;
                    Camera camera = go.GetComponent<Camera>();
                    if (camera != null && camera.enabled)
                        return camera;
                }
                return null;
            }
        }

        /// <summary>Viewport x, y in 0..1 from the bottom left; z is the distance in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = p.z * TanHalfFov();
            if (halfHeight == 0f)
                return new Vector3(0.5f, 0.5f, p.z);
            return new Vector3(0.5f + 0.5f * p.x / (halfHeight * aspect), 0.5f + 0.5f * p.y / halfHeight, p.z);
        }

        /// <summary>Screen x, y in pixels from the bottom left; z is the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 origin = ViewportToWorld(position, _nearClipPlane);
            return new Ray(origin, origin - transform.position);
        }

        /// <summary>The ray from the near plane through a screen point (z ignored).</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(ScreenToViewport(position));
        }

        private static Vector3 ScreenToViewport(Vector3 position)
        {
            return new Vector3(Screen.width > 0 ? position.x / Screen.width : 0f, Screen.height > 0 ? position.y / Screen.height : 0f, position.z);
        }

        private Vector3 ViewportToWorld(Vector3 viewport, float depth)
        {
            float halfHeight = depth * TanHalfFov();
            Vector3 local = new Vector3((viewport.x * 2f - 1f) * halfHeight * aspect, (viewport.y * 2f - 1f) * halfHeight, depth);
            return transform.position + transform.rotation * local;
        }

        private float TanHalfFov()
        {
            return (float)Math.Tan(_fieldOfView * Math.PI / 360.0);
        }
    }
}
