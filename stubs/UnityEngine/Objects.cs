// Plain stand-in of the Unity engine, so that the game runs here: objects, game objects, components and transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public sealed class SerializeField : Attribute { }
public sealed class TooltipAttribute : Attribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }

public class Object
{
    internal bool dead;
    internal string nm;

    public string name
    {
        get => this is Component c ? c.go.nm : nm;
        set { if (this is Component c) c.go.nm = value; else nm = value; }
    }

    // A destroyed object compares equal to null, as in Unity.
    static bool Gone(Object o) => o is null || o.dead;
    public static bool operator ==(Object a, Object b) => Gone(a) ? Gone(b) : !Gone(b) && ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => !Gone(o);
    public override bool Equals(object o) => ReferenceEquals(this, o);
    public override int GetHashCode() => base.GetHashCode();
    public override string ToString() => dead ? "null" : name + " (" + GetType().FullName + ")";
    internal Object Copy() => (Object)MemberwiseClone();

    public static T Instantiate<T>(T original) where T : Object => (T)Rt.Clone(original, null, false, default, default);
    public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Rt.Clone(original, parent, false, default, default);
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Rt.Clone(original, null, true, position, rotation);
    public static void Destroy(Object obj) => Rt.Destroy(obj);
    public static void DontDestroyOnLoad(Object target)
    {
        var g = target as GameObject ?? (target as Component)?.go;
        if (g is not null) g.transform.Root.go.keep = true;
    }
}

public sealed class GameObject : Object
{
    internal readonly List<Component> comps = new();
    internal bool self = true, asset, keep;
    internal string tg = "Untagged";

    public GameObject() : this("New Game Object") { }
    public GameObject(string name) : this(name, Type.EmptyTypes) { }
    public GameObject(string name, params Type[] components) : this(name, true)
    {
        var t = new Transform { go = this };
        comps.Add(t);
        Rt.SyncComp(t);
        foreach (var c in components) AddComponent(c);
    }
    internal GameObject(string name, bool raw) { nm = name; Rt.objects.Add(this); }

    public Transform transform => (Transform)comps[0];
    public GameObject gameObject => this;
    public string tag { get => tg; set => tg = value; }
    public bool activeSelf => self;
    public bool activeInHierarchy => self && (transform.par is null || transform.par.go.activeInHierarchy);
    public void SetActive(bool value) { if (self != value) { self = value; Rt.Sync(this); } }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public Component AddComponent(Type type)
    {
        if (typeof(Transform).IsAssignableFrom(type))
        {
            // Replaces the transform (e.g. Transform -> RectTransform), keeping its place in the hierarchy.
            var old = transform;
            if (type.IsInstanceOfType(old)) return old;
            var nt = (Transform)Activator.CreateInstance(type, true);
            nt.go = this; nt.lp = old.lp; nt.lr = old.lr; nt.par = old.par; nt.kids = old.kids;
            if (old.par is not null) old.par.kids[old.par.kids.IndexOf(old)] = nt;
            foreach (var k in nt.kids) k.par = nt;
            comps[0] = nt; old.dead = true;
            return nt;
        }
        var c = (Component)Activator.CreateInstance(type, true);
        c.go = this;
        comps.Add(c);
        Rt.SyncComp(c);
        return c;
    }

    public T GetComponent<T>() { foreach (var c in comps) if (c is T t) return t; return default; }
    public T GetComponentInChildren<T>(bool includeInactive = false) { var l = new List<T>(); Collect(l, includeInactive, true); return l.Count > 0 ? l[0] : default; }
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) { var l = new List<T>(); Collect(l, includeInactive, true); return l.ToArray(); }

    // Depth first, parent before children; inactive objects (and their children) skipped unless asked.
    internal void Collect<T>(List<T> acc, bool inactive, bool top)
    {
        if (!inactive && !(top ? activeInHierarchy : self)) return;
        foreach (var c in comps) if (c is T t) acc.Add(t);
        foreach (var k in transform.kids) k.go.Collect(acc, inactive, false);
    }

    public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
    public static GameObject[] FindGameObjectsWithTag(string tag)
    {
        if (tag == null) throw new ArgumentNullException(nameof(tag));
        return Rt.Live().Where(g => g.tg == tag && g.activeInHierarchy).ToArray();
    }
}

public class Component : Object
{
    internal GameObject go;
    internal bool awoken, live, started;
    public GameObject gameObject => go;
    public Transform transform => go.transform;
    public string tag { get => go.tg; set => go.tg = value; }
    public T GetComponent<T>() => go.GetComponent<T>();
    public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    internal virtual bool On => true;
    internal virtual void Cloned() { }
}

public class Behaviour : Component
{
    internal bool en = true;
    public bool enabled { get => en; set { if (en != value) { en = value; Rt.SyncComp(this); } } }
    internal override bool On => en;
}

public class MonoBehaviour : Behaviour
{
    public Coroutine StartCoroutine(IEnumerator routine)
    {
        if (!go.activeInHierarchy)
        {
            Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
            return null;
        }
        return Rt.StartCo(this, routine);
    }
}

// Positions compose by plain translation through the parents; rotations by quaternion product.
public class Transform : Component, IEnumerable
{
    internal Vector3 lp;
    internal Quaternion lr = Quaternion.identity;
    internal Transform par;
    internal List<Transform> kids = new();

    public Vector3 localPosition { get => lp; set => lp = value; }
    public Quaternion localRotation { get => lr; set => lr = value; }
    public Vector3 position { get => par is null ? lp : par.position + lp; set => lp = par is null ? value : value - par.position; }
    public Quaternion rotation { get => par is null ? lr : par.rotation * lr; set => lr = par is null ? value : par.rotation.Inverse * value; }
    public Transform parent { get => par; set => SetParent(value, true); }
    public int childCount => kids.Count;
    public Transform GetChild(int index) => kids[index];
    public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();
    internal Transform Root => par is null ? this : par.Root;

    public void SetParent(Transform p) => SetParent(p, true);
    public void SetParent(Transform p, bool worldPositionStays)
    {
        Vector3 wp = position; Quaternion wr = rotation;
        par?.kids.Remove(this);
        par = p;
        p?.kids.Add(this);
        if (worldPositionStays) { position = wp; rotation = wr; }
        Rt.Sync(go);
    }

    public void SetPositionAndRotation(Vector3 position, Quaternion rotation) { this.position = position; this.rotation = rotation; }
    public void LookAt(Vector3 worldPosition)
    {
        Vector3 d = worldPosition - position;
        if (d != Vector3.zero) rotation = Quaternion.LookRotation(d);
    }
}

public class RectTransform : Transform { }
