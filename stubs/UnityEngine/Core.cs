// Stand-in of the Unity engine: coroutines, time, logging, application, settings storage,
// resources, assets and the inspector attributes, with Unity's names and the members the game
// calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;
        public WaitWhile(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting { get { return _predicate(); } }
    }

    public class AsyncOperation : YieldInstruction { }

    /// <summary>A running coroutine: a stack of enumerators and what the top one waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour _owner;
        readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        object _waitingOn;
        float _resumeAt;
        internal readonly IEnumerator Routine;
        internal bool Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            Routine = routine;
            _stack.Push(routine);
        }

        internal bool Ready(bool endOfFrame)
        {
            if (_waitingOn is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (_waitingOn == null) return true;
            if (_waitingOn is WaitForSeconds) return Time.time >= _resumeAt;
            var co = _waitingOn as Coroutine;
            if (co != null) return co.Done;
            var custom = _waitingOn as CustomYieldInstruction;
            if (custom != null) return !custom.keepWaiting;
            var www = _waitingOn as WWW;
            if (www != null) return www.isDone;
            return true;
        }

        internal void Step()
        {
            while (!Done)
            {
                var top = _stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (!moved)
                {
                    _stack.Pop();
                    if (_stack.Count == 0) { Stop(); return; }
                    continue;
                }
                var current = top.Current;
                var nested = current as IEnumerator;
                if (nested != null)
                {
                    _stack.Push(nested);
                    continue;
                }
                _waitingOn = current;
                var wait = current as WaitForSeconds;
                if (wait != null) _resumeAt = Time.time + wait._seconds;
                return;
            }
        }

        internal void Stop()
        {
            Done = true;
            _owner._coroutines.Remove(this);
        }
    }

    public static class Time
    {
        static float _time;
        public static float time { get { return _time; } }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float step)
        {
            deltaTime = step;
            _time += step;
            frameCount++;
        }
    }

    /// <summary>Unity's console: errors and exceptions go to standard error; logs to
    /// <see cref="Output"/> when a host sets one.</summary>
    public static class Debug
    {
        public static TextWriter Output;

        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("warning: ", message); }
        public static void LogError(object message) { Console.Error.WriteLine("error: " + message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("exception: " + exception); }

        static void Write(string prefix, object message)
        {
            var output = Output;
            if (output != null) lock (output) output.WriteLine(prefix + message);
        }
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18
    }

    public static class Application
    {
        public static bool isPlaying { get; internal set; }
        public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "unity-stand-in");
        public static string temporaryCachePath { get { return Directory.CreateDirectory(Path.Combine(persistentDataPath, "cache")).FullName; } }
        public static string version { get; set; } = "1.0.0";
        /// <summary>The device's language; a host sets it, English by default.</summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        /// <summary>No browser: the link is logged, as the device would open it.</summary>
        public static void OpenURL(string url) { Debug.Log("Opened link: " + url); }
    }

    public static class SystemInfo
    {
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    /// <summary>No device input: taps reach the game through its UI handlers.</summary>
    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
        public static bool GetKeyDown(string name) { return false; }
    }

    /// <summary>Unity's key-value settings, kept in one JSON file under the persistent data path.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> _values;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, object>();
                }
                return _values;
            }
        }

        /// <summary>
        /// Each Set writes the whole file at once, while Unity keeps changes in memory until Save
        /// is called or the application quits.
        /// </summary>
        static void Set(string key, object value) { lock (typeof(PlayerPrefs)) { Values[key] = value; Save(); } }
        static object Get(string key) { lock (typeof(PlayerPrefs)) { object v; return Values.TryGetValue(key, out v) ? v : null; } }

        public static void SetString(string key, string value) { Set(key, value); }
        public static string GetString(string key, string defaultValue = "") { var v = Get(key); return v != null ? v.ToString() : defaultValue; }
        public static bool HasKey(string key) { return Get(key) != null; }
        public static void DeleteKey(string key) { lock (typeof(PlayerPrefs)) { Values.Remove(key); Save(); } }

        public static void Save()
        {
            lock (typeof(PlayerPrefs))
            {
                Directory.CreateDirectory(Application.persistentDataPath);
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
            }
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] _bytes;
        public TextAsset(byte[] bytes) { _bytes = bytes; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(_bytes); } }
    }

    /// <summary>Reads the game's shipped resources from a folder a host names (src/Resources):
    /// any file whose name without extension is the path asked for, as a TextAsset (the only
    /// kind the game loads).</summary>
    public static class Resources
    {
        public static string Root;

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (Root == null) return null;
            var dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            var file = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
            if (file == null) return null;
            return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
        }
        /// <summary>
        /// This returns at once, and a coroutine that yields it resumes on the next frame, because
        /// Ready has no case for AsyncOperation.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    /// <summary>No pixels are drawn: a texture keeps its size and the bytes it was given.</summary>
    public class Texture2D : Texture
    {
        byte[] _data = new byte[0];
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public bool LoadImage(byte[] data)
        {
            _data = data ?? new byte[0];
            // PNG: width and height are big-endian at bytes 16-23.
            if (_data.Length >= 24 && _data[1] == 'P' && _data[2] == 'N' && _data[3] == 'G')
            {
                width = (_data[16] << 24) | (_data[17] << 16) | (_data[18] << 8) | _data[19];
                height = (_data[20] << 24) | (_data[21] << 16) | (_data[22] << 8) | _data[23];
            }
            // Any non-empty data counts as loaded, where Unity returns false for bytes it cannot
            // decode. Only a PNG header changes the size; other formats keep the size given to the
            // constructor.
            return _data.Length > 0;
        }
        /// <summary>
        /// This hands back the loaded bytes unchanged, not a PNG encoding of the pixels as Unity
        /// does, so bytes loaded from a JPEG come back as JPEG.
        /// </summary>
        public byte[] EncodeToPNG() { return _data; }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The texture and pivot are dropped; only the rect is kept, whereas Unity's sprite
            // refers to its texture.
            return new Sprite { rect = rect };
        }
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
    }

    public class Font : Object
    {
        public CharacterInfo[] characterInfo { get; set; } = new CharacterInfo[0];
    }

    public struct CharacterInfo
    {
        public int index;
        public int size;
        public int advance { get; set; }
    }

    public class Mesh : Object { }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Any Camera that is found is returned, without the MainCamera tag that Unity's
        /// Camera.main requires.
        /// </summary>
        public static Camera main { get { return FindObjectOfType<Camera>(); } }
    }

    public class Canvas : Behaviour
    {
        /// <summary>
        /// Empty: no layout is rebuilt, unlike Unity.
        /// </summary>
        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    /// <summary>No animation clips: an animator keeps the parameters it is given.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        /// <summary>
        /// A trigger stays true until something sets it again, because no state transition consumes
        /// it as Unity's would; GetBool then reports it as true.
        /// </summary>
        public void SetTrigger(string name) { _parameters[name] = true; }
        public void SetBool(string name, bool value) { _parameters[name] = value; }
        public bool GetBool(string name) { object v; return _parameters.TryGetValue(name, out v) && (bool)v; }
    }

    /// <summary>No particles are drawn.</summary>
    public class ParticleSystem : Component
    {
        public struct Particle { }
        public bool enableEmission { get; set; }
        public void SetParticles(Particle[] particles, int size) { }
    }

    public class Renderer : Component
    {
        public Material material { get; set; }
    }

    // ---- inspector attributes ----

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}

namespace UnityEngine.Analytics
{
    /// <summary>Unity Analytics: imported by the game, not called.</summary>
    public static class Analytics { }
}
