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
        public Rect rect;

        public static Camera main
        {
            get
            {
                foreach (var candidate in EngineRuntime.LiveObjects())
                {
                    if (candidate._tag == "MainCamera" && candidate.activeInHierarchy)
                    {
                        foreach (var component in candidate._components)
                        {
                            if (component is Camera camera && camera._enabled)
                            {
                                return camera;
                            }
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Rotation, field of view and rect are ignored here, while Unity projects through the
        /// camera's full transform and projection into pixel coordinates.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position) => new Vector3(position.x, position.z, transform.position.y - position.y);
        public Vector3 ScreenToWorldPoint(Vector3 position) => new Vector3(position.x, transform.position.y - position.z, position.y);
    }

    public class Animator : Behaviour
    {
        private Dictionary<string, bool> _boolParameters = new();

        public string CurrentState { get; private set; }
        public void Play(string stateName) => CurrentState = stateName;
        /// <summary>
        /// Any name is stored; Unity keeps only the parameters its controller defines and warns on
        /// others.
        /// </summary>
        public void SetBool(string name, bool value) => _boolParameters[name] = value;
        public bool GetBool(string name) => _boolParameters.TryGetValue(name, out var value) && value;
        internal override void OnCloned() => _boolParameters = new Dictionary<string, bool>(_boolParameters);
    }

    public class ParticleSystem : Component
    {
        public float duration = 1f;
        private double _playingUntil = -1;

        /// <summary>
        /// Playing ends once duration has passed after Play, with none of the looping Unity allows.
        /// </summary>
        public bool isPlaying => EngineRuntime.ElapsedTime < _playingUntil;

        public void Play(bool withChildren = true)
        {
            foreach (var system in AffectedSystems(withChildren))
            {
                system._playingUntil = EngineRuntime.ElapsedTime + system.duration;
            }
        }

        public void Stop()
        {
            foreach (var system in AffectedSystems(true))
            {
                system._playingUntil = -1;
            }
        }

        private ParticleSystem[] AffectedSystems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            _name = name;
        }
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1f;

        /// <summary>
        /// Only prints the clip's name; volumeScale and pitch do nothing, whereas Unity plays the
        /// clip.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip)
            {
                Console.WriteLine("[son] " + clip.name);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Behaviour
    {
        public class SubmitEvent : UnityEvent<string>
        {
        }

        public string text = "";
        public SubmitEvent onEndEdit = new SubmitEvent();

        public void OnPointerClick(PointerEventData eventData) => EventSystem.current.SetSelectedGameObject(gameObject);
    }

    public class ScrollRect : Behaviour
    {
        public float verticalNormalizedPosition;
    }

    public class VerticalLayoutGroup : Behaviour
    {
    }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// Empty here; Unity rebuilds the layout of layoutRoot and its children at once.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> _listeners = new();

        public void RemoveAllListeners() => _listeners.Clear();

        // A copy of the same event type holding the same listeners (used by Instantiate).
        internal UnityEventBase Clone()
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            copy._listeners.AddRange(_listeners);
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => _listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction listener in _listeners.ToArray())
            {
                listener();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => _listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> listener in _listeners.ToArray())
            {
                listener(arg0);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    // A plain object here, created on first use; Engine.Reset clears it.
    public class EventSystem
    {
        internal static EventSystem CurrentInstance;

        public static EventSystem current => CurrentInstance ??= new EventSystem();
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
        }
    }
}
