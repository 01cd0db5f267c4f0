using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test: its own PlayerPrefs file, the console captured, static game state reset; helpers to drive a scene.</summary>
public abstract class Game : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly StringWriter log = new StringWriter();
    protected readonly string Prefs = Path.GetTempFileName();

    protected Game()
    {
        Console.SetOut(log);
        Host.PrefsPath = Prefs;
        Program.RegisterScenes();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(Prefs);
    }

    protected string Log => log.ToString();

    /// <summary>PlayerPrefs as an earlier run of the game left them in the file.</summary>
    protected void SavedScores(string prefs)
    {
        File.WriteAllText(Prefs, prefs);
        Host.PrefsPath = Prefs;
    }

    /// <summary>A sound that started, as the stand-in prints it.</summary>
    protected bool Played(string source) => Log.Contains("♪ " + source + ":");

    protected static void Load(int scene)
    {
        Host.Reset();
        Host.LoadScene(scene);
    }

    /// <summary>Typed commands, ';' between them, run as the example runs them.</summary>
    protected static void Do(string commands)
    {
        foreach (var c in commands.Split(';')) Program.Run(c.Trim().Split(' '));
    }

    /// <summary>Runs frames until done, at most that many seconds of frames; returns done.</summary>
    protected static bool Until(Func<bool> done, float seconds = 60)
    {
        for (float t = 0; t < seconds && !done() && !Host.QuitRequested; t += Host.FrameTime) Host.Frame(Host.FrameTime);
        return done();
    }

    protected static GameObject O(string name) =>
        Host.AllObjects.Where(g => g.name == name).OrderBy(g => !g.activeInHierarchy).FirstOrDefault();

    protected static T C<T>(string name) => O(name).GetComponent<T>();
    protected static bool Active(string name) => O(name)?.activeInHierarchy == true;
    protected static string Txt(string name) => O(name) is var g && g.GetComponent<UnityEngine.UI.Text>() is var t && t ? t.text : g.GetComponentInChildren<TMP_Text>(true).text;
    protected static string Scenes => string.Join(",", Host.LoadedScenes);
    protected static GameObject[] Tagged(string tag) => GameObject.FindGameObjectsWithTag(tag);
    protected static Node.OccupyState NodeAt(int x, int z) => C<NodeSelect>($"Node ({x},{z})").myOccupyState;
    protected static Color NodeColor(int x, int z) => C<Renderer>($"Node ({x},{z})").material.color;
    protected static Vector3 V(float x, float z) => new Vector3(x, 0, z);
}
