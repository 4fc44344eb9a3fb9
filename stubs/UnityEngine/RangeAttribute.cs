// Stand-in for the Unity engine (UnityEngine.RangeAttribute): the inspector's slider range for a number field; a marker only.
using System;

namespace UnityEngine {
    /// <summary> The range the inspector's slider allows for a number field. </summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public class RangeAttribute : Attribute {
        public RangeAttribute(float min, float max) {
        }
    }
}
