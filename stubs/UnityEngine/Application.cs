// Stand-in for the Unity engine (UnityEngine.Application): platform and data folders, settable by the host or a test.
using System;
using System.IO;

namespace UnityEngine {
    /// <summary>
    /// The running player: a desktop player by default. The data folders live under the user's local
    /// application data and are created when first asked for; the host or a test may point persistentDataPath elsewhere.
    /// </summary>
    public static class Application {
        private static string m_DataPath;
        private static string m_PersistentDataPath;

        /// <summary> The platform the game believes it runs on; a test may set a device or editor value. </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

        /// <summary> Kept only; frames are stepped by the host or a test. </summary>
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// The game's data folder. It ends in "Assets" as in the editor, so code that strips that name
        /// lands in its parent folder.
        /// </summary>
        public static string dataPath {
            get {
                if (m_DataPath == null) m_DataPath = Path.Combine(Root(), "Assets");
                Directory.CreateDirectory(m_DataPath);
                return m_DataPath;
            }
        }

        /// <summary> The folder for files that outlive a run (PlayerPrefs, saved screenshots). </summary>
        public static string persistentDataPath {
            get {
                if (m_PersistentDataPath == null) m_PersistentDataPath = Root();
                Directory.CreateDirectory(m_PersistentDataPath);
                return m_PersistentDataPath;
            }
            set { m_PersistentDataPath = value; }
        }

        private static string Root() {
            var local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            if (string.IsNullOrEmpty(local)) local = Path.GetTempPath();
            return Path.Combine(local, "unity-player");
        }
    }
}
