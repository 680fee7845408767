// A stand-in for the Unity engine, not Unity's code: vectors, and 2D physics on axis-aligned boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 up => new Vector2(0, 1);
        public static Vector2 down => new Vector2(0, -1);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public static float Distance(Vector2 a, Vector2 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));

        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
        {
            float distance = Distance(current, target);
            return distance <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / distance);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Lerp(0, 1, t);
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
        public static float Abs(float f) => Math.Abs(f);
        public static float Pow(float f, float p) => MathF.Pow(f, p);
        public static float Sign(float f) => f >= 0 ? 1 : -1;
        public static float Min(float a, float b) => Math.Min(a, b);
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal abstract Vector2 Size { get; }

        internal bool Overlaps(Vector2 point, Vector2 size)
        {
            Vector2 p = transform.position;
            // Compares axis-aligned boxes and ignores rotation and scale, unlike Unity; boxes
            // whose edges only touch do not count as overlapping.
            return Mathf.Abs(p.x - point.x) * 2 < Size.x + size.x && Mathf.Abs(p.y - point.y) * 2 < Size.y + size.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override Vector2 Size => size;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Vector2 Size => new Vector2(2 * radius, 2 * radius);
    }

    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public float mass = 1;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += force * ((mode == ForceMode2D.Force ? Time.deltaTime : 1) / mass);
        }

        // Moves one axis at a time; a move into a solid collider is not made and stops that axis.
        internal void Simulate(float dt)
        {
            velocity += Physics2D.gravity * (gravityScale * dt);
            Move(new Vector2(velocity.x * dt, 0), ref velocity.x);
            Move(new Vector2(0, velocity.y * dt), ref velocity.y);
        }

        /// <summary>
        /// A blocked step is dropped whole and that axis's speed is zeroed, so a body can stop
        /// short of a wall by up to one step; Unity's solver resolves the contact instead.
        /// </summary>
        void Move(Vector2 step, ref float speed)
        {
            Vector2 to = (Vector2)transform.position + step;
            if (Physics2D.Blocked(GetComponent<Collider2D>(), to))
            {
                speed = 0;
            }
            else
            {
                transform.position = to;
            }
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        internal static HashSet<(Collider2D, Collider2D)> pairs = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Colliders() =>
            Engine.objects.SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.Live).ToList();

        static IEnumerable<Collider2D> Overlap(Vector2 point, Vector2 size, LayerMask layerMask) =>
            Colliders().Where(c => (layerMask.value & 1 << c.gameObject.layer) != 0 && c.Overlaps(point, size));

        /// <summary>
        /// The angle is ignored, unlike Unity, which rotates the box by it.
        /// </summary>
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, LayerMask layerMask) =>
            Overlap(point, size, layerMask).FirstOrDefault();

        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, LayerMask layerMask) =>
            Overlap(point, size, layerMask).ToArray();

        /// <summary>
        /// Every solid collider blocks every other, whatever their layers; Unity filters collisions
        /// through the layer collision matrix.
        /// </summary>
        internal static bool Blocked(Collider2D own, Vector2 at) =>
            own && !own.isTrigger && Colliders().Any(c => c != own && !c.isTrigger && c.Overlaps(at, own.Size * 0.999f));

        internal static void Step()
        {
            foreach (Rigidbody2D body in Engine.objects.Where(o => o.Active).Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b).ToList())
            {
                body.Simulate(Time.deltaTime);
            }

            List<Collider2D> all = Colliders();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    if ((a.isTrigger || b.isTrigger) && (a.GetComponent<Rigidbody2D>() || b.GetComponent<Rigidbody2D>())
                        && a.Overlaps(b.transform.position, b.Size))
                    {
                        now.Add((a, b));
                    }
                }
            }
            foreach ((Collider2D a, Collider2D b) in now.Except(pairs).ToList())
            {
                if (a.Live && b.Live)
                {
                    a.gameObject.SendMessage("OnTriggerEnter2D", b);
                    b.gameObject.SendMessage("OnTriggerEnter2D", a);
                }
            }
            foreach ((Collider2D a, Collider2D b) in pairs.Except(now).ToList())
            {
                a.gameObject.SendMessage("OnTriggerExit2D", b);
                b.gameObject.SendMessage("OnTriggerExit2D", a);
            }
            pairs = now;
        }
    }
}
