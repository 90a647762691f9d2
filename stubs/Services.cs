// Stand-in for the Unity engine: renderers, 2D colliders and raycasts, camera, input, resources, PlayerPrefs, audio and UI types.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public bool enabled = true;
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
    }

    public class BoxCollider2D : Behaviour
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;

        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                // Rotation is ignored here, unlike Unity, whose bounds enclose the rotated box.
                return new Bounds(transform.position + Vector3.Scale(offset, scale), new Vector3(System.Math.Abs(size.x * scale.x), System.Math.Abs(size.y * scale.y)));
            }
        }
    }

    public struct RaycastHit2D
    {
        public BoxCollider2D collider;

        public Transform transform { get { return collider.transform; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        // A point cast (direction zero): the newest active collider under the point.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            // The direction is never read, so only the origin is tested, unlike Unity, which casts
            // along a nonzero direction.
            foreach (BoxCollider2D c in Object.FindObjectsOfType<BoxCollider2D>().Reverse())
            {
                Bounds b = c.bounds;
                if (c.enabled && System.Math.Abs(origin.x - b.center.x) <= b.size.x / 2 && System.Math.Abs(origin.y - b.center.y) <= b.size.y / 2)
                    return new RaycastHit2D { collider = c };
            }
            return new RaycastHit2D();
        }
    }

    // Orthographic: the screen's centre at the camera, pixelHeight pixels for 2 * orthographicSize units.
    public class Camera : Behaviour
    {
        public float orthographicSize = 12.8f;
        public int pixelWidth = 720, pixelHeight = 1280;

        /// <summary>
        /// Any tag qualifies here, unlike Unity, which returns the first enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(); } }

        float PixelsPerUnit { get { return pixelHeight / (2 * orthographicSize); } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - pixelWidth / 2f) / PixelsPerUnit, c.y + (p.y - pixelHeight / 2f) / PixelsPerUnit, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(pixelWidth / 2f + (p.x - c.x) * PixelsPerUnit, pixelHeight / 2f + (p.y - c.y) * PixelsPerUnit, p.z - c.z);
        }
    }

    public enum TouchPhase
    {
        Began, Moved, Stationary, Ended, Canceled
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    // Fed by the host for one frame.
    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static Vector3 mousePosition;
        public static bool mouseButtonDown;

        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        /// <summary>
        /// Only button 0 can report a press here, unlike Unity, which also reports the right and
        /// middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseButtonDown; }
    }

    // What the host registered, in registration order; a GameObject stands for its components too.
    public static class Resources
    {
        internal static List<KeyValuePair<string, Object>> assets = new List<KeyValuePair<string, Object>>();

        public static void Register(string path, Object asset) { assets.Add(new KeyValuePair<string, Object>(path, asset)); }

        static IEnumerable<T> Find<T>(System.Func<string, bool> match) where T : Object
        {
            return assets.Where(a => match(a.Key)).Select(a => a.Value as T ?? (a.Value as GameObject)?.GetComponent<T>()).Where(a => a != null);
        }

        public static T Load<T>(string path) where T : Object { return Find<T>(p => p == path).FirstOrDefault(); }
        public static T[] LoadAll<T>(string folder) where T : Object { return Find<T>(p => p.StartsWith(folder + "/")).ToArray(); }
    }

    // Kept in a text file (a key and its value a line) so that they outlive the program.
    public static class PlayerPrefs
    {
        public static string path = "PlayerPrefs.txt";

        static Dictionary<string, string> Read()
        {
            return File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
        }

        static void Write(Dictionary<string, string> prefs) { File.WriteAllLines(path, prefs.Select(p => p.Key + "\t" + p.Value)); }

        static void Set(string key, string value)
        {
            var prefs = Read();
            prefs[key] = value;
            Write(prefs);
        }

        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0) { return HasKey(key) ? int.Parse(Read()[key]) : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Read().GetValueOrDefault(key, defaultValue); }
        public static bool HasKey(string key) { return Read().ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            var prefs = Read();
            prefs.Remove(key);
            Write(prefs);
        }

        public static void DeleteAll() { File.Delete(path); }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying;

        /// <summary>
        /// No sound plays and isPlaying stays true until Stop, whereas Unity clears it when a clip
        /// ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }
}

namespace UnityEngine.UI
{
    // A type only: the host calls the handler that a button is wired to.
    public class Button : Behaviour
    {
    }
}
