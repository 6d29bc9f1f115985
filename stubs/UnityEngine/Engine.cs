// Stand-in for the Unity engine's runtime: the frame loop (Start, Update, coroutines, InvokeRepeating),
// GameObjects and components, Application, Screen, Camera, Debug and SceneManager. The host (example/
// or a test) runs one frame per Engine.Frame() call and reads what the scripts asked for in the records.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host's side of the stand-in: settings, records and the frame loop.</summary>
    public static class Engine
    {
        // Settings: OPTIKUS_DATA (persistentDataPath), OPTIKUS_CAMERA (the camera's picture),
        // OPTIKUS_INTERNET ("0" when the internet is not reachable).
        public static string DataPath = Environment.GetEnvironmentVariable("OPTIKUS_DATA") ?? Path.Combine(Path.GetTempPath(), "optikus");
        public static string CameraPicture = Environment.GetEnvironmentVariable("OPTIKUS_CAMERA");
        public static bool InternetReachable = Environment.GetEnvironmentVariable("OPTIKUS_INTERNET") != "0";
        public const float FrameTime = 0.05f;

        public static readonly List<string> Logs = new List<string>();
        public static readonly List<string> Loaded = new List<string>();
        public static readonly List<string> Opened = new List<string>();
        public static readonly List<string> Played = new List<string>();
        public static int Vibrations;
        public static bool QuitAsked;
        public static Action<string> SceneLoading;
        public static float time;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Repeat> repeats = new List<Repeat>();
        internal static readonly List<WebCamTexture> cameras = new List<WebCamTexture>();

        class Routine { public IEnumerator body; public object waitFor; public float started; }
        class Repeat { public MonoBehaviour owner; public string method; public float next, rate; }

        /// <summary>True while a coroutine, a repeating call or a playing camera waits for frames.</summary>
        public static bool Busy => routines.Count > 0 || repeats.Count > 0 || cameras.Exists(c => c.isPlaying);

        /// <summary>Forgets the scene's objects, coroutines and repeating calls.</summary>
        public static void Clear()
        {
            foreach (WebCamTexture c in cameras.ToArray()) c.Stop();
            objects.Clear(); behaviours.Clear(); routines.Clear(); repeats.Clear(); cameras.Clear();
        }

        public static void Log(string text)
        {
            Logs.Add(text);
        }

        internal static void Load(string scene)
        {
            // Only records the name and calls the host's SceneLoading; unlike Unity, nothing is
            // unloaded, so the old scene's objects, coroutines and repeats stay until the host
            // calls Engine.Clear.
            Loaded.Add(scene);
            Log("LoadLevel: " + scene);
            SceneLoading?.Invoke(scene);
        }

        /// <summary>Runs one frame: Start for new behaviours, Update, then the waiting coroutines and repeats.</summary>
        public static void Frame()
        {
            time += FrameTime;
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
                Call(b, "Update");
            }
            foreach (Routine r in routines.ToArray())
            {
                if (Ready(r)) Step(r);
            }
            foreach (Repeat r in repeats.ToArray())
            {
                if (time + 1e-4f >= r.next && repeats.Contains(r))
                {
                    r.next += r.rate;
                    Call(r.owner, r.method);
                }
            }
        }

        static bool Ready(Routine r)
        {
            switch (r.waitFor)
            {
                case WaitForSeconds w: return time + 1e-4f >= r.started + w.seconds;
                case WWW w: return w.isDone;
                case Coroutine c: return !routines.Contains((Routine)c.routine);
                default: return true;
            }
        }

        internal static Coroutine Start(IEnumerator body)
        {
            Routine r = new Routine { body = body };
            routines.Add(r);
            Step(r);
            return new Coroutine { routine = r };
        }

        static void Step(Routine r)
        {
            bool more;
            try { more = r.body.MoveNext(); }
            catch (Exception e) { more = false; Log("Exception: " + e); }
            if (!more)
            {
                routines.Remove(r);
                return;
            }
            r.started = time;
            r.waitFor = r.body.Current is IEnumerator inner ? Start(inner) : r.body.Current;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay, float rate)
        {
            repeats.Add(new Repeat { owner = owner, method = method, next = time + delay, rate = rate });
        }

        internal static void Cancel(MonoBehaviour owner, string method)
        {
            repeats.RemoveAll(r => r.owner == owner && r.method == method);
        }

        static void Call(object target, string method)
        {
            MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            try { m?.Invoke(target, null); }
            catch (TargetInvocationException e) { Log("Exception: " + e.InnerException); }
        }
    }

    public class Coroutine
    {
        internal object routine;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>The components of that type on the scene's GameObjects.</summary>
        public static T[] FindObjectsOfType<T>() where T : Component =>
            Engine.objects.SelectMany(o => o.components).OfType<T>().ToArray();

        /// <summary>Unity frees a texture's native side here; the stand-in's pixels are left to the collector.</summary>
        public static void Destroy(Object obj) { }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.Start(routine);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.Invoke(this, methodName, time, repeatRate);
        public void CancelInvoke(string methodName) => Engine.Cancel(this, methodName);
    }

    public class Transform : Component
    {
        /// <summary>
        /// Starts as all zeros rather than the identity rotation that a new Unity Transform has.
        /// </summary>
        public Quaternion localRotation;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 eulerAngles;
    }

    public class GameObject : Object
    {
        public readonly List<Component> components = new List<Component>();
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            if (c is MonoBehaviour b) Engine.behaviours.Add(b);
            return c;
        }

        public T GetComponent<T>() where T : Component => (T)components.Find(c => c is T);
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Log(message?.ToString());
    }

    public enum RuntimePlatform { LinuxPlayer, Android }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static int targetFrameRate;
        public static string persistentDataPath => Engine.DataPath;
        public static string dataPath => AppContext.BaseDirectory;
        /// <summary>
        /// Fixed at LinuxPlayer whatever the host runs on; Unity reports the platform the player
        /// actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static NetworkReachability internetReachability =>
            Engine.InternetReachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;

        public static void LoadLevel(string name) => Engine.Load(name);
        public static void LoadLevel(int index) => Engine.Load(index.ToString());
        public static void OpenURL(string url)
        {
            // No browser is opened: the URL is only recorded and logged, where Unity hands it to
            // the system.
            Engine.Opened.Add(url);
            Engine.Log("OpenURL: " + url);
        }
        public static void Quit()
        {
            // The program keeps running and only the flag is set for the host to read, whereas
            // Unity's Quit ends the player.
            Engine.QuitAsked = true;
            Engine.Log("Quit");
        }
    }

    public enum ScreenOrientation { Portrait, LandscapeLeft }

    public static class Screen
    {
        /// <summary>
        /// Fixed at a 1280 by 720 landscape screen; Unity gives the device's real size and
        /// orientation.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
        public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
    }

    public class Camera : Component
    {
        /// <summary>
        /// A bare Camera with no GameObject, so reading its transform or name throws a
        /// NullReferenceException, unlike Unity's main camera.
        /// </summary>
        public static Camera main = new Camera();
        public float orthographicSize;
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            Engine.Vibrations++;
            Engine.Log("Vibrate");
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.Load(sceneName);
    }
}
