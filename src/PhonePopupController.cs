/*
 * A photo popup that captures part of the screen and saves it. Showing it scales in the camera
 * button, which then pulses. Pressing the camera captures either the full screen or the rectangle
 * spanned by camereZone's two child markers, shows the capture in picture under a fading overlay,
 * and then brings in the download and close buttons and the sidebar. Download runs the same
 * capture coroutine with the `downloading` flag set, writes the PNG bytes from m_bytes to a file,
 * and passes them to the share plugin once a permission request succeeds. Plugin result dialogs
 * are hooked up only on iOS and Android, and only while the popup is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using WFrame;

public class PhonePopupController : BasePopUp
{

    #region

    /// <summary>
    /// Fetched from the same GameObject in Awake, so a PhoneUIController must sit beside this
    /// component before OnShow, ReshowSidebar or a capture runs.
    /// </summary>
    private PhoneUIController uiController;

    [Space] public GameObject phoneScreen;

    /// <summary> 关闭按钮 </summary>
    public ActionKit btnClose;

    /// <summary> 下载按钮 </summary>
    public ActionKit btnDownload;

    /// <summary> 相机 按钮 </summary>
    public ActionKit btnCamera;

    /// <summary>
    /// The data that ReshowSidebar hands to ReloadSidebar after each photo.
    /// </summary>
    public SidebarData tagData;
   
    [Space] public Image picture;
    /// <summary> 需要拍照的部分 </summary>
    public GameObject camereZone;

    /// <summary>
    /// Each entry has its Image material cleared, or failing that its RawImage material, before
    /// every photo capture; entries with neither are left as they are.
    /// </summary>
    [Space] public GameObject[] maskMaterials;

    #endregion

    #region

    void Awake()
    {
        uiController = GetComponent<PhoneUIController>();
        // The handler below returns false for every icon, whatever data or index it gets.
        uiController.OnClickIconHandler += OnClickIcon;
    }

    protected override IEnumerator Start()
    {
        yield return base.Start();
    }

    protected override void OnUnlockContents()
    {
        uiController.UnlockAllSidebarTool();
    }

    protected override void OnStart()
    {
        base.OnStart();
    }

    protected override void OnShow()
    {
        base.OnShow();
        StartCoroutine(Init());
    }

    private IEnumerator Init()
    {
        yield return new WaitForEndOfFrame();
        // localScale starts at zero while UITouch's baseScale records the full size; ScaleIn with
        // duration 0 then hands over to a loop between scales 1.0 and 1.1.
        btnCamera.transform.localScale = Vector3.zero;
        btnCamera.GetComponent<UITouch>().baseScale = Vector3.one;
        btnCamera.ScaleIn(0, () =>
        {
            btnCamera.ScaleLoop(1.0f, 1.1f, 0.5f, 0.5f);
        });
    }

    public bool OnClickIcon(SidebarData data, GameObject item, int index)
    {
        return false;
    }

    public void ReshowSidebar()
    {
        uiController.ShowSidebar();
        uiController.ReloadSidebar(tagData);

    }

    #endregion

    #region

    public void OnClickCamera()
    {
        // Dragging the container and touching the camera button are switched off first, and the
        // button is scaled out, so neither can act on the scene while it is captured.
        container.GetComponent<UGUIDrag>().enabled = false;
        btnCamera.GetComponent<UITouch>().enabled = false;
        btnCamera.ScaleOut(0);
        AudioManager.Instance.PlaySoundEffect("UI/camera");

        // Defaults to the whole screen. Child 0 of camereZone must be the lower-left marker and
        // child 1 the upper-right one; swapped, width or height comes out negative. Example:
        // markers at screen (100, 200) and (500, 900) give x 100, y 200, width 400, height 700.
        Rect rect = new Rect(0, 0, Screen.width, Screen.height);

        if (camereZone && camereZone.activeSelf)
        {
            var posLB = camereZone.transform.GetChild(0).position;
            var posRT = camereZone.transform.GetChild(1).position;

            posLB = Camera.main.WorldToScreenPoint(posLB);
            posRT = Camera.main.WorldToScreenPoint(posRT);

            rect.x = posLB.x;
            // Screen y grows upwards, so the rectangle starts at the lower marker; the same order
            // is kept in OnClickDownLoad.
            rect.y = posLB.y;
            rect.width = posRT.x - posLB.x;
            rect.height = posRT.y - posLB.y;
        }

        // Materials are stripped before capture, and nothing in this class puts them back.
        ResetMaskMatercial();

        // The callback ignores the texture it receives; it only starts the finishing sequence.
        StartCoroutine(CaptureByRect(rect, (t) => { StartCoroutine(OnFinishCamera()); }));

    }

    private IEnumerator OnFinishCamera()
    {
        ContainerMoveToCenter();
        yield return new WaitForSeconds(0);
        var duration = 1.5f;
        // Both buttons start at zero and grow over 1.5 s; the sidebar comes back 0.5 s in, while
        // they are still scaling.
        btnDownload.transform.localScale = Vector3.zero;
        btnClose.transform.localScale = Vector3.zero;
        btnDownload.GetComponent<UITouch>().baseScale = Vector3.one;
        btnClose.GetComponent<UITouch>().baseScale = Vector3.one;
        btnDownload.ScaleIn(duration);
        btnClose.ScaleIn(duration);
        yield return new WaitForSeconds(.5f);
        ReshowSidebar();
    }

    private void ResetMaskMatercial()
    {
        foreach (var go in maskMaterials)
        {
            if (go.GetComponent<Image>())
            {
                go.GetComponent<Image>().material = null;
            }
            else if (go.GetComponent<RawImage>())
            {
                go.GetComponent<RawImage>().material = null;
            }
        }
    }

    /// <summary>
    /// Pushes the canvas tagged "Canvas" to plane distance 10000 for the captured frame. When not
    /// downloading, this popup's parent canvas is pushed too; when downloading, its download button
    /// and sidebar are hidden instead. It reads mRect from the finished frame, restores both saved
    /// distances, and always encodes the texture to PNG into m_bytes before invoking the callback.
    /// </summary>
    private IEnumerator CaptureByRect(Rect mRect, System.Action<Texture2D> callback = null)
    {

        var go = GameObject.FindGameObjectWithTag("Canvas");
        var canvas = go.GetComponent<Canvas>();
        var planeDistance = canvas.planeDistance;
        canvas.planeDistance = 10000;

        // transform.parent must carry a Canvas; its plane distance is saved so it can be restored
        // after the read.
        var canvasThis = transform.parent.GetComponent<Canvas>();
        var planeDistanceThis = canvasThis.planeDistance;
        if (downloading)
        {
            btnDownload.gameObject.SetActive(false);
            uiController.layerSidebar.gameObject.SetActive(false);
        }
        else
        {
            canvasThis.planeDistance = 10000;
        }

        // ReadPixels has to run after the frame is rendered with the changed plane distances; the
        // capture would not show them otherwise.
        yield return new WaitForEndOfFrame();

        // Width and height are truncated to whole pixels. The texture is RGB24 and has no mipmaps.
        var mTexture = new Texture2D((int)mRect.width, (int)mRect.height, TextureFormat.RGB24, false);
        mTexture.ReadPixels(mRect, 0, 0);
        mTexture.Apply();

        // Both distances go back straight after the read, so only the captured frame is affected.
        canvas.planeDistance = planeDistance;
        canvasThis.planeDistance = planeDistanceThis;

        if (!downloading)
        {
            phoneScreen.SetActive(true);
            // Aspect ratio is width over height, e.g. 400 / 700 ≈ 0.571 for the example rectangle
            // in OnClickCamera.
            picture.GetComponent<AspectRatioFitter>().aspectRatio = mRect.width / mRect.height;
            picture.GetComponent<Mask>().enabled = true;
            picture.sprite = Sprite.Create(mTexture, new Rect(0, 0, mTexture.width, mTexture.height), Vector2.one * 0.5f);
            // A temporary 2048×2048 Image under this popup's canvas waits 0.25 s, fades out over
            // 0.75 s and destroys itself. The coroutine waits for that fade, so the callback fires
            // about 1 s after the capture.
            var goMask = new GameObject("__temp");
            var mask = goMask.AddComponent<Image>();
            mask.rectTransform.sizeDelta = new Vector2(2048, 2048);
            goMask.transform.SetParent(canvasThis.transform);
            goMask.transform.localScale = Vector3.one;
            goMask.transform.localPosition = Vector3.zero;
            yield return mask.DOFade(0, 0.75f).SetDelay(0.25f).OnComplete(() => { Destroy(goMask); }).WaitForCompletion();
        }

        // Overwritten on every capture, so a download saves the latest frame, not the photo shown
        // in picture.
        m_bytes = mTexture.EncodeToPNG();

        if (callback != null) callback(mTexture);
    }

    /// <summary>
    /// PNG of the most recent capture, read by SaveToLocal and by the save-image call.
    /// </summary>
    private byte[] m_bytes;
    /// <summary>
    /// Set only for the span of a download capture. It changes what CaptureByRect hides and skips
    /// the on-screen preview.
    /// </summary>
    private bool downloading = false;

    /// <summary>
    /// Computes the rectangle exactly as OnClickCamera does. Its callback restores the hidden
    /// button and sidebar, writes the file, and then asks for permission.
    /// </summary>
    public void OnClickDownLoad()
    {
        downloading = true;
        Rect rect = new Rect(0, 0, Screen.width, Screen.height);

        if (camereZone && camereZone.activeSelf)
        {
            var posLB = camereZone.transform.GetChild(0).position;
            var posRT = camereZone.transform.GetChild(1).position;

            posLB = Camera.main.WorldToScreenPoint(posLB);
            posRT = Camera.main.WorldToScreenPoint(posRT);

            rect.x = posLB.x;
            rect.y = posLB.y;
            rect.width = posRT.x - posLB.x;
            rect.height = posRT.y - posLB.y;
        }
        StartCoroutine(CaptureByRect(rect, (t) =>
        {
            // Only the PNG bytes in m_bytes are kept from a download, so its texture goes.
            Destroy(t);
            downloading = false;
            btnDownload.gameObject.SetActive(true);
            uiController.layerSidebar.gameObject.SetActive(true);
            SaveToLocal();
            // The handler is assigned, replacing any earlier one, before RequestPermission, so it
            // is already in place when the result comes back.
            PluginManager.Instance.OnPermissionAction = (bool value) =>
            {
                if (value)
                {
                    PluginManager.Instance.sharePlugin.SaveImage("Samve Image", m_bytes, m_bytes.Length);
                }
                else
                {
                    // On a refusal, only Android shows the save-failed dialog from here.
                    if (Application.platform == RuntimePlatform.Android)
                        OnImageSaveFailed();
                }
            };

            PluginManager.Instance.RequestPermission();
        }));
    }

    private void OnEnable()
    {
        // Subscribes and unsubscribes in matching pairs on iOS and Android only, so no handler
        // stays on the plugin singleton once the popup is disabled.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            PluginManager.Instance.OnImageSaveFailed += OnImageSaveFailed;
            PluginManager.Instance.OnShareDidFailed += OnShareDidFailed;
            PluginManager.Instance.OnShareDidSuccessed += OnShareDidSuccessed;
            PluginManager.Instance.OnImageSaveSuccessed += OnImageSaveSuccessed;
        }
    }

    private void OnDisable()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            PluginManager.Instance.OnImageSaveFailed -= OnImageSaveFailed;
            PluginManager.Instance.OnShareDidFailed -= OnShareDidFailed;
            PluginManager.Instance.OnImageSaveSuccessed -= OnImageSaveSuccessed;
            PluginManager.Instance.OnShareDidSuccessed -= OnShareDidSuccessed;
        }
    }
    private void OnShareDidSuccessed()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Successefully shared.");
    }
    private void OnShareDidFailed()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Fail to share. Please check your setting.");
    }
    private void OnImageSaveFailed()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Fail to save. This app does not have the access to your photos or videos.");
    }
    private void OnImageSaveSuccessed()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Saved succesfully.");
    }
    /// <summary>
    /// Returns the written path, or null when m_bytes is null or empty. Each call overwrites
    /// screenshot.png.
    /// </summary>
    private string SaveToLocal()
    {
        if (m_bytes != null && m_bytes.Length > 0)
        {
            if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
            {
                // In the editor, dropping the last six characters of dataPath (the "Assets" folder
                // name) puts the file in the project folder. Builds use persistentDataPath
                // instead.
                var path = Application.dataPath.Substring(0, Application.dataPath.Length - 6) + "/screenshot.png";
                File.WriteAllBytes(path, m_bytes);
                return path;
            }
            else
            {
                var path = Application.persistentDataPath + "/screenshot.png";
                File.WriteAllBytes(path, m_bytes);
                return path;
            }
        }
        return null;
    }

    protected override void OnClose()
    {
        base.OnClose();
    }
    #endregion

}
