using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds: the music on one source, voices and other common sounds one at a time
/// on another, and sound effects on as many sources as play at once. Sounds load from
/// Resources/Sound/&lt;name&gt; ("effect/...", "voice/..."), songs from Resources/Music/&lt;file&gt;.
/// </summary>
public class AudioManager : SingletonBehaviour<AudioManager>
{
    const string SoundFolder = "Sound/";
    const string MusicFolder = "Music/";
    /// <summary>
    /// The share of its volume the music keeps while a sound that asks for it plays.
    /// </summary>
    const float DuckedScale = 0.3f;

    /// <summary>
    /// The player's music volume, 0 to 1.
    /// </summary>
    public float BgVolume = 1f;
    /// <summary>
    /// The player's sound volume, 0 to 1.
    /// </summary>
    public float SeVolume = 1f;

    /// <summary>
    /// A sound being played: its source, and whether it keeps the music lowered.
    /// </summary>
    class Playing
    {
        public AudioSource source;
        public bool ducking;
        public Coroutine routine;
    }

    AudioSource m_BGSource;
    AudioSource m_CommonSource;
    Playing m_Common;
    readonly List<AudioSource> m_EffectSources = new List<AudioSource>();
    readonly List<Playing> m_Playing = new List<Playing>();
    float m_BGScale = 1f;
    float m_SEScale = 1f;
    int m_Ducking;

    AudioSource BGSource
    {
        get
        {
            if (m_BGSource == null)
            {
                m_BGSource = gameObject.AddComponent<AudioSource>();
            }
            return m_BGSource;
        }
    }

    AudioSource CommonSource
    {
        get
        {
            if (m_CommonSource == null)
            {
                m_CommonSource = gameObject.AddComponent<AudioSource>();
            }
            return m_CommonSource;
        }
    }

    /// <summary>
    /// The song's clip, for PlayBG.
    /// </summary>
    public AudioClip LoadBG(string fileName)
    {
        AudioClip clip = Resources.Load<AudioClip>(MusicFolder + fileName);
        if (clip == null)
        {
            sdolib.DebugerLog.LogWarning("Music not found: " + fileName);
        }
        return clip;
    }

    /// <summary>
    /// Plays the clip as the music, in place of the music playing.
    /// </summary>
    public void PlayBG(AudioClip clip, bool loop)
    {
        AudioSource source = BGSource;
        source.Stop();
        if (clip == null)
        {
            return;
        }
        source.clip = clip;
        source.loop = loop;
        ApplyBGVolume();
        source.Play();
    }

    public void StopBG()
    {
        BGSource.Stop();
    }

    /// <summary>
    /// Lowers the music to the share of the player's volume, until ResetBGVolume.
    /// </summary>
    public void ReduceBGVolume(float scale)
    {
        m_BGScale = Mathf.Clamp01(scale);
        ApplyBGVolume();
    }

    public void ResetBGVolume()
    {
        m_BGScale = 1f;
        ApplyBGVolume();
    }

    /// <summary>
    /// Lowers the sounds to the share of the player's volume, until ResetSEVolume.
    /// </summary>
    public void ReduceSEVolume(float scale)
    {
        m_SEScale = Mathf.Clamp01(scale);
        ApplySEVolume();
    }

    public void ResetSEVolume()
    {
        m_SEScale = 1f;
        ApplySEVolume();
    }

    /// <summary>
    /// Plays a sound effect after the delay (seconds), on a source of its own. With reduceBG the
    /// music is lowered while it plays; onFinish is called when it has played (at once when the
    /// sound is missing; never for a looping sound).
    /// </summary>
    public void Play(string name, float delay = 0f, bool loop = false, bool reduceBG = false, Action onFinish = null)
    {
        AudioClip clip = LoadSound(name);
        if (clip == null)
        {
            if (onFinish != null)
            {
                onFinish();
            }
            return;
        }
        Playing playing = new Playing();
        playing.source = GetFreeEffectSource();
        m_Playing.Add(playing);
        playing.routine = StartCoroutine(PlayRoutine(playing, clip, delay, loop, reduceBG, onFinish));
    }

    /// <summary>
    /// Plays a voice or other common sound, stopping the one playing before. With reduceBG the music
    /// is lowered while it plays; onFinish is called when it has played.
    /// </summary>
    public void PlayCommonSoundEffect(string name, bool reduceBG = false, Action onFinish = null)
    {
        StopCommon();
        AudioClip clip = LoadSound(name);
        if (clip == null)
        {
            if (onFinish != null)
            {
                onFinish();
            }
            return;
        }
        m_Common = new Playing();
        m_Common.source = CommonSource;
        m_Playing.Add(m_Common);
        m_Common.routine = StartCoroutine(PlayRoutine(m_Common, clip, 0f, false, reduceBG, onFinish));
    }

    public bool IsCommonSoundPlaying()
    {
        return m_CommonSource != null && m_CommonSource.isPlaying;
    }

    AudioClip LoadSound(string name)
    {
        AudioClip clip = Resources.Load<AudioClip>(SoundFolder + name);
        if (clip == null)
        {
            sdolib.DebugerLog.LogWarning("Sound not found: " + name);
        }
        return clip;
    }

    AudioSource GetFreeEffectSource()
    {
        foreach (AudioSource source in m_EffectSources)
        {
            if (!source.isPlaying && m_Playing.Find(p => p.source == source) == null)
            {
                return source;
            }
        }
        AudioSource added = gameObject.AddComponent<AudioSource>();
        m_EffectSources.Add(added);
        return added;
    }

    IEnumerator PlayRoutine(Playing playing, AudioClip clip, float delay, bool loop, bool reduceBG, Action onFinish)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }
        AudioSource source = playing.source;
        source.clip = clip;
        source.loop = loop;
        source.volume = SeVolume * m_SEScale;
        source.Play();
        if (reduceBG)
        {
            playing.ducking = true;
            m_Ducking++;
            ApplyBGVolume();
        }
        if (loop)
        {
            yield break;
        }
        yield return new WaitForSeconds(clip.length);
        source.Stop();
        Finish(playing);
        if (onFinish != null)
        {
            onFinish();
        }
    }

    void StopCommon()
    {
        if (m_Common == null)
        {
            return;
        }
        if (m_Common.routine != null)
        {
            StopCoroutine(m_Common.routine);
        }
        m_Common.source.Stop();
        Finish(m_Common);
    }

    void Finish(Playing playing)
    {
        m_Playing.Remove(playing);
        if (m_Common == playing)
        {
            m_Common = null;
        }
        if (playing.ducking)
        {
            playing.ducking = false;
            m_Ducking--;
            ApplyBGVolume();
        }
    }

    void ApplyBGVolume()
    {
        if (m_BGSource != null)
        {
            m_BGSource.volume = BgVolume * m_BGScale * (m_Ducking > 0 ? DuckedScale : 1f);
        }
    }

    void ApplySEVolume()
    {
        foreach (Playing playing in m_Playing)
        {
            playing.source.volume = SeVolume * m_SEScale;
        }
    }
}
