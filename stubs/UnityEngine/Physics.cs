// Stand-in for the engine's physics and animation: rigidbodies integrated each fixed step,
// colliders as axis-aligned boxes sending trigger and collision messages on entry, raycasts by
// layer mask; Animation clips with their events; LineRenderer positions.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyConstraints
    {
        None = 0
    }

    public struct LayerMask
    {
        private static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Ground" };

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(names, layerName);
        }
    }

    public struct RaycastHit
    {
        public float distance { get; internal set; }
        internal Collider hitCollider;
    }

    /// <summary>
    /// Unity's Collision also carries contact points, relative velocity and more; this one holds
    /// only the other collider.
    /// </summary>
    public class Collision
    {
        internal Collider other;

        public GameObject gameObject
        {
            get { return other.gameObject; }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center = Vector3.zero;
        internal Vector3 boxSize = Vector3.one;

        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null)
                    {
                        return rb;
                    }
                }
                return null;
            }
        }

        public Bounds bounds
        {
            get
            {
                Quaternion rot = transform.rotation;
                Vector3 half = Vector3.Scale(transform.lossyScale, boxSize) * 0.5f;
                Vector3 ax = rot * new Vector3(half.x, 0f, 0f), ay = rot * new Vector3(0f, half.y, 0f), az = rot * new Vector3(0f, 0f, half.z);
                Vector3 ext = new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x), Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y), Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
                return new Bounds(transform.TransformPoint(center), ext * 2f);
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size
        {
            get { return boxSize; }
            set { boxSize = value; }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        private Vector3 force;
        private Vector3 torque;

        public void AddForce(Vector3 f)
        {
            force = force + f;
        }

        public void AddTorque(Vector3 t)
        {
            torque = torque + t;
        }

        internal void Integrate(float dt)
        {
            if (!isKinematic)
            {
                velocity = velocity + (force + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
                velocity = velocity * Mathf.Clamp01(1f - drag * dt);
                angularVelocity = angularVelocity + torque * dt;
                angularVelocity = angularVelocity * Mathf.Clamp01(1f - angularDrag * dt);
                transform.position = transform.position + velocity * dt;
                float speed = angularVelocity.magnitude;
                if (speed > 0f)
                {
                    transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, angularVelocity / speed) * transform.rotation;
                }
            }
            force = Vector3.zero;
            torque = Vector3.zero;
        }
    }

    public static class Physics
    {
        internal static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        private static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        private static readonly List<Collider> colliders = new List<Collider>();
        private static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Register(Component c)
        {
            if (c is Rigidbody rb && !bodies.Contains(rb))
            {
                bodies.Add(rb);
            }
            if (c is Collider col && !colliders.Contains(col))
            {
                colliders.Add(col);
            }
        }

        internal static void Unregister(Component c)
        {
            bodies.Remove(c as Rigidbody);
            colliders.Remove(c as Collider);
        }

        internal static void Reset()
        {
            bodies.Clear();
            colliders.Clear();
            touching.Clear();
        }

        private static bool Live(Collider c)
        {
            return c != null && c.enabled && c.gameObject.activeInHierarchy;
        }

        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in bodies.ToArray())
            {
                if (rb != null && rb.gameObject.activeInHierarchy)
                {
                    rb.Integrate(dt);
                }
            }
            Collider[] live = colliders.Where(Live).ToArray();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Length; i++)
            {
                for (int j = i + 1; j < live.Length; j++)
                {
                    Collider a = live[i], b = live[j];
                    Rigidbody ra = a.attachedRigidbody, rbody = b.attachedRigidbody;
                    if ((ra == null && rbody == null) || ra == rbody || !a.bounds.Intersects(b.bounds))
                    {
                        continue;
                    }
                    now.Add((a, b));
                    // Only the entry message is sent, on the first step a pair overlaps; unlike
                    // Unity, no Stay or Exit messages for triggers or collisions are ever sent,
                    // and overlapping non-trigger bodies are not pushed apart.
                    if (!touching.Contains((a, b)))
                    {
                        Enter(a, b, ra);
                        Enter(b, a, rbody);
                    }
                }
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        private static void Enter(Collider self, Collider other, Rigidbody body)
        {
            if (!Live(self) || !Live(other))
            {
                return;
            }
            List<GameObject> targets = new List<GameObject> { self.gameObject };
            if (body != null && body.gameObject != self.gameObject)
            {
                targets.Add(body.gameObject);
            }
            foreach (GameObject go in targets)
            {
                if (self.isTrigger || other.isTrigger)
                {
                    PlayerLoop.SendMessage(go, "OnTriggerEnter", other);
                }
                else
                {
                    PlayerLoop.SendMessage(go, "OnCollisionEnter", new Collision { other = other });
                }
            }
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            float best = float.PositiveInfinity;
            foreach (Collider c in colliders.Where(Live))
            {
                // Triggers are always skipped here, whereas Unity's Raycast hits triggers by
                // default unless its global setting or the query says otherwise.
                if (c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                Bounds b = c.bounds;
                // As in the engine, a collider the ray starts inside of is not hit.
                if (b.Contains(origin))
                {
                    continue;
                }
                float near = 0f, far = maxDistance;
                bool miss = false;
                for (int axis = 0; axis < 3 && !miss; axis++)
                {
                    float o = axis == 0 ? origin.x : axis == 1 ? origin.y : origin.z;
                    float d = axis == 0 ? dir.x : axis == 1 ? dir.y : dir.z;
                    float min = axis == 0 ? b.min.x : axis == 1 ? b.min.y : b.min.z;
                    float max = axis == 0 ? b.max.x : axis == 1 ? b.max.y : b.max.z;
                    if (Mathf.Abs(d) < 1e-8f)
                    {
                        miss = o < min || o > max;
                        continue;
                    }
                    float t1 = (min - o) / d, t2 = (max - o) / d;
                    near = Mathf.Max(near, Mathf.Min(t1, t2));
                    far = Mathf.Min(far, Mathf.Max(t1, t2));
                    miss = near > far;
                }
                if (!miss && near < best)
                {
                    best = near;
                    hitInfo.distance = near;
                    hitInfo.hitCollider = c;
                }
            }
            return best < float.PositiveInfinity;
        }
    }

    public sealed class Animation : Behaviour
    {
        public AnimationClip[] clips = new AnimationClip[0];
        private AnimationClip playing;
        private float clipTime;
        private int nextEvent;

        public AnimationClip GetClip(string name)
        {
            return clips.FirstOrDefault(c => c != null && c.name == name);
        }

        public bool Play(string animation)
        {
            AnimationClip clip = GetClip(animation);
            if (clip == null)
            {
                return false;
            }
            playing = clip;
            clipTime = 0f;
            nextEvent = 0;
            return true;
        }

        public void CrossFade(string animation, float fadeLength)
        {
            // The fade length is ignored and the clip switches at once, whereas Unity blends into
            // the new clip over fadeLength seconds.
            Play(animation);
        }

        internal void Tick()
        {
            if (playing == null)
            {
                return;
            }
            clipTime += Time.deltaTime;
            List<AnimationEvent> events = playing.events.OrderBy(e => e.time).ToList();
            while (playing != null && nextEvent < events.Count && events[nextEvent].time <= clipTime)
            {
                AnimationClip current = playing;
                PlayerLoop.SendMessage(gameObject, events[nextEvent++].functionName);
                if (playing != current)
                {
                    return;
                }
            }
            if (playing != null && clipTime >= playing.length)
            {
                clipTime = 0f;
                nextEvent = 0;
            }
        }
    }

    public class LineRenderer : Renderer
    {
        internal Vector3[] positions = new Vector3[0];

        public void SetVertexCount(int count)
        {
            Array.Resize(ref positions, count);
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }
    }

    internal static class PngWriter
    {
        internal static byte[] Encode(int width, int height, Color[] pixels)
        {
            MemoryStream raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[y * width + x];
                    raw.WriteByte((byte)(Mathf.Clamp01(c.r) * 255));
                    raw.WriteByte((byte)(Mathf.Clamp01(c.g) * 255));
                    raw.WriteByte((byte)(Mathf.Clamp01(c.b) * 255));
                }
            }
            MemoryStream packed = new MemoryStream();
            using (ZLibStream z = new ZLibStream(packed, CompressionLevel.Optimal, true))
            {
                raw.Position = 0;
                raw.CopyTo(z);
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            byte[] header = new byte[13];
            BigEndian(header, 0, width);
            BigEndian(header, 4, height);
            header[8] = 8;
            header[9] = 2;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void BigEndian(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            BigEndian(head, 0, data.Length);
            for (int i = 0; i < 4; i++)
            {
                head[4 + i] = (byte)type[i];
            }
            s.Write(head);
            s.Write(data);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in head.Skip(4).Concat(data))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            byte[] tail = new byte[4];
            BigEndian(tail, 0, (int)~crc);
            s.Write(tail);
        }
    }
}
