// Stand-in for the Unity engine (UnityEngine.Material): a render material, held by reference only.
namespace UnityEngine {
    /// <summary> A render material; nothing is drawn, so it is only a reference that graphics keep. </summary>
    public class Material : Object {
    }
}
