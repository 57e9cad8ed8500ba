// Stand-in for the Unity engine, not Unity's code: time, coroutine waits, saved settings, resources,
// scenes, and sound, particles, cameras, sprites, lines, meshes and UI as plain state that the
// game's scripts set and read. Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
        public static float deltaTime { get; internal set; }
        // The last fixed step in real seconds: it stays above zero while the game is paused.
        public static float fixedUnscaledDeltaTime { get; internal set; } = 0.02f;
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed class WaitForFixedUpdate { }

    public sealed class WaitForEndOfFrame { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    public static class Application
    {
        // Ends the host's run of frames.
        public static void Quit() { Host.quit = true; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 here, whereas Unity reports the actual screen or window size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    // String keys kept in one file, written by Save; PLAYERPREFS_FILE may name another file.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> keys;

        static string Path
        {
            get
            {
                return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")
                    ?? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PlayerPrefs.json");
            }
        }

        static Dictionary<string, string> Keys
        {
            get
            {
                if (keys == null)
                    keys = File.Exists(Path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Path)) : new Dictionary<string, string>();
                return keys;
            }
        }

        internal static void Reload() { keys = null; }

        public static bool HasKey(string key) { return Keys.ContainsKey(key); }

        public static string GetString(string key) { return Keys.TryGetValue(key, out string value) ? value : ""; }

        public static void SetString(string key, string value) { Keys[key] = value; }

        public static void Save()
        {
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(Path)));
            File.WriteAllText(Path, JsonSerializer.Serialize(Keys));
        }
    }

    // An object's public and [SerializeField] fields to JSON and back.
    public static class JsonUtility
    {
        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !typeof(Object).IsAssignableFrom(f.FieldType))
                        yield return f;
        }

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(Fields(obj.GetType()).ToDictionary(f => f.Name, f => f.GetValue(obj)));
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
                foreach (FieldInfo f in Fields(objectToOverwrite.GetType()))
                    if (document.RootElement.TryGetProperty(f.Name, out JsonElement value))
                        f.SetValue(objectToOverwrite, value.Deserialize(f.FieldType));
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; }
    }

    public static class Resources
    {
        // Reads Resources/<path>.txt beside the program.
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            // Only a TextAsset is ever built here, so asking for any other type gives null, unlike
            // Unity, which loads assets of other types.
            return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = path } as T : null;
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool loop;
        public float pitch = 1;
        public float volume = 1;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true here until Stop is called. In Unity it turns false by itself when a
        /// clip that does not loop ends.
        /// </summary>
        public void Play() { isPlaying = true; }

        public void Stop() { isPlaying = false; }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Here isPlaying also stays true until Stop, while Unity's turns false once a non-looping
        /// system has finished.
        /// </summary>
        public void Play() { isPlaying = true; }

        public void Stop() { isPlaying = false; }
    }

    public class Animator : Behaviour
    {
        // The state last played (the host's to read).
        public string stateName { get; private set; }

        public void Play(string stateName) { this.stateName = stateName; }
    }

    public class SpriteRenderer : Component
    {
        public int sortingOrder;
    }

    public class LineRenderer : Component
    {
        Vector3[] positions = new Vector3[0];

        public int positionCount { get { return positions.Length; } set { Array.Resize(ref positions, value); } }

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }

        public void SetPositions(Vector3[] positions) { Array.Copy(positions, this.positions, Math.Min(positions.Length, this.positions.Length)); }

        public Vector3 GetPosition(int index) { return positions[index]; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];

        /// <summary>
        /// Both do nothing here, so normals and bounds stay as they were; Unity computes them from
        /// the vertices.
        /// </summary>
        public void RecalculateNormals() { }

        public void RecalculateBounds() { }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Canvas : Behaviour { }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        // The active camera tagged MainCamera.
        public static Camera main
        {
            get { return Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
        }

        // Orthographic: world units around the camera's position to Screen pixels.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            // Unlike Unity, this ignores the camera's rotation and always treats the camera as
            // orthographic.
            float pixelsPerUnit = Screen.height / (2 * orthographicSize);
            Vector3 offset = position - transform.position;
            return new Vector3(Screen.width / 2f + offset.x * pixelsPerUnit, Screen.height / 2f + offset.y * pixelsPerUnit, offset.z);
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public float fillAmount = 1;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Button : Behaviour { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public bool isLoaded { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { buildIndex = Host.activeScene, isLoaded = Host.loaded }; }

        // Loads at the frame's end.
        public static void LoadScene(int sceneBuildIndex) { Host.pendingScene = sceneBuildIndex; }
    }
}
