// Stand-in for UnityEngine.Physics, Ray, RaycastHit, LayerMask and the collider components (Unity
// engine): rays are tested against the sphere colliders on live, active objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A half-line from origin along a unit direction.</summary>
    public struct Ray
    {
        private Vector3 _direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            _direction = direction.normalized;
        }

        public Vector3 origin { get; set; }
        public Vector3 direction { get { return _direction; } set { _direction = value.normalized; } }

        public Vector3 GetPoint(float distance) { return origin + _direction * distance; }
    }

    /// <summary>What a raycast hit: the collider, the point, the surface normal and the distance.</summary>
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    /// <summary>A set of layers as a bit mask; layer names map to fixed numbers.</summary>
    public struct LayerMask
    {
        private static readonly Dictionary<string, int> Layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "Ignore Raycast", 2 }, { "UI", 5 },
            { "MapRegion", 8 }, { "Sea", 9 }, { "PollutionFog", 10 }, { "PopupUI", 11 }
        };

        public int value { get; set; }

        /// <summary>The layer number of a name, or -1 for an unknown name.</summary>
        public static int NameToLayer(string layerName)
        {
            int layer;
            return layerName != null && Layers.TryGetValue(layerName, out layer) ? layer : -1;
        }

        public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }
        public static implicit operator int(LayerMask mask) { return mask.value; }
    }

    /// <summary>Ray queries against the colliders in the scene.</summary>
    public static class Physics
    {
        /// <summary>Every layer except "Ignore Raycast".</summary>
        private const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
        }

        /// <summary>
        /// Finds the nearest enabled collider on an active object whose layer is in layerMask that
        /// the ray enters within maxDistance. A collider the ray starts inside is not hit.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (GameObject go in GameObject.AllLive)
            {
                if (!go.activeInHierarchy || ((1 << go.layer) & layerMask) == 0)
                    continue;
                foreach (Component component in go._components)
                {
                    Collider collider = component as Collider;
                    float distance;
                    Vector3 normal;
                    if (collider == null || !collider.enabled || !collider.IntersectRay(ray, out distance, out normal) || distance > maxDistance)
                        continue;
                    if (found && distance >= hitInfo.distance)
                        continue;
                    found = true;
                    hitInfo = new RaycastHit { collider = collider, point = ray.GetPoint(distance), normal = normal, distance = distance };
                }
            }
            return found;
        }
    }

    /// <summary>A shape that rays can hit.</summary>
    public abstract class Collider : Component
    {
        private bool _enabled = true;

        public bool enabled { get { return _enabled; } set { _enabled = value; } }

        /// <summary>The distance along the ray where it enters this shape, and the surface normal there.</summary>
        internal abstract bool IntersectRay(Ray ray, out float distance, out Vector3 normal);
    }

    /// <summary>A sphere around center (local space); the radius grows with the largest world scale axis.</summary>
    public class SphereCollider : Collider
    {
        private float _radius = 0.5f;

        public Vector3 center { get; set; }
        public float radius { get { return _radius; } set { _radius = value; } }

        internal override bool IntersectRay(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Vector3 scale = transform.lossyScale;
            float r = _radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
            Vector3 c = transform.TransformPoint(center);
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction);
            float q = oc.sqrMagnitude - r * r;
            float disc = b * b - q;
            if (q <= 0f || b > 0f || disc < 0f)
                return false;
            distance = -b - (float)Math.Sqrt(disc);
            normal = (ray.GetPoint(distance) - c).normalized;
            return true;
        }
    }
}
