// Stand-in for UnityEngine's time, input, console, PlayerPrefs and the plain components (Animator, AudioSource, Renderer, Rigidbody, Camera, Canvas).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
    }

    public enum KeyCode
    {
        Space, UpArrow, DownArrow, LeftArrow, RightArrow, A, D, L, M, P, S, W
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        private static bool mousePressed;

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key) || pressed.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return pressed.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mousePressed;
        }

        public static float GetAxis(string axisName)
        {
            // Gives -1, 0 or 1 at once, while Unity's default Horizontal and Vertical axes ramp
            // toward those values over several frames.
            if (axisName == "Horizontal")
            {
                return Axis(KeyCode.RightArrow, KeyCode.D) - Axis(KeyCode.LeftArrow, KeyCode.A);
            }
            if (axisName == "Vertical")
            {
                return Axis(KeyCode.UpArrow, KeyCode.W) - Axis(KeyCode.DownArrow, KeyCode.S);
            }
            throw new ArgumentException("Input Axis " + axisName + " is not setup");
        }

        private static float Axis(KeyCode arrow, KeyCode letter)
        {
            return GetKey(arrow) || GetKey(letter) ? 1f : 0f;
        }

        /// <summary>Stand-in only: the key goes down for the coming frame.</summary>
        public static void PressKey(KeyCode key)
        {
            pressed.Add(key);
        }

        /// <summary>Stand-in only: the key is held (or released) until said otherwise.</summary>
        public static void HoldKey(KeyCode key, bool down)
        {
            if (down && held.Add(key))
            {
                pressed.Add(key);
            }
            else if (!down)
            {
                held.Remove(key);
            }
        }

        internal static void PressMouse()
        {
            mousePressed = true;
        }

        internal static void EndFrame()
        {
            pressed.Clear();
            mousePressed = false;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;

        private static string FilePath
        {
            get { return Path.Combine(StandIn.Directory, "PlayerPrefs.json"); }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static string GetString(string key)
        {
            return Values.TryGetValue(key, out string value) ? value : "";
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            // This writes to disk at once, while Unity keeps changes in memory until
            // PlayerPrefs.Save or a normal quit.
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }

        public static int GetInt(string key)
        {
            // This reads the string store, so after SetString("k", "5") it gives 5. Unity keeps
            // ints and strings apart and would give 0.
            return int.TryParse(GetString(key), out int value) ? value : 0;
        }

        public static void SetInt(string key, int value)
        {
            SetString(key, value.ToString());
        }
    }

    /// <summary>Where the stand-ins keep what lasts between runs and what app processes share.</summary>
    internal static class StandIn
    {
        public static string Directory
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("UNITY_STANDIN_DIR");
                if (string.IsNullOrEmpty(dir))
                {
                    dir = Path.Combine(Path.GetTempPath(), "unity-standin");
                }
                System.IO.Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>Holds the named lock file of the folder until disposed; other processes wait for it.</summary>
        public static IDisposable Lock(string name)
        {
            string path = Path.Combine(Directory, name + ".lock");
            for (int tries = 0; ; tries++)
            {
                try
                {
                    return new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                }
                catch (IOException) when (tries < 500)
                {
                    System.Threading.Thread.Sleep(10);
                }
            }
        }

        /// <summary>Six random capital letters: a lobby code or a join code.</summary>
        public static string Code()
        {
            char[] code = new char[6];
            for (int i = 0; i < code.Length; i++)
            {
                code[i] = (char)('A' + System.Random.Shared.Next(26));
            }
            return new string(code);
        }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
    }

    public class Camera : Behaviour
    {
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
    }

    public class Animator : Behaviour
    {
        public Dictionary<string, int> integers { get; } = new Dictionary<string, int>();
        public string state { get; private set; } = "";

        public void SetInteger(string name, int value)
        {
            integers[name] = value;
        }

        public void Play(string stateName)
        {
            state = stateName;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public AudioClip playing { get; private set; }

        public void Play()
        {
            playing = clip;
        }
    }

    public class Material : Object
    {
        /// <summary>Stand-in only: the values set, by property name.</summary>
        public readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetFloat(int nameID, float value)
        {
            floats[Shader.properties[nameID]] = value;
        }
    }

    public static class Shader
    {
        internal static readonly List<string> properties = new List<string>();

        public static int PropertyToID(string name)
        {
            if (!properties.Contains(name))
            {
                properties.Add(name);
            }
            return properties.IndexOf(name);
        }
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public enum ForceMode
    {
        Acceleration
    }

    public class Rigidbody : Component
    {
        public float maxAngularVelocity = 7f;
        public Vector3 angularVelocity;

        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            // The torque changes angularVelocity right away, scaled by deltaTime, while Unity
            // applies it at the next physics step.
            angularVelocity += transform.Turn(torque) * Time.deltaTime;
            if (angularVelocity.magnitude > maxAngularVelocity)
            {
                angularVelocity = angularVelocity * (maxAngularVelocity / angularVelocity.magnitude);
            }
        }

        internal void Simulate()
        {
            transform.RotateWorld(angularVelocity * Time.deltaTime);
        }
    }
}
