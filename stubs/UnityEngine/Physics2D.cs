// Stand-in for the Unity engine: 2D physics, triggers only. Bodies move by their velocity, and
// colliders that start to overlap send OnTriggerEnter2D to both objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal Vector2 center
        {
            get { return (Vector2)transform.position + offset; }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

    public static class Physics2D
    {
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            var probe = new Circle { center = point, radius = radius };
            return LiveColliders().Where(c => Overlap(probe, Shape(c))).ToArray();
        }

        internal static void Reset()
        {
            touching.Clear();
        }

        internal static void Step()
        {
            foreach (GameObject go in Host.Objects.ToList())
            {
                Rigidbody2D rb = go.GetComponent<Rigidbody2D>();
                if (rb != null && !rb.isKinematic && go.activeInHierarchy && !go.isPrefab)
                {
                    // Position changes by velocity alone here, with no gravity or drag, unlike
                    // Unity, where a dynamic Rigidbody2D also falls under gravity by default.
                    go.transform.position += (Vector3)(rb.velocity * Time.deltaTime);
                }
            }
            List<Collider2D> all = LiveColliders().ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i];
                    Collider2D b = all[j];
                    // A pair counts when either collider is a trigger, with no check for a
                    // Rigidbody2D, unlike Unity, which sends trigger messages only when one of the
                    // two objects has one.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && Overlap(Shape(a), Shape(b)))
                    {
                        now.Add((a, b));
                        if (!touching.Contains((a, b)))
                        {
                            entered.Add((a, b));
                        }
                    }
                }
            }
            touching = now;
            foreach (var (a, b) in entered)
            {
                if (IsLive(a) && IsLive(b))
                {
                    Host.Send(a.gameObject, "OnTriggerEnter2D", b);
                }
                if (IsLive(a) && IsLive(b))
                {
                    Host.Send(b.gameObject, "OnTriggerEnter2D", a);
                }
            }
        }

        private static bool IsLive(Collider2D c)
        {
            return c != null && c.enabled && !c.gameObject.isPrefab && c.gameObject.activeInHierarchy;
        }

        private static IEnumerable<Collider2D> LiveColliders()
        {
            return Host.Objects.ToList().SelectMany(o => o.components.OfType<Collider2D>()).Where(IsLive);
        }

        private class Circle
        {
            public Vector2 center;
            public float radius;
        }

        private class Box
        {
            public Vector2 min;
            public Vector2 max;
        }

        /// <summary>
        /// Shapes ignore the transform's scale and rotation, unlike Unity colliders, which follow
        /// both.
        /// </summary>
        private static object Shape(Collider2D c)
        {
            if (c is CircleCollider2D circle)
            {
                return new Circle { center = c.center, radius = circle.radius };
            }
            Vector2 half = ((BoxCollider2D)c).size / 2f;
            return new Box { min = c.center - half, max = c.center + half };
        }

        private static bool Overlap(object a, object b)
        {
            if (a is Circle ca && b is Circle cb)
            {
                return Vector2.Distance(ca.center, cb.center) <= ca.radius + cb.radius;
            }
            if (a is Box ba && b is Box bb)
            {
                return ba.min.x <= bb.max.x && bb.min.x <= ba.max.x && ba.min.y <= bb.max.y && bb.min.y <= ba.max.y;
            }
            Circle c = a as Circle ?? (Circle)b;
            Box box = a as Box ?? (Box)b;
            var nearest = new Vector2(Math.Max(box.min.x, Math.Min(c.center.x, box.max.x)), Math.Max(box.min.y, Math.Min(c.center.y, box.max.y)));
            return Vector2.Distance(nearest, c.center) <= c.radius;
        }
    }
}
