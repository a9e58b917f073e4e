// Stand-in for UnityEngine.Transform: the object hierarchy and local/world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform p;
        internal readonly List<Transform> kids = new List<Transform>();
        internal Transform() { }

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get => p; set => SetParent(value, true); }
        internal Transform root => p == null ? this : p.root;
        public int childCount => kids.Count;
        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException from the list here, unlike
        /// Unity, which throws a UnityException.
        /// </summary>
        public Transform GetChild(int index) => kids[index];
        public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();
        internal bool IsChildOf(Transform t) => this == t || (p != null && p.IsChildOf(t));

        public void SetParent(Transform newParent) => SetParent(newParent, true);
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == p || (newParent != null && newParent.IsChildOf(this))) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            Attach(newParent);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            EngineLoop.Touch(gameObject);
        }
        internal void Attach(Transform newParent)
        {
            p?.kids.Remove(this);
            p = newParent;
            p?.kids.Add(this);
        }
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.kids.Find(k => k.name == part);
                if (t == null) return null;
            }
            return t;
        }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;
        internal Vector3 TransformPoint(Vector3 v)
        {
            Vector3 r = localPosition + localRotation * Vector3.Scale(localScale, v);
            return p == null ? r : p.TransformPoint(r);
        }
        public Vector3 InverseTransformPoint(Vector3 v)
        {
            if (p != null) v = p.InverseTransformPoint(v);
            v = Quaternion.Inverse(localRotation) * (v - localPosition);
            return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
        }
        public Vector3 position
        {
            get => p == null ? localPosition : p.TransformPoint(localPosition);
            set => localPosition = p == null ? value : p.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => p == null ? localRotation : p.rotation * localRotation;
            set => localRotation = p == null ? value : Quaternion.Inverse(p.rotation) * value;
        }
        internal Vector3 lossyScale => p == null ? localScale : Vector3.Scale(p.lossyScale, localScale);
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
    }
}
