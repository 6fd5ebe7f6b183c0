// A plain stand-in for Unity's editor (UnityEditor, UnityEditorInternal): the windows, wizards,
// inspectors, menus, assets and scene view that the tile-map editor calls. It draws nothing and
// records no undo; the host plays the editor through EditorHost. The scene view is one fixed
// orthographic view: 32 GUI pixels a world unit, the world origin at the bottom left of a view
// Screen.height pixels tall, GUI y downwards, the ray along +z (HandleUtility).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityEditor
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CustomEditor : Attribute
    {
        internal readonly Type inspectedType;

        public CustomEditor(Type inspectedType) { this.inspectedType = inspectedType; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MenuItem : Attribute
    {
        internal readonly string menuItem;

        public MenuItem(string itemName) { menuItem = itemName; }
    }

    public class Editor : ScriptableObject
    {
        public Object target;

        public virtual void OnInspectorGUI() { }

        // Picks the editor class whose [CustomEditor] names the object's type, sets target, sends OnEnable.
        public static Editor CreateEditor(Object targetObject)
        {
            foreach (Type type in ProjectTypes())
                foreach (CustomEditor attribute in type.GetCustomAttributes(typeof(CustomEditor), false))
                    if (attribute.inspectedType == targetObject.GetType())
                    {
                        Editor editor = (Editor)Activator.CreateInstance(type);
                        editor.target = targetObject;
                        EditorHost.Message(editor, "OnEnable");
                        return editor;
                    }
            // An object type that no [CustomEditor] names gives null here, whereas Unity falls
            // back to its default inspector editor.
            return null;
        }

        // The types of the loaded assemblies that build on this stand-in.
        internal static IEnumerable<Type> ProjectTypes()
        {
            string standIn = typeof(Editor).Assembly.GetName().Name;
            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a.GetReferencedAssemblies().Any(r => r.Name == standIn))
                .SelectMany(a => a.GetTypes());
        }
    }

    public class EditorWindow : ScriptableObject
    {
        private static readonly List<EditorWindow> windows = new List<EditorWindow>();

        public static EditorWindow focusedWindow { get; private set; }

        public Rect position = new Rect(0, 0, 256, 512);
        public string title;

        public void Repaint() { }

        // Makes or returns the window.
        public static EditorWindow GetWindow(Type t)
        {
            EditorWindow window = windows.Find(w => w != null && t.IsInstanceOfType(w));
            return window != null ? focusedWindow = window : Open((EditorWindow)CreateInstance(t));
        }

        internal static EditorWindow Open(EditorWindow window)
        {
            windows.Add(window);
            return focusedWindow = window;
        }

        internal static void CloseAll()
        {
            foreach (EditorWindow window in windows)
                DestroyImmediate(window);
            windows.Clear();
            focusedWindow = null;
        }
    }

    public class ScriptableWizard : EditorWindow
    {
        public string errorString = string.Empty;
        public bool isValid = true;

        // Makes the wizard, sends OnWizardUpdate and leaves it as the focused window.
        public static T DisplayWizard<T>(string title, string createButtonName) where T : ScriptableWizard
        {
            // createButtonName is ignored here; in Unity it labels the wizard's create button.
            T wizard = CreateInstance<T>();
            wizard.title = title;
            Open(wizard);
            EditorHost.Message(wizard, "OnWizardUpdate");
            return wizard;
        }
    }

    public static class EditorApplication
    {
        /// <summary>
        /// A fixed path here; in Unity it is the path of the scene that is open.
        /// </summary>
        public static string currentScene = "Assets/Scene.unity";

        // Runs the [MenuItem] method with that path.
        public static bool ExecuteMenuItem(string menuItemPath)
        {
            foreach (Type type in Editor.ProjectTypes())
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    foreach (MenuItem item in method.GetCustomAttributes(typeof(MenuItem), false))
                        if (item.menuItem == menuItemPath)
                        {
                            method.Invoke(null, BindingFlags.DoNotWrapExceptions, null, null, null);
                            return true;
                        }
            return false;
        }
    }

    public static class EditorUtility
    {
        /// <summary>
        /// Does nothing here; Unity brings the Project window to the front.
        /// </summary>
        public static void FocusProjectWindow() { }
    }

    public static class Selection
    {
        public static Object activeObject;
    }

    // Paths "Assets/..." lie under Application.dataPath's parent.
    public static class AssetDatabase
    {
        private static string FullPath(string path) { return Application.dataPath + path.Substring("Assets".Length); }

        private static string Key(string path) { return Path.ChangeExtension(path, null); }

        public static string CreateFolder(string parentFolder, string newFolderName)
        {
            Directory.CreateDirectory(FullPath(parentFolder + "/" + newFolderName));
            return parentFolder + "/" + newFolderName;
        }

        // Keeps the object under its path, names it after the file and writes its public fields there.
        public static void CreateAsset(Object asset, string path)
        {
            asset.name = Path.GetFileNameWithoutExtension(path);
            Resources.assets[Key(path)] = asset;
            StringBuilder text = new StringBuilder(asset.GetType().Name + ": " + asset.name + "\n");
            foreach (FieldInfo field in asset.GetType().GetFields())
                text.Append("  " + field.Name + ": " + Describe(field.GetValue(asset)) + "\n");
            // The file is a plain text listing of fields, not the serialized asset that Unity
            // writes.
            File.WriteAllText(FullPath(path), text.ToString());
        }

        private static string Describe(object value)
        {
            if (value is Object)
                return ((Object)value).name;
            if (value is IEnumerable && !(value is string))
                return "[" + string.Join(", ", ((IEnumerable)value).Cast<object>().Select(Describe)) + "]";
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        // Reads the PNG at that path.
        public static void ImportAsset(string path) { Resources.assets[Key(path)] = Texture2D.Read(FullPath(path)); }

        /// <summary>
        /// Does nothing here, so a change made to an asset after CreateAsset never reaches its
        /// file; Unity's SaveAssets writes such changes to disk.
        /// </summary>
        public static void SaveAssets() { }
    }

    // Records nothing.
    public static class Undo
    {
        public static void RegisterCompleteObjectUndo(Object objectToUndo, string name) { }

        public static void RecordObject(Object objectToUndo, string name) { }

        public static void RegisterCreatedObjectUndo(Object objectToUndo, string name) { }

        public static void DestroyObjectImmediate(Object objectToUndo) { Object.DestroyImmediate(objectToUndo); }
    }

    public enum Tool { View }

    public enum ViewTool { FPS }

    public static class Tools
    {
        public static Tool current;
        public static ViewTool viewTool;
    }

    // A labelled field takes what the host entered under its label, an unlabelled one under its kind.
    public static class EditorGUILayout
    {
        public static bool Foldout(bool foldout, string content, GUIStyle style) { return EditorHost.Clicked(content) ? !foldout : foldout; }

        public static void LabelField(string label) { EditorHost.Shown.Add(label); }

        /// <summary>
        /// Shows nothing here, so its label never reaches EditorHost.Shown, while Unity draws it as
        /// a label.
        /// </summary>
        public static void PrefixLabel(string label) { }

        public static Object ObjectField(string label, Object obj, Type objType, bool allowSceneObjects) { return EditorHost.Entered(label, obj); }

        public static Object ObjectField(Object obj, Type objType, bool allowSceneObjects) { return EditorHost.Entered("ObjectField", obj); }

        public static string TextArea(string text) { return EditorHost.Entered("TextArea", text); }

        /// <summary>
        /// displayedOptions is ignored, so an entered index is returned even when no option has it;
        /// in Unity the user can only choose a listed option.
        /// </summary>
        public static int Popup(string label, int selectedIndex, string[] displayedOptions) { return EditorHost.Entered(label, selectedIndex); }

        public static float FloatField(string label, float value) { return EditorHost.Entered(label, value); }

        public static int IntSlider(string label, int value, int leftValue, int rightValue)
        {
            return Mathf.Clamp(EditorHost.Entered(label, value), leftValue, rightValue);
        }

        public static float Slider(string label, float value, float leftValue, float rightValue)
        {
            return Mathf.Clamp(EditorHost.Entered(label, value), leftValue, rightValue);
        }

        public static void BeginHorizontal() { }

        public static void EndHorizontal() { }

        public static void Space() { }
    }

    public static class EditorGUI
    {
        public static int indentLevel;
    }

    public static class EditorStyles
    {
        public static readonly GUIStyle foldout = new GUIStyle();
        public static readonly GUIStyle miniButton = new GUIStyle();
        public static readonly GUIStyle miniButtonLeft = new GUIStyle();
        public static readonly GUIStyle miniButtonMid = new GUIStyle();
        public static readonly GUIStyle miniButtonRight = new GUIStyle();
    }

    public static class SceneView
    {
        public static void RepaintAll() { }
    }

    public static class Handles
    {
        public static void BeginGUI() { }

        public static void EndGUI() { }
    }

    // The fixed scene view stated at the top of this file.
    public static class HandleUtility
    {
        private const float pixelsPerUnit = 32;

        public static Ray GUIPointToWorldRay(Vector2 position)
        {
            return new Ray(new Vector3(position.x / pixelsPerUnit, (Screen.height - position.y) / pixelsPerUnit, -1000), Vector3.forward);
        }

        public static Vector2 WorldToGUIPoint(Vector3 world)
        {
            return new Vector2(world.x * pixelsPerUnit, Screen.height - world.y * pixelsPerUnit);
        }
    }
}

namespace UnityEditorInternal
{
    public static class InternalEditorUtility
    {
        // "Default" and any layer the host adds.
        internal static readonly List<string> layers = new List<string> { "Default" };

        internal static string[] sortingLayerNames { get { return layers.ToArray(); } }
    }
}
