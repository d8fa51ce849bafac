// Stand-in for the Unity engine's services, not the engine: time, input, PlayerPrefs, logging,
// scenes, and the audio, animation, sprite and UI components, which print what a player would
// see or hear and otherwise just hold their values.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Scaled time runs at timeScale; the animators run on unscaled time.</summary>
    public static class Time
    {
        public static float timeScale = 1;
        internal const float unscaledDeltaTime = 1f / 60;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }

        internal static void Tick()
        {
            deltaTime = unscaledDeltaTime * timeScale;
            time += deltaTime;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { Escape }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>One touch, mirrored to the mouse, and the back key; the host sets them for the next frame.</summary>
    public static class Input
    {
        static Touch? touch;
        static KeyCode? key;
        public static int touchCount => touch == null ? 0 : 1;
        public static Vector3 mousePosition { get; private set; }
        public static Touch GetTouch(int index) => touch.Value;
        public static bool GetMouseButtonDown(int button) => touch?.phase == TouchPhase.Began;
        public static bool GetMouseButtonUp(int button) => touch?.phase == TouchPhase.Ended;
        public static bool GetKeyDown(KeyCode k) => key == k;

        public static void SetTouch(TouchPhase phase, float x, float y)
        {
            touch = new Touch { phase = phase, position = new Vector2(x, y) };
            mousePosition = new Vector3(x, y, 0);
        }

        public static void PressKey(KeyCode k) => key = k;

        internal static void Clear() => (touch, key) = (null, null);
    }

    /// <summary>Ints kept in a file in the user's home, so progress stays from one start to the next.</summary>
    public static class PlayerPrefs
    {
        public static string File = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".playerprefs");
        static string loaded;
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values
        {
            get
            {
                if (loaded != File)
                {
                    loaded = File;
                    values = System.IO.File.Exists(File) ? System.IO.File.ReadAllLines(File).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new();
                }
                return values;
            }
        }

        public static int GetInt(string key) => Values.TryGetValue(key, out var v) ? v : 0;

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            System.IO.File.WriteAllLines(File, values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("error: " + message);
    }

    public static class Application
    {
        public static void Quit()
        {
            Debug.Log("quit");
            Engine.Quit = true;
        }

        public static void OpenURL(string url) => Debug.Log("open " + url);
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class AnimationClip : Object { }

    public sealed class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    /// <summary>Plays its clip from the start of its scene (Play On Awake) until Stop.</summary>
    public sealed class AudioSource : Component
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Debug.Log("music " + clip.name + " on");
        }

        public void Stop()
        {
            if (isPlaying) Debug.Log("music " + clip.name + " off");
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip sound, float volumeScale) => Debug.Log("sound " + sound.name + " " + volumeScale);
    }

    /// <summary>Plays the clips listed in it, by name.</summary>
    public sealed class Animation : Component
    {
        public AnimationClip[] clips = { };
        public bool Play() => Play(clips[0].name);

        public bool Play(string animation)
        {
            bool listed = clips.Any(c => c.name == animation);
            if (listed) Debug.Log("animation " + animation);
            return listed;
        }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => state == name;
    }

    /// <summary>
    /// Plays its states one after another on unscaled time while its object is active, and stays
    /// in the last. A MonoBehaviour here only so that the frame loop ticks it.
    /// </summary>
    public sealed class Animator : MonoBehaviour
    {
        public string[] states = { "" };
        public float stateSeconds = 1;
        float played;

        void Update() => played += Time.unscaledDeltaTime;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = states[Math.Min((int)(played / stateSeconds), states.Length - 1)] };
        public void SetTrigger(string name) => Debug.Log(gameObject.name + " trigger " + name);
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>The scene is cleared at the end of the frame and built anew by the host's builder.</summary>
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.LoadAtEndOfFrame(sceneBuildIndex);
    }
}

namespace UnityEngine.UI
{
    public sealed class Text : Component
    {
        public string text = "";
    }

    public sealed class Slider : Component
    {
        public float value;
    }

    public sealed class Image : Component
    {
        public Sprite sprite;
    }
}
