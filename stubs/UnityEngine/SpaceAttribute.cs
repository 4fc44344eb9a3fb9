// Stand-in for the Unity engine (UnityEngine.SpaceAttribute): inspector spacing above a field; a marker only.
using System;

namespace UnityEngine {
    /// <summary> Space the inspector leaves above a field. </summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
    public class SpaceAttribute : Attribute {
        public SpaceAttribute() {
        }

        public SpaceAttribute(float height) {
        }
    }
}
