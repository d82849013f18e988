// Stand-in for the Unity engine's assets, Resources, Application, Screen, Input, Debug, Android bridge and attributes.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, name = texture.name };
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Resources
    {
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>
        /// Unity gives null for a path that holds no asset; here only a text asset can come back
        /// null, and any other type always gets a placeholder.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(TextAsset))
            {
                var f = new[] { ".json", ".txt" }.Select(e => Path.Combine(Root, path + e)).FirstOrDefault(File.Exists);
                return f == null ? null : (T)(Object)new TextAsset(File.ReadAllText(f)) { name = Path.GetFileName(path) };
            }
            // There is no art here: an asset of that kind is a blank placeholder named after its path.
            var a = (T)Activator.CreateInstance(typeof(T), true);
            a.name = path;
            return a;
        }
        // Only art is asked for in bulk, and there is no art here.
        public static T[] LoadAll<T>(string path) where T : Object => new T[0];
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
    public enum RuntimePlatform { OSXEditor, WindowsEditor, Android }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                // Unity fixes this path for each platform and app; here it is GAME_DATA_DIR, or a
                // gamedata folder under the working directory.
                var d = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                return Path.GetFullPath(string.IsNullOrEmpty(d) ? "gamedata" : d);
            }
        }
        public static string temporaryCachePath => Path.Combine(persistentDataPath, "cache");
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static int targetFrameRate { get; set; } = -1;
    }

    public static class Screen
    {
        /// <summary>
        /// Unity reports the real screen or window size; this stub is always a 1080 by 1920
        /// portrait screen.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class Input
    {
        public static bool multiTouchEnabled { get; set; } = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Log("[warning] " + message);
        public static void LogError(object message) => Log("[error] " + message);
    }

    // The device bridge: no Java side here, so calls answer the default (an object answers a blank bridge object).
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className) { }
        public T Call<T>(string methodName, params object[] args) =>
            typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(methodName) : default;
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal Type m_Type;
        public RequireComponent(Type type) { m_Type = type; }
    }
}
