using UnityEngine;

/// <summary>
/// Plays the sound effects on their channels and switches the music between menu and game.
/// </summary>
public class AudioManager : SingletonBehavior<AudioManager>
{
    [SerializeField]
    private AudioSource _musicSource;
    [SerializeField]
    private AudioSource[] _sfxSources;

    [SerializeField]
    private AudioClip _menuMusic;
    [SerializeField]
    private AudioClip _gameMusic;

    private float _fadeTime;

    public void Play(AudioClip clip, int channel)
    {
        _sfxSources[channel].clip = clip;
        _sfxSources[channel].Play();
    }

    public void PlayMenuMusic(float fadeTime = 0f)
    {
        PlayMusic(_menuMusic, fadeTime);
    }

    public void PlayGameMusic()
    {
        PlayMusic(_gameMusic, 0f);
    }

    private void PlayMusic(AudioClip clip, float fadeTime)
    {
        Debug.Log("AudioManager::PlayMusic(" + clip.name + ")");

        _fadeTime = fadeTime;
        _musicSource.volume = (fadeTime > 0f) ? 0f : 1f;
        _musicSource.clip = clip;
        _musicSource.Play();
    }

    /// <summary>
    /// Fades the music in over the fade time it was started with.
    /// </summary>
    private void Update()
    {
        if (_musicSource.volume < 1f)
        {
            _musicSource.volume = Mathf.Min(1f, _musicSource.volume + Time.deltaTime / _fadeTime);
        }
    }
}
