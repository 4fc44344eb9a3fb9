using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace WFrame {
    /// <summary>
    /// A label that types its text in: DOText(text, seconds) writes it letter by letter over
    /// seconds, and duration tells how long the last text takes.
    /// </summary>
    public class LabelKit : MonoBehaviour {
        /// <summary> The label written to (the Text on this object when not set). </summary>
        public Text label;
        [HideInInspector] public float duration;

        Text Label {
            get {
                if (null == label) {
                    label = GetComponent<Text>();
                }
                return label;
            }
        }

        /// <summary> Types text in over seconds, replacing what was there. </summary>
        public void DOText(string text, float seconds) {
            Clear();
            duration = seconds;
            Label.DOText(text, seconds).SetEase(Ease.Linear).SetTarget(this);
        }

        /// <summary> Stops the typing and empties the label. </summary>
        public void Clear() {
            this.DOKill();
            Label.DOKill();
            Label.text = string.Empty;
            duration = 0;
        }
    }
}
