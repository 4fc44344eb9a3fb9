// Stand-in for the Unity engine (UnityEngine.Coroutine): a running routine, a stack of nested enumerators resumed by
// the engine's frames.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public sealed class Coroutine : YieldInstruction {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        object m_Wait;
        int m_WaitFrame;
        float m_WaitUntil;
        internal bool m_Done;
        internal bool m_AtEndOfFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
            m_Owner = owner;
            m_Root = routine;
            m_Stack.Push(routine);
        }

        internal void Stop() {
            m_Done = true;
            m_Owner.m_Coroutines.Remove(this);
        }

        /// <summary>True when what the routine waits on is over (checked after Update).</summary>
        internal bool Ready() {
            if (m_Done || m_AtEndOfFrame || Time.frameCount <= m_WaitFrame) { return false; }
            switch (m_Wait) {
                case WaitForSeconds _:
                    return Time.time + 1e-5f >= m_WaitUntil;
                case CustomYieldInstruction custom:
                    return !custom.keepWaiting;
                case Coroutine other:
                    return other.m_Done;
                // Any other value, WaitForFixedUpdate among them, resumes on the next frame after
                // Update; Unity resumes WaitForFixedUpdate after the physics step.
                default:
                    return true;
            }
        }

        /// <summary>Runs the routine up to its next yield.</summary>
        internal void Advance() {
            m_AtEndOfFrame = false;
            while (!m_Done && m_Stack.Count > 0) {
                IEnumerator top = m_Stack.Peek();
                bool moved;
                try {
                    moved = top.MoveNext();
                }
                catch (Exception ex) {
                    Engine.Report(ex);
                    Stop();
                    return;
                }
                if (m_Done) { return; }
                if (!moved) {
                    m_Stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested) {
                    m_Stack.Push(nested);
                    continue;
                }
                m_Wait = current;
                m_WaitFrame = Time.frameCount;
                if (current is WaitForSeconds seconds) {
                    m_WaitUntil = Time.time + seconds.m_Seconds;
                }
                m_AtEndOfFrame = current is WaitForEndOfFrame;
                return;
            }
            Stop();
        }
    }
}
