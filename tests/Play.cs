// What the tests share: their own PlayerPrefs and console, the host's scenes and typed lines.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly StringWriter log = new StringWriter();

    protected Play()
    {
        PlayerPrefs.File = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
        (Time.timeScale, Engine.Quit) = (1, false);
        UnityEngine.Random.InitState(1);
        Console.SetOut(log);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(PlayerPrefs.File);
    }

    /// <summary>What was printed since the last call.</summary>
    protected string Log()
    {
        var text = log.ToString();
        log.GetStringBuilder().Clear();
        return text;
    }

    /// <summary>Sets the prefs ("Mod=1 Level=1") and starts the scene.</summary>
    protected static void Start(int scene, string prefs = "")
    {
        foreach (var p in prefs.Split(' ', StringSplitOptions.RemoveEmptyEntries)) PlayerPrefs.SetInt(p.Split('=')[0], int.Parse(p.Split('=')[1]));
        Host.Start(scene);
    }

    protected static void Do(params string[] lines) => Array.ForEach(lines, Host.Run);
    protected static T[] All<T>() => Engine.Objects.SelectMany(g => g.GetComponents<T>()).ToArray();
    protected static bool Shown(string panel) => Scenes.Panels.Any(p => p.name == panel && p.activeInHierarchy);
    protected static string Text(string name) => All<Text>().Single(t => t.name == name).text;
    protected static int Pref(string key) => PlayerPrefs.GetInt(key);
    protected static Controller.Character_Control Player => All<Controller.Character_Control>().Single();
    protected static Evil_STickman Alive => All<Evil_STickman>().FirstOrDefault(e => e.HP > 0);

    /// <summary>
    /// A pull-back drag whose full-force arrow (speed 20) falls on the target; Character_Control
    /// aims at Asin(dy / dx) * 54 degrees above the line.
    /// </summary>
    protected static string Aim(Vector3 target)
    {
        var from = GameObject.Find("Row_General").transform.position;
        double g = 9.81, v = 20, dx = target.x - from.x, dy = target.y - from.y;
        double up = Math.Atan((v * v - Math.Sqrt(v * v * v * v - g * (g * dx * dx + 2 * dy * v * v))) / (g * dx));
        double ratio = Math.Sin(up * 180 / Math.PI / 54), x = -500 / Math.Sqrt(1 + ratio * ratio);
        return FormattableString.Invariant($"drag 600 300 {600 + x} {300 + ratio * x}");
    }

    /// <summary>Shoots at the living enemies' bodies until none is left; returns within 0.1 s of the last kill.</summary>
    protected static void KillAll()
    {
        for (int shot = 0; shot < 30 && Alive is { } target; shot++)
        {
            int hp = target.HP;
            Do(Aim(target.transform.position + new Vector3(0, 0.5f, 0)));
            for (int t = 0; t < 15 && target.HP == hp; t++) Do("wait 0.1");
        }
        Assert.Null(Alive);
    }

    protected static void WaitFor(Func<bool> done, float seconds = 120)
    {
        for (float t = 0; t < seconds && !done(); t += 0.1f) Do("wait 0.1");
        Assert.True(done());
    }
}
