// Stand-in for the Unity engine's Object, written from the callers: identity, the "destroyed is null" rule,
// Instantiate (a deep copy of a hierarchy that is then woken), Destroy, DontDestroyOnLoad and the Find calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int _nextId;
        readonly int _id = ++_nextId;
        string _name;
        internal bool destroyed;

        public virtual string name { get => _name; set => _name = value; }
        public int GetInstanceID() => _id;

        public static implicit operator bool(Object o) => o is not null && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = !a, bn = !b;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o) || (o is null && !this);
        public override int GetHashCode() => _id;
        public override string ToString() => this ? $"{name} ({GetType().FullName})" : "null";

        public static Object Instantiate(Object original) => Clone(original, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, position, rotation);

        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj) Engine.doomed.Add((obj, Time.t + t));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject.keep = true;
        }

        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object[] FindObjectsOfType(Type type) => type == typeof(GameObject)
            ? GameObject.Live().ToArray<Object>()
            : Live<Component>().Where(type.IsInstanceOfType).ToArray<Object>();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();

        // Every component of type T on a live, active, non-prefab GameObject (for the physics and media stand-ins).
        internal static IEnumerable<T> Live<T>()
        {
            foreach (var go in Engine.objects.ToArray())
                if (!go.destroyed && !go.isPrefab && go.activeInHierarchy)
                    foreach (var c in go.components.ToArray())
                        if (c is T t && !c.destroyed) yield return t;
        }

        static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.gameObject
                ?? throw new ArgumentException("Only GameObjects and components can be instantiated here.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            Engine.Build(Engine.builds.Count > 0 && Engine.builds.Peek().prefab, () =>
            {
                var pairs = new List<(Component, Component)>();
                var root = CopyTree(src.transform, null, map, pairs);
                root.name = src.name + "(Clone)";
                root.transform.localPosition = position ?? src.transform.position;
                root.transform.localRotation = rotation ?? src.transform.rotation;
                foreach (var (s, d) in pairs)
                {
                    if (s is Behaviour b) ((Behaviour)d).on = b.on;
                    CopyFields(s, d, s.GetType(), map);
                }
            });
            return (Object)map[original];
        }

        static GameObject CopyTree(Transform s, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var sg = s.gameObject;
            var go = new GameObject(sg.name) { layer = sg.layer, tag = sg.tag };
            go.activeSelf = sg.activeSelf;
            var t = go.transform;
            map[sg] = go;
            map[s] = t;
            t.localPosition = s.localPosition;
            t.localRotation = s.localRotation;
            t.localScale = s.localScale;
            if (parent is not null) { t.p = parent; parent.children.Add(t); }
            foreach (var c in sg.components)
            {
                if (c is Transform) continue;
                var d = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(d);
                map[c] = d;
                pairs.Add((c, d));
            }
            foreach (var ch in s.children) CopyTree(ch, t, map, pairs);
            return go;
        }

        static bool Core(Type t) => t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component)
            || t == typeof(Behaviour) || t == typeof(MonoBehaviour);

        // Fields of the object's own classes (not the engine's bookkeeping in Object/Component/Behaviour/MonoBehaviour).
        static void CopyFields(object s, object d, Type t, Dictionary<object, object> map)
        {
            // Every instance field is copied, private, readonly and non-serializable ones
            // included, while Unity's Instantiate carries over only serialized fields and leaves
            // the rest as the new instance's initializers set them.
            for (; !Core(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(d, CopyValue(f.GetValue(s), map));
        }

        // Objects in the copied hierarchy map to their copies, others stay; arrays, lists, dictionaries and
        // [Serializable] classes are copied deeply; delegates are dropped.
        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v is Delegate) return null;
            if (v is null || v is string) return v;
            var t = v.GetType();
            if (t.IsValueType) return v;
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Object) return v;
            if (v is Array a)
            {
                var b = (Array)a.Clone();
                map[v] = b;
                for (int i = 0; i < a.Length; i++) b.SetValue(CopyValue(a.GetValue(i), map), i);
                return b;
            }
            if (v is IList l && t.IsGenericType)
            {
                var n = (IList)Activator.CreateInstance(t);
                map[v] = n;
                foreach (var e in l) n.Add(CopyValue(e, map));
                return n;
            }
            // Dictionaries are copied entry by entry here, though Unity does not serialize them,
            // so a Unity clone would not get their contents.
            if (v is IDictionary dict)
            {
                var n = (IDictionary)Activator.CreateInstance(t);
                map[v] = n;
                foreach (DictionaryEntry e in dict) n[CopyValue(e.Key, map)] = CopyValue(e.Value, map);
                return n;
            }
            if (!t.IsDefined(typeof(SerializableAttribute), false) || (t.Namespace ?? "").StartsWith("System")) return v;
            var o = RuntimeHelpers.GetUninitializedObject(t);
            map[v] = o;
            CopyFields(v, o, t, map);
            return o;
        }
    }
}
