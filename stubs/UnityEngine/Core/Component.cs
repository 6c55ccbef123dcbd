// Stand-in for the Unity engine's Component and Behaviour, written from the callers: the owner's transform,
// name and tag, GetComponent forwarders, messages, the component shortcuts, and Behaviour.enabled.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }

        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => go.GetComponentsInChildren(type, includeInactive);

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            go.SendMessage(methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, null, options);

        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public Collider collider => GetComponent<Collider>();
        public Camera camera => GetComponent<Camera>();
        public Renderer renderer => GetComponent<Renderer>();
        public Animation animation => GetComponent<Animation>();
        public AudioSource audio => GetComponent<AudioSource>();
        public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
    }

    public class Behaviour : Component
    {
        internal bool on = true;

        // Switching a woken behaviour on an active object sends OnEnable / OnDisable.
        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (!awoken || destroyed || !go.activeInHierarchy) return;
                if (value) Engine.Enable(this);
                else Engine.Send(this, "OnDisable");
            }
        }
    }
}
