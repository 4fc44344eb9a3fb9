// Stand-in for DOTween (DG.Tweening.Tween): the base of tweeners and sequences, with the timing they share
// (delay, loops, completion, kill) on the engine's simulated clock.
using System;

namespace DG.Tweening {
    /// <summary>
    /// A tween waits its delay, captures its start values, then plays its loops (each <see cref="duration"/>
    /// long) and completes. A tween inside a Sequence is moved by that sequence instead of the clock.
    /// </summary>
    public abstract class Tween {
        internal object target;
        /// <summary>Length of one cycle, in seconds.</summary>
        internal float duration;
        internal float delay;
        /// <summary>Number of cycles; -1 plays forever.</summary>
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true;
        internal TweenCallback onComplete;
        internal Sequence sequenceParent;
        internal bool isKilled;
        internal bool isComplete;
        internal bool startedUp;
        /// <summary>Clock time since the tween was created or restarted, delay included (root tweens).</summary>
        internal float elapsed;
        /// <summary>Time last rendered inside the current cycle (Yoyo applied); -1 when the cycle has not begun.</summary>
        internal float cycleTime = -1;
        int loopIndex;

        /// <summary>Time the tween takes inside a sequence: its delay plus all its cycles (an endless one counts once).</summary>
        internal float span {
            get { return delay + duration * (loops < 0 ? 1 : Math.Max(1, loops)); }
        }

        internal bool isTargetGone {
            get { return target is UnityEngine.Object o && !o; }
        }

        /// <summary>Captures the start values, once, when the tween starts running.</summary>
        internal abstract void Startup();

        /// <summary>Shows the state at time <paramref name="to"/> of a cycle, coming from time <paramref name="from"/>.</summary>
        internal abstract void RenderAt(float from, float to, bool callbacks);

        /// <summary>Goes back to the start of a cycle.</summary>
        internal virtual void Rewind() {
            cycleTime = -1;
        }

        /// <summary>
        /// Moves to <paramref name="played"/> seconds after the tween started running (delay excluded), passing
        /// through the ends of the cycles in between. Completes when the last cycle ends.
        /// </summary>
        internal void Goto(float played, bool callbacks) {
            if (!startedUp) {
                startedUp = true;
                Startup();
            }
            int count = loops < 0 ? int.MaxValue : Math.Max(1, loops);
            bool ends;
            int index;
            float local;
            if (duration <= 0f) {
                ends = true;
                index = 0;
                local = 0f;
            }
            else if (loops >= 0 && played >= duration * count) {
                ends = true;
                index = count - 1;
                local = duration;
            }
            else {
                ends = false;
                index = (int)(played / duration);
                local = played - index * duration;
                // A cycle's exact end belongs to that cycle, not to the start of the next one.
                if (index > 0 && local <= 0f) {
                    index--;
                    local = duration;
                }
            }
            while (loopIndex < index && !isKilled) {
                Render(loopIndex, duration, callbacks);
                loopIndex++;
                if (loopType == LoopType.Restart) { Rewind(); }
            }
            if (isKilled) { return; }
            if (index < loopIndex) { loopIndex = index; }
            Render(loopIndex, local, callbacks);
            if (!ends) {
                isComplete = false;
                return;
            }
            if (isComplete || isKilled) { return; }
            isComplete = true;
            if (callbacks && onComplete != null) { onComplete(); }
        }

        /// <summary>Moves a nested tween to <paramref name="time"/> seconds after its sequence reached it.</summary>
        internal void GotoNested(float time, bool callbacks) {
            float played = time - delay;
            if (played < 0f) {
                if (!startedUp) { return; }
                played = 0f;
            }
            Goto(played, callbacks);
        }

        void Render(int index, float local, bool callbacks) {
            float t = loopType == LoopType.Yoyo && index % 2 == 1 ? duration - local : local;
            RenderAt(cycleTime, t, callbacks);
            cycleTime = t;
        }

        /// <summary>Back to the start, to play again from its delay (or without it).</summary>
        internal void DoRestart(bool includeDelay) {
            if (startedUp) {
                loopIndex = 0;
                Rewind();
            }
            isComplete = false;
            elapsed = includeDelay ? 0f : delay;
        }

        /// <summary>Jumps to the end (of the current cycle when endless) without inner callbacks, then calls OnComplete.</summary>
        internal void DoComplete() {
            if (isComplete) { return; }
            float end = loops < 0 ? (loopIndex + 1) * duration : duration * Math.Max(1, loops);
            Goto(end, false);
            isComplete = true;
            if (onComplete != null) { onComplete(); }
        }

        internal virtual void DoKill() {
            isKilled = true;
            TweenManager.Remove(this);
        }
    }
}
