using System;
using DG.Tweening;
using UnityEngine;

namespace WFrame {
    /// <summary>
    /// Tween presets for one object: slide in/out from moveFrom, scale in/out, a scale pulse and a
    /// zoom/move. Every in/out action takes exactly duration seconds after its delay.
    /// </summary>
    public class ActionKit : MonoBehaviour {
        public float duration = 0.5f;
        /// <summary> Hides the object once MoveOut or ScaleOut has ended. </summary>
        public bool autoHideAfterActionOut = true;
        /// <summary> Offset from the resting place that MoveIn starts from and MoveOut goes to. </summary>
        public Vector3 moveFrom = new Vector3(0, -1500, 0);

        [HideInInspector] public Vector3 originalLocalPosition;
        [HideInInspector] public Vector3 originalScale = Vector3.one;
        bool m_originTaken;
        Sequence m_loop;

        void Awake() {
            TakeOrigin();
        }

        /// <summary> Remembers the resting place and scale, once (an inactive object has no Awake yet). </summary>
        void TakeOrigin() {
            if (m_originTaken) {
                return;
            }
            m_originTaken = true;
            originalLocalPosition = transform.localPosition;
            originalScale = transform.localScale;
        }

        public void SetActive(bool active) {
            TakeOrigin();
            gameObject.SetActive(active);
        }

        /// <summary> Slides from moveFrom to the resting place. </summary>
        public void MoveIn(float delay = 0, Action callback = null) {
            StopActions();
            gameObject.SetActive(true);
            transform.localPosition = originalLocalPosition + moveFrom;
            transform.DOLocalMove(originalLocalPosition, duration).SetDelay(delay).OnComplete(() => {
                if (callback != null) callback();
            });
        }

        /// <summary> Slides back out to moveFrom, then hides if autoHideAfterActionOut. </summary>
        public void MoveOut(float delay = 0, Action callback = null) {
            StopActions();
            transform.DOLocalMove(originalLocalPosition + moveFrom, duration).SetDelay(delay).OnComplete(() => {
                OnActionOut(callback);
            });
        }

        /// <summary> Grows from nothing to the original scale. </summary>
        public void ScaleIn(float delay = 0, Action callback = null) {
            StopActions();
            gameObject.SetActive(true);
            transform.localScale = Vector3.zero;
            transform.DOScale(originalScale, duration).SetDelay(delay).OnComplete(() => {
                if (callback != null) callback();
            });
        }

        /// <summary> Shrinks to nothing, then hides if autoHideAfterActionOut. </summary>
        public void ScaleOut(float delay = 0) {
            StopActions();
            transform.DOScale(Vector3.zero, duration).SetDelay(delay).OnComplete(() => {
                OnActionOut(null);
            });
        }

        void OnActionOut(Action callback) {
            if (autoHideAfterActionOut) {
                gameObject.SetActive(false);
            }
            if (callback != null) callback();
        }

        /// <summary> Pulses between from and to times the original scale, time each way, resting interval between pulses, forever. </summary>
        public void ScaleLoop(float from, float to, float time, float interval) {
            StopActions();
            transform.localScale = originalScale * from;
            m_loop = DOTween.Sequence();
            m_loop.Append(transform.DOScale(originalScale * to, time));
            m_loop.Append(transform.DOScale(originalScale * from, time));
            m_loop.AppendInterval(interval);
            m_loop.SetLoops(-1, LoopType.Restart);
            m_loop.Play();
        }

        /// <summary> Zooms to scale and moves to toPos (local) over time seconds (duration when 0); linear: no easing. </summary>
        public void RunSpawn(float scale, Vector2 toPos, float time = 0, bool linear = false, Action callback = null) {
            StopActions();
            gameObject.SetActive(true);
            if (time <= 0) {
                time = duration;
            }
            Vector3 target = new Vector3(toPos.x, toPos.y, transform.localPosition.z);
            Tweener zoom = transform.DOScale(new Vector3(scale, scale, originalScale.z), time);
            Tweener move = transform.DOLocalMove(target, time);
            if (linear) {
                zoom.SetEase(Ease.Linear);
                move.SetEase(Ease.Linear);
            }
            move.OnComplete(() => {
                if (callback != null) callback();
            });
        }

        /// <summary> Stops the running action (and the pulse loop) where it is, without its callback. </summary>
        void StopActions() {
            TakeOrigin();
            if (m_loop != null) {
                m_loop.Kill();
                m_loop = null;
            }
            transform.DOKill();
        }
    }
}
