// Stand-in for the Unity engine (UnityEngine.Quaternion): a rotation, kept here as the Euler angles it was made from.
namespace UnityEngine {
    public struct Quaternion {
        readonly Vector3 m_Euler;

        Quaternion(Vector3 euler) {
            m_Euler = euler;
        }

        public static Quaternion identity { get { return new Quaternion(Vector3.zero); } }

        public Vector3 eulerAngles { get { return m_Euler; } }
    }
}
