using System.Collections;
using Spine.Unity;
using UnityEngine;

namespace WFrame {
    /// <summary>
    /// A talking character: its Spine model (animModel, slid by kitModel) and its speech panel
    /// (kitPanel, with a typed label). After an animation the model goes back to its idle,
    /// strAnimHuXi, unless that is empty.
    /// </summary>
    public class TalkingKit : MonoBehaviour {
        public ActionKit kitModel;
        public ActionKit kitPanel;
        public SkeletonAnimation animModel;
        /// <summary> The line on the panel (found under kitPanel when not set). </summary>
        public LabelKit label;
        /// <summary> The idle ("huxi", breathing) animation the model goes back to. </summary>
        public string strAnimHuXi;
        /// <summary> Seconds the label takes to type one letter (at most the line's seconds). </summary>
        public float letterTime = 0.03f;

        bool m_panelShown;

        /// <summary>
        /// Plays the animation on track 0 after delay, then queues the idle after it (after its
        /// first loop when looping) unless strAnimHuXi is empty.
        /// </summary>
        public void PlayAnimation(string name, float delay = 0, bool loop = false) {
            if (delay > 0) {
                StartCoroutine(PlayAnimationLater(name, delay, loop));
            } else {
                SetAnimation(name, loop);
            }
        }

        IEnumerator PlayAnimationLater(string name, float delay, bool loop) {
            yield return new WaitForSeconds(delay);
            SetAnimation(name, loop);
        }

        void SetAnimation(string name, bool loop) {
            if (null == animModel || string.IsNullOrEmpty(name)) {
                return;
            }
            animModel.state.SetAnimation(0, name, loop);
            if (!string.IsNullOrEmpty(strAnimHuXi) && name != strAnimHuXi) {
                animModel.state.AddAnimation(0, strAnimHuXi, true, 0);
            }
        }

        /// <summary> Shows the panel with the line, plays its voice, waits seconds, then hides the panel if hideAfter. </summary>
        public IEnumerator ShowPanel(string text, string voicePath, float seconds, bool hideAfter = true) {
            if (null != kitPanel && !m_panelShown) {
                m_panelShown = true;
                kitPanel.ScaleIn();
            }
            yield return ShowText(text, voicePath, seconds);
            if (hideAfter && null != kitPanel) {
                m_panelShown = false;
                kitPanel.ScaleOut();
            }
        }

        /// <summary> Writes the line on the panel as it is, plays its voice and waits seconds. </summary>
        public IEnumerator ShowText(string text, string voicePath, float seconds) {
            LabelKit line = Label();
            if (null != line && null != text) {
                line.DOText(text, Mathf.Min(seconds, text.Length * letterTime));
            }
            if (!string.IsNullOrEmpty(voicePath)) {
                AudioManager.Instance.PlayMusic(voicePath);
            }
            yield return new WaitForSeconds(seconds);
        }

        LabelKit Label() {
            if (null == label && null != kitPanel) {
                label = kitPanel.GetComponentInChildren<LabelKit>(true);
            }
            return label;
        }

        public void SetToSetupPose() {
            animModel.skeleton.SetToSetupPose();
        }
    }
}
