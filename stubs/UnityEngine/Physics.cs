// Stand-in for the engine (not the engine itself): plain physics, just enough for the game to play.
// Bodies are spheres, static colliders and triggers are axis-aligned boxes or spheres.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse }

    public class Rigidbody : Component
    {
        public float mass { get; set; } = 1f;
        public Vector3 velocity { get; set; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) =>
            velocity += force / mass * (mode == ForceMode.Impulse ? 1f : Time.fixedDeltaTime);

        /// <summary>
        /// This stub moves the body at once, unlike Unity, which applies the move during the next
        /// physics step.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;
    }

    public class Collider : Component
    {
        public bool isTrigger { get; set; }
        internal Rigidbody body => GetComponent<Rigidbody>();
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        /// <summary>
        /// This stub counts only the x scale, unlike Unity, which scales the radius by the largest
        /// of the three axes.
        /// </summary>
        internal float worldRadius => radius * Math.Abs(transform.localScale.x);
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
    }

    public class Collision
    {
        public Rigidbody rigidbody { get; internal set; }
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    internal static class Physics
    {
        static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
        const float touch = 0.01f, friction = 4f;
        internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        internal static readonly HashSet<(Collider, Collider)> triggers = new HashSet<(Collider, Collider)>();

        internal static void Step(float dt)
        {
            List<Collider> all = Engine.Live.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>()).ToList();
            List<Rigidbody> body = all.Select(c => c.body).ToList();
            foreach (Rigidbody rb in body.Where(b => b != null).Distinct())
            {
                // Gravity acts on every body here, with no switch like Unity's useGravity to turn
                // it off.
                rb.velocity += gravity * dt;
                // This stub steps only position, so a body's rotation never changes, unlike Unity,
                // where bodies also spin.
                rb.transform.position += rb.velocity * dt;
            }
            var touching = new HashSet<(Collider, Collider)>();
            var inside = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = 0; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (a.gameObject == b.gameObject || !(a is SphereCollider) || body[i] == null) continue;
                    if (body[j] != null && !(b is SphereCollider && i < j) && !b.isTrigger) continue;
                    if (!Overlap((SphereCollider)a, b, out Vector3 n, out float depth)) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (depth > 0) inside.Add((b, a));
                        continue;
                    }
                    touching.Add((a, b));
                    if (depth > 0) Resolve(body[i], body[j], n, depth, dt);
                }
            Notify(contacts, touching, "OnCollision", (self, other) => new Collision { gameObject = other.gameObject, rigidbody = other.body });
            Notify(triggers, inside, "OnTrigger", (self, other) => other);
        }

        /// <summary>n points from b to the sphere a; depth is how far they overlap (within touch: still touching).</summary>
        static bool Overlap(SphereCollider a, Collider b, out Vector3 n, out float depth)
        {
            Vector3 c = a.transform.position, p;
            float r = a.worldRadius, rb = 0;
            if (b is SphereCollider s) { p = s.transform.position; rb = s.worldRadius; }
            else
            {
                Vector3 half = Scale(((BoxCollider)b).size, b.transform.localScale) / 2, o = b.transform.position;
                p = new Vector3(Math.Clamp(c.x, o.x - half.x, o.x + half.x), Math.Clamp(c.y, o.y - half.y, o.y + half.y), Math.Clamp(c.z, o.z - half.z, o.z + half.z));
                if ((p - c).magnitude < 1e-5f)
                {
                    n = Vector3.up;
                    depth = o.y + half.y - c.y + r;
                    return true;
                }
            }
            float dist = (c - p).magnitude;
            n = dist > 1e-5f ? (c - p) / dist : Vector3.up;
            depth = r + rb - dist;
            return depth > -touch;
        }

        static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        /// <summary>Pushes the two apart; a static collider does not move, and the body stops moving into it.</summary>
        static void Resolve(Rigidbody a, Rigidbody b, Vector3 n, float depth, float dt)
        {
            float wa = b == null ? 1f : b.mass / (a.mass + b.mass), wb = 1f - wa;
            a.transform.position += n * depth * wa;
            if (b != null) b.transform.position -= n * depth * wb;
            Vector3 rel = a.velocity - (b == null ? Vector3.zero : b.velocity);
            float vn = Vector3.Dot(rel, n);
            if (vn < 0)
            {
                a.velocity -= n * vn * wa;
                if (b != null) b.velocity += n * vn * wb;
            }
            if (b == null && n.y > 0.5f)
            {
                Vector3 v = a.velocity;
                // Ground friction is one fixed rate for all colliders here, unlike Unity, where it
                // comes from the colliders' physic materials.
                float keep = Math.Max(0f, 1f - friction * dt);
                a.velocity = new Vector3(v.x * keep, v.y, v.z * keep);
            }
        }

        static void Notify<T>(HashSet<(Collider, Collider)> before, HashSet<(Collider, Collider)> now, string message, Func<Collider, Collider, T> arg)
        {
            foreach (var (a, b) in now.Where(p => !before.Contains(p)).ToList())
            {
                Engine.Send(a.gameObject, message + "Enter", arg(a, b));
                Engine.Send(b.gameObject, message + "Enter", arg(b, a));
            }
            foreach (var (a, b) in before.Where(p => !now.Contains(p)).ToList())
            {
                // As in the engine, a collider destroyed or made inactive while touching sends no exit.
                if (!a || !b || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy) continue;
                Engine.Send(a.gameObject, message + "Exit", arg(a, b));
                Engine.Send(b.gameObject, message + "Exit", arg(b, a));
            }
            before.Clear();
            before.UnionWith(now);
        }
    }
}
