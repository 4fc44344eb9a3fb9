// Stand-in for the Unity engine (UnityEngine.Time): the simulated clock, moved on by Engine.Step.
namespace UnityEngine {
    public static class Time {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float realtimeSinceStartup { get { return time; } }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt) {
            frameCount++;
            deltaTime = dt;
            time += dt;
        }

        internal static void Reset() {
            time = 0;
            deltaTime = 0;
            frameCount = 0;
        }
    }
}
