// Stand-in for the Unity engine (UnityEngine.TextAreaAttribute): shows a string field as a multi-line box in the inspector; kept, shown nowhere.
using System;

namespace UnityEngine {
    /// <summary> A string field the inspector edits as a text box of minLines to maxLines lines. </summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public class TextAreaAttribute : Attribute {
        public readonly int minLines;
        public readonly int maxLines;

        public TextAreaAttribute() {
            minLines = 3;
            maxLines = 3;
        }

        public TextAreaAttribute(int minLines, int maxLines) {
            this.minLines = minLines;
            this.maxLines = maxLines;
        }
    }
}
