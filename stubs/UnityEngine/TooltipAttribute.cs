// Stand-in for the Unity engine (UnityEngine.TooltipAttribute): an inspector tooltip for a field; kept, shown nowhere.
using System;

namespace UnityEngine {
    /// <summary> The tooltip the inspector shows for a field. </summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public class TooltipAttribute : Attribute {
        public readonly string tooltip;

        public TooltipAttribute(string tooltip) {
            this.tooltip = tooltip;
        }
    }
}
