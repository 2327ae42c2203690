// Stand-in for Unity's engine services (not Unity's code): time, input, screen, camera, immediate GUI,
// art placeholders, animator, audio (printed), PlayerPrefs (a file), Resources, WWW (HTTP through
// GAME_WWW_BASE), Application, Debug and the Android Java bridge, done for real on this machine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime
        {
            // Fixed at one sixtieth of a second, unlike Unity, which reports the measured frame
            // time.
            get { return 1f / 60f; }
        }

        public static float time { get; internal set; }
    }

    public enum KeyCode { Escape, LeftArrow, RightArrow }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
    }

    public static class Input
    {
        private static readonly HashSet<string> keys = new HashSet<string>();
        private static bool mouseDown;

        public static Vector3 mousePosition { get; private set; }
        public static Touch[] touches { get; private set; } = new Touch[0];

        /// <summary>
        /// A key press for the coming frame, by Unity's key name ("escape", "left", "1", "g").
        /// </summary>
        public static void PressKey(string name)
        {
            keys.Add(name);
        }

        /// <summary>
        /// A tap for the coming frame: a touch and a mouse press at screen pixel x, y (origin
        /// bottom-left).
        /// </summary>
        public static void Tap(float x, float y)
        {
            mouseDown = true;
            mousePosition = new Vector3(x, y, 0);
            touches = new[] { new Touch { fingerId = 0, position = new Vector2(x, y) } };
        }

        internal static void Clear()
        {
            keys.Clear();
            mouseDown = false;
            touches = new Touch[0];
        }

        public static bool GetKeyDown(string name)
        {
            return keys.Contains(name);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return GetKeyDown(key == KeyCode.Escape ? "escape" : key == KeyCode.LeftArrow ? "left" : "right");
        }

        public static bool GetMouseButtonDown(int button)
        {
            return 0 == button && mouseDown;
        }
    }

    public static class Screen
    {
        public static int width
        {
            // Width and height are fixed at 1080 by 1920 whatever the window, unlike Unity, which
            // reports the real screen.
            get { return 1080; }
        }

        public static int height
        {
            get { return 1920; }
        }
    }

    public class Camera : Behaviour
    {
        internal static Camera cached;

        public float orthographicSize = 5f;

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        public static Camera main
        {
            get
            {
                if (null == cached)
                {
                    cached = GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
                }
                return cached;
            }
        }

        /// <summary>
        /// A screen pixel (origin bottom-left) as a world point on the camera's plane.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unit = 2f * orthographicSize / Screen.height;
            // This ignores the camera's rotation and the point's z and always gives z 0, unlike
            // Unity, which places the point p.z in front of the camera.
            return new Vector3(transform.position.x + (p.x - Screen.width / 2f) * unit, transform.position.y + (p.y - Screen.height / 2f) * unit, 0);
        }
    }

    public class GUIStyle
    {
        public static GUIStyle none { get; } = new GUIStyle();
    }

    /// <summary>
    /// The GUI event being handled: the stand-in calls OnGUI once a frame, for the repaint.
    /// </summary>
    public enum EventType { Repaint }

    public class Event
    {
        public static Event current { get; } = new Event();

        public EventType type
        {
            // Always Repaint here, where Unity also calls OnGUI for layout and input events.
            get { return EventType.Repaint; }
        }
    }

    public static class GUI
    {
        /// <summary>
        /// This and DrawTextureWithTexCoords draw nothing, unlike Unity.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image)
        {
        }

        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords)
        {
        }

        /// <summary>
        /// True in the frame the mouse went down inside the rect; GUI's y runs from the top.
        /// </summary>
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            // This fires on the press and ignores text and style, unlike Unity's GUI.Button, which
            // draws its text and returns true when the mouse is released inside the rect.
            return Input.GetMouseButtonDown(0) && position.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
        }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; private set; }
        public int height { get; private set; }

        /// <summary>
        /// Takes a PNG or JPEG: PNG gives its size from the header. Anything else is refused.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            if (null != data && 24 <= data.Length && 0x89 == data[0] && 'P' == data[1] && 'N' == data[2] && 'G' == data[3])
            {
                width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
                height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
                return true;
            }
            // A JPEG is accepted, but width and height keep the constructor's values, unlike
            // Unity, which resizes the texture to the decoded image.
            return null != data && 3 <= data.Length && 0xFF == data[0] && 0xD8 == data[1] && 0xFF == data[2];
        }
    }

    public class Sprite : Object
    {
        public Bounds bounds { get; set; } = new Bounds { extents = new Vector3(0.5f, 0.5f, 0) };

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // Rect and pivot are ignored and every sprite keeps the fixed half-unit extents, where
            // Unity derives bounds from the rect, pivot and pixels per unit.
            return new Sprite { name = texture.name };
        }
    }

    public class Renderer : Component
    {
        public int sortingOrder;
        public string sortingLayerName;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color;
    }

    public class ParticleSystem : Component
    {
        public void Clear()
        {
        }

        public void Play()
        {
        }
    }

    /// <summary>
    /// Keeps triggers, bools and the state played. A clip lasts clipLength seconds; when it ends, the
    /// methods in endEvents are called on the object's scripts, as Unity's animation events are.
    /// </summary>
    public class Animator : Behaviour
    {
        public float clipLength = 0.5f;
        public string[] endEvents = new string[0];

        private readonly HashSet<string> triggers = new HashSet<string>();
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private float clipTime = -1f;

        public string State { get; private set; }

        /// <summary>
        /// Triggers and bools are only stored and never change State, unlike a Unity animator
        /// controller, whose transitions they drive.
        /// </summary>
        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public void Play(string stateName)
        {
            State = stateName;
            clipTime = 0f;
        }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            // The hash's decimal text becomes the state name, and layer and normalizedTime are
            // ignored.
            Play(stateNameHash.ToString());
        }

        internal void Tick(float dt)
        {
            if (0f > clipTime)
            {
                return;
            }
            clipTime += dt;
            if (clipTime >= clipLength)
            {
                clipTime = -1f;
                foreach (string e in endEvents)
                {
                    Host.SendMessage(gameObject, e);
                }
            }
        }
    }

    public class AudioClip : Object
    {
    }

    /// <summary>
    /// Prints what it plays or stops, so sound can be checked by reading.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;

        /// <summary>
        /// Nothing is heard and volume is ignored: this, Stop and PlayOneShot, whose volumeScale is
        /// ignored too, only print.
        /// </summary>
        public void Play()
        {
            Debug.Log("[music] play " + clip);
        }

        public void Stop()
        {
            Debug.Log("[music] stop " + clip);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            Debug.Log("[sound] " + clip);
        }
    }

    /// <summary>
    /// A key-value store read from a file in Application.persistentDataPath at start and written by
    /// Save() and at quit.
    /// </summary>
    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        private static Store store = new Store();

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); }
        }

        internal static void Load()
        {
            store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
        }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(store));
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return store.ints.TryGetValue(key, out int v) ? v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return store.floats.TryGetValue(key, out float v) ? v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return store.strings.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            store.ints[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            store.floats[key] = value;
        }

        public static void SetString(string key, string value)
        {
            store.strings[key] = value;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>
        /// The file Resources/path.* next to the program, or null.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            // Any matching file is read as text and returned as a TextAsset whatever type is asked
            // for, unlike Unity, which loads an asset of the asked type.
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            string[] found = Directory.Exists(dir) ? Directory.GetFiles(dir, path + ".*") : new string[0];
            return 0 == found.Length ? null : new TextAsset { name = path, text = File.ReadAllText(found[0]) };
        }
    }

    /// <summary>
    /// An HTTP GET in the background. The request's path and query go to the address in
    /// GAME_WWW_BASE; without it the request fails at once with empty text.
    /// </summary>
    public class WWW
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private readonly Task<byte[]> task;

        public WWW(string url)
        {
            string serverBase = Environment.GetEnvironmentVariable("GAME_WWW_BASE");
            task = string.IsNullOrEmpty(serverBase) ? Task.FromResult(new byte[0]) : Get(serverBase.TrimEnd('/') + new Uri(url).PathAndQuery);
        }

        private static async Task<byte[]> Get(string url)
        {
            try
            {
                HttpResponseMessage response = await client.GetAsync(url);
                return response.IsSuccessStatusCode ? await response.Content.ReadAsByteArrayAsync() : new byte[0];
            }
            catch (Exception e)
            {
                Debug.Log("WWW failed: " + url + " " + e.Message);
                return new byte[0];
            }
        }

        public bool isDone
        {
            get { return task.IsCompleted; }
        }

        public byte[] bytes
        {
            // A failed or unconfigured request reads as empty bytes, with no error member as
            // Unity's WWW has, and reading before isDone waits for the download.
            get { return task.Result; }
        }

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(task.Result); }
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string dir = Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? "data");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static NetworkReachability internetReachability
        {
            get { return "1" == Environment.GetEnvironmentVariable("GAME_OFFLINE") ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static string bundleIdentifier
        {
            // Fixed, whatever the build.
            get { return "com.example.arcade"; }
        }

        public static void OpenURL(string url)
        {
            // Only printed; nothing is opened.
            Debug.Log("[open url] " + url);
        }

        /// <summary>
        /// Saves PlayerPrefs and ends the frame loop.
        /// </summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            Host.HasQuit = true;
            Debug.Log("[quit]");
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The Java calls the scripts make, done on this machine: java.util.Locale from .NET's culture,
    /// and PackageManager.getPackageInfo that finds only the ids in GAME_INSTALLED_APPS.
    /// </summary>
    public class AndroidJavaObject
    {
        private object value;

        public AndroidJavaObject(string className, params object[] args)
        {
            // Constructor arguments are ignored, and only the class name is kept.
            value = className;
        }

        internal static AndroidJavaObject Wrap(object value)
        {
            return new AndroidJavaObject("") { value = value };
        }

        public T Call<T>(string methodName, params object[] args)
        {
            switch (methodName)
            {
                case "getDisplayLanguage":
                    CultureInfo c = (CultureInfo)value;
                    return (T)(object)(c.IsNeutralCulture || c.Equals(CultureInfo.InvariantCulture) ? c : c.Parent).EnglishName;
                case "getPackageManager":
                    return (T)(object)AndroidJavaObject.Wrap("android.content.pm.PackageManager");
                case "getPackageInfo":
                    string installed = Environment.GetEnvironmentVariable("GAME_INSTALLED_APPS") ?? "";
                    if (Array.IndexOf(installed.Split(','), (string)args[0]) < 0)
                    {
                        throw new AndroidJavaException("android.content.pm.PackageManager$NameNotFoundException: " + args[0]);
                    }
                    return (T)(object)AndroidJavaObject.Wrap(args[0]);
            }
            throw new AndroidJavaException("java.lang.NoSuchMethodError: " + methodName);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            if ("getDefault" == methodName)
            {
                return (T)(object)AndroidJavaObject.Wrap(CultureInfo.CurrentCulture);
            }
            throw new AndroidJavaException("java.lang.NoSuchMethodError: " + methodName);
        }

        public T GetStatic<T>(string fieldName)
        {
            switch (fieldName)
            {
                case "US":
                    return (T)(object)AndroidJavaObject.Wrap(new CultureInfo("en-US"));
                case "currentActivity":
                    return (T)(object)AndroidJavaObject.Wrap("android.app.Activity");
                case "GET_ACTIVITIES":
                    return (T)(object)1;
            }
            throw new AndroidJavaException("java.lang.NoSuchFieldError: " + fieldName);
        }
    }
}
