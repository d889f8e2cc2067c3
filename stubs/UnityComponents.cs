// Stand-in for Unity's physics queries and the engine components the mod uses (Collider, Physics,
// RaycastHit, Collision, Rigidbody, AudioSource, ParticleSystem, Light, MeshFilter, Mesh, UI Text
// and Slider, UnityEvent). Components hold plain state; nothing is simulated, drawn or heard.
// Colliders are boxes from their object's position and scale, axis-aligned.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        internal Vector3 Min { get { return transform.position - Half; } }
        internal Vector3 Max { get { return transform.position + Half; } }
        Vector3 Half { get { var s = transform.localScale; return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) * 0.5f; } }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Transform transform;
        public float distance;
    }

    // The host delivers collisions with SendMessage("OnCollisionEnter", collision).
    public class Collision
    {
        public Vector3 impactForceSum;
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            return Raycast(origin, direction, out RaycastHit hit, maxDistance);
        }

        // Nearest box the ray enters within maxDistance; a ray starting inside a box doesn't hit it.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            float len = direction.magnitude;
            Vector3 d = direction * (1f / len);
            foreach (var c in Colliders())
            {
                float[] o = { origin.x, origin.y, origin.z }, dir = { d.x, d.y, d.z };
                float[] lo = { c.Min.x, c.Min.y, c.Min.z }, hi = { c.Max.x, c.Max.y, c.Max.z };
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                for (int i = 0; i < 3; i++)
                {
                    if (dir[i] == 0f)
                    {
                        if (o[i] < lo[i] || o[i] > hi[i]) enter = float.PositiveInfinity;
                        continue;
                    }
                    float t1 = (lo[i] - o[i]) / dir[i], t2 = (hi[i] - o[i]) / dir[i];
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (enter > 0f && enter <= exit && enter <= maxDistance && (hitInfo.transform == null || enter < hitInfo.distance))
                    hitInfo = new RaycastHit { point = origin + d * enter, transform = c.transform, distance = enter };
            }
            return hitInfo.transform != null;
        }

        // Every collider whose box touches the sphere.
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return Colliders().Where(c =>
            {
                Vector3 lo = c.Min, hi = c.Max;
                var nearest = new Vector3(Clamp(position.x, lo.x, hi.x), Clamp(position.y, lo.y, hi.y), Clamp(position.z, lo.z, hi.z));
                return Vector3.Distance(nearest, position) <= radius;
            }).ToArray();
        }

        static float Clamp(float v, float lo, float hi) { return Math.Max(lo, Math.Min(hi, v)); }

        static IEnumerable<Collider> Colliders() { return Object.FindObjectsOfType<Collider>(); }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        // What was applied, summed; nothing is simulated.
        public Vector3 force, torque;

        public void AddForce(Vector3 f) { force = force + f; }
        public void AddTorque(Vector3 t) { torque = torque + t; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool playOnAwake = true;
        public int playCount;

        public void Play() { playCount++; }
    }

    public class ParticleSystem : Component
    {
        public int playCount;

        public void Play() { playCount++; }
    }

    public class Light : Component
    {
        public float intensity = 1f;
    }

    public class Mesh : Object { }

    // mesh and sharedMesh are one slot here; no copy is made on read.
    public class MeshFilter : Component
    {
        public Mesh mesh;
        public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Slider : Component
    {
        float current;
        public float minValue;
        public float maxValue = 1f;

        // Kept within minValue..maxValue.
        public float value { get { return current; } set { current = Math.Max(minValue, Math.Min(maxValue, value)); } }
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<Action> listeners = new List<Action>();

        public void AddListener(Action call) { listeners.Add(call); }

        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }
}
