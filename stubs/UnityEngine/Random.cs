// Stand-in for the Unity engine (UnityEngine.Random): random numbers in a range, from one shared generator.
namespace UnityEngine {
    /// <summary> Random numbers in a range, as the engine gives them. </summary>
    public static class Random {
        private static readonly System.Random generator = new System.Random();

        /// <summary> An int in [min, max): the upper bound is excluded; min when the range is empty. </summary>
        public static int Range(int min, int max) {
            if (max <= min) return min;
            return generator.Next(min, max);
        }

        /// <summary> A float in [min, max]: both bounds included. </summary>
        public static float Range(float min, float max) {
            double t = (double)generator.Next() / (int.MaxValue - 1);
            return (float)(min + (max - min) * t);
        }
    }
}
