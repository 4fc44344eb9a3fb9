// Stand-in for the Unity engine (UnityEngine.DisallowMultipleComponent): a class allowed once per GameObject; a marker only.
using System;

namespace UnityEngine {
    /// <summary> Marks a component class that a GameObject may hold only once. </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public sealed class DisallowMultipleComponent : Attribute {
    }
}
