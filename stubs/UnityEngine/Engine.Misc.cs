// A stand-in for the Unity engine, written for this project: only what the scripts and the start use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        Dictionary<string, int> values = new Dictionary<string, int>();

        public void SetBool(string name, bool value)
        {
            values[name] = value ? 1 : 0;
        }

        public void SetInteger(string name, int value)
        {
            values[name] = value;
        }

        public bool GetBool(string name)
        {
            return GetInteger(name) != 0;
        }

        public int GetInteger(string name)
        {
            return values.GetValueOrDefault(name);
        }
    }

    public class Material
    {
        public string name;
    }

    public class Renderer : Component
    {
        Material[] shared = new Material[0];

        public Material[] materials
        {
            get { return (Material[])shared.Clone(); }
            set { shared = (Material[])value.Clone(); }
        }
    }

    public class RenderTexture
    {
        // Which material the picture last went through.
        public Material material;
    }

    public static class Graphics
    {
        public static void Blit(RenderTexture source, RenderTexture destination, Material material)
        {
            destination.material = material;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute
    {
    }

    public static class Time
    {
        /// <summary>
        /// Unity sets deltaTime to each frame's measured time; here it stays at 0.02 unless
        /// assigned.
        /// </summary>
        public static float deltaTime = 0.02f;
    }

    public static class Input
    {
        // The keys the host holds down this frame: W, A, S, D, Jump, Grind, Restart.
        public static HashSet<string> held = new HashSet<string>();

        /// <summary>
        /// Unity's default keyboard axes ramp toward their value; this jumps straight to -1, 0 or
        /// 1.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            if(axisName == "Horizontal")
            {
                return key("D") - key("A");
            }
            return key("W") - key("S");
        }

        public static bool GetButton(string buttonName)
        {
            // Unity throws for a button missing from its input settings; here any unknown name
            // gives false.
            return held.Contains(buttonName);
        }

        static int key(string name)
        {
            return held.Contains(name) ? 1 : 0;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest)
        {
        }
    }

    // Kept as "key<tab>value" lines in a plain text file.
    public static class PlayerPrefs
    {
        public static string path = "playerprefs.txt";

        public static int GetInt(string key, int defaultValue)
        {
            return int.Parse(GetString(key, defaultValue.ToString()));
        }

        public static void SetInt(string key, int value)
        {
            SetString(key, value.ToString());
        }

        public static string GetString(string key, string defaultValue)
        {
            return load().GetValueOrDefault(key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            Dictionary<string, string> values = load();
            values[key] = value;
            // This rewrites the file on every set, whereas Unity keeps prefs in memory until they
            // are saved.
            File.WriteAllLines(path, values.Select(pair => pair.Key + "\t" + pair.Value));
        }

        static Dictionary<string, string> load()
        {
            if(!File.Exists(path))
            {
                return new Dictionary<string, string>();
            }
            return File.ReadAllLines(path).Select(line => line.Split('\t', 2)).ToDictionary(pair => pair[0], pair => pair[1]);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public static class SceneManager
    {
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string pending;

        public static void register(string sceneName, Action build)
        {
            scenes[sceneName] = build;
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            pending = sceneName;
        }

        // At the end of a frame every object goes and the scene asked for is built anew.
        public static void loadPending()
        {
            if(pending != null)
            {
                Engine.objects.Clear();
                scenes[pending]();
                pending = null;
                Engine.start();
            }
        }
    }
}
