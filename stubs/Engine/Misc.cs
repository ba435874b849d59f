// Stand-in for the game engine's device, renderer and asset classes (UnityEngine): plain, nothing is drawn.
// Native calls and OpenURL are printed and recorded in Host.NativeCalls.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class Camera : Behaviour
    {
        static readonly Matrix4x4 defaultProjection = new Matrix4x4 { m00 = 1.73205f, m11 = 0.97428f };
        public Matrix4x4 projectionMatrix = defaultProjection;
        public float fieldOfView = 60f;

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
        public void ResetProjectionMatrix() => projectionMatrix = defaultProjection;
        public void ResetFieldOfView() => fieldOfView = 60f;
        public void ResetAspect() { }
        public void ResetCullingMatrix() { }
        public void ResetWorldToCameraMatrix() { }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
        public float bounceIntensity = 1f;
    }

    public class Animator : Behaviour
    {
        internal bool stopped;
        internal string lastTrigger;
        public void Stop() => stopped = true;
        public void SetTrigger(string name) => lastTrigger = name;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        internal bool paused;
        public bool isPlaying { get; private set; }
        public void Play() => (isPlaying, paused) = (true, false);
        public void Stop() => (isPlaying, paused) = (false, false);
        public void Pause() => (isPlaying, paused) = (false, isPlaying);
        public void UnPause() => (isPlaying, paused) = (isPlaying || paused, false);
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        internal byte[] data;

        public Texture2D(int width, int height)
        {
            (this.width, this.height) = (width, height);
            data = new byte[width * height * 4];
        }

        // Reads the frame that was shown: the stand-in draws nothing, so the pixels stay as they are.
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        /// <summary>
        /// Both encoders return a copy of the raw pixel bytes as stored, not encoded image data as
        /// Unity returns.
        /// </summary>
        public byte[] EncodeToPNG() => (byte[])data.Clone();
        public byte[] EncodeToJPG() => (byte[])data.Clone();

        public bool LoadImage(byte[] bytes)
        {
            data = bytes;
            // A PNG keeps its size in the IHDR chunk.
            if (bytes.Length > 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G')
                (width, height) = (be(bytes, 16), be(bytes, 20));
            // Any non-empty array counts as loaded and is stored as it is, and only a PNG header
            // updates the size; Unity decodes PNG or JPG data and returns false when it cannot.
            return bytes.Length > 0;
        }

        static int be(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
    }

    /// <summary>A bundle file yields an empty prefab of the asked name.</summary>
    public class AssetBundle : Object
    {
        public static AssetBundle LoadFromFile(string path) => File.Exists(path) ? new AssetBundle { name = Path.GetFileName(path) } : null;
        public static AssetBundle LoadFromMemory(byte[] binary) => binary != null && binary.Length > 0 ? new AssetBundle() : null;

        public T LoadAsset<T>(string name) where T : Object =>
            typeof(T) == typeof(GameObject) ? (T)(Object)Host.Prefab(new GameObject(name)) : null;

        /// <summary>
        /// The argument is ignored and only the bundle is marked destroyed; in Unity, true also
        /// unloads the objects loaded from the bundle.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) => destroyed = true;
    }

    public class WWW
    {
        readonly string path;
        WWW(string url) { path = url.Replace("file:///", "/").Replace("file://", ""); }
        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);
        public AssetBundle assetBundle => AssetBundle.LoadFromFile(path);
    }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4 }

    public static class Screen
    {
        public static ScreenOrientation orientation = ScreenOrientation.Portrait;
        static bool portrait => orientation == ScreenOrientation.Portrait || orientation == ScreenOrientation.PortraitUpsideDown;
        /// <summary>
        /// Fixed sizes that swap with the orientation, where Unity reports the real display's
        /// pixels.
        /// </summary>
        public static int width => portrait ? 540 : 960;
        public static int height => portrait ? 960 : 540;
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        public static bool GetKeyUp(KeyCode key) => Host.key == key;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// A fixed frame time of 1/30 second, where Unity gives the measured time of the last
        /// frame.
        /// </summary>
        public static float deltaTime => 1f / 30f;
    }

    public static class Application
    {
        public static bool isMobilePlatform => true;
        public static bool isEditor => false;
        public static bool isConsolePlatform => false;
        public static string persistentDataPath { get; } = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "arapp-data")).FullName;
        public static void OpenURL(string url) => Host.Native("OpenURL(" + url + ")");
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class GL
    {
        public static void SetRevertBackfacing(bool revertBackFaces) { }
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        public static bool Button(Rect position, string text) => Host.guiClick == text;
    }

    public static class GUILayout
    {
        public static void Label(string text, GUIStyle style) { }
        public static void Space(float pixels) { }
    }

    /// <summary>The engine's bridge to the phone's Java side: each call is printed and recorded.</summary>
    public class AndroidJavaObject
    {
        protected readonly string className;
        public AndroidJavaObject(string className) { this.className = className; }

        public void Call(string methodName, params object[] args) =>
            Host.Native(methodName + "(" + string.Join(", ", args) + ")");

        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject => (T)(object)new AndroidJavaObject(className + "." + fieldName);
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
        public void CallStatic(string methodName, params object[] args) => Call(methodName, args);
    }
}
