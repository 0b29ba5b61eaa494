// Stand-in for UnityEngine.Canvas, CanvasGroup, UIVertex, TextAnchor and RectTransformUtility (Unity
// engine): UI containers that keep their values, and the screen-to-canvas plane math.
namespace UnityEngine
{
    /// <summary>The root of a UI tree: the camera it is drawn with and its draw order.</summary>
    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
    }

    /// <summary>Fades and locks a UI subtree.</summary>
    public class CanvasGroup : Behaviour
    {
        private float _alpha = 1f;
        private bool _interactable = true;
        private bool _blocksRaycasts = true;

        public float alpha { get { return _alpha; } set { _alpha = value; } }
        public bool interactable { get { return _interactable; } set { _interactable = value; } }
        public bool blocksRaycasts { get { return _blocksRaycasts; } set { _blocksRaycasts = value; } }
    }

    /// <summary>One vertex of a UI mesh.</summary>
    public struct UIVertex
    {
        public Vector3 position;
    }

    /// <summary>Where text sits in its box.</summary>
    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    /// <summary>Maps screen points onto the plane of a RectTransform.</summary>
    public static class RectTransformUtility
    {
        /// <summary>
        /// The world point on rect's plane under a screen point, seen through cam (with no camera the
        /// screen point is taken as world x, y). False, with worldPoint zero, when the plane is edge-on.
        /// </summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            Ray ray = cam != null ? cam.ScreenPointToRay(screenPoint) : new Ray(new Vector3(screenPoint.x, screenPoint.y, rect.position.z - 100f), Vector3.forward);
            Vector3 normal = rect.rotation * Vector3.forward;
            float facing = Vector3.Dot(normal, ray.direction);
            if (System.Math.Abs(facing) < 1e-6f)
                return false;
            float distance = Vector3.Dot(rect.position - ray.origin, normal) / facing;
            worldPoint = ray.GetPoint(distance);
            return true;
        }

        /// <summary>True when the screen point, seen through cam, falls inside rect.</summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector3 world;
            return ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world)
                && rect.rect.Contains(rect.InverseTransformPoint(world));
        }

        /// <summary>The box around child's rect corners, in root's local space.</summary>
        public static Bounds CalculateRelativeRectTransformBounds(Transform root, Transform child)
        {
            RectTransform rect = child as RectTransform;
            if (rect == null)
                return new Bounds(Vector3.zero, Vector3.zero);
            Rect r = rect.rect;
            Bounds bounds = new Bounds(root.InverseTransformPoint(child.TransformPoint(new Vector3(r.xMin, r.yMin, 0f))), Vector3.zero);
            bounds.Encapsulate(root.InverseTransformPoint(child.TransformPoint(new Vector3(r.xMax, r.yMin, 0f))));
            bounds.Encapsulate(root.InverseTransformPoint(child.TransformPoint(new Vector3(r.xMin, r.yMax, 0f))));
            bounds.Encapsulate(root.InverseTransformPoint(child.TransformPoint(new Vector3(r.xMax, r.yMax, 0f))));
            return bounds;
        }
    }
}
