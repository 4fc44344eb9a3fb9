// Stand-in for the Unity engine (UnityEngine.ParticleSystem): a particle effect that keeps its playing state and start colour; emits nothing.
namespace UnityEngine {
    /// <summary>
    /// A particle effect. Play and Stop act on the particle systems below it too, as the engine's do;
    /// a system on an inactive object does not start.
    /// </summary>
    public class ParticleSystem : Component {
        private bool playing;
        private MinMaxGradient startColor = new MinMaxGradient(Color.white);

        public bool isPlaying {
            get { return playing; }
        }

        /// <summary> The main settings; setting a value on the copy sets it on this system. </summary>
        public MainModule main {
            get { return new MainModule(this); }
        }

        public void Play(bool withChildren = true) {
            foreach (var system in Systems(withChildren)) {
                if (system.gameObject.activeInHierarchy) system.playing = true;
            }
        }

        public void Stop(bool withChildren = true) {
            foreach (var system in Systems(withChildren)) system.playing = false;
        }

        private ParticleSystem[] Systems(bool withChildren) {
            return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        }

        /// <summary> A view of a system's main settings that reads and writes the system itself. </summary>
        public struct MainModule {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) {
                this.system = system;
            }

            /// <summary> The colour particles start with. </summary>
            public MinMaxGradient startColor {
                get { return system.startColor; }
                set { system.startColor = value; }
            }
        }

        /// <summary> A particle colour; here always a single colour. </summary>
        public struct MinMaxGradient {
            public Color color { get; set; }

            public MinMaxGradient(Color color) {
                this.color = color;
            }

            public static implicit operator MinMaxGradient(Color color) {
                return new MinMaxGradient(color);
            }
        }
    }
}
