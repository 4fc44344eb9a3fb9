// Stand-in for the Unity engine (UnityEngine.HeaderAttribute): an inspector heading above a field; a marker only.
using System;

namespace UnityEngine {
    /// <summary> A heading the inspector shows above a field. </summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
    public class HeaderAttribute : Attribute {
        public HeaderAttribute(string header) {
        }
    }
}
