// Plain stand-in of the Unity engine, so that the game runs here: the host's controls (scenes, frames, mouse, reset).
using System;
using System.Collections.Generic;

namespace UnityEngine;

public static class Engine
{
    // Registers a scene in the build settings at the next index.
    public static void AddScene(string name, Action build) => EngineRuntime.Scenes.Add((name, build));

    // Runs build with Awake/OnEnable deferred; then active objects get Awake and OnEnable, and Start at the next frame.
    public static void Build(Action build) => EngineRuntime.Build(build);

    // Takes a hierarchy out of the scene as an asset: never woken, never found, kept across loads; Instantiate copies it.
    public static T MakePrefab<T>(T root) where T : Object
    {
        var rootObject = root as GameObject
            ?? (root as Component)?._gameObject
            ?? throw new ArgumentException("MakePrefab needs a GameObject or a Component");
        var rootTransform = rootObject.transform;
        rootTransform._parent?._children.Remove(rootTransform);
        rootTransform._parent = null;
        foreach (var node in rootObject.GetComponentsInChildren<Transform>(true))
        {
            node._gameObject._isAsset = true;
        }
        return root;
    }

    public static void Frame(float seconds) => EngineRuntime.Frame(seconds);

    public static void MoveMouse(Vector3 screenPosition) => EngineRuntime.MousePosition = screenPosition;

    public static void Press(GameObject over)
    {
        EngineRuntime.PressQueued = true;
        EngineRuntime.PressTarget = over;
    }

    public static void Release() => EngineRuntime.ReleaseQueued = true;

    public static bool QuitRequested => EngineRuntime.QuitRequested;

    public static IEnumerable<GameObject> SceneObjects => EngineRuntime.LiveObjects();

    public static void Reset() => EngineRuntime.Reset();
}
