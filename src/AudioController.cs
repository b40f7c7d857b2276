/*
 * Plays looping background music on one AudioSource and short effects through a pool of up to ten
 * AudioSources, all added to the AudioListener's GameObject. The first instance becomes a
 * persistent singleton and starts the music in Awake. Effect volume goes through the global
 * AudioListener volume. The music source ignores that volume and has its own setter. Both setters
 * raise the slider value to the power e.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[DisallowMultipleComponent]
[RequireComponent(typeof(AudioListener))]
public class AudioController : MonoBehaviour
{
    public static AudioController Instance;
    AudioListener _audioListener;
    AudioSource _backgroundMusicAudioSource;

    /// <summary>
    /// Pool of effect sources that grows lazily in PlayOneShotSoundEffect and is never emptied.
    /// </summary>
    readonly List<AudioSource> _soundEffectsAudioSourceList = new List<AudioSource>();
    [SerializeField]
    AudioClip _backgroundMusic;
    [SerializeField]
    AudioClip _buttonClickSoundEffect;
    [SerializeField]
    AudioClip _letsrockSoundEffect;
    [SerializeField]
    AudioClip _DamageSoundEffect;
    [SerializeField]
    AudioClip _GermDieSoundEffect;
    [SerializeField]
    AudioClip _explosion1SoundEffect;
    [SerializeField]
    AudioClip _explosion2SoundEffect;
    [SerializeField]
    AudioClip _explosion3SoundEffect;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        _audioListener = GetComponent<AudioListener>();
        _backgroundMusicAudioSource = _audioListener.gameObject.AddComponent<AudioSource>();

        // The source was just added and has no clip yet, so this check passes and the music starts
        // on the first Awake.
        if (!IsBackgroundMusicPlaying())
        {
            PlayBackgroundMusic();
        }
    }

    void Start()
    {

    }

    public void ExplosionSoundEffect()
    {
        // The integer overload excludes the upper bound, so n is 0, 1 or 2 and each explosion clip
        // is equally likely.
        int n = UnityEngine.Random.Range(0, 3);
        if (n == 0)
        {            
            PlayOneShotSoundEffect(_explosion1SoundEffect);
        }
        else if (n == 1)
        {
            PlayOneShotSoundEffect(_explosion2SoundEffect);
        }
        else
        {
            PlayOneShotSoundEffect(_explosion3SoundEffect);
        }
    }

    public void PlayBackgroundMusic()
    {
        PlayMusic(_backgroundMusic);
    }

    public void PlayButtonClickSoundEffect()
    {
        PlayOneShotSoundEffect(_buttonClickSoundEffect);
    }
    public void PlayDamage()
    {
        PlayOneShotSoundEffect(_DamageSoundEffect);
    }
    public void PlayLetsRock()
    {
        PlayOneShotSoundEffect(_letsrockSoundEffect);
    }
    public void PlayGermDie()
    {
        PlayOneShotSoundEffect(_GermDieSoundEffect);
    }

    public void SetBackgroundMusicVolume(float volume)
    {
        // ignoreListenerVolume is only set by PlayMusic, so this call has no effect until the
        // music has started.
        if (_backgroundMusicAudioSource.ignoreListenerVolume)
        {
            // Raising to e steepens the curve at the low end: for example, 0.5 becomes about 0.15,
            // while 1 stays 1.
            float adjustedVolume = (float)Math.Pow(volume, Math.E);
            _backgroundMusicAudioSource.volume = adjustedVolume;
        }
    }

    public void SetSoundEffectsVolume(float volume)
    {
        float adjustedVolume = (float)Math.Pow(volume, Math.E);
        // AudioListener.volume is global, so this scales every source except the music source,
        // which ignores listener volume.
        AudioListener.volume = adjustedVolume;
    }

    public bool IsBackgroundMusicPlaying()
    {
        if (_backgroundMusicAudioSource.isPlaying)
        {
            return true;
        }

        return false;
    }

    void PlayMusic(AudioClip playAudioClip)
    {
        if (!_backgroundMusicAudioSource.isPlaying)
        {
            _backgroundMusicAudioSource.rolloffMode = AudioRolloffMode.Linear;
            _backgroundMusicAudioSource.loop = true;
            _backgroundMusicAudioSource.clip = playAudioClip;
            _backgroundMusicAudioSource.ignoreListenerVolume = true;
            _backgroundMusicAudioSource.playOnAwake = false;
            _backgroundMusicAudioSource.Play();
        }
    }

    void PlayOneShotSoundEffect(AudioClip playAudioClip)
    {
        bool isSoundEffectAudioSourceAvailable = false;

        // Reuses the first source that is not playing.
        if (_soundEffectsAudioSourceList.Count > 0)
        {
            for (int i = 0; i < _soundEffectsAudioSourceList.Count; i++)
            {
                if (!_soundEffectsAudioSourceList[i].isPlaying)
                {
                    _soundEffectsAudioSourceList[i].PlayOneShot(playAudioClip);
                    isSoundEffectAudioSourceAvailable = true;
                    break;
                }
            }
        }

        // A new source is added only while fewer than ten exist; if ten exist and all are playing,
        // the clip is dropped.
        if (!isSoundEffectAudioSourceAvailable && _soundEffectsAudioSourceList.Count < 10)
        {          
            AudioSource audioSource = _audioListener.gameObject.AddComponent<AudioSource>();
            audioSource.rolloffMode = AudioRolloffMode.Linear;
            audioSource.playOnAwake = false;
            audioSource.PlayOneShot(playAudioClip);            
            _soundEffectsAudioSourceList.Add(audioSource);
        }
    }
}
