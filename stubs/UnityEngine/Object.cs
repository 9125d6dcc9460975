// Stand-in for the Unity engine's object model (headless, nothing drawn): Object, GameObject, Component,
// Behaviour, MonoBehaviour (messages, coroutines), ScriptableObject and the script attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        readonly int id = ++lastId;
        string m_name;
        internal bool destroyed;

        public virtual string name { get => m_name; set => m_name = value; }
        public int GetInstanceID() => id;
        public override string ToString() => $"{name} ({GetType().FullName})";
        public override bool Equals(object other) => other is Object o ? ReferenceEquals(this, o) : other == null && !Alive(this);
        public override int GetHashCode() => id;

        internal static bool Alive(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object x, Object y) { bool a = Alive(x), b = Alive(y); return a && b ? ReferenceEquals(x, y) : a == b; }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => Alive(exists);

        // Deferred to the end of the frame, as Unity.
        public static void Destroy(Object obj) { if (Alive(obj)) Engine.pendingDestroy.Add(obj); }

        public static Object Instantiate(Object original)
        {
            // Unity clones any Object, including scene objects and components, but this stub
            // throws for anything other than a registered prefab handle.
            if (!(original is GameObject handle) || handle.build == null)
                throw new NotSupportedException("Instantiate: only prefab handles from Resources.Load are supported");
            GameObject go = handle.build();
            go.name = handle.name + "(Clone)";
            return go;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var go = (GameObject)Instantiate(original);
            go.transform.position = position;
            go.transform.rotation = rotation;
            return go;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => Live(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Live(typeof(T)).Cast<T>().ToArray();

        // Index loops, so a caller may create objects while enumerating.
        static IEnumerable<Object> Live(Type type)
        {
            var all = Engine.objects;
            for (int i = 0; i < all.Count; i++)
            {
                var go = all[i];
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                for (int j = 0; j < go.components.Count; j++)
                    if (type.IsInstanceOfType(go.components[j])) yield return go.components[j];
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly bool live;
        internal Func<GameObject> build;
        bool m_active = true;

        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true) { foreach (var t in components) AddComponent(t); }

        internal GameObject(string name, bool live)
        {
            this.name = name;
            this.live = live;
            components.Add(new Transform { go = this });
            if (live) Engine.objects.Add(this);
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)components[0];
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => m_active;
        public bool activeInHierarchy => m_active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (destroyed || m_active == value) return;
            bool was = activeInHierarchy;
            m_active = value;
            if (live && was != activeInHierarchy) Propagate(!was);
        }

        // Awake/OnEnable or OnDisable down the hierarchy after activeInHierarchy changed.
        internal void Propagate(bool on)
        {
            foreach (var c in components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed || on != activeInHierarchy) continue;
                if (on)
                {
                    if (!mb.awoken) { mb.awoken = true; Engine.Send(mb, "Awake"); }
                    if (mb.enabled && activeInHierarchy && !mb.destroyed) Engine.Send(mb, "OnEnable");
                }
                else if (mb.awoken && mb.enabled) Engine.Send(mb, "OnDisable");
            }
            if (!on) Engine.StopCoroutines(this, null);
            foreach (var child in transform.children.ToArray())
                if (child.gameObject.m_active && child.parent == transform) child.gameObject.Propagate(on);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (rt != null && GetComponent(rt) == null) AddComponent(rt);
            if (typeof(Transform).IsAssignableFrom(componentType))
                return componentType == typeof(RectTransform) && !(transform is RectTransform) ? transform.ToRect() : transform;
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour mb && live)
            {
                Engine.behaviours.Add(mb);
                if (activeInHierarchy)
                {
                    mb.awoken = true;
                    Engine.Send(mb, "Awake");
                    if (mb.enabled && activeInHierarchy && !mb.destroyed) Engine.Send(mb, "OnEnable");
                }
            }
            return c;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() { foreach (var c in components) if (c is T t) return t; return default; }
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (includeInactive || activeInHierarchy) { var c = GetComponent<T>(); if (c != null) return c; }
            foreach (var child in transform.children)
            {
                var c = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (c != null) return c;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            void Walk(GameObject g)
            {
                if (includeInactive || g.activeInHierarchy) list.AddRange(g.components.OfType<T>());
                foreach (var child in g.transform.children) Walk(child.gameObject);
            }
            Walk(this);
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            // Inactive objects are searched too, unlike Unity, which by default skips components
            // on inactive GameObjects.
            for (var t = transform; !(t is null); t = t.parent) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default;
        }

        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            bool any = false;
            foreach (var mb in components.OfType<MonoBehaviour>().ToArray()) any |= Engine.Send(mb, methodName, value, true);
            if (!any) Debug.LogError($"SendMessage {methodName} has no receiver!");
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public bool CompareTag(string tag) => go.tag == tag;
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;
        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (this is MonoBehaviour mb && mb.awoken && !destroyed && go.live && go.activeInHierarchy)
                    Engine.Send(mb, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled => m_enabled && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool stopped, done;
        internal int frame;
        internal double until;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        /// <summary>
        /// Unity calls Awake and OnEnable on the new instance, but this stub only constructs it.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public abstract class PropertyAttribute : Attribute { }
    /// <summary>
    /// The height argument is dropped, whereas Unity keeps it in the attribute's height field.
    /// </summary>
    public class SpaceAttribute : PropertyAttribute { public SpaceAttribute(float height) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
    }
}
