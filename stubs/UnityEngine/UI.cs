// Plain stand-in of the Unity engine, so that the game runs here: camera, animator, particles, audio, UI, events and event system.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    // Plain top-down projection: screen (x, y) is world (x, z), screen z the depth below the camera.
    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);
        public static Camera main
        {
            get
            {
                foreach (var g in Rt.Live())
                    if (g.tg == "MainCamera" && g.activeInHierarchy)
                        foreach (var c in g.comps) if (c is Camera k && k.en) return k;
                return null;
            }
        }
        public Vector3 WorldToScreenPoint(Vector3 p) => new Vector3(p.x, p.z, transform.position.y - p.y);
        public Vector3 ScreenToWorldPoint(Vector3 s) => new Vector3(s.x, transform.position.y - s.z, s.y);
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new();
        public string CurrentState { get; private set; }
        public void Play(string stateName) => CurrentState = stateName;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var b) && b;
        internal override void Cloned() => bools = new Dictionary<string, bool>(bools);
    }

    public class ParticleSystem : Component
    {
        public float duration = 1f;
        double end = -1;
        public bool isPlaying => Rt.time < end;
        public void Play(bool withChildren = true) { foreach (var p in Tree(withChildren)) p.end = Rt.time + p.duration; }
        public void Stop() { foreach (var p in Tree(true)) p.end = -1; }
        ParticleSystem[] Tree(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { nm = name; }
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1f, volume = 1f;
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale) { if (clip) Console.WriteLine("[son] " + clip.name); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour { public Color color = Color.white; }
    public class Text : Graphic { public string text = ""; }
    public class Image : Graphic { }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Behaviour
    {
        public class SubmitEvent : UnityEvent<string> { }
        public string text = "";
        public SubmitEvent onEndEdit = new SubmitEvent();
        public void OnPointerClick(PointerEventData eventData) => EventSystem.current.SetSelectedGameObject(gameObject);
    }

    public class ScrollRect : Behaviour { public float verticalNormalizedPosition; }
    public class VerticalLayoutGroup : Behaviour { }
    public static class LayoutRebuilder { public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { } }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> calls = new();
        public void RemoveAllListeners() => calls.Clear();
        // A copy of the same event type holding the same listeners (used by Instantiate).
        internal UnityEventBase Clone() { var e = (UnityEventBase)Activator.CreateInstance(GetType(), true); e.calls.AddRange(calls); return e; }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public void Invoke() { foreach (UnityAction a in calls.ToArray()) a(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in calls.ToArray()) a(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    // A plain object here, created on first use; Engine.Reset clears it.
    public class EventSystem
    {
        internal static EventSystem cur;
        public static EventSystem current { get => cur ??= new EventSystem(); set => cur = value; }
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
    }

    public class BaseEventData { public BaseEventData(EventSystem eventSystem) { } }
    public class PointerEventData : BaseEventData { public PointerEventData(EventSystem eventSystem) : base(eventSystem) { } }
}
