// The scenes that the engine would load from its scene files, built in code from the game's real
// classes on the stand-in engine: blank objects, no art.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Controller;

public static class Scenes
{
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>The panels of the scene, for show.</summary>
    public static readonly List<GameObject> Panels = new();

    public static void Build(int scene)
    {
        Panels.Clear();
        if (scene == 0) Menu(); else if (scene == 1) Game(); else Bench();
    }

    static void Menu()
    {
        var general = Panel("General_Menu", null, true);
        var setting = Panel("SettingO");
        Sound("Menu_Music", general, setting);
        var menu = Obj("Menu").AddComponent<Menu>();
        (menu.General_Menu, menu.SettingO, menu.ShopO) = (general, setting, Shop(general));
        menu.GoldAll = Label("GoldAll", general);
        Fill(menu, null);
        var title = Obj("AnimationUI").AddComponent<AnimationUI>();
        title.AC = new AnimationClip { name = "Title" };
        title.gameObject.AddComponent<Animation>().clips = new[] { title.AC };
    }

    static void Game()
    {
        var arrow = ArrowPrefab();
        Sound("Game_Music", null, null);
        Ground();

        // The player stands left of the enemies and aims right; the enemies face him. Each shoulder
        // undoes the fixed turn that its script gives the bow hand: (-10, 45) for the player, 75 for the enemy.
        var player = Archer<Character_Control>("Archery_Character_AnimPos", "Player", arrow, Quaternion.Euler(0, 180, 0) * Quaternion.Inverse(Quaternion.Euler(-10, 45, 0)), 120);
        player.transform.localPosition = new Vector3(-7, -1, 0);
        var evil = Archer<Evil_STickman>("Evil_Stick", "Evil", arrow, Quaternion.Euler(0, 15, 0), -90);
        var shout = Obj("Shout", evil.gameObject);
        evil.Shout_Anim = shout.AddComponent<Animator>();
        evil.Shout_Sprite = shout.AddComponent<SpriteRenderer>();
        evil.Shout_Body = new Sprite { name = "Shout_Body" };
        evil.Shout_Head = new Sprite { name = "Shout_Head" };

        var gc = Obj("Main Camera").AddComponent<Game_Control>();
        gc.PlayerO = player.gameObject;
        Set(gc, "Evil_Stick", evil.gameObject);
        (gc.WinO, gc.LoseO, gc.KillsO, gc.Slider_LevelO) = (Panel("WinO"), Panel("LoseO"), Panel("KillsO"), Panel("Slider_LevelO"));
        (gc.Points, gc.Points_L, gc.KillText_1, gc.GoldsT) = (Label("Points", gc.WinO), Label("Points_L", gc.LoseO), Label("KillText_1", gc.KillsO), Label("GoldsT", null));
        (gc.WinsIm, gc.CupsIm, gc.DubleCoinsO) = (Panel("WinsIm", gc.WinO, true), Panel("CupsIm", gc.WinO), Panel("DubleCoinsO", gc.WinO));
        gc.CupsIm.AddComponent<Image>();
        gc.RestartO = Panel("RestartO", gc.LoseO);
        gc.PauseO = Panel("PauseO", null, true);
        gc.Slider_Level = Obj("Slider_Level", gc.Slider_LevelO).AddComponent<Slider>();
        gc.CubsO = Obj("CubsO");
        gc.CubsO.AddComponent<Image>();
        gc.CubsO.AddComponent<Animation>().clips = new[] { new AnimationClip { name = "Cup" } };
        gc.Cups = new[] { new Sprite { name = "Cup_6" }, new Sprite { name = "Cup_9" }, new Sprite { name = "Cup_12" } };
        gc.Tutorial = Panel("Tutorial");
        var tutorial = gc.Tutorial.AddComponent<Animator>();
        (tutorial.states, tutorial.stateSeconds) = (new[] { "0", "1" }, 3);
        gc.Tutorial.AddComponent<TutorFin>();
        gc.ShopO = Shop(null);
        gc.PAnelLIst = new[] { gc.WinO, gc.LoseO };
        Fill(gc, null);
    }

    /// <summary>The two scripts that neither game scene uses, and a ground for TestScript's arrows to land on.</summary>
    static void Bench()
    {
        Sound("Game_Music", null, null);
        Ground();
        var test = Obj("TestScript").AddComponent<TestScript>();
        test.Row_New = ArrowPrefab();
        test.Row_General = test._Row = Obj("Row_General");
        test.Row_General.transform.localRotation = Quaternion.Euler(0, 0, -60);
        Obj("Score").AddComponent<score>().scoreText = Label("scoreText", null);
    }

    static void Sound(string music, GameObject mainMenu, GameObject setting)
    {
        var sm = Obj("SoundManager").AddComponent<SoundMeneger>();
        (sm.MainMenu, sm.Setting) = (mainMenu, setting);
        Fill(sm, setting);
        sm.gameObject.AddComponent<AudioSource>().clip = music == "Menu_Music" ? sm.Menu_Music : sm.Game_Music;
    }

    static void Ground()
    {
        var ground = Obj("Ground");
        ground.tag = "Block";
        ground.transform.localPosition = new Vector3(0, -103.5f, 0);
        ground.AddComponent<Collider>().radius = 100;
    }

    static GameObject Shop(GameObject back)
    {
        var shop = Panel("ShopO");
        var manager = shop.AddComponent<Shop_Manager>();
        manager.BackPAnel = back;
        manager.Prices = new[] { 50, 100, 200, 400, 800, 100, 200, 400, 800 };
        return shop;
    }

    static GameObject ArrowPrefab()
    {
        var arrow = Obj("Row_New");
        Engine.Prefab(arrow);
        arrow.tag = "arrow";
        arrow.AddComponent<Rigidbody>();
        var collider = arrow.AddComponent<CapsuleCollider>();
        (collider.radius, collider.enabled) = (0.1f, false);
        arrow.AddComponent<Arrow>();
        return arrow;
    }

    /// <summary>
    /// An archer prefab: a body with a head for the arrows, the arm chain that the script turns, and
    /// the arrow's spawn (Row_General) on the bow hand, so that the aim turns it. The shoulder and
    /// the spawn's turn make the arrow's up axis point at the foe when the aim is 0, and turn it in
    /// the screen's plane as the aim changes.
    /// </summary>
    static T Archer<T>(string name, string bodyTag, GameObject arrow, Quaternion shoulderTurn, float spawnTurn) where T : MonoBehaviour, new()
    {
        var root = Obj(name);
        Engine.Prefab(root);
        var script = root.AddComponent<T>();
        Part("Head", Part(bodyTag, root, 0.5f, 0.5f), 0.9f, 0.35f);
        var shoulder = Obj("Shoulder", root);
        (shoulder.transform.localPosition, shoulder.transform.localRotation) = (new Vector3(0, 1.1f, 0), shoulderTurn);
        var left = Obj("Left_Hand", shoulder);
        var spawn = Obj("Row_General", left);
        spawn.transform.localRotation = Quaternion.Euler(0, 0, spawnTurn);
        var right1 = Obj("Right_Hand_1", shoulder);
        var right2 = Obj("Right_Hand_2", right1);
        var hp = Obj("HPObj", root);
        (hp.transform.localPosition, hp.transform.localScale) = (new Vector3(0, 2.2f, 0), new Vector3(1, .8f, .7f));
        foreach (var (field, value) in new[] { ("Left_Hand", left), ("Right_Hand_1", right1), ("Right_Hand_2", right2), ("Right_Hand_3", Obj("Right_Hand_3", right2)), ("Row_General", spawn), ("Row_New", arrow), ("Bow", Obj("Bow", root)), ("HPObj", hp) })
        {
            Set(script, field, value);
        }
        return script;
    }

    static GameObject Part(string tag, GameObject parent, float height, float radius)
    {
        var part = Obj(tag, parent);
        (part.tag, part.transform.localPosition) = (tag, new Vector3(0, height, 0));
        part.AddComponent<Rigidbody>().isKinematic = true;
        part.AddComponent<Collider>().radius = radius;
        return part;
    }

    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        var obj = new GameObject(name);
        if (parent != null)
        {
            obj.transform.parent = parent.transform;
            (obj.transform.localPosition, obj.transform.localRotation) = (default, Quaternion.identity);
        }
        obj.SetActive(active);
        return obj;
    }

    /// <summary>A panel starts hidden unless the scripts expect it shown.</summary>
    static GameObject Panel(string name, GameObject parent = null, bool active = false)
    {
        var panel = Obj(name, parent, active);
        Panels.Add(panel);
        return panel;
    }

    static Text Label(string name, GameObject parent) => Obj(name, parent).AddComponent<Text>();

    static void Set(object target, string field, object value) => target.GetType().GetField(field, Fields).SetValue(target, value);

    /// <summary>
    /// Each engine-typed field that the editor would set and the scene above leaves unset gets a
    /// blank named after it: a hidden panel, a hidden holder of the component, or an empty asset.
    /// </summary>
    static void Fill(MonoBehaviour script, GameObject parent)
    {
        foreach (var f in script.GetType().GetFields(Fields))
        {
            bool edited = f.IsPublic || f.IsDefined(typeof(SerializeField));
            if (!edited || f.GetValue(script) != null || f.FieldType.Assembly != typeof(GameObject).Assembly || f.FieldType.IsValueType) continue;
            object blank = f.FieldType == typeof(GameObject) ? Panel(f.Name, parent)
                : typeof(Component).IsAssignableFrom(f.FieldType) ? typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(f.FieldType).Invoke(Obj(f.Name, parent, false), null)
                : Activator.CreateInstance(f.FieldType);
            ((UnityEngine.Object)blank).name = f.Name;
            f.SetValue(script, blank);
        }
    }
}
