// What a Unity scene or prefab file would hold: objects, the game's components and their inspector fields.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class SceneKit
{
    static readonly Assembly game = typeof(GameMng).Assembly;

    /// <summary>Game components that a scene holds once and that every field of their type points at.</summary>
    public static readonly Dictionary<Type, Component> Shared = new Dictionary<Type, Component>();

    /// <summary>Game components that stand in many places, each its own: never shared.</summary>
    static readonly HashSet<Type> Parts = new HashSet<Type>
    {
        typeof(UIClickTweenerButton), typeof(CharacterGenerate), typeof(StarControll), typeof(LoginRewardItem), typeof(DifficultGenerate),
        typeof(GenerateStore), typeof(GenerateSelect), typeof(GenerateBackBoard), typeof(ChapterGenerate), typeof(StageGenerate),
        typeof(Speach), typeof(TargetEffect), typeof(NewEffect), typeof(ShdowEffect), typeof(ResetTween), typeof(ResetParticle),
    };

    /// <summary>Runs a scene or prefab build with its own set of shared components.</summary>
    public static void Scope(Action build)
    {
        var outer = new Dictionary<Type, Component>(Shared);
        Shared.Clear();
        try { build(); }
        finally { Shared.Clear(); foreach (var kv in outer) Shared[kv.Key] = kv.Value; }
    }

    public static GameObject Node(string name, Transform parent = null)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent, false);
        return g;
    }

    public static T Add<T>(string name, Transform parent = null, Action<T> preset = null) where T : Component
        => (T)Add(typeof(T), name, parent, preset == null ? null : c => preset((T)c));

    /// <summary>A new object holding <paramref name="type"/>, with its unset fields filled.</summary>
    public static Component Add(Type type, string name, Transform parent, Action<Component> preset = null)
    {
        Component c = Node(name, parent).AddComponent(type);
        if (type.Assembly == game && !Parts.Contains(type) && !Shared.ContainsKey(type)) Shared[type] = c;
        if (c is UIButton || c is UIEventListener || c is UIToggle) c.gameObject.AddComponent<BoxCollider>();
        if (c is UIScrollView view) view.verticalScrollBar = Add<UIProgressBar>("scrollBar", view.transform);
        preset?.Invoke(c);
        Fill(c);
        return c;
    }

    /// <summary>The scene's one component of this game type, made under <paramref name="parent"/> the first time.</summary>
    public static T One<T>(Transform parent) where T : Component => Shared.TryGetValue(typeof(T), out Component c) ? (T)c : Add<T>(typeof(T).Name, parent);

    /// <summary>
    /// Fills each field that the game's class declares and leaves unset with a child object named
    /// after the field: a plain GameObject or Transform, an NGUI widget, or the scene's shared game
    /// component. Arrays get the children they are given by hand.
    /// </summary>
    public static void Fill(Component c)
    {
        for (Type t = c.GetType(); t != null && t.Assembly == game; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                if (f.GetCustomAttribute<HideInInspector>() != null || f.GetCustomAttribute<NonSerializedAttribute>() != null) continue;
                object value = f.GetValue(c);
                if (value is UnityEngine.Object o ? o != null : value != null) continue;
                object made = Make(f.FieldType, f.Name, c.transform);
                if (made != null) f.SetValue(c, made);
            }
        }
        Complete(c);
    }

    static object Make(Type type, string name, Transform parent)
    {
        if (type == typeof(GameObject)) return Node(name, parent);
        if (type == typeof(Transform)) return Node(name, parent).transform;
        if (type == typeof(UITweener)) return Tween<TweenScale>(Node(name, parent));
        if (type == typeof(UIWidget) || type == typeof(UIBasicSprite)) return Add<UISprite>(name, parent);
        if (type.IsArray) return type.GetArrayRank() > 1 ? null : Array.CreateInstance(type.GetElementType(), 0);
        if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
        if (Shared.TryGetValue(type, out Component shared)) return shared;
        return Add(type, name, parent);
    }

    /// <summary>An array field filled with <paramref name="count"/> children named NAME_i (or by <paramref name="names"/>).</summary>
    public static T[] Many<T>(Component owner, string field, int count, Func<int, string> names = null, Transform parent = null) where T : Component
    {
        var items = new T[count];
        for (int i = 0; i < count; i++) items[i] = Add<T>(names != null ? names(i) : field + "_" + i, parent ?? owner.transform);
        if (names != null) foreach (T item in items) if (item is UIToggle tab) tab.group = owner.GetInstanceID() + field.GetHashCode();
        FieldInfo f = owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        f.SetValue(owner, f.FieldType.IsArray ? items : (object)new List<T>(items));
        return items;
    }

    /// <summary>A tween on <paramref name="g"/> that waits to be played, as a popup's or button's does.</summary>
    public static T Tween<T>(GameObject g, float duration = 0.2f) where T : UITweener
    {
        T t = g.AddComponent<T>();
        t.duration = duration;
        t.enabled = false;
        return t;
    }

    /// <summary>Puts <paramref name="g"/> under a new parent holding <typeparamref name="T"/>, e.g. a grid under its scroll view.</summary>
    public static T Wrap<T>(Component g, string name) where T : Component
    {
        T holder = Add<T>(name, g.transform.parent);
        g.transform.SetParent(holder.transform, false);
        return holder;
    }
}
