// Stand-in for DOTween's tween manager (DG.Tweening): advances every running tween on the engine's simulated clock.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace DG.Tweening {
    /// <summary>
    /// Holds the tweens the clock moves (not those inside a sequence). Every frame, right after the scripts'
    /// Update, each one advances by Time.deltaTime; a finished one is dropped unless SetAutoKill(false). A tween
    /// whose target was destroyed is dropped silently. Engine.Reset drops them all.
    /// </summary>
    internal static class TweenManager {
        static readonly List<Tween> active = new List<Tween>();

        static TweenManager() {
            Engine.onUpdate += Update;
            Engine.onReset += Reset;
        }

        internal static void Add(Tween t) {
            active.Add(t);
        }

        internal static void Remove(Tween t) {
            active.Remove(t);
        }

        /// <summary>The tweens the clock moves, as a copy safe to kill from.</summary>
        internal static Tween[] Snapshot() {
            return active.ToArray();
        }

        static void Update() {
            float dt = Time.deltaTime;
            Exception error = null;
            foreach (Tween t in Snapshot()) {
                if (t.isKilled || t.sequenceParent != null) { continue; }
                if (t.isTargetGone) {
                    t.DoKill();
                    continue;
                }
                if (t.isComplete) { continue; }
                t.elapsed += dt;
                if (t.elapsed < t.delay) { continue; }
                try {
                    t.Goto(t.elapsed - t.delay, true);
                }
                catch (Exception ex) {
                    // One failing callback must not stop the other tweens; the engine reports it after the frame's tweens.
                    error = error ?? ex;
                }
                if (t.isComplete && t.autoKill && !t.isKilled) { t.DoKill(); }
            }
            if (error != null) { ExceptionDispatchInfo.Capture(error).Throw(); }
        }

        static void Reset() {
            foreach (Tween t in Snapshot()) {
                t.DoKill();
            }
            active.Clear();
        }
    }
}
