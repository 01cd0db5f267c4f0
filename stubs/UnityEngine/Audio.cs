// Stand-in for Unity: AudioClip, AudioSource (plays silently on unscaled time and prints a "♪" line when a sound
// starts) and UnityEngine.Audio.AudioMixer with exposed parameters. Not Unity's code.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        [SerializeField] float m_Length;
        public float length => m_Length;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, m_Length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Pitch = 1f, m_Volume = 1f;
        [SerializeField] bool m_Loop, m_PlayOnAwake = true;
        bool playing;
        double endTime;

        /// <summary>Changing the clip stops the sound, as in Unity.</summary>
        public AudioClip clip { get => m_Clip; set { if (value != m_Clip) playing = false; m_Clip = value; } }
        public float pitch { get => m_Pitch; set => m_Pitch = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        /// <summary>Unity's default is true: the source starts playing whenever it is enabled.</summary>
        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
        public bool isPlaying => playing && m_Clip != null && (m_Loop || Time.unscaledNow < endTime);

        public void Play() => Begin(0f);
        public void PlayDelayed(float delay) => Begin(delay);
        public void Stop() => playing = false;

        void Begin(float delay)
        {
            if (m_Clip == null) return;
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            if (!isPlaying)
                Debug.Log("♪ " + name + ": " + m_Clip.name + (delay > 0f ? " (in " + delay.ToString(CultureInfo.InvariantCulture) + " s)" : ""));
            playing = true;
            endTime = Time.unscaledNow + System.Math.Max(0f, delay) + m_Clip.length / System.Math.Abs(m_Pitch);
        }

        // Unity messages; private, like a game script's.
        void OnEnable() { if (m_PlayOnAwake) Play(); }
        void OnDisable() => playing = false;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        internal readonly Dictionary<string, float> exposed = new Dictionary<string, float>();

        /// <summary>Sets an exposed parameter; false (and nothing set) for any other name.</summary>
        public bool SetFloat(string name, float value)
        {
            if (name == null || !exposed.ContainsKey(name)) return false;
            exposed[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            value = 0f;
            return name != null && exposed.TryGetValue(name, out value);
        }
    }
}

namespace UnityEngine
{
    public static partial class Host
    {
        public static AudioMixer NewMixer(string name, params string[] exposedParameters)
        {
            var mixer = new AudioMixer { name = name };
            foreach (var p in exposedParameters) mixer.exposed[p] = 0f;
            return mixer;
        }
    }
}
