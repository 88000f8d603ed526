// Plain stand-in of the Unity engine, so that the game runs here: the frame, messages, coroutines, cloning, time, input and log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine;

public class YieldInstruction { }
public sealed class WaitForSeconds : YieldInstruction { internal readonly float s; public WaitForSeconds(float seconds) { s = seconds; } }
public sealed class WaitForEndOfFrame : YieldInstruction { }
public sealed class WaitForFixedUpdate : YieldInstruction { }
public sealed class Coroutine : YieldInstruction
{
    internal MonoBehaviour owner;
    internal IEnumerator it;
    internal bool done;
    internal int kind, frame; // kind: 0 next frame, 1 seconds, 2 end of frame, 3 fixed step, 4 another coroutine
    internal long step;
    internal double until;
    internal Coroutine on;
    internal Coroutine() { }
}

public static class Time
{
    public static float deltaTime { get; internal set; }
    public static float timeScale { get; set; } = 1f;
    public static float time => (float)Rt.time;
    public static float fixedDeltaTime { get; set; } = 0.02f;
}

public enum KeyCode { None = 0, Return = 13, Escape = 27, Space = 32, Mouse0 = 323, Mouse1 = 324 }

public static class Input
{
    public static Vector3 mousePosition => Rt.mouse;
    public static bool GetMouseButtonDown(int button) => button == 0 && Rt.down;
    public static bool GetMouseButton(int button) => button == 0 && Rt.held;
    public static bool GetMouseButtonUp(int button) => button == 0 && Rt.up;
    public static bool GetKeyDown(KeyCode key) => key == KeyCode.Mouse0 && Rt.down;
    public static bool GetKeyUp(KeyCode key) => key == KeyCode.Mouse0 && Rt.up;
}

public static class Debug
{
    public static void Log(object message) => Console.Out.WriteLine(message ?? "Null");
    public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + (message ?? "Null"));
    public static void LogError(object message) => Console.Out.WriteLine("Error: " + (message ?? "Null"));
}

// The engine's state and work; Engine (Host.cs) is the host's door to it.
internal static class Rt
{
    internal static readonly List<GameObject> objects = new();
    internal static readonly List<(string name, Action build)> scenes = new();
    static readonly List<Coroutine> cos = new();
    static readonly List<Component> starts = new();
    static readonly List<Object> doomed = new();
    static readonly Dictionary<(Type, string), MethodInfo> msgs = new();
    static readonly Dictionary<Type, FieldInfo[]> fields = new();
    internal static int building, frame, active = -1, pendingLoad = -1;
    internal static long steps;
    internal static double time, fixedAcc;
    internal static bool inFrame, inEnd, loading, quit, down, held, up, pressQ, releaseQ;
    internal static Vector3 mouse;
    internal static GameObject pressOn, pressed;

    internal static GameObject[] Live() => objects.Where(g => !g.asset).ToArray();

    static MethodInfo Find(Type type, string name)
    {
        if (msgs.TryGetValue((type, name), out var m)) return m;
        for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                 .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
        return msgs[(type, name)] = m;
    }

    internal static void Send(Component c, string name, object arg = null)
    {
        if (c is not MonoBehaviour mb) return;
        var m = Find(c.GetType(), name);
        if (m == null) return;
        try
        {
            if (m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null) is IEnumerator e && mb.go.activeInHierarchy) StartCo(mb, e);
        }
        catch (Exception ex) { Debug.LogError(ex is TargetInvocationException t ? t.InnerException : ex); }
    }

    internal static void SendAll(GameObject g, string name, object arg = null)
    {
        if (g is null || g.dead || g.asset || !g.activeInHierarchy) return;
        foreach (var c in g.comps.ToArray()) if (c.awoken && !c.dead) Send(c, name, arg);
    }

    // Brings a component's Awake / OnEnable / OnDisable state in line with its object's activity.
    internal static void SyncComp(Component c)
    {
        var g = c.go;
        if (building > 0 || c.dead || g.asset) return;
        if (!c.awoken && g.activeInHierarchy) { c.awoken = true; Send(c, "Awake"); }
        bool want = !c.dead && c.awoken && g.activeInHierarchy && c.On;
        if (want && !c.live) { c.live = true; Send(c, "OnEnable"); if (!c.started && c is MonoBehaviour) starts.Add(c); }
        else if (!want && c.live) { c.live = false; Send(c, "OnDisable"); }
        if (!g.activeInHierarchy && c is MonoBehaviour) Kill(c);
    }

    internal static void Sync(GameObject g)
    {
        if (building > 0 || g.asset || g.dead) return;
        foreach (var c in g.comps.ToArray()) SyncComp(c);
        if (!g.activeInHierarchy) Phys.Forget(g);
        foreach (var k in g.transform.kids.ToArray()) Sync(k.go);
    }

    internal static void Build(Action build)
    {
        building++;
        try { build(); } finally { building--; }
        if (building == 0) foreach (var g in Live()) foreach (var c in g.comps.ToArray()) SyncComp(c);
    }

    internal static Coroutine StartCo(MonoBehaviour owner, IEnumerator e)
    {
        var co = new Coroutine { owner = owner, it = e };
        cos.Add(co);
        Step(co);
        return co;
    }

    static void Step(Coroutine co)
    {
        while (!co.done)
        {
            if (co.owner.dead || !co.owner.go.activeInHierarchy) { End(co, false); return; }
            bool more;
            try { more = co.it.MoveNext(); } catch (Exception ex) { Debug.LogError(ex); more = false; }
            if (co.done) return;
            if (!more) { End(co, true); return; }
            switch (co.it.Current)
            {
                case WaitForSeconds w: co.kind = 1; co.frame = frame + 1; co.until = time + w.s; return;
                case WaitForEndOfFrame: co.kind = 2; co.frame = inFrame && !inEnd ? frame : frame + 1; return;
                case WaitForFixedUpdate: co.kind = 3; co.step = steps + 1; return;
                case Coroutine c: if (c.done) continue; co.kind = 4; co.on = c; return;
                case IEnumerator sub: var s = StartCo(co.owner, sub); if (s.done) continue; co.kind = 4; co.on = s; return;
                default: co.kind = 0; co.frame = frame + 1; return;
            }
        }
    }

    // A finished coroutine resumes those waiting on it at once; a stopped one does not.
    static void End(Coroutine co, bool finished)
    {
        co.done = true;
        cos.Remove(co);
        if (finished) foreach (var w in cos.ToArray()) if (!w.done && w.kind == 4 && w.on == co) Step(w);
    }

    static void Kill(Component c)
    {
        foreach (var co in cos.ToArray()) if (ReferenceEquals(co.owner, c)) { co.done = true; cos.Remove(co); }
    }

    static void Resume(Func<Coroutine, bool> ready) { foreach (var co in cos.ToArray()) if (!co.done && ready(co)) Step(co); }

    internal static void Frame(float seconds)
    {
        frame++;
        inFrame = true;
        Time.deltaTime = seconds * Time.timeScale;
        time += Time.deltaTime;
        down = up = false;
        if (pressQ) { pressQ = false; down = held = true; pressed = pressOn; pressOn = null; }
        else if (releaseQ) { releaseQ = false; up = true; held = false; }

        while (starts.Count > 0)
        {
            var batch = starts.ToArray();
            starts.Clear();
            foreach (var c in batch) if (c.live && !c.started) { c.started = true; Send(c, "Start"); }
        }

        bool hit = pressed is not null && !pressed.dead && pressed.GetComponent<Collider>() is not null;
        if (down && hit) SendAll(pressed, "OnMouseDown");
        if (held && hit) SendAll(pressed, "OnMouseDrag");
        if (up) { if (hit) SendAll(pressed, "OnMouseUp"); pressed = null; }

        foreach (var g in Live()) foreach (var c in g.comps.ToArray()) if (c.live && c.started) Send(c, "Update");

        Resume(c => c.frame <= frame && (c.kind == 0 || c.kind == 1 && time + 1e-6 >= c.until));

        fixedAcc += Time.deltaTime;
        while (Time.fixedDeltaTime > 0 && fixedAcc >= Time.fixedDeltaTime - 1e-6)
        {
            fixedAcc -= Time.fixedDeltaTime;
            steps++;
            Phys.Step(Time.fixedDeltaTime);
            Resume(c => c.kind == 3 && c.step <= steps);
        }

        inEnd = true;
        Resume(c => c.kind == 2 && c.frame <= frame);
        inEnd = false;
        Destroys();
        if (pendingLoad >= 0) { int i = pendingLoad; pendingLoad = -1; LoadNow(i); }
        inFrame = false;
    }

    internal static void Destroy(Object o) { if (o is not null && !o.dead && !doomed.Contains(o)) doomed.Add(o); }

    internal static void Destroys()
    {
        while (doomed.Count > 0)
        {
            var batch = doomed.ToArray();
            doomed.Clear();
            foreach (var o in batch) DestroyNow(o);
        }
    }

    static void Off(Component c) { if (c.live) { c.live = false; Send(c, "OnDisable"); } }

    static void DestroyNow(Object o)
    {
        if (o is Transform tr) o = tr.go;
        if (o.dead) return;
        if (o is Component c)
        {
            Off(c);
            if (c.awoken) Send(c, "OnDestroy");
            c.go.comps.Remove(c); c.dead = true; Kill(c);
            return;
        }
        if (o is not GameObject g) { o.dead = true; return; }
        var all = g.GetComponentsInChildren<Transform>(true);
        foreach (var t in all) foreach (var x in t.go.comps.ToArray()) Off(x);
        foreach (var t in all) foreach (var x in t.go.comps.ToArray()) if (x.awoken) Send(x, "OnDestroy");
        g.transform.par?.kids.Remove(g.transform);
        foreach (var t in all)
        {
            Phys.Forget(t.go);
            objects.Remove(t.go);
            t.go.dead = true;
            foreach (var x in t.go.comps) { x.dead = true; Kill(x); }
        }
    }

    internal static void Load(int i) { if (inFrame || loading) pendingLoad = i; else LoadNow(i); }

    static void LoadNow(int i)
    {
        loading = true;
        try
        {
            active = i;
            foreach (var g in Live()) if (!g.dead && g.transform.par is null && !g.keep) DestroyNow(g);
            Build(scenes[i].build);
            Destroys();
        }
        finally { loading = false; }
    }

    static FieldInfo[] Fields(Type type)
    {
        if (fields.TryGetValue(type, out var f)) return f;
        var l = new List<FieldInfo>();
        for (var t = type; t != typeof(Component); t = t.BaseType)
            l.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
        return fields[type] = l.ToArray();
    }

    // References into the copied hierarchy point at the copies; lists, arrays and events are new collections.
    static object Remap(object v, Dictionary<object, object> map)
    {
        switch (v)
        {
            case null: return null;
            case Object o: return map.TryGetValue(o, out var n) ? n : o;
            case UnityEventBase e: return e.Clone();
            case Array a when a.Rank == 1:
                var r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(Remap(a.GetValue(i), map), i);
                return r;
            case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                var nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (var x in l) nl.Add(Remap(x, map));
                return nl;
            default: return v;
        }
    }

    internal static Object Clone(Object orig, Transform parent, bool pose, Vector3 pos, Quaternion rot)
    {
        if (orig is null || orig.dead) throw new ArgumentException("The Object you want to instantiate is null.");
        var src = orig as GameObject ?? (orig as Component)?.go;
        if (src is null) { var o = orig.Copy(); o.nm = orig.nm + "(Clone)"; return o; }
        var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        foreach (var t in src.GetComponentsInChildren<Transform>(true))
        {
            var g = new GameObject(t.go.nm, true) { tg = t.go.tg, self = t.go.self };
            map[t.go] = g;
            foreach (var c in t.go.comps)
            {
                var n = (Component)RuntimeHelpers.GetUninitializedObject(c.GetType());
                n.go = g;
                g.comps.Add(n);
                map[c] = n;
            }
        }
        foreach (var kv in map)
            if (kv.Key is Component c)
            {
                foreach (var f in Fields(c.GetType())) f.SetValue(kv.Value, Remap(f.GetValue(c), map));
                ((Component)kv.Value).Cloned();
            }
        var root = (GameObject)map[src];
        var rt = root.transform;
        root.nm = src.nm + "(Clone)";
        rt.par = parent;
        if (parent is not null) parent.kids.Add(rt);
        else { rt.lp = src.transform.position; rt.lr = src.transform.rotation; }
        if (pose) { rt.position = pos; rt.rotation = rot; }
        Sync(root);
        return orig is GameObject ? root : (Object)map[orig];
    }

    internal static void Reset()
    {
        foreach (var g in objects) { g.dead = true; foreach (var c in g.comps) c.dead = true; }
        objects.Clear(); scenes.Clear(); cos.Clear(); starts.Clear(); doomed.Clear();
        building = frame = 0; active = pendingLoad = -1; steps = 0; time = fixedAcc = 0;
        inFrame = inEnd = loading = quit = down = held = up = pressQ = releaseQ = false;
        mouse = default; pressOn = pressed = null;
        Time.deltaTime = 0; Time.timeScale = 1f; Time.fixedDeltaTime = 0.02f;
        EventSystem.cur = null;
        Phys.Clear();
    }
}
