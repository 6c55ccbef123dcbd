// Stand-in for the Unity engine's Transform, written from the callers: local position, rotation and scale,
// world values computed through the parent chain (Unity's conventions, degrees), parenting that keeps the
// world pose, and the children.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform p;
        internal readonly List<Transform> children = new();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get => p is null ? localPosition : p.TransformPoint(localPosition);
            set => localPosition = p is null ? value : p.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => p is null ? localRotation : p.rotation * localRotation;
            set => localRotation = p is null ? value : Quaternion.Inverse(p.rotation) * value;
        }
        /// <summary>
        /// Scales are multiplied axis by axis and rotation between levels is ignored, which matches
        /// Unity only when no rotated child sits under a non-uniform scale.
        /// </summary>
        public Vector3 lossyScale => p is null ? localScale : Vector3.Scale(p.lossyScale, localScale);
        /// <summary>
        /// This is built from world position, rotation and lossyScale, so it can hold no shear,
        /// while Unity's matrix is the product of the parent chain and can shear under a rotated,
        /// non-uniformly scaled parent.
        /// </summary>
        public Matrix4x4 localToWorldMatrix => Matrix4x4.TRS(position, rotation, lossyScale);
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Transform parent
        {
            get => p;
            set
            {
                if (ReferenceEquals(value, p)) return;
                for (var t = value; t is not null; t = t.p) if (t == this) return;
                Vector3 pos = position, scale = lossyScale;
                var rot = rotation;
                bool was = gameObject.activeInHierarchy;
                p?.children.Remove(this);
                p = value;
                p?.children.Add(this);
                position = pos;
                rotation = rot;
                localScale = p is null ? scale : Div(scale, p.lossyScale);
                Engine.Activated(gameObject, was);
            }
        }
        public Transform root => p is null ? this : p.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        // A child by name, or a path of names separated by '/'.
        public Transform Find(string name)
        {
            var t = this;
            foreach (var part in name.Split('/'))
                if ((t = t.children.Find(c => c.name == part)) is null) return null;
            return t;
        }

        public Vector3 TransformPoint(Vector3 v)
        {
            var local = localPosition + localRotation * Vector3.Scale(localScale, v);
            return p is null ? local : p.TransformPoint(local);
        }
        public Vector3 InverseTransformPoint(Vector3 v)
        {
            if (p is not null) v = p.InverseTransformPoint(v);
            return Div(Quaternion.Inverse(localRotation) * (v - localPosition), localScale);
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

        public void LookAt(Transform target, Vector3? worldUp = null) => LookAt(target.position, worldUp);
        public void LookAt(Vector3 worldPosition, Vector3? worldUp = null)
        {
            var d = worldPosition - position;
            if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp ?? Vector3.up);
        }
        public void Rotate(Vector3 eulerAngles, Space relativeTo = Space.Self)
        {
            var q = Quaternion.Euler(eulerAngles);
            if (relativeTo == Space.Self) localRotation *= q;
            else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => Rotate(new Vector3(x, y, z), relativeTo);

        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(D(a.x, b.x), D(a.y, b.y), D(a.z, b.z));
        static float D(float a, float b) => b == 0 ? 0 : a / b;
    }
}
