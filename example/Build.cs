/*
 * Creates scene objects and their components from code, and returns each component it makes so
 * callers can keep setting it up or bind its methods to UI events. Obj is the base the other
 * helpers build on: it names, parents, places and activates an object, and each helper then adds
 * one component and sets a few of its fields. Sounds fills a SoundList by reflection over its
 * public instance fields. Loader assembles a loading screen whose child order comes from the order
 * the children are created in. The static Materials factory is shared state that Art reads.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

/// <summary>
/// Helpers that build scene objects in code, the way the editor would have saved them. Art is a blank
/// placeholder: every renderer gets the one plain material that the MaterialFactory makes.
/// </summary>
public static class Build
{
    /// <summary>
    /// Static and created once with the class; Art asks it for PlainShader for each renderer it
    /// adds.
    /// </summary>
    public static readonly MaterialFactory Materials = new MaterialFactory();
    public const string PlainShader = "Standard";

    /// <summary>
    /// SetParent with worldPositionStays false keeps the new object's local values, so x, y and z
    /// are offsets from the parent, or world coordinates when there is no parent. The active flag
    /// is applied last, so an object made with active false is already inactive when components are
    /// added, and those components do not run Awake until it is activated.
    /// </summary>
    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, string tag = "Untagged", bool active = true)
    {
        var go = new GameObject(name) { tag = tag };
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// On an active object AddComponent has already run the component's Awake and OnEnable before
    /// init is called, so values set in init are in place only from Start on. On an inactive object
    /// they are set before Awake.
    /// </summary>
    public static T Add<T>(GameObject go, System.Action<T> init = null) where T : Component
    {
        var c = go.AddComponent<T>();
        init?.Invoke(c);
        return c;
    }

    /// <summary>Sets a serialized private field, as the inspector does.</summary>
    public static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(target, value);

    public static MeshRenderer Art(GameObject go)
    {
        var r = go.AddComponent<MeshRenderer>();
        r.sharedMaterial = Materials.Get(PlainShader);
        return r;
    }

    /// <summary>
    /// Only the vertical centre can be offset: with sy 1 and cy 0.5, the box's bottom sits at the
    /// object's origin, as the tower wagons use it.
    /// </summary>
    public static BoxCollider Box(GameObject go, float sx, float sy, float sz, bool trigger = false, float cy = 0)
    {
        var b = go.AddComponent<BoxCollider>();
        b.size = new Vector3(sx, sy, sz);
        b.center = new Vector3(0, cy, 0);
        b.isTrigger = trigger;
        return b;
    }

    /// <summary>
    /// Gravity is the opposite of kinematic: the default kinematic body has none, and a dynamic one
    /// falls. Callers that want a dynamic body without gravity turn it off afterwards.
    /// </summary>
    public static Rigidbody Body(GameObject go, bool kinematic = true)
    {
        var rb = go.AddComponent<Rigidbody>();
        rb.isKinematic = kinematic;
        rb.useGravity = !kinematic;
        return rb;
    }

    public static Text Label(string name, Transform parent, string text, string tag = "Untagged")
    {
        var t = Obj(name, parent, tag: tag).AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static TextMeshProUGUI Tmp(string name, Transform parent, string text = "")
    {
        var t = Obj(name, parent).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// UnityEvent invokes listeners in the order they were added, so the first action passed runs
    /// first. With no actions the button has no listener until a caller adds one.
    /// </summary>
    public static Button Btn(string name, Transform parent, params UnityAction[] onClick)
    {
        var go = Obj(name, parent);
        go.AddComponent<Image>();
        var b = go.AddComponent<Button>();
        foreach (var a in onClick) b.onClick.AddListener(a);
        return b;
    }

    /// <summary>
    /// Min and max are set before value because the Slider clamps value to its current range: a 0
    /// to 2 slider given 2 before maxValue would be clamped to 1. The listener is attached after
    /// the initial value, so that assignment does not call it.
    /// </summary>
    public static Slider SliderObj(string name, Transform parent, float min, float max, float value, UnityAction<float> onChange = null)
    {
        var s = Obj(name, parent).AddComponent<Slider>();
        s.minValue = min;
        s.maxValue = max;
        s.value = value;
        if (onChange != null) s.onValueChanged.AddListener(onChange);
        return s;
    }

    public static ParticleSystem Particles(string name, Transform parent) => Obj(name, parent).AddComponent<ParticleSystem>();

    /// <summary>
    /// Mono at 44100 Hz, so the sample count is seconds × 44100, truncated: 1.5 s gives 66150
    /// samples and 3 s gives 132300.
    /// </summary>
    public static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    public static AudioSource Source(string name, Transform parent, float seconds, bool loop = false)
    {
        var s = Obj(name, parent).AddComponent<AudioSource>();
        s.clip = Clip(name, seconds);
        s.loop = loop;
        s.playOnAwake = false;
        return s;
    }

    /// <summary>SoundList with one source (and clip) per sound, and two alternates per list of clips.</summary>
    public static SoundList Sounds(Transform parent)
    {
        var go = Obj("Sounds", parent);
        var list = go.AddComponent<SoundList>();
        // The SpeechVisualizer object sits under parent beside Sounds, not inside it.
        Obj("SpeechVisualizer", parent).AddComponent<SpeechVisualizer>();
        // GetFields with no flags returns only public fields, static and instance, so the filter
        // leaves the public instance fields. Fields of any type other than AudioSource or
        // AudioClip[] stay unset.
        foreach (var f in typeof(SoundList).GetFields().Where(f => !f.IsStatic))
        {
            if (f.FieldType == typeof(AudioSource))
                f.SetValue(list, Source(f.Name, go.transform, f.Name == "railStatic" ? 3f : 1.5f, f.Name == "backgroundMusic"));
            else if (f.FieldType == typeof(AudioClip[]))
                f.SetValue(list, new[] { Clip(f.Name + "_1", 2f), Clip(f.Name + "_2", 2f) });
        }
        return list;
    }

    public static Camera MainCamera(float x, float y, float z)
    {
        var cam = Obj("Main Camera", null, x, y, z, "MainCamera");
        // A 90° pitch about x turns the camera's forward from +z to -y, so it looks straight down
        // and shows world x and z as screen x and y.
        cam.transform.rotation = Quaternion.Euler(90, 0, 0);
        return cam.AddComponent<Camera>();
    }

    /// <summary>
    /// LevelLoader with its loading screen: child 0 a random background, 1 the progress bar (its child 2 the "%"
    /// text), 2 a random tip, 3 "press any key" and 4 the BlendOut animator.
    /// </summary>
    public static LevelLoader Loader(Transform canvas)
    {
        // The screen starts hidden and is handed to the LevelLoader. Children are appended in
        // creation order, so the child numbers in the summary depend on this sequence, and
        // inserting an object earlier shifts them.
        var screen = Obj("LoadingScreen", canvas, active: false);
        var background = Obj("LoadingBackground", screen.transform);
        Obj("Image", background.transform).AddComponent<Image>();
        Add<RandomBackground>(background, b => b.sprite = new[] { Host.NewSprite("Nebula"), Host.NewSprite("Planet"), Host.NewSprite("Stars") });
        var slider = SliderObj("ProgressBar", screen.transform, 0, 1, 0);
        Obj("Background", slider.transform).AddComponent<Image>();
        Obj("Fill Area", slider.transform).AddComponent<Image>();
        Tmp("ProgressText", slider.transform, "0 %");
        var tip = Tmp("Tip", screen.transform);
        Add<RandomTooltips>(tip.gameObject, r => r.tips = new[] { "Tip: towers on rails can be moved to any free node.", "Tip: the shock tower slows every enemy in its range.", "Tip: a sold tower gives back half of its cost." });
        Label("PressAnyKey", screen.transform, "Press any key to continue").gameObject.SetActive(false);
        var blend = Obj("BlendOut", screen.transform).AddComponent<Animator>();
        Host.AddState(blend, "Idle", 1f);
        Host.AddState(blend, "BlendOut", 1.2f);
        Host.AddTransition(blend, "Any", "BlendOut", "BlendOut");
        // The loader sits on the canvas beside the screen, not under it, so hiding the screen does
        // not deactivate the loader.
        var loader = Obj("LevelLoader", canvas).AddComponent<LevelLoader>();
        loader.loadingScreen = screen;
        loader.slider = slider;
        return loader;
    }
}
