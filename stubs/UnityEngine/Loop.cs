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

public class YieldInstruction
{
}

public sealed class WaitForSeconds : YieldInstruction
{
    internal readonly float _seconds;

    public WaitForSeconds(float seconds)
    {
        _seconds = seconds;
    }
}

public sealed class WaitForEndOfFrame : YieldInstruction
{
}

public sealed class WaitForFixedUpdate : YieldInstruction
{
}

// What a coroutine waits for before its next step.
internal enum CoroutineWait
{
    NextFrame,
    Seconds,
    EndOfFrame,
    FixedStep,
    OtherCoroutine,
}

public sealed class Coroutine : YieldInstruction
{
    internal MonoBehaviour _owner;
    internal IEnumerator _routine;
    internal bool _isDone;
    internal CoroutineWait _wait;
    internal int _resumeFrame;
    internal long _resumeStep;
    internal double _resumeTime;
    internal Coroutine _awaited;

    internal Coroutine()
    {
    }
}

public static class Time
{
    public static float deltaTime { get; internal set; }
    public static float timeScale { get; set; } = 1f;
    public static float fixedDeltaTime { get; set; } = 0.02f;
}

public enum KeyCode
{
    None = 0,
    Mouse0 = 323,
}

public static class Input
{
    public static Vector3 mousePosition => EngineRuntime.MousePosition;
    /// <summary>
    /// In this stub, only button 0 can read as pressed, and only on the frame that takes the host's
    /// queued press, unlike Unity, which reports every mouse button.
    /// </summary>
    public static bool GetMouseButtonDown(int button) => button == 0 && EngineRuntime.MousePressedThisFrame;
    /// <summary>
    /// Only KeyCode.Mouse0 can report a release here and every other key gives false, unlike Unity,
    /// which tracks the keyboard and all mouse buttons.
    /// </summary>
    public static bool GetKeyUp(KeyCode key) => key == KeyCode.Mouse0 && EngineRuntime.MouseReleasedThisFrame;
}

public static class Debug
{
    /// <summary>
    /// Messages go to standard output, with warnings and errors marked only by a text prefix,
    /// unlike Unity, which sends them to its console and log file as separate log types.
    /// </summary>
    public static void Log(object message) => Console.Out.WriteLine(message ?? "Null");
    public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + (message ?? "Null"));
    public static void LogError(object message) => Console.Out.WriteLine("Error: " + (message ?? "Null"));
}

// The engine's state and work; Engine (Host.cs) is the host's door to it.
internal static class EngineRuntime
{
    internal static readonly List<GameObject> Objects = new();
    internal static readonly List<(string Name, Action Build)> Scenes = new();
    private static readonly List<Coroutine> Coroutines = new();
    private static readonly List<Component> PendingStarts = new();
    private static readonly List<Object> Doomed = new();
    private static readonly Dictionary<(Type, string), MethodInfo> MessageMethods = new();
    private static readonly Dictionary<Type, FieldInfo[]> CopiedFields = new();
    private static int BuildDepth;
    private static int FrameCount;
    private static int PendingSceneIndex = -1;
    private static long FixedStepCount;
    private static double FixedTimeAccumulator;
    private static bool InFrame;
    private static bool InEndOfFrame;
    private static bool LoadingScene;
    private static GameObject PressedObject;
    internal static int ActiveSceneIndex = -1;
    internal static double ElapsedTime;
    internal static bool QuitRequested;
    internal static bool MousePressedThisFrame;
    internal static bool MouseHeld;
    internal static bool MouseReleasedThisFrame;
    internal static bool PressQueued;
    internal static bool ReleaseQueued;
    internal static Vector3 MousePosition;
    internal static GameObject PressTarget;

    internal static GameObject[] LiveObjects() => Objects.Where(o => !o._isAsset).ToArray();

    // The method answering a message on that type (the type itself or a base below MonoBehaviour), or null.
    private static MethodInfo FindMessageMethod(Type type, string name)
    {
        if (MessageMethods.TryGetValue((type, name), out var method))
        {
            return method;
        }
        for (var declaring = type; method == null && declaring != null && declaring != typeof(MonoBehaviour); declaring = declaring.BaseType)
        {
            method = declaring.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
        }
        return MessageMethods[(type, name)] = method;
    }

    internal static void SendMessage(Component component, string name, object argument = null)
    {
        if (component is not MonoBehaviour behaviour)
        {
            return;
        }
        var method = FindMessageMethod(component.GetType(), name);
        if (method == null)
        {
            return;
        }
        try
        {
            var arguments = method.GetParameters().Length == 1 ? new[] { argument } : null;
            if (method.Invoke(component, arguments) is IEnumerator routine && behaviour._gameObject.activeInHierarchy)
            {
                StartCoroutine(behaviour, routine);
            }
        }
        catch (Exception exception)
        {
            Debug.LogError(exception is TargetInvocationException invocation ? invocation.InnerException : exception);
        }
    }

    internal static void SendMessageToObject(GameObject target, string name, object argument = null)
    {
        if (target is null || target._isDestroyed || target._isAsset || !target.activeInHierarchy)
        {
            return;
        }
        foreach (var component in target._components.ToArray())
        {
            if (component._isAwake && !component._isDestroyed)
            {
                SendMessage(component, name, argument);
            }
        }
    }

    // Brings a component's Awake / OnEnable / OnDisable state in line with its object's activity.
    internal static void SyncComponent(Component component)
    {
        var owner = component._gameObject;
        if (BuildDepth > 0 || component._isDestroyed || owner._isAsset)
        {
            return;
        }
        if (!component._isAwake && owner.activeInHierarchy)
        {
            component._isAwake = true;
            SendMessage(component, "Awake");
        }
        bool wanted = !component._isDestroyed && component._isAwake && owner.activeInHierarchy && component.IsEnabledSelf;
        if (wanted && !component._isLive)
        {
            component._isLive = true;
            SendMessage(component, "OnEnable");
            if (!component._isStarted && component is MonoBehaviour)
            {
                PendingStarts.Add(component);
            }
        }
        else if (!wanted && component._isLive)
        {
            component._isLive = false;
            SendMessage(component, "OnDisable");
        }
        if (!owner.activeInHierarchy && component is MonoBehaviour)
        {
            StopCoroutines(component);
        }
    }

    internal static void SyncObject(GameObject target)
    {
        if (BuildDepth > 0 || target._isAsset || target._isDestroyed)
        {
            return;
        }
        foreach (var component in target._components.ToArray())
        {
            SyncComponent(component);
        }
        if (!target.activeInHierarchy)
        {
            PhysicsWorld.Forget(target);
        }
        foreach (var child in target.transform._children.ToArray())
        {
            SyncObject(child._gameObject);
        }
    }

    internal static void Build(Action build)
    {
        BuildDepth++;
        try
        {
            build();
        }
        finally
        {
            BuildDepth--;
        }
        if (BuildDepth == 0)
        {
            foreach (var target in LiveObjects())
            {
                foreach (var component in target._components.ToArray())
                {
                    SyncComponent(component);
                }
            }
        }
    }

    internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
    {
        var coroutine = new Coroutine { _owner = owner, _routine = routine };
        Coroutines.Add(coroutine);
        StepCoroutine(coroutine);
        return coroutine;
    }

    // Runs a coroutine up to its next yield and records what it then waits for.
    private static void StepCoroutine(Coroutine coroutine)
    {
        while (!coroutine._isDone)
        {
            if (coroutine._owner._isDestroyed || !coroutine._owner._gameObject.activeInHierarchy)
            {
                EndCoroutine(coroutine, false);
                return;
            }
            bool more;
            try
            {
                more = coroutine._routine.MoveNext();
            }
            catch (Exception exception)
            {
                Debug.LogError(exception);
                more = false;
            }
            if (coroutine._isDone)
            {
                return;
            }
            if (!more)
            {
                EndCoroutine(coroutine, true);
                return;
            }
            switch (coroutine._routine.Current)
            {
                case WaitForSeconds wait:
                    coroutine._wait = CoroutineWait.Seconds;
                    coroutine._resumeFrame = FrameCount + 1;
                    coroutine._resumeTime = ElapsedTime + wait._seconds;
                    return;
                case WaitForEndOfFrame:
                    coroutine._wait = CoroutineWait.EndOfFrame;
                    coroutine._resumeFrame = InFrame && !InEndOfFrame ? FrameCount : FrameCount + 1;
                    return;
                case WaitForFixedUpdate:
                    coroutine._wait = CoroutineWait.FixedStep;
                    coroutine._resumeStep = FixedStepCount + 1;
                    return;
                case Coroutine awaited:
                    if (awaited._isDone)
                    {
                        continue;
                    }
                    coroutine._wait = CoroutineWait.OtherCoroutine;
                    coroutine._awaited = awaited;
                    return;
                case IEnumerator nested:
                    var started = StartCoroutine(coroutine._owner, nested);
                    if (started._isDone)
                    {
                        continue;
                    }
                    coroutine._wait = CoroutineWait.OtherCoroutine;
                    coroutine._awaited = started;
                    return;
                default:
                    coroutine._wait = CoroutineWait.NextFrame;
                    coroutine._resumeFrame = FrameCount + 1;
                    return;
            }
        }
    }

    // A finished coroutine resumes those waiting on it at once; a stopped one does not.
    private static void EndCoroutine(Coroutine coroutine, bool finished)
    {
        coroutine._isDone = true;
        Coroutines.Remove(coroutine);
        if (finished)
        {
            foreach (var waiting in Coroutines.ToArray())
            {
                if (!waiting._isDone && waiting._wait == CoroutineWait.OtherCoroutine && waiting._awaited == coroutine)
                {
                    StepCoroutine(waiting);
                }
            }
        }
    }

    private static void StopCoroutines(Component owner)
    {
        foreach (var coroutine in Coroutines.ToArray())
        {
            if (ReferenceEquals(coroutine._owner, owner))
            {
                coroutine._isDone = true;
                Coroutines.Remove(coroutine);
            }
        }
    }

    private static void ResumeCoroutines(Func<Coroutine, bool> ready)
    {
        foreach (var coroutine in Coroutines.ToArray())
        {
            if (!coroutine._isDone && ready(coroutine))
            {
                StepCoroutine(coroutine);
            }
        }
    }

    internal static void Frame(float seconds)
    {
        FrameCount++;
        InFrame = true;
        // This is the host's step times timeScale with no upper cap, whereas Unity limits
        // deltaTime by Time.maximumDeltaTime.
        Time.deltaTime = seconds * Time.timeScale;
        ElapsedTime += Time.deltaTime;
        MousePressedThisFrame = false;
        MouseReleasedThisFrame = false;
        if (PressQueued)
        {
            PressQueued = false;
            MousePressedThisFrame = true;
            MouseHeld = true;
            PressedObject = PressTarget;
            PressTarget = null;
        }
        else if (ReleaseQueued)
        {
            ReleaseQueued = false;
            MouseReleasedThisFrame = true;
            MouseHeld = false;
        }

        while (PendingStarts.Count > 0)
        {
            var batch = PendingStarts.ToArray();
            PendingStarts.Clear();
            foreach (var component in batch)
            {
                if (component._isLive && !component._isStarted)
                {
                    component._isStarted = true;
                    SendMessage(component, "Start");
                }
            }
        }

        // The pressed object is the one the host named in Press, and it only needs some Collider;
        // Unity instead picks the collider under the mouse by raycast.
        bool pressedCollider = PressedObject is not null && !PressedObject._isDestroyed && PressedObject.GetComponent<Collider>() is not null;
        if (MousePressedThisFrame && pressedCollider)
        {
            SendMessageToObject(PressedObject, "OnMouseDown");
        }
        if (MouseHeld && pressedCollider)
        {
            SendMessageToObject(PressedObject, "OnMouseDrag");
        }
        if (MouseReleasedThisFrame)
        {
            if (pressedCollider)
            {
                SendMessageToObject(PressedObject, "OnMouseUp");
            }
            PressedObject = null;
        }

        foreach (var target in LiveObjects())
        {
            foreach (var component in target._components.ToArray())
            {
                if (component._isLive && component._isStarted)
                {
                    SendMessage(component, "Update");
                }
            }
        }

        ResumeCoroutines(waiting => waiting._resumeFrame <= FrameCount
            && (waiting._wait == CoroutineWait.NextFrame || waiting._wait == CoroutineWait.Seconds && ElapsedTime + 1e-6 >= waiting._resumeTime));

        // Fixed steps run here after Update and the frame's coroutine resumes, whereas Unity runs
        // a frame's fixed steps before Update.
        FixedTimeAccumulator += Time.deltaTime;
        while (Time.fixedDeltaTime > 0 && FixedTimeAccumulator >= Time.fixedDeltaTime - 1e-6)
        {
            FixedTimeAccumulator -= Time.fixedDeltaTime;
            FixedStepCount++;
            PhysicsWorld.Step(Time.fixedDeltaTime);
            ResumeCoroutines(c => c._wait == CoroutineWait.FixedStep && c._resumeStep <= FixedStepCount);
        }

        InEndOfFrame = true;
        ResumeCoroutines(c => c._wait == CoroutineWait.EndOfFrame && c._resumeFrame <= FrameCount);
        InEndOfFrame = false;
        DestroyDoomed();
        if (PendingSceneIndex >= 0)
        {
            int index = PendingSceneIndex;
            PendingSceneIndex = -1;
            LoadSceneNow(index);
        }
        InFrame = false;
    }

    internal static void Destroy(Object target)
    {
        if (target is not null && !target._isDestroyed && !Doomed.Contains(target))
        {
            Doomed.Add(target);
        }
    }

    private static void DestroyDoomed()
    {
        while (Doomed.Count > 0)
        {
            var batch = Doomed.ToArray();
            Doomed.Clear();
            foreach (var target in batch)
            {
                DestroyNow(target);
            }
        }
    }

    private static void Disable(Component component)
    {
        if (component._isLive)
        {
            component._isLive = false;
            SendMessage(component, "OnDisable");
        }
    }

    private static void DestroyNow(Object target)
    {
        if (target is Transform transform)
        {
            // Destroying a Transform destroys its whole object in this stub; Unity refuses to
            // destroy a Transform component and logs an error instead.
            target = transform._gameObject;
        }
        if (target._isDestroyed)
        {
            return;
        }
        if (target is Component component)
        {
            Disable(component);
            if (component._isAwake)
            {
                SendMessage(component, "OnDestroy");
            }
            component._gameObject._components.Remove(component);
            component._isDestroyed = true;
            StopCoroutines(component);
            return;
        }
        if (target is not GameObject destroyed)
        {
            target._isDestroyed = true;
            return;
        }
        var hierarchy = destroyed.GetComponentsInChildren<Transform>(true);
        foreach (var node in hierarchy)
        {
            foreach (var part in node._gameObject._components.ToArray())
            {
                Disable(part);
            }
        }
        foreach (var node in hierarchy)
        {
            foreach (var part in node._gameObject._components.ToArray())
            {
                if (part._isAwake)
                {
                    SendMessage(part, "OnDestroy");
                }
            }
        }
        destroyed.transform._parent?._children.Remove(destroyed.transform);
        foreach (var node in hierarchy)
        {
            PhysicsWorld.Forget(node._gameObject);
            Objects.Remove(node._gameObject);
            node._gameObject._isDestroyed = true;
            foreach (var part in node._gameObject._components)
            {
                part._isDestroyed = true;
                StopCoroutines(part);
            }
        }
    }

    internal static void LoadScene(int index)
    {
        if (InFrame || LoadingScene)
        {
            PendingSceneIndex = index;
        }
        else
        {
            LoadSceneNow(index);
        }
    }

    private static void LoadSceneNow(int index)
    {
        LoadingScene = true;
        try
        {
            ActiveSceneIndex = index;
            foreach (var root in LiveObjects())
            {
                if (!root._isDestroyed && root.transform._parent is null && !root._keepOnLoad)
                {
                    DestroyNow(root);
                }
            }
            Build(Scenes[index].Build);
            DestroyDoomed();
        }
        finally
        {
            LoadingScene = false;
        }
    }

    // The fields a copy of the component takes over: those of its type and its bases below Component.
    private static FieldInfo[] FieldsToCopy(Type type)
    {
        if (CopiedFields.TryGetValue(type, out var cached))
        {
            return cached;
        }
        var fields = new List<FieldInfo>();
        for (var declaring = type; declaring != typeof(Component); declaring = declaring.BaseType)
        {
            fields.AddRange(declaring.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
        }
        return CopiedFields[type] = fields.ToArray();
    }

    // References into the copied hierarchy point at the copies; lists, arrays and events are new collections.
    private static object Remap(object value, Dictionary<object, object> copies)
    {
        switch (value)
        {
            case null:
                return null;
            case Object original:
                return copies.TryGetValue(original, out var copy) ? copy : original;
            case UnityEventBase unityEvent:
                return unityEvent.Clone();
            case Array array when array.Rank == 1:
                var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int index = 0; index < array.Length; index++)
                {
                    newArray.SetValue(Remap(array.GetValue(index), copies), index);
                }
                return newArray;
            case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                var newList = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list)
                {
                    newList.Add(Remap(item, copies));
                }
                return newList;
            default:
                // Any other reference, such as a plain class instance, is shared with the
                // original, whereas Unity gives a clone its own copies of serialized class fields.
                return value;
        }
    }

    internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
    {
        if (original is null || original._isDestroyed)
        {
            throw new ArgumentException("The Object you want to instantiate is null.");
        }
        var source = original as GameObject ?? (original as Component)?._gameObject;
        if (source is null)
        {
            var copy = original.ShallowCopy();
            copy._name = original._name + "(Clone)";
            return copy;
        }
        var copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        foreach (var node in source.GetComponentsInChildren<Transform>(true))
        {
            var objectCopy = new GameObject(node._gameObject._name, true)
            {
                _tag = node._gameObject._tag,
                _activeSelf = node._gameObject._activeSelf,
            };
            copies[node._gameObject] = objectCopy;
            foreach (var component in node._gameObject._components)
            {
                var componentCopy = (Component)RuntimeHelpers.GetUninitializedObject(component.GetType());
                componentCopy._gameObject = objectCopy;
                objectCopy._components.Add(componentCopy);
                copies[component] = componentCopy;
            }
        }
        foreach (var pair in copies)
        {
            if (pair.Key is Component component)
            {
                // Every instance field is copied, private and non-serialized ones included, while
                // Unity's Instantiate carries over only serialized fields. The copy's constructor
                // and field initializers never run, because GetUninitializedObject skips them.
                foreach (var field in FieldsToCopy(component.GetType()))
                {
                    field.SetValue(pair.Value, Remap(field.GetValue(component), copies));
                }
                ((Component)pair.Value).OnCloned();
            }
        }
        var root = (GameObject)copies[source];
        var rootTransform = root.transform;
        root._name = source._name + "(Clone)";
        rootTransform._parent = parent;
        if (parent is not null)
        {
            parent._children.Add(rootTransform);
        }
        else
        {
            rootTransform._localPosition = source.transform.position;
            rootTransform._localRotation = source.transform.rotation;
        }
        if (placed)
        {
            rootTransform.position = position;
            rootTransform.rotation = rotation;
        }
        SyncObject(root);
        return original is GameObject ? root : (Object)copies[original];
    }

    internal static void Reset()
    {
        foreach (var target in Objects)
        {
            target._isDestroyed = true;
            foreach (var component in target._components)
            {
                component._isDestroyed = true;
            }
        }
        Objects.Clear();
        Scenes.Clear();
        Coroutines.Clear();
        PendingStarts.Clear();
        Doomed.Clear();
        BuildDepth = 0;
        FrameCount = 0;
        ActiveSceneIndex = -1;
        PendingSceneIndex = -1;
        FixedStepCount = 0;
        ElapsedTime = 0;
        FixedTimeAccumulator = 0;
        InFrame = false;
        InEndOfFrame = false;
        LoadingScene = false;
        QuitRequested = false;
        MousePressedThisFrame = false;
        MouseHeld = false;
        MouseReleasedThisFrame = false;
        PressQueued = false;
        ReleaseQueued = false;
        MousePosition = default;
        PressTarget = null;
        PressedObject = null;
        Time.deltaTime = 0;
        Time.timeScale = 1f;
        Time.fixedDeltaTime = 0.02f;
        EventSystem.CurrentInstance = null;
        PhysicsWorld.Clear();
    }
}
