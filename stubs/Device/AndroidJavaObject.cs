// Stand-in for the Unity engine's Java bridge (UnityEngine.AndroidJavaObject): static fields of the Java side
// are values a test sets with SetStatic; cleared on Engine.Reset.
using System.Collections.Generic;

namespace UnityEngine {
    /// <summary>
    /// A Java object by class name; its static fields come from SetStatic.
    /// </summary>
    public class AndroidJavaObject {
        private static readonly Dictionary<string, object> s_Statics = new Dictionary<string, object>();

        static AndroidJavaObject() {
            Engine.onReset += s_Statics.Clear;
        }

        public AndroidJavaObject(string className, params object[] args) {
        }

        /// <summary> For tests: the value the Java side holds in the static field. </summary>
        public static void SetStatic(string fieldName, object value) {
            s_Statics[fieldName] = value;
        }

        /// <summary> The static field's value (default when never set). </summary>
        public T GetStatic<T>(string fieldName) {
            object value;
            if (s_Statics.TryGetValue(fieldName, out value) && value is T) {
                return (T)value;
            }
            return default(T);
        }
    }
}
