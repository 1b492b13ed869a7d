using System;
using System.Collections.Generic;
using DiagnosticListener = System.Diagnostics.DiagnosticListener;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the host's (Unity's) part: runs the frame loop, turns a user's lines into taps on UI
/// handlers, and prints the screen.
/// </summary>
public class Host
{
    /// <summary>Real milliseconds between frames, so server replies arrive within a few frames.</summary>
    public int SleepMs = 5;
    /// <summary>Simulated seconds run after each command, so its effect shows.</summary>
    public float SettleSeconds = 0.5f;

    /// <summary>The game's HTTP requests in flight: a frame waits for their replies, as they would
    /// arrive within a frame or two on a device, however slow this machine is.</summary>
    static int _requestsInFlight;

    static Host()
    {
        DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
        {
            if (listener.Name != "HttpHandlerDiagnosticListener") return;
            listener.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
            {
                if (e.Key == "System.Net.Http.HttpRequestOut.Start") Interlocked.Increment(ref _requestsInFlight);
                else if (e.Key == "System.Net.Http.HttpRequestOut.Stop") Interlocked.Decrement(ref _requestsInFlight);
            }));
        }));
    }

    sealed class Observer<T> : IObserver<T>
    {
        readonly Action<T> _next;
        public Observer(Action<T> next) { _next = next; }
        public void OnNext(T value) { _next(value); }
        public void OnError(Exception error) { }
        public void OnCompleted() { }
    }

    public void RunFrames(float seconds)
    {
        var frames = Math.Max(1, (int)Math.Ceiling(seconds / Engine.FrameStep));
        for (var i = 0; i < frames; i++)
        {
            var waitUntil = DateTime.UtcNow.AddSeconds(5);
            while (Volatile.Read(ref _requestsInFlight) > 0 && DateTime.UtcNow < waitUntil) Thread.Sleep(1);
            Engine.Step();
            Thread.Sleep(SleepMs);
        }
    }

    /// <summary>Runs frames until the condition holds or the simulated time runs out.</summary>
    public bool RunUntil(Func<bool> condition, float maxSeconds = 20f)
    {
        for (var t = 0f; t < maxSeconds; t += Engine.FrameStep)
        {
            if (condition()) return true;
            RunFrames(Engine.FrameStep);
        }
        return condition();
    }

    /// <summary>Runs one line: tap, wait or screen. Returns what it prints.</summary>
    public string Execute(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#")) return "";
        var parts = Split(line);
        switch (parts[0])
        {
            case "wait":
                RunFrames(float.Parse(parts[1], CultureInfo.InvariantCulture));
                return "";
            case "screen":
                return Screen();
            case "tap":
                var result = Tap(parts[1], parts.Skip(2).ToArray());
                RunFrames(SettleSeconds);
                return result;
            default:
                return "unknown command: " + parts[0] + " (tap <Component>[<n>].<Method> [args] | wait <seconds> | screen)\n";
        }
    }

    static List<string> Split(string line)
    {
        var parts = new List<string>();
        var current = new StringBuilder();
        var quoted = false;
        foreach (var ch in line)
        {
            if (ch == '"') { quoted = !quoted; continue; }
            if (ch == ' ' && !quoted)
            {
                if (current.Length > 0) { parts.Add(current.ToString()); current.Clear(); }
                continue;
            }
            current.Append(ch);
        }
        if (current.Length > 0) parts.Add(current.ToString());
        return parts;
    }

    /// <summary>Calls a UI handler on the n-th active instance of a component, as a tap on a
    /// wired button would.</summary>
    public string Tap(string target, string[] args)
    {
        var dot = target.LastIndexOf('.');
        if (dot < 0) return "tap: expected <Component>[<n>].<Method>\n";
        var component = target.Substring(0, dot);
        var methodName = target.Substring(dot + 1);
        var index = 0;
        var bracket = component.IndexOf('[');
        if (bracket >= 0)
        {
            index = int.Parse(component.Substring(bracket + 1, component.IndexOf(']') - bracket - 1));
            component = component.Substring(0, bracket);
        }
        var instances = ActiveComponents().Where(c => c.GetType().Name == component || BaseNames(c.GetType()).Contains(component)).ToList();
        if (index < 0 || index >= instances.Count) return string.Format("tap: no active {0}[{1}] ({2} active)\n", component, index, instances.Count);
        var instance = instances[index];
        var method = instance.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(m => m.Name == methodName && m.GetParameters().Count(p => !p.HasDefaultValue) <= args.Length && m.GetParameters().Length >= args.Length)
            .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
        if (method == null) return string.Format("tap: {0} has no {1} taking {2} argument(s)\n", component, methodName, args.Length);
        var parameters = method.GetParameters();
        var values = new object[parameters.Length];
        for (var i = 0; i < parameters.Length; i++)
        {
            values[i] = i < args.Length ? Convert(args[i], parameters[i].ParameterType) : parameters[i].DefaultValue;
        }
        Engine.Run(() =>
        {
            try
            {
                method.Invoke(instance, values);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        });
        return "";
    }

    static IEnumerable<string> BaseNames(Type t)
    {
        for (var b = t.BaseType; b != null && b != typeof(MonoBehaviour); b = b.BaseType) yield return b.Name;
    }

    static object Convert(string value, Type type)
    {
        if (type == typeof(string)) return value;
        // A pointer handler's event data may be tapped as null.
        if (value == "null" && !type.IsValueType) return null;
        if (type == typeof(Guid) || type == typeof(Guid?)) return Guid.Parse(value);
        if (type.IsEnum) return Enum.Parse(type, value);
        if (typeof(Component).IsAssignableFrom(type)) return ActiveComponents().FirstOrDefault(c => type.IsInstanceOfType(c) && c.name == value);
        return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    /// <summary>Every active component, in the order of the scene's hierarchy.</summary>
    public static List<Component> ActiveComponents()
    {
        var list = new List<Component>();
        foreach (var root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).OrderBy(t => t.name == "Scene" ? 0 : 1))
        {
            list.AddRange(root.GetComponentsInChildren<Component>());
        }
        return list;
    }

    /// <summary>The current view, the open page and the text of every active Text.</summary>
    public string Screen()
    {
        var sb = new StringBuilder();
        var nav = UnityEngine.Object.FindObjectOfType<NavigationManager>();
        var view = nav != null ? nav.CurrentView : null;
        var pages = UnityEngine.Object.FindObjectOfType<PageController>();
        var page = pages != null ? pages.currentPage : null;
        sb.AppendLine("== view: " + (view != null ? view.ViewType.ToString() : "none") + "   page: " + (page != null ? page.GetType().Name : "none"));
        foreach (var text in ActiveComponents().OfType<Text>())
        {
            if (string.IsNullOrEmpty(text.text)) continue;
            sb.AppendLine("  " + PathOf(text.transform) + ": " + text.text.Replace("\n", " / "));
        }
        return sb.ToString();
    }

    static string PathOf(Transform t)
    {
        var names = new List<string>();
        for (; t != null && t.name != "Scene"; t = t.parent) names.Add(t.name);
        names.Reverse();
        // The root and the last two names tell where a text stands.
        if (names.Count > 3) names = new List<string> { names[0], "…", names[names.Count - 2], names[names.Count - 1] };
        return string.Join("/", names);
    }
}
