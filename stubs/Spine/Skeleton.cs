// Stand-in for Spine (spine-csharp Spine.Skeleton): the bones and slots a SkeletonAnimation poses.
namespace Spine {
    /// <summary>Nothing is drawn here, so the skeleton holds no pose.</summary>
    public class Skeleton {
        /// <summary>Puts bones and slots back to their setup pose; with no pose kept, there is nothing to reset.</summary>
        public void SetToSetupPose() {
        }
    }
}
