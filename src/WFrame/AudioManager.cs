using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds: one-shot effects, named tracks (music, voices) by resource path and the
/// background music. Lives on its own object kept across scene loads.
/// </summary>
public class AudioManager : MonoBehaviour {
    private static AudioManager s_Instance;

    /// <summary> The manager, made with its object on first use. </summary>
    public static AudioManager Instance {
        get {
            if (s_Instance == null) {
                var go = new GameObject("AudioManager");
                DontDestroyOnLoad(go);
                s_Instance = go.AddComponent<AudioManager>();
            }
            return s_Instance;
        }
    }

    /// <summary> The source of each named track, by the path it was played with. </summary>
    public readonly Dictionary<string, AudioSource> musicSources = new Dictionary<string, AudioSource>();

    /// <summary> The tracks played with PlayMusic, in order (their paths). </summary>
    public readonly List<string> musicPlayed = new List<string>();

    /// <summary> The effects played, in order (their paths, or the clip names). </summary>
    public readonly List<string> effectsPlayed = new List<string>();

    private AudioSource m_EffectSource;
    private AudioSource m_BgSource;
    private float m_BgMusicVolume = 1f;

    /// <summary> Volume of the background music. </summary>
    public float bgMusicVolume {
        get { return m_BgMusicVolume; }
        set {
            m_BgMusicVolume = value;
            if (m_BgSource != null) {
                m_BgSource.volume = value;
            }
        }
    }

    /// <summary> The source playing the background music (null before any). </summary>
    public AudioSource bgSource {
        get { return m_BgSource; }
    }

    /// <summary>
    /// Plays the clip at the resource path once.
    /// </summary>
    public void PlaySoundEffect(string path, float volume = 1, int x = 0) {
        if (string.IsNullOrEmpty(path)) {
            return;
        }
        effectsPlayed.Add(path);
        EffectSource().PlayOneShot(LoadClip(path), volume);
    }

    /// <summary>
    /// Plays the clip once.
    /// </summary>
    public void PlaySoundEffect(AudioClip clip) {
        if (clip == null) {
            return;
        }
        effectsPlayed.Add(clip.name);
        EffectSource().PlayOneShot(clip, 1f);
    }

    /// <summary>
    /// Plays the track at the resource path on its own source, looping if either flag is set; a
    /// track already playing under that path starts again.
    /// </summary>
    public void PlayMusic(string path, bool isLoop = false, bool loop = false) {
        if (string.IsNullOrEmpty(path)) {
            return;
        }
        musicPlayed.Add(path);
        AudioSource source;
        if (!musicSources.TryGetValue(path, out source) || source == null) {
            source = gameObject.AddComponent<AudioSource>();
            musicSources[path] = source;
        }
        source.Stop();
        source.clip = LoadClip(path);
        source.loop = isLoop || loop;
        source.Play();
    }

    /// <summary>
    /// Stops the track played under the path; other tracks go on.
    /// </summary>
    public void StopMusicByPath(string path) {
        AudioSource source;
        if (!string.IsNullOrEmpty(path) && musicSources.TryGetValue(path, out source) && source != null) {
            source.Stop();
        }
    }

    /// <summary>
    /// Plays the clip as the looping background music, replacing the one before.
    /// </summary>
    public void PlayBgMusic(AudioClip clip) {
        if (m_BgSource == null) {
            m_BgSource = gameObject.AddComponent<AudioSource>();
        }
        m_BgSource.Stop();
        m_BgSource.clip = clip;
        m_BgSource.loop = true;
        m_BgSource.volume = m_BgMusicVolume;
        if (clip != null) {
            m_BgSource.Play();
        }
    }

    private AudioSource EffectSource() {
        if (m_EffectSource == null) {
            m_EffectSource = gameObject.AddComponent<AudioSource>();
        }
        return m_EffectSource;
    }

    private static AudioClip LoadClip(string path) {
        return Resources.Load<AudioClip>(path);
    }
}
