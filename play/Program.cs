// The start: builds scene 0 (or the scene named on the command line), then runs the frames and
// turns each typed line into touches, keys and button presses. See README.md for the lines.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Controller;

Host.Start(args.Length > 0 ? int.Parse(args[0]) : 0);
string line;
while (!Engine.Quit && (line = Console.ReadLine()) != null)
{
    Host.Run(line);
}

public static class Host
{
    static readonly string[] Keys = new[] { "Start", "Silver", "Level", "Mod" }.Concat(Enumerable.Range(0, 9).Select(i => "Item_" + i)).Concat(new[] { "Music", "Sound", "Admob" }).ToArray();

    /// <summary>Builds the scene and runs its first frame, as the engine does before any input.</summary>
    public static void Start(int scene)
    {
        Engine.Builder = Scenes.Build;
        Engine.Load(scene);
        Engine.Frame();
    }

    public static void Run(string line)
    {
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        switch (w.FirstOrDefault())
        {
            case null:
                break;
            case "click":
                Engine.Frame();
                Click(w[1], w.Skip(2).Select(a => (object)int.Parse(a)).ToArray());
                Engine.Frame();
                break;
            case "drag":
                Drag(F(1), F(2), F(3), F(4));
                break;
            case "key":
                Input.PressKey(Enum.Parse<KeyCode>(w[1]));
                Engine.Frame();
                break;
            case "wait":
                Engine.Run(F(1));
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine("lines: click TYPE.METHOD [N] | drag X0 Y0 X1 Y1 | key Escape | wait SECONDS | show");
                break;
        }
    }

    /// <summary>
    /// A button wired to a public method of the active component of that type, as a Button's OnClick;
    /// pressed on a frame that has run, so a scene just loaded has started.
    /// </summary>
    static void Click(string target, object[] args)
    {
        int dot = target.LastIndexOf('.');
        var (type, method) = (target[..dot], target[(dot + 1)..]);
        var script = Engine.Objects.SelectMany(g => g.GetComponents<MonoBehaviour>()).FirstOrDefault(s => s.GetType().Name == type || s.GetType().FullName == type);
        var m = script?.GetType().GetMethod(method);
        if (m == null)
        {
            Console.WriteLine("no button for " + target);
            return;
        }
        Engine.Safe(() => m.Invoke(script, args));
    }

    /// <summary>One finger: down at the first point, moved to the second over five frames, lifted.</summary>
    static void Drag(float x0, float y0, float x1, float y1)
    {
        for (int i = 0; i <= 6; i++)
        {
            float t = Math.Min(i, 5) / 5f;
            Input.SetTouch(i == 0 ? TouchPhase.Began : i == 6 ? TouchPhase.Ended : TouchPhase.Moved, x0 + (x1 - x0) * t, y0 + (y1 - y0) * t);
            Engine.Frame();
        }
    }

    static void Show()
    {
        var objects = Engine.Objects.ToList();
        Console.WriteLine($"scene {Engine.Scene}, time scale {Time.timeScale}");
        Console.WriteLine("panels: " + string.Join(", ", Scenes.Panels.Where(p => p.activeInHierarchy).Select(p => p.name)));
        foreach (var t in objects.SelectMany(g => g.GetComponents<Text>())) Console.WriteLine($"text {t.name}: {t.text}");
        foreach (var p in objects.SelectMany(g => g.GetComponents<Character_Control>())) Console.WriteLine($"player HP {p.HP} of {p.MaxHP}");
        foreach (var e in objects.SelectMany(g => g.GetComponents<Evil_STickman>())) Console.WriteLine($"enemy at {e.transform.position} HP {e.HP} of {e.MaxHP}");
        Console.WriteLine("prefs: " + string.Join(", ", Keys.Select(k => k + "=" + PlayerPrefs.GetInt(k))));
    }
}
