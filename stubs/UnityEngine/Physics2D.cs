// Stand-in for Unity's Camera and 2D physics (headless, nothing drawn): orthographic camera maths,
// ray picks on BoxCollider2D, Rigidbody2D moved by velocity and gravity, OnCollisionEnter2D on first overlap.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float aspect => (float)Screen.width / Screen.height;

        public static Camera main
        {
            get
            {
                var all = Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
                // With no enabled camera tagged MainCamera, this returns any enabled camera,
                // whereas Unity returns null.
                return all.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? all.FirstOrDefault();
            }
        }

        float UnitsPerPixel => 2f * orthographicSize / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float k = UnitsPerPixel;
            // The camera's rotation and projection mode are ignored here, while Unity applies
            // both, so the results only match an unrotated orthographic camera.
            return new Vector3(c.x + (position.x - Screen.width / 2f) * k, c.y + (position.y - Screen.height / 2f) * k, c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float k = UnitsPerPixel;
            return new Vector3((position.x - c.x) / k + Screen.width / 2f, (position.y - c.y) / k + Screen.height / 2f, position.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 pos) => new Ray(ScreenToWorldPoint(new Vector3(pos.x, pos.y, nearClipPlane)), Vector3.forward);
    }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
            { ["Default"] = 0, ["TransparentFX"] = 1, ["Ignore Raycast"] = 2, ["Water"] = 4, ["UI"] = 5, ["Area"] = 8 };
        static int next = 9;

        // Names other than Unity's built-in ones and "Area" get layers 9.. in order of first use.
        public static int NameToLayer(string layerName)
        {
            // Unity returns -1 for a name with no layer defined, but this stub defines a new layer
            // instead.
            if (!layers.TryGetValue(layerName, out int l)) layers[layerName] = l = next++;
            return l;
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        internal virtual Rect Box() => default;
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Rect Box()
        {
            // The box ignores the transform's rotation, unlike Unity, whose box collider turns
            // with it.
            Vector3 c = transform.TransformPoint(offset), s = transform.lossyScale;
            float w = System.Math.Abs(size.x * s.x), h = System.Math.Abs(size.y * s.y);
            return new Rect(c.x - w / 2, c.y - h / 2, w, h);
        }
    }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        // Kinematic bodies keep moving by their velocity but feel no gravity and hit nothing static.
        public bool isKinematic { get; set; }
    }

    public class Collision2D
    {
        internal Collision2D(Collider2D other) { collider = other; }
        public Collider2D collider { get; }
    }

    public struct RaycastHit2D
    {
        internal RaycastHit2D(Collider2D collider, float distance) { this.collider = collider; this.distance = distance; }
        public Collider2D collider { get; }
        public float distance { get; }
    }

    public class Physics2D
    {
        public const int DefaultRaycastLayers = -5;
        internal static HashSet<(int, int)> touching = new HashSet<(int, int)>();

        // Nearest hit along the ray (smallest z first for a camera looking down +z).
        public static RaycastHit2D GetRayIntersection(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit2D best = default;
            foreach (var col in Object.FindObjectsOfType<BoxCollider2D>())
            {
                if (!col.enabled || (layerMask & (1 << col.gameObject.layer)) == 0) continue;
                float t = ray.direction.z != 0 ? (col.transform.position.z - ray.origin.z) / ray.direction.z : 0;
                if (t < 0 || t > distance) continue;
                Vector3 p = ray.GetPoint(t);
                if (col.Box().Contains(p) && (best.collider is null || t < best.distance)) best = new RaycastHit2D(col, t);
            }
            return best;
        }

        internal static void Step(float dt)
        {
            foreach (var rb in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (!rb.isKinematic) rb.velocity += new Vector2(0, -9.81f * rb.gravityScale * dt);
                rb.transform.position += (Vector3)(rb.velocity * dt);
                if (rb.angularVelocity != 0) rb.transform.Rotate(0, 0, rb.angularVelocity * dt);
            }
            var cols = Object.FindObjectsOfType<BoxCollider2D>().Where(c => c.enabled).ToArray();
            var now = new HashSet<(int, int)>();
            var enter = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Length; i++)
                for (int j = i + 1; j < cols.Length; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (!Dynamic(ra) && !Dynamic(rb) || (ra != null && ra == rb) || !Overlap(a.Box(), b.Box())) continue;
                    var key = (a.GetInstanceID(), b.GetInstanceID());
                    now.Add(key);
                    if (!touching.Contains(key)) enter.Add((a, b));
                }
            touching = now;
            // Only the enter message is sent and bodies pass through each other, while Unity also
            // separates them and sends OnCollisionStay2D and OnCollisionExit2D.
            foreach (var (a, b) in enter) { Hit(a, b); Hit(b, a); }
        }

        static bool Dynamic(Rigidbody2D rb) => rb != null && !rb.isKinematic;
        static bool Overlap(Rect a, Rect b) => a.x < b.x + b.width && b.x < a.x + a.width && a.y < b.y + b.height && b.y < a.y + a.height;

        static void Hit(Collider2D self, Collider2D other)
        {
            var collision = new Collision2D(other);
            foreach (var mb in self.gameObject.GetComponents<MonoBehaviour>()) Engine.Send(mb, "OnCollisionEnter2D", collision, true);
        }
    }
}
