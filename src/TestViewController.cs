/*
 * Test view that tries out several features. A Spine skeleton loops an idle, and keys A and B play
 * animation "0" on tracks 1 and 2. The mouse paints through painter only after OnClick sets
 * isDrawing. StartStepIn types four text lines with sound, and OnDotweenPath adds numbered empty
 * objects under pathHeart. Start fetches Manager, uiController and viewController from
 * TestManager.Instance.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG;
using System.Collections;

public class TestViewController : BaseView
{
    private TestManager Manager;
    private TestUIController uiController;
    private TestViewController viewController;

    [Space]
    public RenderTexturePainter painter;
    public DOTweenPath path;
    public Text texView;

    public Transform pathHeart;

    [Space]
    [Header("MOVE TEST")]
    public Image picture;
    public GameObject head;


    [Space]
    public Spine.Unity.SkeletonAnimation anim;

    IEnumerator Start()
    {
        Manager = TestManager.Instance;
        uiController = Manager.uiController;
        viewController = Manager.viewController;
        anim.AnimationName = "1";
        // Track 0 loops the base animation, so the A and B animations on tracks 1 and 2 layer on
        // top of it rather than replacing it.
        anim.state.SetAnimation(0, "huxidonghua", true);

        yield return new WaitForEndOfFrame();

        // These handlers attach only after the first frame ends, so they see only events raised
        // from then on.
        anim.state.Start += delegate (Spine.TrackEntry trackEntry) {
            Debug.Log(string.Format("track {0} started a new animation.", trackEntry.trackIndex));
        };

        anim.state.Complete += delegate (Spine.TrackEntry trackEntry) {
            Debug.LogFormat("track {0} An animation ended!", trackEntry.trackIndex);
        };

    }

    public void OnEnter()
    {
        // Targets head's world position at call time over 1 s; later moves of head are not
        // followed.
        picture.rectTransform.DOMove(head.transform.position, 1f);
    }

    public void OnExit()
    {
    }

    /// <summary>
    /// OnClick sets this, and OnEnd or a mouse release clears it; LateUpdate paints only while it
    /// is true.
    /// </summary>
    private bool isDrawing = false;
    private int index = 0;


    private void Update()
    {

        if (Input.GetKeyDown(KeyCode.A))
        {
            anim.state.SetAnimation(1, "0", false);
        }

        if (Input.GetKeyDown(KeyCode.B))
        {
            anim.state.SetAnimation(2, "0", false);
        }
    }

    void LateUpdate()
    {
        if (Input.GetMouseButton(0) && isDrawing)
        {
            Debug.Log("aaaaaaa");
            // Painting needs both the held button and isDrawing, while a release ends the stroke
            // even if isDrawing was already false.
            painter.Drawing(UnityEngine.Input.mousePosition);
        }
        else if (Input.GetMouseButtonUp(0))
        {
            isDrawing = false;
            painter.EndDraw();
            Debug.Log("bbbbb");
        }
    }

    public void OnClick()
    {
            isDrawing = true;

        Debug.Log("aaaaaaa" + Input.mousePosition);
        // Paints the press point at once, before LateUpdate continues the stroke on later frames.
        painter.Drawing(UnityEngine.Input.mousePosition);
    }

    public void OnEnd()
    {
        // Clears the flag without calling EndDraw; the stroke itself ends on mouse release in
        // LateUpdate.
        isDrawing = false;
        Debug.Log("bbbbb" + Input.mousePosition);
    }



    public void StartStepIn()
    {
        StartCoroutine(StartViewAnim());
    }

    IEnumerator StartViewAnim()
    {
        yield return new WaitForSeconds(3);

        texView.text = string.Empty;
        texView.DOKill();
        string textEffect = "UI/Type";
        string content = "Will Riley go out with Farkle?";
        float duration = 2.2f;
        string effect = "lv7/1";
        // The typing sound loops as music until the line's text tween completes and stops it by
        // path, with a per-line effect played once alongside.
        AudioManager.Instance.PlayMusic(textEffect, loop: true);
        AudioManager.Instance.PlaySoundEffect(effect, 1f, 0);

        // Each line types over 2.2 s and is followed by a 0.5 s pause, so after the 3 s wait the
        // four lines finish at about 3 + 4 × 2.7 = 13.8 s.
        yield return texView.DOText(content, duration).OnComplete(delegate ()
        {
            AudioManager.Instance.StopMusicByPath(textEffect);
        }).WaitForCompletion();

        yield return new WaitForSeconds(0.5f);


        texView.DOKill();
        texView.text = string.Empty;
        content = "What will happen between Riley & Lucas?";
        duration = 2.2f;
        effect = "lv7/2";
        AudioManager.Instance.PlayMusic(textEffect, loop: true);
        AudioManager.Instance.PlaySoundEffect(effect, 1f, 0);

        yield return texView.DOText(content, duration).OnComplete(delegate ()
        {
            AudioManager.Instance.StopMusicByPath(textEffect);
        }).WaitForCompletion();
        yield return new WaitForSeconds(0.5f);

        texView.DOKill();
        texView.text = string.Empty;
        content = "Will Riley’s internship go well?";
        duration = 2.2f;
        effect = "lv7/3";
        AudioManager.Instance.PlayMusic(textEffect, loop: true);
        AudioManager.Instance.PlaySoundEffect(effect, 1f, 0);

        yield return texView.DOText(content, duration).OnComplete(delegate ()
        {
            AudioManager.Instance.StopMusicByPath(textEffect);
        }).WaitForCompletion();
        yield return new WaitForSeconds(0.5f);

        texView.DOKill();
        texView.text = string.Empty;
        content = "Stay tuned to our next app.";
        duration = 2.2f;
        effect = "lv7/4";
        AudioManager.Instance.PlayMusic(textEffect, loop: true);
        AudioManager.Instance.PlaySoundEffect(effect, 1f, 0);

        yield return texView.DOText(content, duration).OnComplete(delegate ()
        {
            AudioManager.Instance.StopMusicByPath(textEffect);
        }).WaitForCompletion();
        yield return new WaitForSeconds(0.5f);

        texView.DOKill();
        yield return 0;
    }

    public void OnDotweenPath()
    {
        // The counter increments first, so the first object is named h1.
        index++;
        GameObject g = new GameObject("h" + index);
        g.transform.position = path.transform.position;
        g.transform.localRotation = Quaternion.identity;
        g.transform.localScale = Vector3.one;
        // SetParent keeps world position by default, so the object stays where the path sits.
        g.transform.SetParent(pathHeart);

        Debug.Log("aaaaa , " + path.transform.position + path.transform.localPosition);
    }
}
