using UnityEngine;

/// <summary>
/// Holds the voice line source that SoundList points it at before playing.
/// </summary>
public class SpeechVisualizer : MonoBehaviour
{
    public static AudioSource newAudioSource;
}
