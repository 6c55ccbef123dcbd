// Stand-in for the Unity engine's GameObject, written from the callers: components, activation (which wakes,
// enables and disables the components), messages by name, and the Find calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new();
        internal bool isPrefab, pending, keep;

        public Transform transform { get; }
        /// <summary>
        /// Any int is kept as the layer here, while Unity only accepts 0 to 31 and logs an error
        /// otherwise.
        /// </summary>
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.p is null || transform.p.gameObject.activeInHierarchy);

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            if (Engine.builds.Count > 0)
            {
                pending = true;
                isPrefab = Engine.builds.Peek().prefab;
                Engine.builds.Peek().made.Add(this);
            }
            Engine.objects.Add(this);
            Attach(transform = new Transform());
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        public void SetActive(bool value)
        {
            if (value == activeSelf) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            Engine.Activated(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (!pending && !isPrefab && activeInHierarchy) Engine.Awaken(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(transform, includeInactive, list);
            return list.ToArray();
        }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) =>
            GetComponentsInChildren<Component>(includeInactive).Where(type.IsInstanceOfType).ToArray();
        static void Collect<T>(Transform t, bool all, List<T> list)
        {
            if (!all && !t.gameObject.activeInHierarchy) return;
            list.AddRange(t.gameObject.components.OfType<T>());
            foreach (var ch in t.children) Collect(ch, all, list);
        }

        // Calls the method on every script of an active object, with the argument or, if it takes none, without.
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            if (activeInHierarchy)
                foreach (var c in components.ToArray())
                    if (!c.destroyed) any |= Engine.Send(c, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError($"SendMessage {methodName} has no receiver on {name}!");
        }
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public Collider collider => GetComponent<Collider>();
        public Camera camera => GetComponent<Camera>();
        public Renderer renderer => GetComponent<Renderer>();
        public Animation animation => GetComponent<Animation>();
        public AudioSource audio => GetComponent<AudioSource>();

        internal static IEnumerable<GameObject> Live() => Live<Transform>().Select(t => t.gameObject);
        /// <summary>
        /// The whole string is compared with each name, so "a/b" is not walked as a path here,
        /// unlike Unity, which searches the hierarchy when the name contains '/'.
        /// </summary>
        public static GameObject Find(string name) => Live().FirstOrDefault(g => g.name == name);
        /// <summary>
        /// A tag that no object carries gives null here and an empty array below, whether or not it
        /// is defined, while Unity throws for a tag that is not defined in the project.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Live().FirstOrDefault(g => g.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Live().Where(g => g.tag == tag).ToArray();
    }
}
