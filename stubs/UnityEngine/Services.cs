/*
 * Stand-in for the Unity engine's services: the log, time, saved settings, resources, downloads,
 * scene loading, events and attributes. The console is the screen here.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public static class Time
    {
        public static int frameCount { get; internal set; }
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public static class Application
    {
        /// <summary>The folder named by UNITY_PERSISTENT_DATA_PATH, else one in the user's local data.</summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "program");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// The address is only printed; Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("[browser] " + url); }
    }

    /// <summary>Settings kept in a file in persistentDataPath, one "key type value" line each.</summary>
    public static class PlayerPrefs
    {
        static string File { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

        static Dictionary<string, string> Read()
        {
            var prefs = new Dictionary<string, string>();
            if (System.IO.File.Exists(File))
                foreach (var line in System.IO.File.ReadAllLines(File).Where(l => l.Contains('\t')))
                    prefs[Uri.UnescapeDataString(line.Substring(0, line.IndexOf('\t')))] = Uri.UnescapeDataString(line.Substring(line.IndexOf('\t') + 1));
            return prefs;
        }

        static void Write(string key, string value)
        {
            lock (typeof(PlayerPrefs))
            {
                var prefs = Read();
                prefs[key] = value;
                System.IO.File.WriteAllLines(File, prefs.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
            }
        }

        static string Get(string key, string defaultValue)
        {
            lock (typeof(PlayerPrefs))
            {
                string v;
                return Read().TryGetValue(key, out v) ? v : defaultValue;
            }
        }

        public static void SetString(string key, string value) { Write(key, value); }
        /// <summary>
        /// Each set rewrites the file at once, with no Save needed, and all types are stored as
        /// text, so GetInt or GetFloat reads a key set by SetString whenever its text parses; Unity
        /// keeps the types apart and returns the default.
        /// </summary>
        public static void SetInt(string key, int value) { Write(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Write(key, value.ToString("R", CultureInfo.InvariantCulture)); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static int GetInt(string key, int defaultValue = 0) { int v; return int.TryParse(Get(key, ""), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { float v; return float.TryParse(Get(key, ""), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
    }

    /// <summary>Reads the Resources folder beside the program: assets as "field: value" lines, tracks as named clips.</summary>
    public static class Resources
    {
        static string Folder { get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources"); } }

        public static Object Load(string path)
        {
            var file = Path.Combine(Folder, path + ".asset");
            if (!File.Exists(file)) return null;
            var fields = File.ReadAllLines(file).Where(l => l.Contains(':'))
                .ToDictionary(l => l.Substring(0, l.IndexOf(':')).Trim(), l => l.Substring(l.IndexOf(':') + 1).Trim());
            var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fields["m_Script"])).FirstOrDefault(t => t != null);
            var asset = ScriptableObject.CreateInstance(type);
            asset.name = path;
            // Only public fields are filled, and string array fields are skipped; Unity also loads
            // private fields marked SerializeField, and arrays.
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (fields.ContainsKey(f.Name) && f.FieldType != typeof(string[]))
                    f.SetValue(asset, Convert.ChangeType(fields[f.Name], f.FieldType, CultureInfo.InvariantCulture));
            return asset;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Path.Combine(Folder, path);
            // Only AudioClip is served, one per file, with just a name and no sound data; any
            // other type gives an empty array.
            if (typeof(T) != typeof(AudioClip) || !Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).OrderBy(f => f).Select(f => (T)(Object)new AudioClip { name = Path.GetFileNameWithoutExtension(f) }).ToArray();
        }
    }

    /// <summary>A GET through .NET's web client, so the environment's http_proxy applies.</summary>
    public class WWW : IDisposable
    {
        volatile bool done;
        public string url { get; private set; }
        public byte[] bytes { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return done; } }
        public string text { get { return bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes); } }

        public WWW(string url)
        {
            this.url = url;
            new System.Threading.Thread(() =>
            {
                try { using (var client = new WebClient()) bytes = client.DownloadData(url); }
                catch (Exception e) { error = e.Message; }
                done = true;
            }) { IsBackground = true }.Start();
        }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }

        public void LoadImageIntoTexture(Texture2D texture) { if (bytes != null) texture.LoadImage(bytes); }

        /// <summary>
        /// Disposing does nothing here, so a running download goes on; Unity's Dispose aborts the
        /// request.
        /// </summary>
        public void Dispose() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>
    /// It has no isDone or progress, unlike Unity's AsyncOperation, so a caller cannot follow the
    /// load through it.
    /// </summary>
    public class AsyncOperation : YieldInstruction { }

    public static class SceneManager
    {
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return new Scene { name = Engine.ActiveScene }; }
        public static void LoadScene(string sceneName) { Engine.RequestLoad(sceneName); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { Engine.RequestLoad(sceneName); return new AsyncOperation(); }

        internal static void Loaded(string name)
        {
            var handler = sceneLoaded;
            try { if (handler != null) handler(new Scene { name = name }, LoadSceneMode.Single); }
            catch (Exception e) { Debug.LogError(e); }
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void Invoke() { foreach (var l in listeners.ToList()) l(); }
    }

    public abstract class UnityEvent<T0, T1>
    {
        readonly List<UnityAction<T0, T1>> listeners = new List<UnityAction<T0, T1>>();
        public void AddListener(UnityAction<T0, T1> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { listeners.Remove(call); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (var l in listeners.ToList()) l(arg0, arg1); }
    }

    public abstract class UnityEvent<T0, T1, T2>
    {
        readonly List<UnityAction<T0, T1, T2>> listeners = new List<UnityAction<T0, T1, T2>>();
        public void AddListener(UnityAction<T0, T1, T2> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { listeners.Remove(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (var l in listeners.ToList()) l(arg0, arg1, arg2); }
    }
}

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public abstract class PropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
