// Stand-in for UnityEngine.Object: names, Unity-null, Instantiate, Destroy, DontDestroyOnLoad and object lookup.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        int id = ++nextId;
        string objName = "";
        internal bool destroyed;

        public virtual string name { get => objName; set => objName = value; }
        public int GetInstanceID() => id;
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override int GetHashCode() => id;
        public override bool Equals(object o) => ReferenceEquals(this, o) || (o == null && destroyed);

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, position, rotation);

        static Object Clone(Object original, Transform parent, Vector3? pos, Quaternion? rot)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // An object outside any GameObject is copied field by field without recursion
                // here, so its arrays and lists stay shared with the original, unlike Unity, which
                // copies serialized fields into new arrays and lists.
                Object copy = (Object)original.MemberwiseClone();
                copy.id = ++nextId;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            GameObject root;
            EngineLoop.Hold();
            try
            {
                root = CloneTree(src, map, pairs);
                root.name = src.name + "(Clone)";
                foreach (var (from, to) in pairs) CopyFields(from, to, map);
                Transform t = root.transform;
                if (parent != null) t.SetParent(parent, false);
                if (!pos.HasValue && parent == null) { pos = src.transform.position; rot = src.transform.rotation; }
                if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
                EngineLoop.Touch(root);
            }
            finally { EngineLoop.Release(); }
            return original is Component c ? (Object)map[c] : root;
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.selfActive = src.selfActive;
            map[src] = go;
            map[src.transform] = go.transform;
            Transform s = src.transform, d = go.transform;
            d.localPosition = s.localPosition; d.localRotation = s.localRotation; d.localScale = s.localScale;
            foreach (Component c in src.comps.ToArray())
            {
                if (c is Transform || c.destroyed) continue;
                Component n = go.AddRaw(c.GetType());
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (Transform k in s.kids.ToArray())
            {
                GameObject child = CloneTree(k.gameObject, map, pairs);
                child.transform.Attach(d);
            }
            return go;
        }

        // Every field is copied. References into the cloned tree point at the clones; arrays and lists are
        // copied, [Serializable] objects copied one level; other objects (dictionaries, caches) keep the
        // clone's own when its constructor made one, as Unity does for what it does not serialize.
        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, Remap(f.GetValue(from), f.GetValue(to), map));
            if (from is Behaviour b) ((Behaviour)to).on = b.on;
        }

        static readonly MethodInfo shallowCopy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static object Remap(object v, object fresh, Dictionary<object, object> map)
        {
            Type t = v?.GetType();
            if (v == null || t.IsValueType || v is string) return v;
            if (v is Object) return map.TryGetValue(v, out object m) ? m : v;
            if (v is Array a && a.Rank == 1)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), null, map), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) l.Add(Remap(e, null, map));
                return l;
            }
            if (JsonUtility.SerializableClass(t)) return shallowCopy.Invoke(v, null);
            return fresh ?? v;
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (!IsNull(obj)) EngineLoop.QueueDestroy(obj, t);
        }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in EngineLoop.AllObjects)
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                found.AddRange(go.comps.Where(c => !c.destroyed && type.IsInstanceOfType(c)));
            }
            return found.ToArray();
        }
    }
}
