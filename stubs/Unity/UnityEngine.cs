// A plain stand-in for Unity's engine (UnityEngine): the objects, the scene and the assets that the
// tile-map editor calls, each doing the plain thing. It draws nothing; Unity itself can't run here.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using BigGustave;

namespace UnityEngine
{
    public enum HideFlags { None = 0, DontSave = 52 }

    public class Object
    {
        internal bool destroyed;
        private string objectName = string.Empty;
        public HideFlags hideFlags;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        // A destroyed object reads as null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aAlive = !ReferenceEquals(a, null) && !a.destroyed;
            bool bAlive = !ReferenceEquals(b, null) && !b.destroyed;
            return aAlive || bAlive ? ReferenceEquals(a, b) : true;
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return this == other as Object; }

        public override int GetHashCode() { return base.GetHashCode(); }

        public static void DestroyImmediate(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform.children.ToArray())
                    DestroyImmediate(child.gameObject);
                go.transform.parent = null;
                foreach (Component component in go.components)
                    component.destroyed = true;
                GameObject.scene.Remove(go);
            }
            else if (obj is Component)
                ((Component)obj).gameObject.components.Remove((Component)obj);
            if (!ReferenceEquals(obj, null))
                obj.destroyed = true;
        }

        // Searches the live scene's components.
        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in GameObject.scene)
                foreach (Component component in go.components)
                    if (type.IsInstanceOfType(component))
                        return component;
            return null;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        // Sends OnEnable, as Unity does.
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
            EditorHost.Message(instance, "OnEnable");
            return instance;
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; private set; }

        // Adds the components and the ones that their [RequireComponent] names.
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = (Transform)AddComponent(typeof(Transform));
            foreach (Type type in components)
                AddComponent(type);
            scene.Add(this);
        }

        private Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!components.Exists(required.type.IsInstanceOfType))
                    AddComponent(required.type);
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
                if (component is T)
                    return (T)(object)component;
            return default(T);
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        // A component's name is its GameObject's, as in Unity.
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class MonoBehaviour : Component { }

    // No rotation, and a parent's scale is not applied to its children.
    public class Transform : Component
    {
        private Transform parentTransform;
        private Vector3 localPosition;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        // Keeps the world position, as Unity's parent setter does.
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 worldPosition = position;
                if (parentTransform != null)
                    parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null)
                    value.children.Add(this);
                position = worldPosition;
            }
        }

        public Vector3 TransformDirection(Vector3 direction) { return direction; }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 offset = point - position;
            return new Vector3(offset.x / localScale.x, offset.y / localScale.y, offset.z / localScale.z);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    // Keeps the points it is given; setting the path after the last adds one.
    public class PolygonCollider2D : Component
    {
        private readonly List<Vector2[]> paths = new List<Vector2[]>();

        public int pathCount { get { return paths.Count; } }

        public Vector2[] GetPath(int index) { return (Vector2[])paths[index].Clone(); }

        public void SetPath(int index, Vector2[] points)
        {
            if (index == paths.Count)
                paths.Add(null);
            paths[index] = (Vector2[])points.Clone();
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat { ARGB32 = 5 }

    // Pixels are counted from the bottom left, as in Unity; PNGs are read and written through BigGustave.
    public class Texture2D : Texture
    {
        private Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        /// <summary>
        /// format and mipmap are ignored: pixels stay as full float colours, whereas Unity stores
        /// ARGB32 at 8 bits a channel, so values read back here are not rounded.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color[] block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                Array.Copy(pixels, x + (y + j) * width, block, j * blockWidth, blockWidth);
            return block;
        }

        /// <summary>
        /// Takes an array of any length as the new pixels; Unity requires width times height
        /// colours.
        /// </summary>
        public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }

        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            PngBuilder builder = PngBuilder.Create(width, height, true);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[x + y * width];
                    builder.SetPixel(new Pixel(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a), false), x, height - 1 - y);
                }
            return builder.Save();
        }

        public bool LoadImage(byte[] data)
        {
            Png png = Png.Open(data);
            width = png.Width;
            height = png.Height;
            pixels = new Color[width * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Pixel p = png.GetPixel(x, height - 1 - y);
                    pixels[x + y * width] = new Color(p.R / 255f, p.G / 255f, p.B / 255f, p.A / 255f);
                }
            // Returns true whenever it returns; Unity's LoadImage returns false for data it can't
            // load.
            return true;
        }

        private static byte ToByte(float value) { return (byte)Math.Round(Mathf.Clamp(value, 0f, 1f) * 255f); }

        internal static Texture2D Read(string file)
        {
            Texture2D texture = new Texture2D(1, 1);
            texture.LoadImage(File.ReadAllBytes(file));
            texture.name = Path.GetFileNameWithoutExtension(file);
            return texture;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            // pivot is kept as passed; Unity takes it as a fraction of rect but reports
            // Sprite.pivot in pixels, so a pivot of (0.5, 0.5) on a 32 by 32 rect reads (16, 16)
            // in Unity but (0.5, 0.5) here.
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit };
        }
    }

    public static class Application
    {
        private static string path;

        // <current folder>/Assets unless set.
        public static string dataPath
        {
            get { return path ?? Directory.GetCurrentDirectory() + "/Assets"; }
            set { path = value; }
        }
    }

    public static class Resources
    {
        // The assets that AssetDatabase created or imported, by their "Assets/..." path less the extension.
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        // What was created or imported under Assets/Resources/<path>, else Assets/Resources/<path>.png from disk.
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset;
            string file = Application.dataPath + "/Resources/" + path + ".png";
            if (!assets.TryGetValue("Assets/Resources/" + path, out asset) && File.Exists(file))
                asset = Texture2D.Read(file);
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            // message.ToString() fails on null here, while Unity logs it as Null.
            Console.WriteLine("Debug.Log: " + message);
            EditorHost.Logged.Add(message.ToString());
        }
    }

    public static class Time
    {
        private static readonly Stopwatch clock = Stopwatch.StartNew();

        /// <summary>
        /// Counts from when this class is first initialised, not from application start-up as in
        /// Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed and settable here; Unity's Screen.height is read-only and follows the current
        /// view's size.
        /// </summary>
        public static int height = 600;
    }

    public static class Gizmos
    {
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
