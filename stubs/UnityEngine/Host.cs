// Plain stand-in of the Unity engine, so that the game runs here: the host's controls (scenes, frames, mouse, reset).
using System;
using System.Collections.Generic;

namespace UnityEngine;

public static class Engine
{
    // Registers a scene in the build settings at the next index.
    public static void AddScene(string name, Action build) => Rt.scenes.Add((name, build));

    // Runs build with Awake/OnEnable deferred; then active objects get Awake and OnEnable, and Start at the next frame.
    public static void Build(Action build) => Rt.Build(build);

    // Takes a hierarchy out of the scene as an asset: never woken, never found, kept across loads; Instantiate copies it.
    public static T MakePrefab<T>(T root) where T : Object
    {
        var g = root as GameObject ?? (root as Component)?.go ?? throw new ArgumentException("MakePrefab needs a GameObject or a Component");
        var t = g.transform;
        t.par?.kids.Remove(t);
        t.par = null;
        foreach (var x in g.GetComponentsInChildren<Transform>(true)) x.go.asset = true;
        return root;
    }

    public static void Frame(float seconds) => Rt.Frame(seconds);
    public static void MoveMouse(Vector3 screenPosition) => Rt.mouse = screenPosition;
    public static void Press(GameObject over) { Rt.pressQ = true; Rt.pressOn = over; }
    public static void Release() => Rt.releaseQ = true;
    public static GameObject PickAtMouse() => Phys.Pick();
    public static bool QuitRequested => Rt.quit;
    public static IEnumerable<GameObject> SceneObjects => Rt.Live();
    public static void Reset() => Rt.Reset();
}
