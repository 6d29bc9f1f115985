// The start: plays Unity's part for the app's scripts. It builds the scenes as Unity loads them, reads
// the user's taps from standard input (a behaviour's public method, then its arguments, '|' between
// them, e.g. "setSecim|KTT1"; "Type.method" names the behaviour when several have the method), runs
// frames, and prints the log, the UI values that changed and what was loaded, opened, played or vibrated.
// Settings: --data DIR (persistentDataPath) and --camera FILE (the camera's picture), or OPTIKUS_DATA and
// OPTIKUS_CAMERA; http_proxy points the fixed update addresses at the update-server stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using OpenCVForUnitySample;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    static readonly Type[] reading = { typeof(YgsOpticalFlowSample), typeof(ListView), typeof(soundPlayer), typeof(kttPDFOgrenci), typeof(ygsButonlar) };
    /// <summary>
    /// Maps each scene name to the behaviour types built for it, in order. The first type becomes
    /// behaviours[0], which LoadPending checks for MainMenuControl. Both reading scenes share the
    /// one array, so they build the same objects.
    /// </summary>
    static readonly Dictionary<string, Type[]> scenes = new Dictionary<string, Type[]>
    {
        ["bb"] = new[] { typeof(MainMenuControl), typeof(Guncelle), typeof(Guncelle2) },
        ["ScrollView"] = new[] { typeof(DatabaseManager) },
        ["YGSOptikokuma"] = reading,
        ["YGSOgretmen"] = reading,
        ["kttSinavlar"] = new[] { typeof(listeControl), typeof(kttPDFOgrenciListesi), typeof(SimplePDF) },
    };
    /// <summary>
    /// Bounds RunFrames to 600 frames per call, after which input is read again even if Engine.Busy
    /// is still true.
    /// </summary>
    const int MaxFrames = 600;

    static List<Component> behaviours = new List<Component>();
    /// <summary>
    /// Starts as "bb", so Main's first LoadPending builds that scene; null means no scene is
    /// waiting.
    /// </summary>
    static string pendingScene = "bb";
    /// <summary>
    /// Holds the last value printed for each component, so Report prints only changes; it is
    /// emptied on each scene load.
    /// </summary>
    static readonly Dictionary<Component, string> shown = new Dictionary<Component, string>();
    static int logsShown;

    public static void Main(string[] args)
    {
        // Arguments are read in pairs, so an unknown flag's value is skipped and a trailing lone
        // argument is ignored.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--data") Engine.DataPath = Path.GetFullPath(args[i + 1]);
            if (args[i] == "--camera") Engine.CameraPicture = Path.GetFullPath(args[i + 1]);
        }
        // A request for "0" becomes "bb". The scene is only built at the next LoadPending call,
        // between frames.
        Engine.SceneLoading = name => pendingScene = name == "0" ? "bb" : name;
        LoadPending();
        RunFrames();
        Report();
        string line;
        while (!Engine.QuitAsked && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0) continue;
            Console.WriteLine("> " + line);
            // A method run by reflection throws its error wrapped, so the inner message is printed
            // when there is one.
            try { Tap(line.Trim().Split('|')); }
            catch (Exception e) { Console.WriteLine(e.InnerException?.Message ?? e.Message); }
            RunFrames();
            Report();
        }
    }

    /// <summary>Runs at least one frame, then frames until nothing waits, loading the scenes asked for.</summary>
    static void RunFrames()
    {
        // The frame == 0 test forces one frame even when nothing is busy. Each frame sleeps
        // FrameTime seconds, e.g. 0.02 gives 20 ms.
        for (int frame = 0; frame < MaxFrames && (frame == 0 || Engine.Busy) && !Engine.QuitAsked; frame++)
        {
            LoadPending();
            Engine.Frame();
            System.Threading.Thread.Sleep((int)(Engine.FrameTime * 1000));
        }
        // Builds a scene that was asked for during the last frame the loop ran.
        LoadPending();
    }

    static void Tap(string[] parts)
    {
        string[] name = parts[0].Split('.');
        // "Type.method" splits into [Type, method] and filters by type name; a bare method name
        // matches every behaviour.
        string method = name[^1];
        foreach (Component b in behaviours.Where(b => name.Length == 1 || b.GetType().Name == name[0]))
        {
            // Overloads are told apart only by argument count, and the first one found is used.
            MethodInfo m = b.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == parts.Length - 1);
            if (m == null) continue;
            // Each argument string is converted to its parameter's type, e.g. "3" becomes 3 for an
            // int. A failed conversion throws to Main's catch.
            object[] values = m.GetParameters().Select((p, i) => Convert.ChangeType(parts[i + 1], p.ParameterType)).ToArray();
            object result = m.Invoke(b, values);
            if (result is System.Collections.IEnumerator routine) ((MonoBehaviour)b).StartCoroutine(routine);
            else if (result != null) Console.WriteLine(result);
            // Only the first behaviour in scene order that has a matching method is called.
            return;
        }
        Console.WriteLine("No behaviour in this scene has " + parts[0] + " with " + (parts.Length - 1) + " arguments.");
    }

    static void LoadPending()
    {
        if (pendingScene == null) return;
        string name = pendingScene;
        // The request is cleared before building, so a scene asked for while building stays
        // pending.
        pendingScene = null;
        if (!scenes.TryGetValue(name, out Type[] types))
        {
            Console.WriteLine("Scene " + name + " is not part of the app.");
            return;
        }
        Engine.Clear();
        shown.Clear();
        Console.WriteLine("Scene " + name);
        behaviours = types.Select(t =>
        {
            GameObject go = new GameObject(t.Name);
            // This Renderer is what Report finds when it saves the screen picture.
            if (t == typeof(YgsOpticalFlowSample)) go.AddComponent<Renderer>();
            return Add(go, t);
        }).ToList();
        // Wiring runs after every behaviour exists, so a field of a behaviour's type gets that
        // scene instance. Only public instance fields that are still null are filled.
        foreach (Component b in behaviours)
            foreach (FieldInfo f in b.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.GetValue(b) == null))
                f.SetValue(b, Wire(f));
        if (behaviours[0] is MainMenuControl menu) menu.mSlider.onValueChanged.AddListener(v => menu.sliderChanged());
    }

    /// <summary>The scene's object for a public field: a behaviour of the scene, a new UI object, a panel or blank clips.</summary>
    static object Wire(FieldInfo f)
    {
        if (f.FieldType == typeof(GameObject))
        {
            GameObject panel = new GameObject(f.Name);
            panel.AddComponent<Animator>();
            return panel;
        }
        if (f.FieldType == typeof(AudioClip[]))
            return new[] { 1, 2 }.Select(i => AudioClip.Create(f.Name.Replace("Clips", "") + i, 4410, 1, 44100, false)).ToArray();
        if (!typeof(Component).IsAssignableFrom(f.FieldType)) return null;
        // Components made here are not added to behaviours, so two fields of the same UI type get
        // separate objects.
        Component c = behaviours.FirstOrDefault(f.FieldType.IsInstanceOfType) ?? Add(new GameObject(f.Name), f.FieldType);
        // A CanvasGroup returned here has its alpha set to 0 first.
        if (c is CanvasGroup group) group.alpha = 0;
        return c;
    }

    static Component Add(GameObject go, Type t) =>
        (Component)typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(t).Invoke(go, null);

    /// <summary>
    /// Returns null for other component types, so Report skips them.
    /// </summary>
    static string Shows(Component c) => c switch
    {
        Text t => "text = " + t.text.Replace("\n", "\\n"),
        Slider s => "value = " + s.value,
        CanvasGroup g => "alpha = " + g.alpha,
        Image i => "color = " + i.color + ", sprite = " + (i.sprite == null ? "none" : i.sprite.texture.width + "x" + i.sprite.texture.height),
        _ => null
    };

    static void Report()
    {
        foreach (string log in Engine.Logs.Skip(logsShown)) Console.WriteLine("  log: " + log);
        logsShown = Engine.Logs.Count;
        foreach (Component c in UnityEngine.Object.FindObjectsOfType<Component>())
        {
            string now = Shows(c);
            // A component is printed when it is first seen or when its shown value differs from
            // the last one printed.
            if (now == null || (shown.TryGetValue(c, out string before) && before == now)) continue;
            shown[c] = now;
            Console.WriteLine("  " + c.name + "." + now);
        }
        // Only the first Renderer found is used, and screen.png is rewritten on every report that
        // finds a Texture2D there.
        Renderer screen = UnityEngine.Object.FindObjectsOfType<Renderer>().FirstOrDefault();
        if (screen?.material.mainTexture is Texture2D picture)
            File.WriteAllBytes("screen.png", picture.EncodeToPNG());
    }
}
