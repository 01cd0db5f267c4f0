/*
 * Registers nine scenes with Host by build index (main menu at 0, seven levels, a concept scene at
 * 8), then loads the scene given by the first argument, or scene 0 if there is none. It then reads
 * commands from standard input until the input ends, a quit line arrives or Host.QuitRequested is
 * set. Each line is cut at '#', trimmed, split on spaces and handed to Run, which turns it into
 * Host calls for time, keys, mouse and UI presses, or prints state through Show and ShowObject.
 * Bad input raising one of three exception types is printed with a command list and the loop goes
 * on; Build.Materials is disposed once the loop ends.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: registers the game's scenes in build order, loads the main menu and runs the frame loop on typed
/// commands (see README.md). The engine's part is played by the stand-in in stubs/UnityEngine.
/// </summary>
public static class Program
{
    public static void RegisterScenes()
    {
        Host.AddShader(Build.PlainShader);
        Host.AddScene(0, "MainMenu", Menu.Build);
        for (int i = 1; i <= 7; i++)
        {
            // A fresh local per pass gives each lambda its own number; capturing i itself would
            // hand every level scene the value i has after the loop, 8.
            int number = i;
            // "Level_0" + i gives Level_01 to Level_07; the single zero pad holds only because i
            // stays below 10.
            Host.AddScene(i, "Level_0" + i, () => Level.Build(number));
        }
        Host.AddScene(8, "Level1Concept", Menu.Concept);
    }

    public static void Main(string[] args)
    {
        RegisterScenes();
        // The first argument picks the start scene by build index, e.g. 3 loads Level_03.
        Host.LoadScene(args.Length > 0 ? int.Parse(args[0]) : 0);
        // With redirected input the commands are not shown on the console, so each one is echoed
        // to keep the transcript readable.
        bool echo = System.Console.IsInputRedirected;
        string line;
        while (!Host.QuitRequested && (line = System.Console.ReadLine()) != null)
        {
            // Text from the first '#' on is a comment, e.g. "wait 2 # settle" becomes "wait 2".
            line = line.Split('#')[0].Trim();
            if (line.Length == 0) continue;
            if (echo) System.Console.WriteLine("> " + line);
            if (line == "quit") break;
            // RemoveEmptyEntries keeps repeated spaces from making empty arguments. A missing
            // argument raises IndexOutOfRangeException, a bad number FormatException, and an
            // unknown key name or command ArgumentException; any other exception type is not
            // caught here.
            try { Run(line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries)); }
            catch (System.Exception e) when (e is System.FormatException || e is System.ArgumentException || e is System.IndexOutOfRangeException)
            {
                System.Console.WriteLine("? " + e.Message + " (commands: wait S, key NAME [S], move X Z, click X Z [BUTTON], press NAME [VALUE], show [NAME], quit)");
            }
        }
        Build.Materials.Dispose();
    }

    /// <summary>
    /// Transform enumerates its children, so Cast turns it into a sequence usable with LINQ.
    /// </summary>
    static System.Collections.Generic.IEnumerable<Transform> children(this Transform t) => t.Cast<Transform>();

    /// <summary>
    /// The invariant culture makes "0.5" parse the same on every system locale.
    /// </summary>
    static float F(string s) => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);

    public static void Run(string[] c)
    {
        switch (c[0])
        {
            case "wait":
                Host.Run(F(c[1]));
                break;
            // Without a duration the key is tapped; with one it is held down across Host.Run and
            // then released.
            case "key":
                // The ignoreCase argument lets "space" match KeyCode.Space.
                var key = (KeyCode)System.Enum.Parse(typeof(KeyCode), c[1], true);
                if (c.Length < 3) { Host.Tap(key); break; }
                Host.SetKey(key, true);
                Host.Run(F(c[2]));
                Host.SetKey(key, false);
                break;
            case "move":
                Host.SetMouse(F(c[1]), F(c[2]));
                Host.Frame(Host.FrameTime);
                break;
            case "click":
                Host.SetMouse(F(c[1]), F(c[2]));
                // Unity's mouse KeyCodes are consecutive, so "click 4 2 1" taps Mouse1.
                Host.Tap(KeyCode.Mouse0 + (c.Length > 3 ? int.Parse(c[3]) : 0));
                break;
            case "press":
                // Object names may hold spaces; a last word that is a number is the Slider's value.
                float? value = c.Length > 2 && float.TryParse(c[^1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var v) ? v : null;
                // "press Volume Slider 0.5" drops the last word and presses "Volume Slider" with
                // 0.5, while "press Play" keeps ^0 and passes null. With three or more words, a
                // final word that parses as a number is always taken as the value.
                var refused = Host.Press(string.Join(" ", c[1..(value.HasValue ? ^1 : ^0)]), value);
                // Host.Press returns null when the press is accepted; any other text is printed
                // after "!".
                if (refused != null) System.Console.WriteLine("! " + refused);
                Host.Frame(Host.FrameTime);
                break;
            case "show":
                // The remaining words are joined back together, so names with spaces work.
                System.Console.WriteLine(c.Length > 1 ? ShowObject(string.Join(" ", c[1..])) : Show());
                break;
            default:
                throw new System.ArgumentException("unknown command '" + c[0] + "'");
        }
    }

    /// <summary>The loaded scenes, timeScale and every visible text.</summary>
    public static string Show()
    {
        // Host.LoadedScenes and timeScale go on the first line, with at most two decimals, e.g.
        // 0.5 prints as "0.5" and 1 as "1".
        var lines = new System.Collections.Generic.List<string>
        {
            "scenes: " + string.Join(", ", Host.LoadedScenes) + "   timeScale: " + Time.timeScale.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture),
        };
        foreach (var go in Host.AllObjects.Where(g => g.activeInHierarchy))
        {
            var text = TextOf(go);
            // Line breaks become " | " so each text stays on one output line.
            if (text != null) lines.Add("  " + go.name + ": " + text.Replace("\n", " | "));
        }
        return string.Join("\n", lines);
    }

    /// <summary>
    /// An enabled Text wins, then an enabled TMP_Text, then a TextMesh whatever its state; null
    /// means the object is left out of Show.
    /// </summary>
    static string TextOf(GameObject go) =>
        go.GetComponent<Text>() is Text t && t.enabled ? t.text
        : go.GetComponent<TMP_Text>() is TMP_Text m && m.enabled ? m.text
        : go.GetComponent<TextMesh>()?.text;

    /// <summary>One object's state: where it is and how it is turned, and the plain values (object references by name) of each of its components, with a renderer's material values other than 0.</summary>
    public static string ShowObject(string name)
    {
        // An active object with the name is preferred over an inactive one; among equals, the
        // first in Host.AllObjects wins.
        var go = Host.AllObjects.FirstOrDefault(g => g.name == name && g.activeInHierarchy) ?? Host.AllObjects.FirstOrDefault(g => g.name == name);
        if (go == null) return "no object named " + name;
        var lines = new System.Collections.Generic.List<string>
        {
            go.name + (go.activeInHierarchy ? "" : " (inactive)") + " at " + go.transform.position + " rot " + go.transform.eulerAngles + " tag " + go.tag
                + " children: " + string.Join(", ", go.transform.children().Select(t => t.name + (t.gameObject.activeSelf ? "" : " (inactive)"))),
        };
        // DeclaredOnly is needed because each type in the chain is queried on its own; without it,
        // inherited members would be listed once per type.
        const System.Reflection.BindingFlags own = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly;
        string num(float f) => f.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture);
        // Transform is skipped because its position, rotation and children are already on the
        // header line.
        foreach (var c in go.GetComponents<Component>().Where(c => !(c is Transform)))
        {
            // Its own members and those of its bases below Component, Behaviour and MonoBehaviour;
            // an object reference by name, but never Renderer.material, whose getter makes a copy.
            var types = new System.Collections.Generic.List<System.Type>();
            // Walks up from the component's own type and stops at the first of MonoBehaviour,
            // Behaviour or Component, so a game script lists only its own members.
            for (var t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) types.Add(t);
            // Indexers and write-only properties are dropped because GetValue cannot read them
            // without arguments. Only plain values are kept, and object references only while they
            // test non-null under Unity's overloaded comparison.
            var values = types.SelectMany(t => t.GetFields(own).Select(f => (f.Name, v: f.GetValue(c)))
                .Concat(t.GetProperties(own).Where(p => p.GetIndexParameters().Length == 0 && p.CanRead && !(c is Renderer && p.Name == "material"))
                    .Select(p => (p.Name, v: p.GetValue(c)))))
                .Where(p => p.v is float || p.v is int || p.v is bool || p.v is string || p.v is System.Enum || p.v is Vector3 || p.v is Color || p.v is Object o && o != null)
                .Select(p => p.Name + "=" + (p.v is float f ? num(f) : p.v is Object o ? o.name : p.v is string t ? t.Replace("\n", " | ") : p.v));
            var m = (c as Renderer)?.sharedMaterial;
            // The first matching case adds extra state: an Animator's state and distinct triggers,
            // a Renderer's colour and listed non-zero floats, particle plays, or the mixer Volume
            // ("?" if it is not exposed), quality name and fullscreen.
            string extra = c is Animator a ? " state=" + Host.State(a) + " triggers=" + string.Join(",", Host.Triggers(a).Distinct())
                : m != null ? " color=" + m.color + string.Concat(new[] { "_height", "_EdgeSpread", "_Power", "_MotionAmount", "_DissolveAmount" }.Where(n => m.GetFloat(n) != 0).Select(n => " " + n + "=" + num(m.GetFloat(n))))
                : c is ParticleSystem ps ? " plays=" + Host.Plays(ps)
                : c is SettingsMenu s ? " Volume=" + (s.audioMixer.GetFloat("Volume", out var vol) ? num(vol) : "?") + " quality=" + QualitySettings.names[QualitySettings.GetQualityLevel()] + " fullScreen=" + Screen.fullScreen
                : "";
            // A disabled Behaviour is marked, but its values are still listed.
            lines.Add("  " + c.GetType().Name + (c is Behaviour b && !b.enabled ? " (disabled)" : "") + ": " + string.Join(" ", values) + extra);
        }
        return string.Join("\n", lines);
    }
}
