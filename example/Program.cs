/*
 * Main builds the scene for the content named by the first argument, starts the server, prints
 * slider state changes, then runs one command per input line. Commands act on objects found by
 * path through buttons, toggles, gestures sent to GestureManager, SendMessage or reflection calls,
 * and most end with one Host.Step. A failing command prints its message and the loop goes on until
 * input ends.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the scene, then reads one command a line from standard input and runs it, a frame at a time.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // Makes number text independent of the machine's locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        Scene.Build(args.FirstOrDefault());
        Console.WriteLine("[server] " + Scene.StartServer());
        Scene.Find("Slider").GetComponent<SliderExt>().onSliderStateChanged.AddListener(s => Console.WriteLine("[slider] " + s));
        // Runs one frame before reading the first command.
        Host.Step();
        for (string line; (line = Console.ReadLine()) != null;)
        {
            // Blank lines are skipped without being echoed.
            if (line.Trim().Length == 0)
                continue;
            Console.WriteLine("> " + line);
            try
            {
                Run(line.Trim());
            }
            catch (Exception e)
            {
                Console.WriteLine("! " + e.Message);
            }
        }
    }

    public static void Run(string line)
    {
        // Splits off the verb at the first space, and the remainder splits into words: "send
        // Canvas/buyBtn Foo a b" gives w = [Canvas/buyBtn, Foo, a, b].
        var a = line.Split(' ', 2);
        string rest = a.Length > 1 ? a[1] : "";
        var w = rest.Split(' ');
        // A missing word throws here, and Main prints that failure.
        float f(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        switch (a[0])
        {
            case "click":
                var b = find(rest).GetComponent<Button>();
                // Clicks only like a real tap could: the button must be active, enabled and
                // interactable.
                if (b.isActiveAndEnabled && b.interactable)
                    b.onClick.Invoke();
                else
                    Console.WriteLine("! not clickable");
                break;
            case "toggle":
                // Any word other than "on" turns the toggle off.
                find(w[0]).GetComponent<Toggle>().isOn = w[1] == "on";
                break;
            case "key":
                // key and gui return before the trailing Step.
                Host.PressKey(Enum.Parse<KeyCode>(rest));
                return;
            case "gui":
                Host.ClickGui(rest);
                return;
            case "tap":
                gesture("OnTap", new TapGesture { Selection = find(rest) });
                break;
            case "drag":
                gesture("OnDrag", new DragGesture { DeltaMove = new Vector2(f(0), f(1)) });
                break;
            case "pinch":
                gesture("OnPinch", new PinchGesture { Delta = f(0) });
                break;
            case "pan":
                gesture("OnTwoFingerDrag", new TwoFingersPanGesture { DeltaMove = new Vector2(f(0), f(1)) });
                break;
            case "send":
                // Words after the method name are joined again, so "a b" arrives as one string;
                // with none the argument is null.
                find(w[0]).SendMessage(w[1], w.Length > 2 ? string.Join(" ", w.Skip(2)) : null);
                break;
            case "call":
                // Words from the fourth on are parsed as one JSON array, e.g. [1, "x"].
                call(find(w[0]), w[1], w[2], w.Length > 3 ? JArray.Parse(string.Join(" ", w.Skip(3))) : new JArray());
                break;
            case "yield":
                find("MyCoroutine").GetComponent<MyCoroutine>().YieldAndCallback(new WaitForSeconds(f(0)), () => Console.WriteLine("[callback]"));
                break;
            case "pause":
                Host.Pause(rest == "on");
                break;
            case "orient":
                Host.SetOrientation(rest == "landscape" ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait);
                break;
            case "wait":
                // Steps frames 30 ms apart until Time.time reaches start plus the given seconds;
                // the 1e-4 slack stops float rounding from adding an extra frame.
                for (float end = Time.time + f(0) - 1e-4f; Time.time < end; System.Threading.Thread.Sleep(30))
                    Host.Step();
                return;
            case "show":
                show(find(rest));
                return;
            case "tree":
                foreach (var g in Host.Scene().Where(g => g.transform.parent == null))
                    tree(g.transform, "");
                return;
            default:
                Console.WriteLine("! unknown command");
                return;
        }
        // Only commands that break out of the switch reach this step.
        Host.Step();
    }

    /// <summary>
    /// Turns an unresolved path into an error with the path in it, which Main prints.
    /// </summary>
    static GameObject find(string path) => Scene.Find(path) ?? throw new ArgumentException("no object " + path);

    static void gesture(string message, Gesture g) => find("GestureManager").SendMessage(message, g);

    static void call(GameObject g, string type, string method, JArray args)
    {
        // Picks the first component whose short type name matches; none throws.
        var c = g.components.First(x => x.GetType().Name == type);
        // Takes the first overload that accepts the argument count: with one argument, Foo(int a,
        // int b = 0) qualifies.
        var m = c.GetType().GetMethods().First(x => x.Name == method && x.GetParameters().Count(p => !p.IsOptional) <= args.Count && x.GetParameters().Length >= args.Count);
        // Converts each JSON value to its parameter type and fills the parameters left over with
        // their defaults.
        var values = m.GetParameters().Select((p, i) => i < args.Count ? args[i].ToObject(p.ParameterType) : p.DefaultValue).ToArray();
        var r = m.Invoke(c, values);
        // Void methods print nothing.
        if (m.ReturnType != typeof(void))
            Console.WriteLine("= " + r);
    }

    static void show(GameObject g)
    {
        var t = g.transform;
        Console.WriteLine($"{g.name}: active {g.activeSelf} (in hierarchy {g.activeInHierarchy}), position {t.localPosition}, rotation {t.localEulerAngles}, scale {t.localScale}");
        foreach (var c in g.components)
        {
            var type = c.GetType();
            // Field and property values are listed only for engine components other than
            // Transform; app scripts print only their name and disabled state. Fields with '<' in
            // the name, delegates and UnityEvents are left out.
            var shown = type.Assembly == typeof(GameObject).Assembly && !(c is Transform)
                ? type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => !x.Name.Contains('<') && !x.FieldType.IsSubclassOf(typeof(Delegate)) && !(x.GetValue(c) is UnityEngine.Events.UnityEventBase))
                    .Select(x => x.Name + " " + value(x.GetValue(c)))
                    .Concat(type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly).Select(p => p.Name + " " + value(p.GetValue(c))))
                : Enumerable.Empty<string>();
            Console.WriteLine("  " + type.Name + (c is Behaviour be && !be.enabled ? " (disabled)" : "") + " " + string.Join(", ", shown));
        }
    }

    /// <summary>
    /// Textures print as width x height, engine objects by name or "null" once destroyed, arrays by
    /// item count.
    /// </summary>
    static string value(object v) => v is Texture t ? t.width + "x" + t.height : v is UnityEngine.Object o ? (o ? o.name : "null") : v is Array a ? a.Length + " items" : v?.ToString() ?? "null";

    static void tree(Transform t, string indent)
    {
        Console.WriteLine(indent + t.name + (t.gameObject.activeSelf ? "" : " (inactive)"));
        // Recurses into every child, two more spaces of indent per level.
        foreach (Transform c in t)
            tree(c, indent + "  ");
    }
}
