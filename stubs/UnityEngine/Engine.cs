// Stand-in for the Unity engine: Time, Debug, Screen, Input, PlayerPrefs, Application, Resources,
// Camera, the rendering types (nothing is drawn), SceneManager and the sign-in service (Social).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    /// <summary>
    /// The clocks move only when Host.Frame runs, not with the wall clock as Unity's do, so time
    /// stands still between frames however long the host takes.
    /// </summary>
    public static class Time
    {
        internal static double scaledTime;
        internal static double realTime;

        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Settable here so the host can choose a screen size; in Unity both are read-only.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public enum KeyCode
    {
        None,
        Escape
    }

    public static class Input
    {
        internal static readonly List<Touch> queuedTouches = new List<Touch>();
        internal static readonly List<KeyCode> queuedKeys = new List<KeyCode>();
        private static readonly List<Touch> touches = new List<Touch>();
        private static readonly List<KeyCode> keys = new List<KeyCode>();

        public static int touchCount
        {
            get { return touches.Count; }
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key);
        }

        // What the host queued becomes this frame's input.
        internal static void BeginFrame()
        {
            touches.Clear();
            touches.AddRange(queuedTouches);
            queuedTouches.Clear();
            keys.Clear();
            keys.AddRange(queuedKeys);
            queuedKeys.Clear();
        }

        internal static void Clear()
        {
            queuedTouches.Clear();
            queuedKeys.Clear();
            touches.Clear();
            keys.Clear();
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Only ints are kept, and only in memory, so prefs vanish with the process; Unity also
        /// stores floats and strings and saves them to disk.
        /// </summary>
        internal static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            return ints.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            ints[key] = value;
        }

        public static void DeleteAll()
        {
            ints.Clear();
        }
    }

    public static class Application
    {
        private static string persistent = Path.Combine(Path.GetTempPath(), "game-data");
        private static string cache = Path.Combine(Path.GetTempPath(), "game-cache");

        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(persistent); return persistent; }
            set { persistent = value; }
        }

        public static string temporaryCachePath
        {
            get { Directory.CreateDirectory(cache); return cache; }
            set { cache = value; }
        }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }

        public TextAsset(string text)
        {
            this.text = text;
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();

        // Registered prefabs first, then Resources/<path>.xml or .txt beside the binaries.
        public static Object Load(string path)
        {
            if (prefabs.TryGetValue(path, out Object prefab))
            {
                return prefab;
            }
            foreach (string ext in new[] { ".xml", ".txt" })
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(file))
                {
                    return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
                }
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                return Host.Objects.Where(o => o.activeInHierarchy && o.CompareTag("MainCamera"))
                    .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// The rect, pivot and pixels per unit are ignored; Unity uses them for the sprite's bounds
        /// and size.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { name = texture != null ? texture.name : null, texture = texture };
        }

        public Texture2D texture { get; private set; }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class MeshRenderer : Component
    {
        public string sortingLayerName = "Default";
    }

    public enum TextureFormat
    {
        RGB24,
        RGBA32,
        ARGB32
    }

    public class Texture2D : Object
    {
        private readonly Color32[] pixels;

        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false)
        {
        }

        /// <summary>
        /// The format and mip flag are ignored, and every texture holds one RGBA pixel array; Unity
        /// lays out its storage by them.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }

        // Nothing is drawn, so the screen is blank: the rect reads as opaque black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height && destY + y < height; y++)
            {
                for (int x = 0; x < (int)source.width && destX + x < width; x++)
                {
                    pixels[(destY + y) * width + destX + x] = new Color32(0, 0, 0, 255);
                }
            }
        }

        /// <summary>
        /// Empty: there is no GPU copy to update, so the pixel array is already what EncodeToPNG
        /// reads; Unity uploads the pixels to the GPU here.
        /// </summary>
        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[y * width + x];
                    raw.Write(new[] { c.r, c.g, c.b, c.a }, 0, 4);
                }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new MemoryStream();
            WriteInt(header, width);
            WriteInt(header, height);
            header.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
            WriteChunk(png, "IHDR", header.ToArray());
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Fastest, true))
            {
                raw.Position = 0;
                raw.CopyTo(z);
            }
            WriteChunk(png, "IDAT", packed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WriteInt(Stream s, int v)
        {
            s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4);
        }

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            WriteInt(s, data.Length);
            byte[] body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(body, 0, body.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            WriteInt(s, (int)~crc);
        }
    }

    // The sign-in service stand-in: nobody can sign in here.
    public static class Social
    {
        public static ILocalUser localUser { get; } = new LocalUser();

        private class LocalUser : ILocalUser
        {
            public bool authenticated
            {
                get { return false; }
            }

            public void Authenticate(Action<bool> callback)
            {
                Debug.Log("[Social] sign-in failed: no sign-in service here");
                callback(false);
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(System.Action<bool> callback);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Objects not kept with DontDestroyOnLoad go at the end of the frame; the host builds the
        // scene that was asked for.
        public static void LoadScene(string sceneName)
        {
            Host.LoadedScene = sceneName;
            Debug.Log("[SceneManager] load scene " + sceneName);
            foreach (GameObject go in Host.Objects.Where(o => o.transform.parent == null && !o.keepOnLoad).ToList())
            {
                Object.Destroy(go);
            }
        }
    }
}
