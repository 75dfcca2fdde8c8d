// Stand-in for the Unity engine: objects, components, transforms, messages, prefabs and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; } = "";

        static bool Alive(Object o) => (object)o != null && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object o)
        {
            if (Alive(o)) Engine.doomed.Add(o);
        }

        /// <summary>
        /// Both overloads cast the original to GameObject, so passing a component throws
        /// InvalidCastException in this stub, whereas Unity clones the component's whole GameObject
        /// and returns the matching component of the copy.
        /// </summary>
        public static Object Instantiate(Object original) => Instantiate(original, ((GameObject)original).transform.position, ((GameObject)original).transform.rotation);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject clone = Copy((GameObject)original, null, map);
            clone.name += "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            // fields that pointed inside the original point inside the clone
            foreach (var c in map.Values.OfType<Component>())
                for (var t = c.GetType(); t != null; t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out var mapped)) f.SetValue(c, mapped);
            foreach (var c in map.Values.OfType<Component>()) Engine.Awaken(c);
            return clone;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(original.name) { tag = original.tag, active = original.active };
            map[original] = g;
            map[original.transform] = g.transform;
            g.transform.Attach(parent);
            g.transform.localPosition = original.transform.localPosition;
            g.transform.localRotation = original.transform.localRotation;
            g.transform.localScale = original.transform.localScale;
            foreach (var c in original.comps.Where(c => !(c is Transform)))
            {
                // MemberwiseClone copies every field shallowly, so list and array fields stay
                // shared between the original and the clone in this stub, whereas Unity's
                // Instantiate serializes the object and gives the clone its own copies of
                // serialized collections.
                var copy = (Component)c.MemberwiseClone();
                copy.gameObject = g;
                if (copy is MonoBehaviour b) b.started = false;
                g.comps.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in original.transform) Copy(child.gameObject, g.transform, map);
            return g;
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        /// <summary>
        /// A plain field, so changing it runs no OnEnable or OnDisable on the object's components
        /// in this stub, unlike Unity, where deactivating an object does.
        /// </summary>
        public bool active = true;
        public bool prefab;
        internal readonly List<Component> comps = new List<Component>();
        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            comps.Add(transform);
            Engine.objects.Add(this);
        }

        public GUITexture guiTexture => GetComponent(typeof(GUITexture)) as GUITexture;
        public Rigidbody rigidbody => GetComponent(typeof(Rigidbody)) as Rigidbody;

        /// <summary>
        /// Only an exact name match is tried, so a '/'-separated hierarchy path is compared as a
        /// literal name in this stub, unlike Unity's GameObject.Find, which follows such a path.
        /// </summary>
        public static GameObject Find(string name) => Engine.Scene.FirstOrDefault(g => g.name == name);

        public T AddComponent<T>() where T : Component => AddComponent(typeof(T)) as T;

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            // as Unity's serializer leaves them: public strings "", public lists and arrays empty
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => f.GetValue(c) == null))
            {
                if (f.FieldType == typeof(string)) f.SetValue(c, "");
                else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (typeof(IList).IsAssignableFrom(f.FieldType)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
            }
            comps.Add(c);
            Engine.Awaken(c);
            return c;
        }

        public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
        public Component GetComponentInChildren(Type type) => GetComponentsInChildren(type).FirstOrDefault();
        public Component[] GetComponentsInChildren(Type type) => Tree().SelectMany(g => g.comps).Where(type.IsInstanceOfType).ToArray();

        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.SelectMany(t => t.gameObject.Tree()));

        public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => Send(new[] { this }, method, value, options);
        public void SendMessage(string method, SendMessageOptions options) => SendMessage(method, null, options);
        public void BroadcastMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => Send(Tree(), method, value, options);

        // every component's method of that name, whatever its access, the most derived declaration only
        static void Send(IEnumerable<GameObject> objects, string method, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var g in objects.Where(g => g.active && !g.destroyed).ToList())
                foreach (var c in g.comps.ToList())
                {
                    var m = Engine.Method(c.GetType(), method);
                    if (m == null) continue;
                    received = true;
                    m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
                }
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + method + " has no receiver!");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public GUITexture guiTexture => GetComponent<GUITexture>();
        public GUIText guiText => GetComponent<GUIText>();
        public AudioSource audio => GetComponent<AudioSource>();
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public Collider collider => GetComponent<Collider>();
        public Renderer renderer => GetComponent<Renderer>();
        public Animation animation => GetComponent<Animation>();

        public T GetComponent<T>() where T : Component => gameObject.GetComponent(typeof(T)) as T;
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public void SendMessage(string method, object value = null) => gameObject.SendMessage(method, value);
        public void BroadcastMessage(string method) => gameObject.BroadcastMessage(method);
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field, so setting it calls no OnEnable or OnDisable in this stub, unlike Unity's
        /// enabled property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);
        public static void print(object message) => Debug.Log(message);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class WaitForFixedUpdate { }
    public class WaitForEndOfFrame { }

    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        internal void Attach(Transform parent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = parent;
            parent?.children.Add(this);
        }

        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                Attach(value);
                position = p;
                rotation = r;
            }
        }

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 v) => (parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition)) + rotation * Vector3.Scale(LossyScale, v);
        public Vector3 InverseTransformPoint(Vector3 v)
        {
            Vector3 s = LossyScale, l = Quaternion.Inverse(rotation) * (v - position);
            return new Vector3(l.x / s.x, l.y / s.y, l.z / s.z);
        }
        Vector3 LossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.LossyScale, localScale);
        public Vector3 TransformDirection(Vector3 v) => rotation * v;
        public Vector3 InverseTransformDirection(Vector3 v) => Quaternion.Inverse(rotation) * v;

        public void LookAt(Vector3 target)
        {
            Vector3 d = target - position;
            rotation = Quaternion.Euler(-Mathf.Atan2(d.y, Mathf.Sqrt(d.x * d.x + d.z * d.z)) * Mathf.Rad2Deg, Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg, 0);
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
                if ((t = t?.children.FirstOrDefault(c => c.name == part)) == null) return null;
            return t;
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }
}
