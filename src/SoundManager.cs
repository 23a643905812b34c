using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the music and the sound effects. Settings writes PlayerPrefs "MusicOn" and "SoundOn"
/// (1 = on, the default).
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;

    [SerializeField] SoundPrefab soundPrefab;
    [SerializeField] AudioSource musicSource;
    [SerializeField] AudioSource sfxSource;

    void Awake()
    {
        Instance = this;
    }

    public void PlayMusic(SFX music)
    {
        musicSource.clip = soundPrefab.GetClip(music);
        musicSource.loop = true;
        if (PlayerPrefs.GetInt("MusicOn", 1) == 1)
        {
            musicSource.Play();
        }
    }

    public void PauseMusic()
    {
        musicSource.Pause();
    }

    // Settings calls this before it saves MusicOn = 1, so MusicOn is not checked here; music that
    // never started (it was off) starts now.
    public void ContinueMusic()
    {
        musicSource.UnPause();
        if (!musicSource.isPlaying)
        {
            musicSource.Play();
        }
    }

    public void ChangeMusic(SFX music, float fadeTime = 0.5f)
    {
        StartCoroutine(WaitAndPlay(music, fadeTime));
    }

    IEnumerator WaitAndPlay(SFX music, float fadeTime)
    {
        yield return new WaitForSeconds(fadeTime);
        PlayMusic(music);
    }

    public void PlaySFX(SFX sfx, float volume = 1)
    {
        if (PlayerPrefs.GetInt("SoundOn", 1) == 1)
        {
            sfxSource.PlayOneShot(soundPrefab.GetClip(sfx), volume);
        }
    }

    public void StopSFX()
    {
        sfxSource.Stop();
    }
}
