// Stand-in for the Unity engine: its components and assets, and box physics.
// Art is named blanks, sound is logged; colliders are unrotated boxes; wheel colliders keep what is set on them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Font : Object { }
    public class Material : Object { }
    public class AudioClip : Object { }

    public class Camera : Behaviour
    {
        public static Camera main => Engine.Scene.Where(g => g.tag == "MainCamera")
            .Select(g => g.GetComponent(typeof(Camera)) as Camera).FirstOrDefault(c => c != null);
    }

    public class GUITexture : Behaviour
    {
        public Texture texture;
        public Rect pixelInset;

        // the point lies in the element's screen rectangle: its position in viewport units times the screen size, plus pixelInset
        public bool HitTest(Vector2 point)
        {
            float x = transform.position.x * Screen.width + pixelInset.x, y = transform.position.y * Screen.height + pixelInset.y;
            return point.x >= x && point.x <= x + pixelInset.width && point.y >= y && point.y <= y + pixelInset.height;
        }
    }

    public class GUIText : Behaviour
    {
        public string text;
        public Font font;
        public Material material;
        public Vector2 pixelOffset;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool playOnAwake = true;
        public float pitch = 1, volume = 1;
        /// <summary>
        /// isPlaying is always false here and Play only logs the clip name, while Unity plays the
        /// sound and reports it playing.
        /// </summary>
        public bool isPlaying => false;
        public void Play()
        {
            if (clip) Debug.Log(name + " plays " + clip.name);
        }
    }

    public class Renderer : Component
    {
        public Material[] materials = new Material[1];
        /// <summary>
        /// material is plain access to materials[0] here, while Unity's getter gives the renderer
        /// its own copy of the material.
        /// </summary>
        public Material material { get => materials[0]; set => materials[0] = value; }
    }

    // no clips play here, so an animation is never playing
    public class Animation : Behaviour
    {
        public bool isPlaying => false;
        public bool Play() => false;
        public bool Play(string animation) => false;
    }

    public class ParticleEmitter : Component
    {
        public bool emit;
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity, centerOfMass;
        public float mass = 1, drag, angularDrag = 0.05f;

        Vector3 Change(Vector3 f, ForceMode mode) => mode == ForceMode.Force ? f * Time.deltaTime / mass
            : mode == ForceMode.Acceleration ? f * Time.deltaTime : mode == ForceMode.Impulse ? f / mass : f;
        /// <summary>
        /// The velocity changes at once here, while Unity applies added forces at its next physics
        /// step.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode) => velocity += Change(force, mode);
        public void AddRelativeForce(Vector3 force, ForceMode mode) => AddForce(transform.TransformDirection(force), mode);
        public void AddTorque(Vector3 torque, ForceMode mode) => angularVelocity += Change(torque, mode);
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public Vector3 center, size = Vector3.one;
        internal Vector3 Min => transform.TransformPoint(center) - size / 2;
        internal Vector3 Max => transform.TransformPoint(center) + size / 2;
    }

    public struct JointSpring { public float spring, damper, targetPosition; }
    public struct WheelFrictionCurve { public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness; }
    public struct WheelHit { }

    public class WheelCollider : Collider
    {
        public float suspensionDistance, radius = 0.5f, steerAngle, rpm, motorTorque;
        public float mass = 1;
        public JointSpring suspensionSpring;
        public WheelFrictionCurve forwardFriction, sidewaysFriction;
        /// <summary>
        /// Always false here, with an empty hit, while Unity returns true when the wheel touches
        /// ground.
        /// </summary>
        public bool GetGroundHit(out WheelHit hit)
        {
            hit = new WheelHit();
            return false;
        }
    }

    public struct ContactPoint { public Vector3 point; }

    public class Collision
    {
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts;
        public GameObject gameObject;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        static List<Collider> Boxes() => Engine.Scene
            .SelectMany(g => g.comps).OfType<Collider>().Where(c => !(c is WheelCollider)).ToList();

        // bodies move by their velocities, slowed by drag; overlapping boxes, one with a Rigidbody, get their messages
        internal static void Step()
        {
            // No gravity and no push-apart here: unlike Unity, bodies pass through each other and
            // are only told of contact.
            float dt = Time.deltaTime;
            foreach (var body in Engine.Scene.Select(g => g.rigidbody).Where(r => r != null).ToList())
            {
                body.transform.position += body.velocity * dt;
                body.transform.rotation = Quaternion.Euler(body.angularVelocity * (Mathf.Rad2Deg * dt)) * body.transform.rotation;
                body.velocity *= Mathf.Clamp01(1 - body.drag * dt);
                body.angularVelocity *= Mathf.Clamp01(1 - body.angularDrag * dt);
            }
            contacts.RemoveWhere(p => p.Item1.destroyed || p.Item2.destroyed);
            var boxes = Boxes();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    Collider a = boxes[i], b = boxes[j];
                    Rigidbody ra = a.rigidbody, rb = b.rigidbody;
                    if (ra == null && rb == null) continue;
                    Vector3 min = Max(a.Min, b.Min), max = Min(a.Max, b.Max);
                    bool touching = min.x < max.x && min.y < max.y && min.z < max.z;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (touching && contacts.Add((a, b)))
                    {
                        if (trigger) Tell(a, b, "OnTriggerEnter");
                        else
                        {
                            Vector3 relative = (ra ? ra.velocity : Vector3.zero) - (rb ? rb.velocity : Vector3.zero);
                            var point = new[] { new ContactPoint { point = (min + max) / 2 } };
                            a.gameObject.SendMessage("OnCollisionEnter", new Collision { relativeVelocity = relative, contacts = point, gameObject = b.gameObject }, SendMessageOptions.DontRequireReceiver);
                            b.gameObject.SendMessage("OnCollisionEnter", new Collision { relativeVelocity = -relative, contacts = point, gameObject = a.gameObject }, SendMessageOptions.DontRequireReceiver);
                        }
                    }
                    else if (touching && trigger) Tell(a, b, "OnTriggerStay");
                    else if (!touching && contacts.Remove((a, b)) && trigger) Tell(a, b, "OnTriggerExit");
                }
        }

        static void Tell(Collider a, Collider b, string message)
        {
            a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
            b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
        }

        static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y), Mathf.Max(a.z, b.z));
        static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Min(a.z, b.z));

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance)
        {
            var hits = RaycastAll(origin, direction, distance);
            hit = hits.FirstOrDefault();
            return hits.Length > 0;
        }

        // the boxes that the ray meets within distance, nearest first; a box that holds the origin is not met
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance)
        {
            Vector3 d = direction.normalized;
            var hits = new List<RaycastHit>();
            foreach (var c in Boxes())
            {
                Vector3 min = c.Min, max = c.Max;
                float near = 0, far = distance;
                bool inside = true;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    inside &= origin[i] > min[i] && origin[i] < max[i];
                    if (Mathf.Abs(d[i]) < 1e-6f)
                    {
                        if (origin[i] < min[i] || origin[i] > max[i]) near = far + 1;
                        continue;
                    }
                    float t1 = (min[i] - origin[i]) / d[i], t2 = (max[i] - origin[i]) / d[i];
                    near = Mathf.Max(near, Mathf.Min(t1, t2));
                    far = Mathf.Min(far, Mathf.Max(t1, t2));
                }
                if (near <= far && !inside) hits.Add(new RaycastHit { point = origin + d * near, distance = near, collider = c });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }
    }
}
