// Stand-in for the Unity engine (UnityEngine.HideInInspector): hides a public field from the inspector; a marker only.
using System;

namespace UnityEngine {
    /// <summary> Keeps a public field out of the inspector. </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute {
    }
}
