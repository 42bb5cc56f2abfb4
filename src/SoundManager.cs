using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the clips of the sound table on two sources, one for music and one for effects, and
/// follows the user's music and sound settings.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public List<SoundItem> sounds = new List<SoundItem>();
    public AudioSource musicSource;
    public AudioSource soundSource;

    private ISettins _settings;

    public void Initialization(ISettins settings)
    {
        _settings = settings;
        musicSource.mute = !settings.Music;
        soundSource.mute = !settings.Sound;
        settings.eChangeStateMusic += state => musicSource.mute = !state;
        settings.eChangeStateSound += state => soundSource.mute = !state;
    }

    AudioClip GetClip(SoundEnums type)
    {
        SoundItem item = sounds.Find(sound => sound.type == type);
        return item != null ? item.clip : null;
    }

    public void PlaySound(SoundEnums type)
    {
        if (_settings.Sound)
        {
            soundSource.PlayOneShot(GetClip(type));
        }
    }

    public void PlayMusic(SoundEnums type)
    {
        musicSource.clip = GetClip(type);
        musicSource.loop = true;
        musicSource.Play();
    }

    public void StopMusic()
    {
        musicSource.Stop();
    }

    public void StopSound()
    {
        soundSource.Stop();
    }
}
