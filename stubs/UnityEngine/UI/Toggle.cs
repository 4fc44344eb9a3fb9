// Stand-in for the Unity engine (UnityEngine.UI.Toggle): an on/off switch that reports its changes; draws nothing.
using UnityEngine.Events;

namespace UnityEngine.UI {
    /// <summary> An on/off switch; onValueChanged is raised with the new value each time isOn changes. </summary>
    public class Toggle : MonoBehaviour {
        private bool m_IsOn;

        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public bool isOn {
            get { return m_IsOn; }
            set {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
