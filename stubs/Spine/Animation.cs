// Stand-in for Spine (spine-csharp Spine.Animation): an animation of a skeleton, known here by name and length.
namespace Spine {
    public class Animation {
        public string Name { get; }

        /// <summary>Seconds one play of the animation takes.</summary>
        public float Duration { get; }

        public Animation(string name, float duration) {
            Name = name;
            Duration = duration;
        }
    }
}
