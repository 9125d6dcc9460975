// The host: the part Unity's player plays. It builds the scene, runs the frames at the game's 30 per second
// and feeds the commands read from standard input (one a line; blank lines and # comments are skipped).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    public static int Main()
    {
        Start();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            if (!Execute(line)) break;
        // Leaving a mobile app pauses it first; the game saves there.
        if (!Engine.QuitRequested) Engine.Pause(true);
        return 0;
    }

    /// <summary>Builds the scene and runs the first frames: Start, loading the save, and the game's first
    /// 0.1 s check that fills the top bar.</summary>
    public static void Start()
    {
        Engine.SceneBuilder = Scene.Build;
        UnityEngine.Random.InitState(1);
        Scene.Build();
        Engine.Run(0.2f);
    }

    /// <summary>Runs one command line; false once the game is to stop.</summary>
    public static bool Execute(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#")) return true;
        string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (w[0])
            {
                case "wait":
                    Engine.Run(Float(w[1]));
                    break;
                case "tap":
                    Engine.PointerDown(new Vector2(Float(w[1]), Float(w[2])));
                    Engine.Frame();
                    Engine.PointerUp(new Vector2(Float(w[1]), Float(w[2])));
                    Engine.Frame();
                    break;
                case "drag":
                    var a = new Vector2(Float(w[1]), Float(w[2]));
                    var b = new Vector2(Float(w[3]), Float(w[4]));
                    Engine.PointerDown(a);
                    Engine.Frame();
                    for (int i = 1; i <= 10; i++) { Engine.PointerMove(Vector2.Lerp(a, b, i / 10f)); Engine.Frame(); }
                    Engine.PointerUp(b);
                    Engine.Frame();
                    break;
                case "key":
                    Engine.PressKey(Enum.Parse<KeyCode>(w[1], true));
                    Engine.Frame();
                    break;
                case "click":
                    // A click takes two frames as a tap does; the listener runs on the release.
                    Engine.Frame();
                    Click(w[1], w[2], w.Length > 3 ? Rest(line, 3) : null);
                    Engine.Frame();
                    break;
                case "type":
                    var input = Find(w[1]);
                    if (input == null) break;
                    var field = input.GetComponent<InputField>();
                    if (field == null) { Console.WriteLine("! no InputField at " + w[1]); break; }
                    field.text = w.Length > 2 ? Rest(line, 2) : "";
                    Engine.Frame();
                    break;
                case "pause":
                case "resume":
                    Engine.Pause(w[0] == "pause");
                    break;
                case "screen":
                    PrintScreen();
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("! unknown command: " + w[0]);
                    break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            Console.WriteLine($"! bad command: {line} ({e.Message})");
        }
        return !Engine.QuitRequested;
    }

    static float Float(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    // The text after the first n words of the line, spaces kept.
    static string Rest(string line, int n)
    {
        int i = 0;
        for (int k = 0; k < n; k++)
        {
            while (i < line.Length && char.IsWhiteSpace(line[i])) i++;
            while (i < line.Length && !char.IsWhiteSpace(line[i])) i++;
        }
        return line.Substring(i).Trim();
    }

    // "PARENT/Name[i]" is the i-th child called Name (prefab clones share one name).
    static GameObject Find(string path)
    {
        var m = System.Text.RegularExpressions.Regex.Match(path, @"^(.*)/([^/]+)\[(\d+)\]$");
        var parent = m.Success ? Engine.Find(m.Groups[1].Value)?.transform : null;
        var go = !m.Success ? Engine.Find(path) : parent == null ? null : Enumerable.Range(0, parent.childCount).Select(parent.GetChild)
            .Where(t => t.name == m.Groups[2].Value).ElementAtOrDefault(int.Parse(m.Groups[3].Value))?.gameObject;
        if (go == null) Console.WriteLine("! no object at " + path);
        return go;
    }

    // What a button's persistent listener does: a public method of a component at PATH (or of the GameObject).
    static void Click(string path, string method, string arg)
    {
        var go = Find(path);
        if (go == null) return;
        var targets = go.GetComponents<Component>().Cast<object>().Append(go);
        foreach (var target in targets)
        {
            var m = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(x => x.Name == method && x.GetParameters().Length <= 1)
                .OrderBy(x => x.GetParameters().Length == (arg == null ? 0 : 1) ? 0 : 1).FirstOrDefault();
            if (m == null) continue;
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { Arg(ps[0], arg) };
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e)
            {
                var x = e.InnerException;
                Engine.Log.WriteLine($"{x.GetType().Name}: {x.Message}\n{x.StackTrace}");
            }
            return;
        }
        Console.WriteLine($"! no method {method} at {path}");
    }

    static object Arg(ParameterInfo p, string arg)
    {
        var t = p.ParameterType;
        if (typeof(BaseEventData).IsAssignableFrom(t))
        {
            var pos = arg == null ? new Vector2(360, 640) : new Vector2(Float(arg.Split(' ')[0]), Float(arg.Split(' ').Last()));
            return new PointerEventData(EventSystem.current) { position = pos };
        }
        if (arg == null) return p.HasDefaultValue ? p.DefaultValue : (t.IsValueType ? Activator.CreateInstance(t) : null);
        if (t == typeof(string)) return arg;
        if (t == typeof(int)) return int.Parse(arg, CultureInfo.InvariantCulture);
        if (t == typeof(float)) return Float(arg);
        if (t == typeof(bool)) return bool.Parse(arg);
        if (t.IsEnum) return Enum.Parse(t, arg, true);
        // A scene object given by its path (e.g. an Area).
        var go = Find(arg);
        if (go == null) throw new ArgumentException("no object at " + arg);
        return t == typeof(GameObject) ? go : (object)go.GetComponent(t);
    }

    // Every active Text with its path (empty ones and those faded out by a CanvasGroup left out), then the open popups.
    static void PrintScreen()
    {
        foreach (var root in Engine.Roots())
            foreach (var text in root.GetComponentsInChildren<Text>())
                if (!string.IsNullOrEmpty(text.text) && Visible(text.transform))
                    Console.WriteLine($"{Engine.PathOf(text.transform)}: {text.text.Replace("\n", "\\n")}");
        var popups = Engine.Roots().SelectMany(r => r.GetComponentsInChildren<Transform>())
            .Where(t => t.name.StartsWith("popup", StringComparison.Ordinal)).Select(t => t.name);
        Console.WriteLine("popups: " + string.Join(", ", popups));
    }

    static bool Visible(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            var group = t.GetComponent<CanvasGroup>();
            if (group != null && group.alpha <= 0f) return false;
        }
        return true;
    }
}
