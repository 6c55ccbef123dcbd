// The host's part: the program the engine would be. It registers the scenes and prefabs (Scenes.cs,
// Prefabs.cs), loads a scene, feeds Input from an input file, runs frames and prints what a screen
// would show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Drives a scene from the command line. Main registers every scene through Scenes.Setup, loads the
/// named one, turns an optional input file into steps with ReadInput and hands them to Run. Run
/// either acts on a named object (click, call, set) or holds a set of inputs for a number of
/// frames. Before each Engine.Frame, Hold rewrites every input it knows, so a word left out of a
/// step's list counts as released. Call and Set reach component members by reflection and convert
/// their text arguments through Parse. Status builds one line from whichever of the watched objects
/// exist.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        var rest = args.ToList();
        int every = 30;
        int i = rest.IndexOf("--every");
        // The --every pair is removed wherever it appears, so the remaining arguments are
        // positional. For example, "Level1 in.txt --every 10" leaves ["Level1", "in.txt"] with
        // every = 10. A value of 0 or less turns off periodic status lines.
        if (i >= 0) { every = int.Parse(rest[i + 1]); rest.RemoveRange(i, 2); }
        if (rest.Count < 1)
        {
            Console.WriteLine("usage: example <scene> [input-file] [--every N]");
            return 2;
        }
        Scenes.Setup();
        Engine.LoadScene(rest[0]);
        Console.WriteLine("scene " + Application.loadedLevelName);
        // Without an input file, the run is one step of 60 frames with nothing held.
        var steps = rest.Count > 1 ? ReadInput(File.ReadAllLines(rest[1])) : new List<string[]> { new[] { "60" } };
        Run(steps, every, Console.WriteLine);
        // This prints a closing status unless Run's last frame already printed one. With every =
        // 30, it prints here at frame 100 but not at frame 90.
        if (every <= 0 || Time.frameCount % every != 0) Console.WriteLine(Status());
        return 0;
    }

    /// <summary>Input file lines without comments, split into words.</summary>
    public static List<string[]> ReadInput(IEnumerable<string> lines)
    {
        // Text after '#' is dropped, and lines left with no words are skipped, so every step has
        // at least one word. For example, "30 left Fire1 # jump" becomes ["30", "left", "Fire1"].
        return lines.Select(l => l.Split('#')[0].Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
            .Where(w => w.Length > 0).ToList();
    }

    /// <summary>Runs the steps of an input file; prints a status line every N frames.</summary>
    public static void Run(List<string[]> steps, int every, Action<string> print)
    {
        string scene = Application.loadedLevelName;
        foreach (var step in steps)
        {
            // Click, call and set act right away without running a frame, and they leave the
            // inputs as the last frame step held them.
            if (step[0] == "click") { Find(step[1]).SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver); continue; }
            if (step[0] == "call") { Call(Find(step[1]), step[2], step.Skip(3).ToArray()); continue; }
            if (step[0] == "set") { Set(Find(step[1]), step[2], step[3]); continue; }
            // Any other first word must be a frame count; the words after it are held for all of
            // those frames.
            int frames = int.Parse(step[0]);
            var held = new HashSet<string>(step.Skip(1));
            for (int f = 0; f < frames; f++)
            {
                Hold(held);
                Engine.Frame();
                // A scene change is reported once, after the frame in which it happened.
                if (Application.loadedLevelName != scene)
                {
                    scene = Application.loadedLevelName;
                    print("scene " + scene);
                }
                if (every > 0 && Time.frameCount % every == 0) print(Status());
            }
        }
    }

    public static void Hold(ICollection<string> held)
    {
        // When both are held, left wins, giving -1.
        Input.SetAxis("Horizontal", held.Contains("left") ? -1f : held.Contains("right") ? 1f : 0f);
        // Button words must match these names exactly as written, e.g. Fire1.
        foreach (var b in new[] { "Fire1", "Fire2", "Pause" }) Input.SetButton(b, held.Contains(b));
        Input.SetKey(KeyCode.O, held.Contains("O"));
        Input.SetMouseButton(0, held.Contains("tap"));
    }

    public static GameObject Find(string name)
    {
        var go = GameObject.Find(name);
        if (go == null) throw new ArgumentException("no object named " + name);
        return go;
    }

    /// <summary>Calls a public method of a component on the object, as another script would.</summary>
    public static object Call(GameObject go, string method, string[] args)
    {
        // Components are searched in order, and the first public method with the right name and
        // argument count is invoked. Overloads with equal counts are not told apart.
        foreach (var c in go.GetComponents<Component>())
            foreach (var m in c.GetType().GetMethods().Where(m => m.Name == method && m.GetParameters().Length == args.Length))
            {
                var ps = m.GetParameters();
                return m.Invoke(c, args.Select((a, k) => Parse(a, ps[k].ParameterType)).ToArray());
            }
        throw new ArgumentException("no method " + method + " on " + go.name);
    }

    /// <summary>Sets a public field or property of a component on the object, as a click on a widget would.</summary>
    public static void Set(GameObject go, string member, string value)
    {
        foreach (var c in go.GetComponents<Component>())
        {
            // On each component a public field is tried before a property of the same name, and
            // the first component with either one wins.
            var f = c.GetType().GetField(member);
            if (f != null) { f.SetValue(c, Parse(value, f.FieldType)); return; }
            var p = c.GetType().GetProperty(member);
            if (p != null && p.CanWrite) { p.SetValue(c, Parse(value, p.PropertyType)); return; }
        }
        throw new ArgumentException("no member " + member + " on " + go.name);
    }

    static object Parse(string a, Type t)
    {
        var inv = CultureInfo.InvariantCulture;
        if (t == typeof(float)) return float.Parse(a, inv);
        if (t == typeof(int)) return int.Parse(a, inv);
        if (t == typeof(bool)) return bool.Parse(a);
        if (t == typeof(string)) return a;
        if (t == typeof(Vector3))
        {
            // A Vector3 is written as three comma-separated numbers, e.g. "1,0,2". Quaternions
            // reuse this form as Euler angles.
            var v = a.Split(',').Select(s => float.Parse(s, inv)).ToArray();
            return new Vector3(v[0], v[1], v[2]);
        }
        if (t == typeof(Quaternion)) return Quaternion.Euler((Vector3)Parse(a, typeof(Vector3)));
        if (t.IsEnum) return Enum.Parse(t, a);
        // Any other type is read as an object name, giving the object itself, its transform, or
        // its component of that type. Find throws if no object has that name.
        var go = Find(a);
        return t == typeof(GameObject) ? go : t == typeof(Transform) ? go.transform : (object)go.GetComponent(t);
    }

    /// <summary>One line with what a screen would show.</summary>
    public static string Status()
    {
        // Each optional entry appears only when its object exists, and entries are joined with two
        // spaces.
        var s = new List<string> { "f" + Time.frameCount, Application.loadedLevelName };
        if (Time.timeScale == 0f) s.Add("paused");
        var player = UnityEngine.Object.FindObjectOfType<PlayerInput>();
        if (player)
        {
            var m = player.GetComponent<MovementStateMachine>();
            s.Add("player " + player.transform.position + " v" + player.rigidbody.velocity + " " + Name(m ? m.currentState : null));
            var se = player.GetComponent<SelfEsteem>();
            if (se) s.Add("esteem " + se.value.ToString("0.#", CultureInfo.InvariantCulture));
        }
        foreach (var e in UnityEngine.Object.FindObjectsOfType<EnemyStateMachine>())
            s.Add(e.name + " " + Name(e.currentState) + " " + e.transform.position);
        if (Camera.main) s.Add("cam " + Camera.main.transform.position + " fov " + Camera.main.fieldOfView.ToString("0.#", CultureInfo.InvariantCulture));
        var timer = UnityEngine.Object.FindObjectOfType<Timer>();
        if (timer) s.Add("timer " + timer.time.ToString("0.0", CultureInfo.InvariantCulture));
        // Only renderers whose material has a texture are listed, named by that texture.
        foreach (var r in UnityEngine.Object.FindObjectsOfType<MeshRenderer>().Where(r => r.sharedMaterial && r.sharedMaterial.mainTexture))
            s.Add(r.sharedMaterial.mainTexture.name + " " + r.transform.position);
        foreach (var c in UnityEngine.Object.FindObjectsOfType<WellFired.USSequencer>().Where(c => c.IsPlaying))
            s.Add("cutscene " + c.name + " " + c.RunningTime.ToString("0.0", CultureInfo.InvariantCulture));
        if (Fader.instance) s.Add("fade " + Fader.instance.widget.alpha.ToString("0.00", CultureInfo.InvariantCulture));
        if (Game.instance)
        {
            var music = Game.instance.GetComponents<AudioSource>();
            s.Add("music " + string.Join("/", music.Select(a => a.volume.ToString("0.00", CultureInfo.InvariantCulture))));
        }
        // Only visible labels with non-empty text are listed.
        var labels = UnityEngine.Object.FindObjectsOfType<UILabel>().Where(l => l.isVisible && !string.IsNullOrEmpty(l.text));
        if (labels.Any()) s.Add("labels [" + string.Join(" | ", labels.Select(l => l.text)) + "]");
        return string.Join("  ", s);
    }

    /// <summary>
    /// Shows "-" when there is no current state.
    /// </summary>
    static string Name(object state) { return state == null ? "-" : state.GetType().Name; }
}
