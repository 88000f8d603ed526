// Plain stand-in of the Unity engine, so that the game runs here: objects, game objects, components and transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public sealed class SerializeField : Attribute
{
}

public sealed class TooltipAttribute : Attribute
{
    public TooltipAttribute(string tooltip)
    {
    }
}

public class Object
{
    internal bool _isDestroyed;
    internal string _name;

    public string name
    {
        get => this is Component component ? component._gameObject._name : _name;
        set
        {
            if (this is Component component)
            {
                component._gameObject._name = value;
            }
            else
            {
                _name = value;
            }
        }
    }

    // A destroyed object compares equal to null, as in Unity.
    private static bool IsGone(Object target) => target is null || target._isDestroyed;
    public static bool operator ==(Object a, Object b) => IsGone(a) ? IsGone(b) : !IsGone(b) && ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object exists) => !IsGone(exists);
    /// <summary>
    /// In this stub a destroyed object does not equal null through Equals. In Unity, Equals follows
    /// the same destroyed-is-null rule as ==.
    /// </summary>
    public override bool Equals(object other) => ReferenceEquals(this, other);
    public override int GetHashCode() => base.GetHashCode();
    public override string ToString() => _isDestroyed ? "null" : name + " (" + GetType().FullName + ")";
    internal Object ShallowCopy() => (Object)MemberwiseClone();

    public static T Instantiate<T>(T original) where T : Object => (T)EngineRuntime.Clone(original, null, false, default, default);
    public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)EngineRuntime.Clone(original, parent, false, default, default);
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)EngineRuntime.Clone(original, null, true, position, rotation);
    public static void Destroy(Object obj) => EngineRuntime.Destroy(obj);

    public static void DontDestroyOnLoad(Object target)
    {
        var owner = target as GameObject ?? (target as Component)?._gameObject;
        if (owner is not null)
        {
            // Here any object in a hierarchy marks its root. Unity accepts only root objects for
            // DontDestroyOnLoad and logs a warning for others.
            owner.transform.Root._gameObject._keepOnLoad = true;
        }
    }
}

public sealed class GameObject : Object
{
    internal readonly List<Component> _components = new();
    internal bool _activeSelf = true;
    internal bool _isAsset;
    internal bool _keepOnLoad;
    internal string _tag = "Untagged";

    public GameObject(string name) : this(name, Type.EmptyTypes)
    {
    }

    public GameObject(string name, params Type[] components) : this(name, true)
    {
        var ownTransform = new Transform { _gameObject = this };
        _components.Add(ownTransform);
        EngineRuntime.SyncComponent(ownTransform);
        foreach (var type in components)
        {
            AddComponent(type);
        }
    }

    // An object without even a transform yet, for Instantiate to fill.
    internal GameObject(string name, bool bare)
    {
        _name = name;
        EngineRuntime.Objects.Add(this);
    }

    public Transform transform => (Transform)_components[0];
    public GameObject gameObject => this;
    /// <summary>
    /// This stub accepts any string as a tag. Unity throws when the tag is not defined in its tag
    /// manager.
    /// </summary>
    public string tag { get => _tag; set => _tag = value; }
    public bool activeSelf => _activeSelf;
    public bool activeInHierarchy => _activeSelf && (transform._parent is null || transform._parent._gameObject.activeInHierarchy);

    public void SetActive(bool value)
    {
        if (_activeSelf != value)
        {
            _activeSelf = value;
            EngineRuntime.SyncObject(this);
        }
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    public Component AddComponent(Type type)
    {
        if (typeof(Transform).IsAssignableFrom(type))
        {
            // Replaces the transform (e.g. Transform -> RectTransform), keeping its place in the hierarchy.
            var previous = transform;
            if (type.IsInstanceOfType(previous))
            {
                return previous;
            }
            var replacement = (Transform)Activator.CreateInstance(type, true);
            replacement._gameObject = this;
            replacement._localPosition = previous._localPosition;
            replacement._localRotation = previous._localRotation;
            replacement._parent = previous._parent;
            replacement._children = previous._children;
            if (previous._parent is not null)
            {
                var siblings = previous._parent._children;
                siblings[siblings.IndexOf(previous)] = replacement;
            }
            foreach (var child in replacement._children)
            {
                child._parent = replacement;
            }
            _components[0] = replacement;
            previous._isDestroyed = true;
            return replacement;
        }
        var component = (Component)Activator.CreateInstance(type, true);
        component._gameObject = this;
        _components.Add(component);
        EngineRuntime.SyncComponent(component);
        return component;
    }

    public T GetComponent<T>()
    {
        foreach (var component in _components)
        {
            if (component is T found)
            {
                return found;
            }
        }
        return default;
    }

    public T GetComponentInChildren<T>(bool includeInactive = false)
    {
        var found = new List<T>();
        CollectComponents(found, includeInactive, true);
        return found.Count > 0 ? found[0] : default;
    }

    public T[] GetComponentsInChildren<T>(bool includeInactive = false)
    {
        var found = new List<T>();
        CollectComponents(found, includeInactive, true);
        return found.ToArray();
    }

    // Depth first, parent before children; inactive objects (and their children) skipped unless asked.
    private void CollectComponents<T>(List<T> found, bool includeInactive, bool isTop)
    {
        if (!includeInactive && !(isTop ? activeInHierarchy : _activeSelf))
        {
            return;
        }
        foreach (var component in _components)
        {
            if (component is T match)
            {
                found.Add(match);
            }
        }
        foreach (var child in transform._children)
        {
            child._gameObject.CollectComponents(found, includeInactive, false);
        }
    }

    public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

    public static GameObject[] FindGameObjectsWithTag(string tag)
    {
        if (tag == null)
        {
            throw new ArgumentNullException(nameof(tag));
        }
        // A tag that is not defined just finds no objects here, whereas Unity throws for it.
        return EngineRuntime.LiveObjects().Where(o => o._tag == tag && o.activeInHierarchy).ToArray();
    }
}

public class Component : Object
{
    internal GameObject _gameObject;
    internal bool _isAwake;
    internal bool _isLive;
    internal bool _isStarted;

    public GameObject gameObject => _gameObject;
    public Transform transform => _gameObject.transform;
    public string tag { get => _gameObject._tag; set => _gameObject._tag = value; }
    public T GetComponent<T>() => _gameObject.GetComponent<T>();
    public T GetComponentInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentInChildren<T>(includeInactive);
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);

    // Whether the component itself is switched on (a Behaviour's enabled), whatever its object's activity.
    internal virtual bool IsEnabledSelf => true;

    // Called on a copy made by Instantiate once its fields are set, to unshare what must not be shared.
    internal virtual void OnCloned()
    {
    }
}

public class Behaviour : Component
{
    internal bool _enabled = true;

    public bool enabled
    {
        get => _enabled;
        set
        {
            if (_enabled != value)
            {
                _enabled = value;
                EngineRuntime.SyncComponent(this);
            }
        }
    }

    internal override bool IsEnabledSelf => _enabled;
}

public class MonoBehaviour : Behaviour
{
    public Coroutine StartCoroutine(IEnumerator routine)
    {
        if (!_gameObject.activeInHierarchy)
        {
            Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
            return null;
        }
        return EngineRuntime.StartCoroutine(this, routine);
    }
}

// Positions compose by plain translation through the parents; rotations by quaternion product.
public class Transform : Component, IEnumerable
{
    internal Vector3 _localPosition;
    internal Quaternion _localRotation = Quaternion.identity;
    internal Transform _parent;
    internal List<Transform> _children = new();

    public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
    public Quaternion localRotation { get => _localRotation; set => _localRotation = value; }

    public Vector3 position
    {
        // Unlike Unity, the parent's rotation does not turn the local offset. A child of a rotated
        // parent therefore ends up somewhere other than where Unity would place it.
        get => _parent is null ? _localPosition : _parent.position + _localPosition;
        set => _localPosition = _parent is null ? value : value - _parent.position;
    }

    public Quaternion rotation
    {
        get => _parent is null ? _localRotation : _parent.rotation * _localRotation;
        set => _localRotation = _parent is null ? value : _parent.rotation.Inverse * value;
    }

    public Transform parent { get => _parent; set => SetParent(value, true); }
    public int childCount => _children.Count;
    public Transform GetChild(int index) => _children[index];
    public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();
    internal Transform Root => _parent is null ? this : _parent.Root;

    public void SetParent(Transform parent) => SetParent(parent, true);

    public void SetParent(Transform parent, bool worldPositionStays)
    {
        Vector3 worldPosition = position;
        Quaternion worldRotation = rotation;
        _parent?._children.Remove(this);
        _parent = parent;
        parent?._children.Add(this);
        if (worldPositionStays)
        {
            position = worldPosition;
            rotation = worldRotation;
        }
        EngineRuntime.SyncObject(_gameObject);
    }

    public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
    {
        this.position = position;
        this.rotation = rotation;
    }

    public void LookAt(Vector3 worldPosition)
    {
        Vector3 direction = worldPosition - position;
        if (direction != Vector3.zero)
        {
            rotation = Quaternion.LookRotation(direction);
        }
    }
}

public class RectTransform : Transform
{
}
