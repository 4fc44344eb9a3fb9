// Stand-in for the Unity engine (UnityEngine.SerializeField): marks a private field as saved with the scene; a marker only.
using System;

namespace UnityEngine {
    /// <summary> Marks a non-public field that the scene fills in. </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute {
    }
}
