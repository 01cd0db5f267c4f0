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
            int number = i;
            Host.AddScene(i, "Level_0" + i, () => Level.Build(number));
        }
        Host.AddScene(8, "Level1Concept", Menu.Concept);
    }

    public static void Main(string[] args)
    {
        RegisterScenes();
        Host.LoadScene(args.Length > 0 ? int.Parse(args[0]) : 0);
        bool echo = System.Console.IsInputRedirected;
        string line;
        while (!Host.QuitRequested && (line = System.Console.ReadLine()) != null)
        {
            line = line.Split('#')[0].Trim();
            if (line.Length == 0) continue;
            if (echo) System.Console.WriteLine("> " + line);
            if (line == "quit") break;
            try { Run(line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries)); }
            catch (System.Exception e) when (e is System.FormatException || e is System.ArgumentException || e is System.IndexOutOfRangeException)
            {
                System.Console.WriteLine("? " + e.Message + " (commands: wait S, key NAME [S], move X Z, click X Z [BUTTON], press NAME [VALUE], show [NAME], quit)");
            }
        }
        Build.Materials.Dispose();
    }

    static System.Collections.Generic.IEnumerable<Transform> children(this Transform t) => t.Cast<Transform>();

    static float F(string s) => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);

    public static void Run(string[] c)
    {
        switch (c[0])
        {
            case "wait":
                Host.Run(F(c[1]));
                break;
            case "key":
                var key = (KeyCode)System.Enum.Parse(typeof(KeyCode), c[1], true);
                Host.SetKey(key, true);
                if (c.Length > 2) Host.Run(F(c[2])); else Host.Frame(Host.FrameTime);
                Host.SetKey(key, false);
                break;
            case "move":
                Host.SetMouse(F(c[1]), F(c[2]));
                Host.Frame(Host.FrameTime);
                break;
            case "click":
                Host.SetMouse(F(c[1]), F(c[2]));
                var button = KeyCode.Mouse0 + (c.Length > 3 ? int.Parse(c[3]) : 0);
                Host.SetKey(button, true);
                Host.Frame(Host.FrameTime);
                Host.SetKey(button, false);
                break;
            case "press":
                // Object names may hold spaces; a last word that is a number is the Slider's value.
                float? value = c.Length > 2 && float.TryParse(c[^1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var v) ? v : null;
                var refused = Host.Press(string.Join(" ", c[1..(value.HasValue ? ^1 : ^0)]), value);
                if (refused != null) System.Console.WriteLine("! " + refused);
                Host.Frame(Host.FrameTime);
                break;
            case "show":
                System.Console.WriteLine(c.Length > 1 ? ShowObject(string.Join(" ", c[1..])) : Show());
                break;
            default:
                throw new System.ArgumentException("unknown command '" + c[0] + "'");
        }
    }

    /// <summary>The loaded scenes, timeScale and every visible text.</summary>
    public static string Show()
    {
        var lines = new System.Collections.Generic.List<string>
        {
            "scenes: " + string.Join(", ", Host.LoadedScenes) + "   timeScale: " + Time.timeScale.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture),
        };
        foreach (var go in Host.AllObjects.Where(g => g.activeInHierarchy))
        {
            var text = TextOf(go);
            if (text != null) lines.Add("  " + go.name + ": " + text.Replace("\n", " | "));
        }
        return string.Join("\n", lines);
    }

    static string TextOf(GameObject go) =>
        go.GetComponent<Text>() is Text t && t.enabled ? t.text
        : go.GetComponent<TMP_Text>() is TMP_Text m && m.enabled ? m.text
        : go.GetComponent<TextMesh>()?.text;

    /// <summary>One object's state: where it is, and the plain values of each of its components.</summary>
    public static string ShowObject(string name)
    {
        var go = Host.AllObjects.FirstOrDefault(g => g.name == name && g.activeInHierarchy) ?? Host.AllObjects.FirstOrDefault(g => g.name == name);
        if (go == null) return "no object named " + name;
        var lines = new System.Collections.Generic.List<string>
        {
            go.name + (go.activeInHierarchy ? "" : " (inactive)") + " at " + go.transform.position + (go.transform.rotation == Quaternion.identity ? "" : " rotation " + go.transform.eulerAngles) + " tag " + go.tag
                + " children: " + string.Join(", ", go.transform.children().Select(t => t.name + (t.gameObject.activeSelf ? "" : " (inactive)"))),
        };
        foreach (var c in go.GetComponents<Component>().Where(c => !(c is Transform)))
        {
            var values = c.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly)
                .Select(f => (f.Name, v: f.GetValue(c)))
                .Concat(c.GetType().GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly)
                    .Where(p => p.GetIndexParameters().Length == 0 && p.CanRead).Select(p => (p.Name, v: p.GetValue(c))))
                .Where(p => p.v is float || p.v is int || p.v is bool || p.v is string || p.v is System.Enum || p.v is Vector3 || p.v is Color)
                .Select(p => p.Name + "=" + (p.v is float f ? f.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture) : p.v));
            string extra = c is Animator a ? " state=" + Host.State(a) + " triggers=" + string.Join(",", Host.Triggers(a).Distinct())
                : c is Renderer r ? " color=" + r.sharedMaterial?.color
                : c is Image img ? " color=" + img.color
                : c is ParticleSystem ps ? " plays=" + Host.Plays(ps)
                : "";
            lines.Add("  " + c.GetType().Name + ": " + string.Join(" ", values) + extra);
        }
        return string.Join("\n", lines);
    }
}
