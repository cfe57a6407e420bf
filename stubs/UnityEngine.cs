// A plain stand-in for the Unity engine: only the members PlayerController and the example call.
// Nothing is simulated or rendered; a Rigidbody only sums its forces and Physics answers from
// the boxes of plain Colliders (each its transform's localScale, centred on its position).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public struct RaycastHit { }

    public enum RigidbodyConstraints { None, FreezeRotation }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => Math.Max(min, Math.Min(max, value));
    }

    public static class Time
    {
        /// <summary>
        /// deltaTime is a fixed 0.02 in this stub, while in Unity it is a read-only value that
        /// changes from frame to frame.
        /// </summary>
        public static float deltaTime = 0.02f;
    }

    public static class Input
    {
        // Set by the host: keys held, mouse buttons pressed this frame, axis values.
        public static HashSet<string> held = new HashSet<string>();
        public static HashSet<int> clicked = new HashSet<int>();
        public static Dictionary<string, float> axes = new Dictionary<string, float>();

        public static float GetAxis(string name) => axes.TryGetValue(name, out float value) ? value : 0;
        public static bool GetKey(string name) => held.Contains(name);
        public static bool GetMouseButtonDown(int button) => clicked.Contains(button);
    }

    public class GameObject
    {
        public Transform transform;
        readonly List<Component> components = new List<Component>();

        /// <summary>
        /// The name is ignored in this stub, unlike Unity, which gives the object that name.
        /// </summary>
        public GameObject(string name)
        {
            transform = AddComponent<Transform>();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (component.GetType() == typeof(Collider)) { Physics.boxes.Add(component as Collider); }
            return component;
        }

        public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);
        public T GetComponent<T>() where T : Component => GetComponent(typeof(T)) as T;
    }

    public class Component
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component { }

    public class Transform : Component
    {
        // No parents here, so local and world position are one.
        public Vector3 localPosition, localEulerAngles, localScale = new Vector3(1, 1, 1);
        /// <summary>
        /// rotation here is a separate field that does not follow localEulerAngles, unlike Unity,
        /// where both describe the same turn.
        /// </summary>
        public Quaternion rotation = new Quaternion(0, 0, 0, 1);
        public Vector3 position { get => localPosition; set => localPosition = value; }

        static float Rad(float degrees) => degrees * (float)Math.PI / 180;
        public Vector3 forward => new Vector3(
            (float)(Math.Sin(Rad(localEulerAngles.y)) * Math.Cos(Rad(localEulerAngles.x))),
            (float)-Math.Sin(Rad(localEulerAngles.x)),
            (float)(Math.Cos(Rad(localEulerAngles.y)) * Math.Cos(Rad(localEulerAngles.x))));
        public Vector3 right => new Vector3((float)Math.Cos(Rad(localEulerAngles.y)), 0, (float)-Math.Sin(Rad(localEulerAngles.y)));
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public float drag, angularDrag;
        public RigidbodyConstraints constraints;
        // The sum of the forces added since the host last cleared it.
        public Vector3 force;

        public void AddForce(Vector3 f) => AddForce(f.x, f.y, f.z);
        public void AddForce(float x, float y, float z) => force = new Vector3(force.x + x, force.y + y, force.z + z);
    }

    public class Collider : Component
    {
        public bool isTrigger;

        // How far the point p lies outside this box along one axis.
        float Outside(float p, float centre, float size) => Math.Max(0, Math.Abs(p - centre) - Math.Abs(size) / 2);

        internal float Distance(Vector3 p)
        {
            Vector3 c = transform.position, s = transform.localScale;
            float dx = Outside(p.x, c.x, s.x), dy = Outside(p.y, c.y, s.y), dz = Outside(p.z, c.z, s.z);
            return (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }
    }

    public class CapsuleCollider : Collider
    {
        public float height = 2;
    }

    public class Collision
    {
        public Collider collider;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class Material
    {
        public Color color;
    }

    public static class Physics
    {
        public static List<Collider> boxes = new List<Collider>();

        /// <summary>
        /// Only boxes of plain Colliders are checked, so a CapsuleCollider is never found, unlike
        /// Unity, which tests every collider in the mask's layers.
        /// </summary>
        public static bool CheckSphere(Vector3 position, float radius) => boxes.Exists(b => b.Distance(position) <= radius);

        // Narrows [near, far] to where the ray lies within the box's slab along one axis.
        static void Slab(float o, float d, float centre, float size, ref float near, ref float far)
        {
            float half = Math.Abs(size) / 2;
            if (d == 0) { if (Math.Abs(o - centre) > half) { far = -1; } return; }
            float t1 = (centre - half - o) / d, t2 = (centre + half - o) / d;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
        }

        // A ray from outside a box hits it where the box's slabs along all three axes overlap.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
        {
            // The hit stays empty in this stub, with no point, distance or collider, unlike Unity,
            // which fills them on a hit.
            hit = new RaycastHit();
            foreach (Collider b in boxes)
            {
                if (b.Distance(origin) == 0) { continue; }
                float near = 0, far = maxDistance;
                Vector3 c = b.transform.position, s = b.transform.localScale;
                Slab(origin.x, direction.x, c.x, s.x, ref near, ref far);
                Slab(origin.y, direction.y, c.y, s.y, ref near, ref far);
                Slab(origin.z, direction.z, c.z, s.z, ref near, ref far);
                if (near <= far) { return true; }
            }
            return false;
        }
    }
}
