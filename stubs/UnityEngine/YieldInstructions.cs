// Stand-in for the Unity engine (UnityEngine yield instructions): what a coroutine may wait on.
using System;

namespace UnityEngine {
    public class YieldInstruction {
    }

    public class WaitForSeconds : YieldInstruction {
        internal float m_Seconds;

        public WaitForSeconds(float seconds) {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction {
    }

    /// <summary>Waited on while keepWaiting is true, checked once a frame.</summary>
    public abstract class CustomYieldInstruction : YieldInstruction {
        public abstract bool keepWaiting { get; }
    }

    public sealed class WaitWhile : CustomYieldInstruction {
        readonly Func<bool> m_Predicate;

        public WaitWhile(Func<bool> predicate) {
            m_Predicate = predicate;
        }

        public override bool keepWaiting {
            get { return m_Predicate(); }
        }
    }
}
