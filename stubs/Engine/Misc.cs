// Stand-in for the rest of the engine the scripts use: Time, Input, Application, Debug, PlayerPrefs, rendering and audio state,
// Animator, NavMeshAgent and SceneManager.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public enum KeyCode { None = 0, Escape = 27, Space = 32 }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; set; }
        // Host side: GetKeyDown(key) is true during the next frame only.
        public static void PressKey(KeyCode key) => keys.Add(key);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
    }

    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// This only prints the address through Host.Print, while Unity opens it with the system's
        /// default handler.
        /// </summary>
        public static void OpenURL(string url) => Host.Print("OpenURL " + url);
        public static void Quit() { PlayerPrefs.Save(); Host.QuitRequested = true; }
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Print(message?.ToString() ?? "Null");
        public static void LogError(object message) => Host.Print("Error: " + message);
    }

    // Kept in a text file, one "i|s <tab> key <tab> value" line per key.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;
        static string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") is string p && p != "" ? p : "PlayerPrefs.txt";
        public static string FilePath { get => path; set { path = value; data = null; _ = Data; } }

        static Dictionary<string, object> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, object>();
                if (File.Exists(path))
                    foreach (var line in File.ReadAllLines(path))
                    {
                        var f = line.Split('\t');
                        if (f.Length != 3) continue;
                        string key = Regex.Unescape(f[1]), value = Regex.Unescape(f[2]);
                        data[key] = f[0] == "i" ? int.Parse(value, CultureInfo.InvariantCulture) : value;
                    }
                return data;
            }
        }
        static string Esc(object s) => Convert.ToString(s, CultureInfo.InvariantCulture).Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => Data[key] = value;
        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => Data[key] = value ?? "";
        public static void Save() =>
            File.WriteAllLines(path, Data.Select(kv => (kv.Value is int ? "i\t" : "s\t") + Esc(kv.Key) + "\t" + Esc(kv.Value)));
    }

    public sealed class AsyncOperation
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public sealed class Camera : Behaviour
    {
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        // The first enabled camera tagged "MainCamera" in the scene.
        public static Camera main => Host.behaviours.OfType<Camera>().FirstOrDefault(c =>
            !c.destroyed && c.enabled && c.tag == "MainCamera" && Host.Live(c.gameObject) && c.gameObject.activeInHierarchy);
    }

    public enum LightShadows { None, Hard, Soft }

    public sealed class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1;
        public LightShadows shadows;
    }

    public static class RenderSettings
    {
        public static bool fog;
        public static Color fogColor;
        public static float fogDensity;
    }

    public class Sprite : Object { }
    public class Material : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public sealed class Canvas : Behaviour { }

    public sealed class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Here isPlaying turns true and never goes back to false, while in Unity it goes false
        /// once playback ends.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public struct AnimatorStateInfo { }

    public class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    // Keeps its parameters; stands for the controller too: while "Atk" is true it enters its attack state once a second.
    public sealed class Animator : Behaviour
    {
        [NonSerialized] Dictionary<string, object> p = new Dictionary<string, object>();
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        float attackTimer = 1;

        public void SetBool(string name, bool value) => p[name] = value;
        public bool GetBool(string name) => p.TryGetValue(name, out var v) && v is true;
        public void SetInteger(string name, int value) => p[name] = value;
        public int GetInteger(string name) => p.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void SetFloat(string name, float value) => p[name] = value;
        /// <summary>
        /// A trigger is stored as a plain true, and nothing here clears it, while Unity resets a
        /// trigger when a transition consumes it.
        /// </summary>
        public void SetTrigger(string name) => p[name] = true;

        internal override void Tick()
        {
            if (!GetBool("Atk")) { attackTimer = 1; return; }
            attackTimer += Time.deltaTime;
            if (attackTimer < 1) return;
            attackTimer = 0;
            var list = behaviours.ToArray();
            // Enter and exit both fire in the same frame, with a default state info and layer 0,
            // so OnStateExit follows OnStateEnter at once rather than when the state is left.
            foreach (var b in list) b.OnStateEnter(this, default, 0);
            foreach (var b in list) b.OnStateExit(this, default, 0);
        }
    }
}

namespace UnityEngine.AI
{
    // Moves its object straight toward the destination at its speed each frame.
    public sealed class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, stoppingDistance;
        bool hasPath, stopped;
        Vector3 destination;

        public Vector3 pathEndPosition => hasPath ? destination : transform.position;
        /// <summary>
        /// This always returns true and makes no check that the target can be reached, while Unity
        /// returns false when the request fails.
        /// </summary>
        public bool SetDestination(Vector3 target) { destination = target; hasPath = true; return true; }
        public void Stop() => stopped = true;
        public void Resume() => stopped = false;

        internal override void Tick()
        {
            if (!hasPath || stopped) return;
            Vector3 d = destination - transform.position;
            float dist = d.magnitude;
            if (dist <= stoppingDistance || dist < 1e-5f) return;
            transform.position += d * (MathF.Min(speed * Time.deltaTime, dist) / dist);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    // The load is applied at the start of the next Host.Frame.
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) { Host.pendingScene = sceneBuildIndex; Host.pendingOp = null; }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex);
            return Host.pendingOp = new AsyncOperation();
        }
    }
}
