/*
 * Central audio hub reached through the static instance set in Awake, so other scripts call its
 * methods instead of holding AudioSources. Voice-style lines also hand their AudioSource to
 * SpeechVisualizer.newAudioSource before playing, and several first pick a random clip from an
 * alternates array. Background music starts in Start.
 */
using UnityEngine;

public class SoundList : MonoBehaviour
{
    public static SoundList instance;

    public AudioSource notEnoughEnergy;
    public AudioClip[] notEnoughEnergyAlternates;

    public AudioSource waveHasSpawned;
    public AudioClip[] waveHasSpawnedAlternates;

    public AudioSource baseIsAboutToFall;
    public AudioSource baseWasDestroyed;
    public AudioClip[] baseWasDestroyedAlternates;

    public AudioSource victory;
    public AudioClip[] victoryAlternates;

    public AudioSource upgradeSuccessful;

    public AudioSource bulletShot;
    public AudioSource studExplosion;

    public AudioSource laserCharge;
    public AudioSource laserShot;

    public AudioSource aoeShot;

    public AudioSource backgroundMusic;

    public AudioSource newWaveFiveSeconds;

    public AudioSource railStatic;

    public AudioSource assetSold;

    public AudioSource enemyMovement;

    public AudioSource towerBuild;

    public AudioSource railSelect;
    public AudioSource towerSelect;

    public AudioSource uiCursorHover;
    public AudioSource uiCannotDo;

    public AudioSource windowOpen;
    public AudioSource windowClose;
    public AudioSource uiTowerBuild;

    public AudioSource tutorialSound;

    void Awake()
    {
        instance = this;
    }

    private void Start()
    {
      backgroundMusic.Play();
    }

    public void LaserCharge()
    {
        laserCharge.Play();
    }

    public void LaserShot()
    {
        laserShot.Play();
    }

    public void AoEShot()
    {
        aoeShot.Play();
    }

    public void EnemyExplosion()
    {
        // Pitch varies between 0.5 and 1.5 on each call, so repeated explosions sound different.
        studExplosion.pitch = Random.Range(0.5f, 1.5f);
        studExplosion.Play();
    }

    public void BulletShot()
    {
        // A narrower pitch spread, 0.9 to 1.2, for frequent shots.
        bulletShot.pitch = Random.Range(0.9f, 1.2f);
        bulletShot.Play();
    }

    public void RailStatic()
    {
        // Only starts when silent, so repeated calls don't restart it, and looping is forced off
        // each time.
        if (!railStatic.isPlaying)
        {
            railStatic.loop = false;
            railStatic.Play();
        }
    }

    public void EnemyMovement()
    {
        // Same guard: a call while the sound is playing is ignored.
        if (!enemyMovement.isPlaying)
        {
            enemyMovement.Play();
        }
    }

    public void TowerBuild()
    {
        towerBuild.Play();
    }

    public void RailSelect()
    {
        railSelect.Play();
    }

    public void TowerSelect()
    {
        towerSelect.Play();
    }

    public void UICursorHover()
    {
        uiCursorHover.Play();
    }

    public void UICannotDo()
    {
        uiCannotDo.Play();
    }

    public void TutorialSound()
    {
        tutorialSound.Play();
    }

    public void WindowOpen()
    {
        windowOpen.Play();
    }

    public void WindowClose()
    {
        windowClose.Play();
    }

    public void UITowerBuild()
    {
        uiTowerBuild.Play();
    }


    public void PlayNotEnoughEnergy()
    {
        // Random.Range with ints excludes the upper bound, so with 3 alternates the index is 0, 1
        // or 2; an empty array leaves no valid index.
        notEnoughEnergy.clip = notEnoughEnergyAlternates[Random.Range(0, notEnoughEnergyAlternates.Length)];
        // Assigned before Play, so SpeechVisualizer holds this source by the time the line starts.
        SpeechVisualizer.newAudioSource = notEnoughEnergy;
        notEnoughEnergy.Play();
    }

    public void NewWaveHasSpawned()
    {
        // The clip and the visualizer source are set even when the announcement is already
        // playing; only Play is skipped.
        waveHasSpawned.clip = waveHasSpawnedAlternates[Random.Range(0, waveHasSpawnedAlternates.Length)];
        SpeechVisualizer.newAudioSource = waveHasSpawned;
        if (!waveHasSpawned.isPlaying)
        {
            waveHasSpawned.Play();
        }
    }

    public void NewWaveFiveSeconds()
    {
        SpeechVisualizer.newAudioSource = newWaveFiveSeconds;
        if (!newWaveFiveSeconds.isPlaying)
        {
            newWaveFiveSeconds.Play();
        }
    }
    public void BaseIsAboutToFall()
    {
        SpeechVisualizer.newAudioSource = baseIsAboutToFall;
        // Plays even if the line is already playing, which restarts it.
        baseIsAboutToFall.Play();
    }

    public void BaseWasDestroyed()
    {
        baseWasDestroyed.clip = baseWasDestroyedAlternates[Random.Range(0, baseWasDestroyedAlternates.Length)];
        SpeechVisualizer.newAudioSource = baseWasDestroyed;
        baseWasDestroyed.Play();
    }

    public void UpgradeSuccessful()
    {
        // No alternates here: the same clip plays every time.
        SpeechVisualizer.newAudioSource = upgradeSuccessful;
        upgradeSuccessful.Play();
    }

    public void AssetSold()
    {
        SpeechVisualizer.newAudioSource = assetSold;
        assetSold.Play();
    }

    public void Victory()
    {
        // Victory picks one of its alternates the same way as the other voice lines.
        victory.clip = victoryAlternates[Random.Range(0, victoryAlternates.Length)];
        SpeechVisualizer.newAudioSource = victory;
        victory.Play();
    }
}
