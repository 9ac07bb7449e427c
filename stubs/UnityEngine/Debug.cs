// Stand-in for Unity's Debug, Application, Screen, Gizmos, Profiler and small core enums (UnityEngine.CoreModule).
using System;
using System.IO;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
    public enum PrimitiveType { Sphere = 0, Capsule = 1, Cylinder = 2, Cube = 3, Plane = 4, Quad = 5 }
    public enum Space { World = 0, Self = 1 }
    [Flags]
    public enum HideFlags
    {
        None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61,
    }
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }

    public class UnityException : Exception
    {
        public UnityException() : base("A Unity Runtime error occurred!") { }
        public UnityException(string message) : base(message) { }
        public UnityException(string message, Exception innerException) : base(message, innerException) { }
    }

    /// <summary>Every log call writes one line to Console.Out ("[Log] ...", "[Warning] ...", "[Error] ...", "[Exception] ...").</summary>
    public static partial class Debug
    {
        /// <summary>
        /// Always true in this stub; Unity returns false in release (non-development) player
        /// builds.
        /// </summary>
        public static bool isDebugBuild => true;

        internal static void Write(LogType type, string message, Object context)
        {
            string tag = type switch { LogType.Warning => "Warning", LogType.Error => "Error", LogType.Assert => "Assert", LogType.Exception => "Exception", _ => "Log" };
            message = (message ?? "Null").Replace("\r", "").Replace("\n", " | ");
            Console.Out.WriteLine($"[{tag}] {message}");
        }

        public static void Log(object message) => Write(LogType.Log, message?.ToString(), null);
        public static void Log(object message, Object context) => Write(LogType.Log, message?.ToString(), context);
        public static void LogWarning(object message) => Write(LogType.Warning, message?.ToString(), null);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message?.ToString(), context);
        public static void LogError(object message) => Write(LogType.Error, message?.ToString(), null);
        public static void LogError(object message, Object context) => Write(LogType.Error, message?.ToString(), context);
        public static void LogException(Exception exception) => LogException(exception, null);
        public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception?.ToString(), context);
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed", null); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message?.ToString(), null); }
        public static void Assert(bool condition, object message, Object context) { if (!condition) Write(LogType.Assert, message?.ToString(), context); }
        public static void Assert(bool condition, string message) { if (!condition) Write(LogType.Assert, message, null); }
        /// <summary>
        /// DrawLine and DrawRay draw nothing in this stub, while Unity draws the line in the Scene
        /// view for the given duration.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f, bool depthTest = true) { }
        /// <summary>
        /// Does nothing here; in Unity it pauses the editor.
        /// </summary>
        public static void Break() { }
    }

    public static partial class Application
    {

        public static bool isPlaying => true;
        /// <summary>
        /// Fixed at false in this stub, whereas Unity returns true when running inside the editor.
        /// </summary>
        public static bool isEditor => false;
        public static RuntimePlatform platform => OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        const string companyName = "DefaultCompany";
        const string productName = "Game";
        public static string version => "1.0";
        public static int targetFrameRate { get; set; } = -1;
        public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Game_Data");
        public static string persistentDataPath => Dir(Environment.SpecialFolder.LocalApplicationData);
        static string Dir(Environment.SpecialFolder f)
        {
            var root = Environment.GetFolderPath(f);
            if (string.IsNullOrEmpty(root)) root = Path.GetTempPath();
            var p = Path.Combine(root, companyName, productName);
            Directory.CreateDirectory(p);
            return p;
        }
        public static void Quit() => Quit(0);
        public static void Quit(int exitCode)
        {
            EngineLoop.Quit();
            EngineLoop.QuitRequested = true;
        }
    }


    public static partial class Screen
    {
        /// <summary>
        /// Width and height are fixed at 1920 by 1080 here; Unity reports the current screen or
        /// window resolution.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    /// <summary>Gizmos draw nothing here.</summary>
    public static partial class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale) { }
    }
}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static void BeginSample(string name) { }
        public static void EndSample() { }
        public static long usedHeapSizeLong => GC.GetTotalMemory(false);
    }
}
