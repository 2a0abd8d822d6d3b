// Stand-in for the Unity engine's built-in components and services (physics bodies, audio,
// Animator, Renderer, Input, Resources, PlayerPrefs, GUI), which cannot be had here. There is no
// sound or drawing: clips are blank placeholders with a length, and the host's show command prints
// what would be seen and heard.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        /// <summary>
        /// World units a second; there is no gravity.
        /// </summary>
        public Vector3 velocity;
        internal readonly HashSet<Collider> contacts = new HashSet<Collider>();
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size;
    }

    public class SphereCollider : Collider
    {
        public float radius;
    }

    public class Collision
    {
        public Collider collider;
    }

    public class Renderer : Component
    {
        public int sortingOrder;
    }

    public class Animator : Component
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }
    }

    public class AudioClip : Object
    {
        public readonly float length;

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    /// <summary>
    /// Plays for the clip's length in real time, or on and on when it loops.
    /// </summary>
    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        bool playing, paused;
        float end, left;

        public bool isPlaying
        {
            get { return playing && !paused && (loop || Time.now < end); }
        }

        public void Play()
        {
            playing = true;
            paused = false;
            end = Time.now + clip.length;
        }

        public void Pause()
        {
            if (!isPlaying) return;
            paused = true;
            left = end - Time.now;
        }

        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            end = Time.now + left;
        }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended
    }

    public struct Touch
    {
        public TouchPhase phase;
        /// <summary>
        /// Screen pixels.
        /// </summary>
        public Vector2 position;
    }

    /// <summary>
    /// One finger, which the host moves from the typed commands; the mouse follows it.
    /// </summary>
    public static class Input
    {
        internal static Touch touch;

        public static int touchCount { get; internal set; }

        public static Vector3 mousePosition
        {
            get { return touch.position; }
        }

        public static Touch GetTouch(int index)
        {
            return touch;
        }
    }

    public class TextAsset : Object
    {
        public readonly string text;

        public TextAsset(string text)
        {
            this.text = text;
        }
    }

    public static class Resources
    {
        /// <summary>
        /// The prefabs that the host builds, by their Resources path.
        /// </summary>
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        /// <summary>
        /// A registered prefab, else a text file under Resources/ beside the program, else null.
        /// </summary>
        public static Object Load(string path)
        {
            if (prefabs.TryGetValue(path, out GameObject prefab)) return prefab;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) : null;
        }
    }

    /// <summary>
    /// Kept as key=value lines in a file beside the program, so the values survive a restart.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

        static Dictionary<string, int> Read()
        {
            Dictionary<string, int> values = new Dictionary<string, int>();
            if (!File.Exists(file)) return values;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] pair = line.Split('=', 2);
                values[pair[0]] = int.Parse(pair[1]);
            }
            return values;
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Read().TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> values = Read();
            values[key] = value;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> pair in values)
            {
                lines.Add(pair.Key + "=" + pair.Value);
            }
            File.WriteAllLines(file, lines);
        }
    }

    /// <summary>
    /// Nothing is drawn, so the place is not kept.
    /// </summary>
    public struct Rect
    {
        public Rect(float x, float y, float width, float height)
        {
        }
    }

    public static class GUI
    {
        /// <summary>
        /// The texts of the buttons pressed this frame; the frame clears them after OnGUI.
        /// </summary>
        internal static readonly HashSet<string> pressed = new HashSet<string>();

        public static bool Button(Rect position, string text)
        {
            return pressed.Contains(text);
        }
    }
}
