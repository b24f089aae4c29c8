// Stand-in for the engine's services: Time, Input and Screen (set by the host), PlayerPrefs in a
// file, Debug, Application, GUI (recorded for the host), the art types (blank placeholders),
// cameras, renderers, audio sources and the device facts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        private static float scale = 1f;
        private static float fixedStep = 0.02f;
        internal const float frameSeconds = 1f / 60f;

        public static float deltaTime { get; internal set; }
        internal static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value; }
        }

        public static float fixedDeltaTime
        {
            get { return fixedStep; }
            set { fixedStep = value; }
        }

        internal static void Advance()
        {
            unscaledDeltaTime = frameSeconds;
            deltaTime = frameSeconds * scale;
            time += deltaTime;
            realtimeSinceStartup += frameSeconds;
        }

        internal static void Reset()
        {
            scale = 1f;
            fixedStep = 0.02f;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            time = 0f;
            realtimeSinceStartup = 0f;
        }
    }

    public enum KeyCode
    {
        None,
        Escape,
        D,
        R
    }

    public struct Touch
    {
        public Vector2 deltaPosition;
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        private static bool mouseDown;
        private static readonly List<Touch> touches = new List<Touch>();

        public static Vector3 acceleration { get; set; }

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
            return keysDown.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return keysUp.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseDown;
        }

        /// <summary>The host presses and releases a key within the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
            keysUp.Add(key);
        }

        /// <summary>The host puts a finger down for the next frame (a tap), moving it by delta.</summary>
        public static void Tap(Vector2 delta)
        {
            mouseDown = true;
            touches.Add(new Touch { deltaPosition = delta });
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            keysUp.Clear();
            mouseDown = false;
            touches.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            acceleration = Vector3.zero;
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 480;
        public static int height { get; set; } = 800;
    }

    public static class SystemInfo
    {
        public static int systemMemorySize
        {
            get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
        }

        public static int graphicsMemorySize
        {
            get { return 512; }
        }
    }

    public static class QualitySettings
    {
        internal static int level = 3;

        public static void SetQualityLevel(int index)
        {
            level = index;
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild
        {
            get { return false; }
        }

        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawRay(Vector3 from, Vector3 direction)
        {
        }
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; }
        public static int loadedLevel { get; internal set; } = -1;

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".wingsuit-game");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void LoadLevel(string name)
        {
            PlayerLoop.RequestLoad(name, null);
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation op = new AsyncOperation();
            PlayerLoop.RequestLoad(name, op);
            return op;
        }

        public static void Quit()
        {
            PlayerLoop.SendToAll("OnApplicationQuit");
            PlayerLoop.quitRequested = true;
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> values;
        private static string loadedFrom;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(loadedFrom)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(loadedFrom))
                        : new Dictionary<string, JsonElement>();
                }
                return values;
            }
        }

        internal static void Reset()
        {
            values = null;
        }

        private static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }
    }

    public class GUIStyleState
    {
        public Texture2D background { get; set; }
    }

    public class GUIStyle
    {
        public GUIStyleState normal { get; } = new GUIStyleState();
        public int fontSize { get; set; }
    }

    public sealed class GUISkin : Object
    {
        public GUIStyle button { get; } = new GUIStyle();
    }

    public class GUI
    {
        private static readonly List<string> drawing = new List<string>();
        private static readonly List<string> pressed = new List<string>();
        private static GUISkin guiSkin;

        /// <summary>What OnGUI drew in the last frame, one line an element.</summary>
        public static List<string> drawn { get; private set; } = new List<string>();

        public static Color color { get; set; } = Color.white;
        public static int depth { get; set; }

        public static GUISkin skin
        {
            get { return guiSkin ?? (guiSkin = new GUISkin()); }
        }

        /// <summary>The host presses the OnGUI button with this caption in the next frame.</summary>
        public static void Press(string caption)
        {
            pressed.Add(caption);
        }

        internal static void BeginFrame()
        {
            drawing.Clear();
        }

        internal static void EndFrame()
        {
            drawn = new List<string>(drawing);
            pressed.Clear();
        }

        internal static void Reset()
        {
            drawing.Clear();
            drawn.Clear();
            pressed.Clear();
            color = Color.white;
            depth = 0;
        }

        public static bool Button(Rect position, string text)
        {
            drawing.Add("[" + text + "]");
            return pressed.Remove(text);
        }

        public static void Label(Rect position, string text)
        {
            drawing.Add(text);
        }

        public static void Label(Rect position, Texture image, GUIStyle style)
        {
            drawing.Add("<" + (image != null ? image.name : "") + ">");
        }
    }

    public class Texture : Object
    {
    }

    public enum TextureFormat
    {
        RGB24
    }

    public sealed class Texture2D : Texture
    {
        private readonly int width;
        private readonly int height;
        private readonly Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGB24, false)
        {
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
            {
                pixels[y * width + x] = color;
            }
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            return PngWriter.Encode(width, height, pixels);
        }
    }

    public sealed class AudioClip : Object
    {
    }

    public sealed class AnimationClip : Object
    {
        public float length;
        public List<AnimationEvent> events = new List<AnimationEvent>();
    }

    [Serializable]
    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class Material : Object
    {
        // Nothing is drawn, so a material keeps none of what is set on it.
        public void SetTexture(string propertyName, Texture texture)
        {
        }

        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
        }

        public void SetTextureScale(string propertyName, Vector2 scale)
        {
        }
    }

    public sealed class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                return PlayerLoop.SceneObjects(false).Where(o => o.tag == "MainCamera")
                    .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials;

        public Material[] materials
        {
            get
            {
                if (sharedMaterials == null || sharedMaterials.Length == 0)
                {
                    sharedMaterials = new[] { new Material { name = "Default-Material" } };
                }
                return sharedMaterials;
            }
            set { sharedMaterials = value; }
        }

        public Material material
        {
            get { return materials[0]; }
            set { materials[0] = value; }
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public int priority { get; set; }
        public float volume { get; set; } = 1f;

        private void Awake()
        {
            if (playOnAwake && clip != null)
            {
                Play();
            }
        }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void Pause()
        {
            isPlaying = false;
        }
    }
}

namespace UnityEngine.Serialization
{
    // The game imports this namespace and uses nothing of it.
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.UI
{
    // The game imports this namespace and uses nothing of it.
    internal static class NamespaceMarker
    {
    }
}
