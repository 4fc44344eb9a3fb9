using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Root of a page (scene): runs Init when the scene starts and OnLoadingRemoved once no loading
/// layer is left; plays the page particles and music; gates a level behind the levels purchase;
/// hears what the store reports bought.
/// </summary>
public abstract class GamePageManager : MonoBehaviour {
    /// <summary> The page manager of the scene now running. </summary>
    public static GamePageManager gamePageInstance;

    public ParticleSystem levelfinishParticle;
    public ParticleSystem togetherParticle;
    public ParticleSystem quanpingParticle;
    public ParticleSystem quanpingSmallParticle;

    /// <summary> The page's background music (or, when empty, the clip at bgMusicPath). </summary>
    [Space]
    public AudioClip bgMusic;
    public string bgMusicPath;

    private Action m_SceneLockCallback;

    /// <summary> Called when the scene starts. </summary>
    protected abstract void Init();

    /// <summary> Called once no loading layer is left (at once when there was none). </summary>
    protected abstract void OnLoadingRemoved();

    /// <summary> Called when content (or the full version) is bought. </summary>
    protected virtual void OnUnlockContents() {
    }

    /// <summary> Called when the levels (or the full version) are bought. </summary>
    protected virtual void OnUnlockLevels() {
    }

    private void OnEnable() {
        gamePageInstance = this;
    }

    private IEnumerator Start() {
        gamePageInstance = this;
        Init();
        while (Loading.current != null) {
            yield return null;
        }
        // Tells the page what was bought before it opened.
        UnlockManager.instance.GetUnlockAllContent();
        OnLoadingRemoved();
    }

    /// <summary>
    /// Plays the page's particle of that kind at the position (a copy under the parent, if given).
    /// </summary>
    public static void PlayParticle(EGameParticle type, Vector3 position, Transform parent = null) {
        GamePageManager page = gamePageInstance;
        if (page == null) {
            return;
        }
        ParticleSystem particle = null;
        switch (type) {
            case EGameParticle.TOGETHER:
                particle = page.togetherParticle;
                break;
            case EGameParticle.QUANPING:
                particle = page.quanpingParticle;
                break;
            case EGameParticle.QUANPINGSMALL:
                particle = page.quanpingSmallParticle;
                break;
        }
        if (particle == null) {
            return;
        }
        if (parent != null) {
            particle = Instantiate(particle.gameObject, parent).GetComponent<ParticleSystem>();
        }
        particle.transform.position = position;
        particle.Play();
    }

    /// <summary>
    /// Plays the page's background music.
    /// </summary>
    public void PlayPageBgMusic() {
        AudioClip clip = bgMusic;
        if (clip == null && !string.IsNullOrEmpty(bgMusicPath)) {
            clip = Resources.Load<AudioClip>(bgMusicPath);
        }
        if (clip != null) {
            AudioManager.Instance.PlayBgMusic(clip);
        }
    }

    /// <summary>
    /// Runs the callback when the levels are bought; otherwise the scene stays locked, the levels
    /// purchase is offered, and the callback runs once the store reports it bought.
    /// </summary>
    public void ShowSceneLock(string scene, Action callback) {
        if (UnlockManager.instance.IsLevelsUnlocked()) {
            if (callback != null) {
                callback();
            }
            return;
        }
        Debug.Log("Scene locked: " + scene);
        m_SceneLockCallback = callback;
        UnlockManager.instance.BuyLevels();
    }

    /// <summary> Tells the page that content is bought. </summary>
    internal void UnlockContents() {
        OnUnlockContents();
    }

    /// <summary> Tells the page that the levels are bought, and opens a locked scene. </summary>
    internal void UnlockLevels() {
        OnUnlockLevels();
        Action callback = m_SceneLockCallback;
        m_SceneLockCallback = null;
        if (callback != null) {
            callback();
        }
    }
}
