// Stand-in for the Unity engine (UnityEngine.SpaceAttribute): inspector spacing above a field; kept, shown nowhere.
using System;

namespace UnityEngine {
    /// <summary> Space the inspector leaves above a field (8 pixels unless given). </summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
    public class SpaceAttribute : Attribute {
        public readonly float height;

        public SpaceAttribute() {
            height = 8;
        }

        public SpaceAttribute(float height) {
            this.height = height;
        }
    }
}
