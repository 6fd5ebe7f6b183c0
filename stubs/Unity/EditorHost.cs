// The host side of the Unity stand-in: what the Unity editor does to the project's scripts. The
// example and tests play the editor through it and through the stand-in's Unity members.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEditor;
using UnityEditorInternal;
using UnityEngine;
using Object = UnityEngine.Object;

public static class EditorHost
{
    private static readonly List<string> clicks = new List<string>();
    private static readonly Dictionary<string, object> entries = new Dictionary<string, object>();

    // The texts that LabelField and GUI.Box were given in the last pass.
    public static readonly List<string> Shown = new List<string>();
    public static readonly List<string> Logged = new List<string>();

    // Sends a message to an object as one GUI pass: what was clicked or entered for it is dropped after it.
    public static void Send(object target, string message)
    {
        Shown.Clear();
        Message(target, message);
        clicks.Clear();
        entries.Clear();
    }

    // Clicks the button or foldout with that label in the next pass.
    public static void Click(string label) { clicks.Add(label); }

    // Enters a value into the field with that label (or kind, "TextArea" or "ObjectField") in the next pass.
    public static void Enter(string label, object value) { entries[label] = value; }

    // A scene view pass with the mouse at that world point.
    public static void Mouse(Object sceneEditor, EventType type, int button, Vector3 world)
    {
        Event.current = new Event { type = type, button = button, mousePosition = HandleUtility.WorldToGUIPoint(world) };
        Send(sceneEditor, "OnSceneGUI");
    }

    // A drag in the scene view: MouseDown, MouseDrag and MouseUp passes.
    public static void Drag(Object sceneEditor, int button, Vector3 from, Vector3 to)
    {
        Mouse(sceneEditor, EventType.MouseDown, button, from);
        Mouse(sceneEditor, EventType.MouseDrag, button, to);
        Mouse(sceneEditor, EventType.MouseUp, button, to);
    }

    public static void AddSortingLayer(string name) { InternalEditorUtility.layers.Add(name); }

    public static void ClearScene()
    {
        foreach (GameObject go in GameObject.scene.ToArray())
            Object.DestroyImmediate(go);
        EditorWindow.CloseAll();
        Resources.assets.Clear();
        Selection.activeObject = null;
        Shown.Clear();
        Logged.Clear();
    }

    // Calls the method of that name, private or not, if the object has one.
    internal static void Message(object target, string message)
    {
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            MethodInfo method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            if (method != null)
            {
                method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
                return;
            }
        }
    }

    internal static bool Clicked(string label) { return clicks.Remove(label); }

    internal static T Entered<T>(string key, T value)
    {
        object entered;
        return entries.TryGetValue(key, out entered) ? (T)entered : value;
    }
}
