// Stand-in for the Unity engine (UnityEngine.RequireComponent): names a component a class needs on its GameObject.
using System;

namespace UnityEngine {
    /// <summary> A component type that must sit on the same GameObject as the marked class. </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
    public class RequireComponent : Attribute {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent) {
            m_Type0 = requiredComponent;
        }
    }
}
