using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The comic page shown before a level: its picture and caption, its narration, and it closes by
/// itself after a few seconds (the level starts on onCloseEvent).
/// </summary>
public class StoryBoardPopup : BasePopUp {
    /// <summary> Seconds shown when the caller gives none. </summary>
    public const float DefaultSeconds = 5f;

    public Image imgStory;
    public Image imgText;

    [Space]
    public string imagePath;
    public string textImagePath;
    public string voicePath;
    public float seconds = DefaultSeconds;

    /// <summary>
    /// Shows the storyboard "StoryBoardPopup" with the picture, the caption picture and the voice
    /// for the seconds (DefaultSeconds when 0).
    /// </summary>
    public static StoryBoardPopup ShowStoyBoard(string image, string textImage, string voicePath, float seconds = 0) {
        StoryBoardPopup popup = Show<StoryBoardPopup>("StoryBoardPopup");
        popup.imagePath = image;
        popup.textImagePath = textImage;
        popup.voicePath = voicePath;
        popup.seconds = seconds > 0 ? seconds : DefaultSeconds;
        return popup;
    }

    protected override void OnShow() {
        base.OnShow();
        if (imgStory != null && !string.IsNullOrEmpty(imagePath)) {
            imgStory.sprite = Resources.Load<Sprite>(imagePath);
        }
        if (imgText != null && !string.IsNullOrEmpty(textImagePath)) {
            imgText.sprite = Resources.Load<Sprite>(textImagePath);
        }
        AudioManager.Instance.PlayMusic(voicePath);
        StartCoroutine(CloseLater());
    }

    protected override void OnClose() {
        AudioManager.Instance.StopMusicByPath(voicePath);
        base.OnClose();
    }

    private IEnumerator CloseLater() {
        yield return new WaitForSeconds(seconds);
        Close();
    }
}
