/*
 * Drives the level-select map: each child of roadLvs is one level node, gray and unclickable
 * beyond the unlocked count, and sign marks the current level. Awake builds that state, Init then
 * marks the current node and takes any newly unlocked level from GameData.SharedData, and ShowAnim
 * pops the nodes in and reveals that level. OnClick either loads the current level at once or
 * walks sign node by node with the Move coroutine before loading. Level numbers are 1-based, so
 * node n is child n - 1.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using WFrame;

public class MapViewController : MonoBehaviour {

    /// <summary>
    /// Scene-level manager whose particle effect plays on level nodes when a level is revealed or
    /// clicked.
    /// </summary>
    MapManager Manager;
    public Transform container;
    public Transform roadLvs;
    public Sprite mapStatusGray;
    public Sprite mapStatusUnlocked;
    public Sprite mapStatusCurrent;
    public Sprite mapStatusClick;
    public Transform sign;
    /// <summary>
    /// Set only when Init finds a pending unlock, so ShowAnim knows to reveal m_CurrentUnlockMap
    /// after the pop-in.
    /// </summary>
    bool m_HaveUnlockMap;
    int m_CurrentUnlockMap;
    int m_CurrentLv;
    int m_NextLv;
    /// <summary>
    /// Queue of nodes the sign still has to visit. OnClick fills it and Move consumes it from the
    /// front.
    /// </summary>
    List<Transform> m_PathNodes = new List<Transform>();
    float lvItemScale = 1f;
    void Awake() {
        Manager = MapManager.Instance;
        InitRoadLvs();
    }
    /// <summary>
    /// Nodes start at scale zero so ShowAnim can grow them. Every node from index lv upward is
    /// grayed, its first child gets a fixed tint and its collider is disabled. The first lv nodes
    /// are then restored to white and made clickable, so reruns after a reset also re-enable nodes.
    /// The current level must be between 1 and childCount, or GetChild throws.
    /// </summary>
    void InitRoadLvs() {
        int lv = UnlockManager.instance.GetUnlockMapLevel();
        for (int i = 0; i < roadLvs.childCount; i++) {
            Transform item = roadLvs.GetChild(i);
            item.localScale = Vector3.zero;
            if (i >= lv) {
                Transform mask = item.GetChild(0);
                mask.GetComponent<SpriteRenderer>().color = new Color(57.0f / 255.0f, 88.0f / 255.0f, 148.0f / 255.0f);
                item.GetComponent<SpriteRenderer>().sprite = mapStatusGray;
                item.GetComponent<Collider2D>().enabled = false;
            }
        }
        for (int i = 0; i < lv; i++) {
            Transform item = roadLvs.GetChild(i);
            item.GetChild(0).GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
            item.GetComponent<SpriteRenderer>().sprite = mapStatusUnlocked;
            item.GetComponent<Collider2D>().enabled = true;
        }
        sign.localScale = Vector3.zero;
        m_CurrentLv = UnlockManager.currentLv;
        sign.position = roadLvs.GetChild(m_CurrentLv - 1).position;
    }

    public void Init() {
        // Runs after InitRoadLvs, which Awake calls, so this current-level sprite is not
        // overwritten.
        roadLvs.GetChild(UnlockManager.currentLv - 1).GetComponent<SpriteRenderer>().sprite = mapStatusCurrent;
        // The key is removed once read, so the unlock reveal plays only the first time the map
        // opens afterwards.
        if (GameData.SharedData.ContainsKey("UnlockedMap")) {
            m_CurrentUnlockMap = (int)GameData.SharedData["UnlockedMap"];
            GameData.SharedData.Remove("UnlockedMap");
            m_HaveUnlockMap = true;
            // The new level is shown gray and disabled for now, so ShowAnim can unlock it visibly
            // after the pop-in.
            Transform item = roadLvs.GetChild(m_CurrentUnlockMap - 1);
            item.GetComponent<SpriteRenderer>().sprite = mapStatusGray;
            item.GetComponent<Collider2D>().enabled = false;

        }
    }
    /// <summary>
    /// Starts each node's 0.5 s scale tween 0.1 s apart, so with 7 nodes the last one starts after
    /// 0.6 s. The pending unlock and the sign follow the loop.
    /// </summary>
    public IEnumerator ShowAnim() {
        for (int i = 0; i < roadLvs.childCount; i++) {
            Transform item = roadLvs.GetChild(i);
            item.DOScale(lvItemScale, 0.5f).SetEase(Ease.OutBack);
            AudioManager.Instance.PlaySoundEffect("effect/map_level");
            yield return new WaitForSeconds(0.1f);
        }
        if (m_HaveUnlockMap) {
            Transform item = roadLvs.GetChild(m_CurrentUnlockMap - 1);
            item.GetComponent<SpriteRenderer>().sprite = mapStatusUnlocked;
            item.GetComponent<Collider2D>().enabled = true;
            Manager.togetherParticle.transform.position = item.GetChild(0).position;
            Manager.togetherParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
        }
        AudioManager.Instance.PlaySoundEffect("UI/show");
        sign.DOScale(lvItemScale, 0.4f).SetEase(Ease.OutBack);
    }
    void OnClick(SpriteLayerInputManager.TouchEvent evt) {
        BlockLayer.Show("BlockLayer2");
        AudioManager.Instance.PlaySoundEffect("UI/hd_fx_sys_itemplus");
        // The level number is the clicked object's name after its first character, so a one-letter
        // prefix followed by 3 gives level 3.
        m_NextLv = int.Parse(evt.pointerOnObject.name.Substring(1));
        Manager.togetherParticle.transform.position = evt.pointerOnObject.transform.GetChild(0).position;
        Manager.togetherParticle.Play();
        Sequence seq = DOTween.Sequence();
        Vector3 defaultScale = new Vector3(lvItemScale, lvItemScale, 1);
        float cha = 0.13f;
        float duration = 0.5f;
        // Squash and stretch: wider and shorter, then narrower and taller, each for 0.125 s, then
        // back to normal size over about 0.167 s.
        seq.Append(evt.pointerOnObject.transform.DOScale(new Vector3(defaultScale.x + cha, defaultScale.y - cha, 1), duration / 4));
        seq.Append(evt.pointerOnObject.transform.DOScale(new Vector3(defaultScale.x - cha, defaultScale.y + cha, 1), duration / 4));
        seq.Append(evt.pointerOnObject.transform.DOScale(new Vector3(defaultScale.x, defaultScale.y, 1), duration / 3));
        seq.Play();
        if (m_NextLv == m_CurrentLv) {
            roadLvs.GetChild(m_NextLv - 1).GetComponent<SpriteRenderer>().sprite = mapStatusClick;
            LoadNextLv();
        }
        else {

            // The path covers every node between the two levels, the current one included. From
            // level 2 to level 5 it covers children 1 to 4. From level 3 to level 1 it covers
            // children 0 to 2, reversed so the walk starts at level 3.
            int minIndex = Mathf.Min(m_CurrentLv, m_NextLv);
            int maxIndex = Mathf.Max(m_CurrentLv, m_NextLv);
            m_PathNodes.Clear();
            for (int i = minIndex - 1; i < maxIndex; i++) {
                Transform item = roadLvs.GetChild(i);
                m_PathNodes.Add(item);
            }
            if (m_NextLv < m_CurrentLv) {
                m_PathNodes.Reverse();
            }
            roadLvs.GetChild(m_CurrentLv - 1).GetComponent<SpriteRenderer>().sprite = mapStatusUnlocked;
            StartCoroutine(Move());
        }
    }
    float tapWindowStart;
    int touchCount = 0;
    /// <summary>
    /// Needs more than 10 taps within 5 s after the first tap. The first call only stamps the start
    /// time because tapWindowStart is still zero.
    /// </summary>
    public void DebugUnLockMap() {
        if (!GameKit.DEBUG.UNLOCK_MAP_LEVEL) { return; }
        if (tapWindowStart < 0.1f) {
            tapWindowStart = Time.realtimeSinceStartup;
            return;
        }

        touchCount += 1;
        Debug.Log("count :" + touchCount + "," + Time.realtimeSinceStartup);
        // More than 10 counted taps inside 5 s unlock every level and restart the window.
        if (
           touchCount > 10 &&
           Time.realtimeSinceStartup - tapWindowStart < 5.0f
           ) {

            tapWindowStart = Time.realtimeSinceStartup;
            touchCount = 0;
            UnLockAllLevelItem();

        }
        else if (Time.realtimeSinceStartup - tapWindowStart > 5.0f) {
            tapWindowStart = Time.realtimeSinceStartup;
            touchCount = 0;
        }

    }
    /// <summary>
    /// Each call pops one node, kills any running sign tween and moves the sign to the node in 0.5
    /// s, then starts a fresh Move. When the queue is empty, the clicked level becomes current and
    /// its scene loads.
    /// </summary>
    IEnumerator Move() {
        if (m_PathNodes.Count > 0) {
            Transform node = m_PathNodes[0];
            m_PathNodes.RemoveAt(0);
            sign.DOKill(false);
            yield return sign.DOMove(node.position, 0.5f).SetEase(Ease.Linear).WaitForCompletion();
            StartCoroutine(Move());
        } else {
            m_CurrentLv = m_NextLv;
            roadLvs.GetChild(m_NextLv - 1).GetComponent<SpriteRenderer>().sprite = mapStatusClick;
            LoadNextLv();
        }

    }
    /// <summary>
    /// Levels 2 to 7 map to their own scene. Any other value, level 1 included, loads SceneLevel1.
    /// </summary>
    void LoadNextLv() {
        string level = "SceneLevel1";
        if (m_NextLv == 2) {
            level = "SceneLevel2";
        }
        else if (m_NextLv == 3) {
            level = "SceneLevel3";
        }
        else if (m_NextLv == 4) {
            level = "SceneLevel4";
        }
        else if (m_NextLv == 5) {
            level = "SceneLevel5";
        }
        else if (m_NextLv == 6) {
            level = "SceneLevel6";
        }
        else if (m_NextLv == 7) {
            level = "SceneLevel7";
        }
        // The new current level is stored before the transition, so the map reopens on it.
        UnlockManager.currentLv = m_NextLv;
        UnlockManager.instance.SaveCurrentlv();
        // The scene load starts only after the container's 1.5 s zoom has finished.
        container.DOScale(1.2f, 1.5f).OnComplete(() => {
            Loading loading = Loading.Create(level, 1);
            loading.delay = 0.2f;
        });
    }
    public void OnClickResetMenuItem() {
        UnlockManager.instance.ResetMapLevel();
        UnlockManager.instance.SaveCurrentlv();
        UnlockManager.instance.ResetLvCompleteCount();
        // Cleared first so the rerun of Init and ShowAnim reveals nothing left over from before.
        m_HaveUnlockMap = false;
        InitRoadLvs();
        Init();
        StartCoroutine(ShowAnim());
        GameData.Instance.RemoveAllObject(true);
    }
    public void UnLockAllLevelItem() {
        // Sets the map level to the node count and forces every node visible at full scale right
        // away, without the pop-in.
        UnlockManager.instance.SetMapLevel(roadLvs.childCount);
        for (int i = 0; i < roadLvs.childCount; i++) {
            Transform item = roadLvs.GetChild(i);
            item.localScale = Vector3.one;
            item.GetChild(0).GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
            item.GetComponent<SpriteRenderer>().sprite = mapStatusUnlocked;
            item.GetComponent<Collider2D>().enabled = true;
        }
    }
}
