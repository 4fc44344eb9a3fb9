// Stand-in for the Unity engine (UnityEngine.Input): mouse and key state that the host or a test sets.
using System.Collections.Generic;

namespace UnityEngine {
    /// <summary>
    /// Mouse position, mouse buttons and keys as the host or a test set them. A change made between
    /// frames is seen as Down/Up by the next frame (and by calls made before it is stepped), then no more.
    /// Engine.Reset clears the state, as a fresh start would.
    /// </summary>
    public static class Input {
        /// <summary> Whether a button or key is held and the frame in which that last changed. </summary>
        private struct State {
            public bool held;
            public bool changed;
            public int changedFrame;
        }

        private static readonly State[] buttons = new State[3];
        private static readonly Dictionary<KeyCode, State> keys = new Dictionary<KeyCode, State>();

        static Input() {
            Engine.onReset += () => {
                mousePosition = Vector3.zero;
                for (int i = 0; i < buttons.Length; i++) buttons[i] = new State();
                keys.Clear();
            };
        }

        /// <summary> Kept only; there is one pointer. </summary>
        public static bool multiTouchEnabled { get; set; } = true;

        /// <summary> The pointer in screen pixels, origin at the bottom left. </summary>
        public static Vector3 mousePosition { get; private set; }

        /// <summary> Host/tests: moves the pointer and presses or releases a mouse button (0 = left). </summary>
        public static void SetMouse(Vector3 position, bool held, int button = 0) {
            mousePosition = position;
            if (buttons[button].held != held) buttons[button] = new State { held = held, changed = true, changedFrame = Time.frameCount };
        }

        /// <summary> Host/tests: presses or releases a key. </summary>
        public static void SetKey(KeyCode key, bool held) {
            State state;
            keys.TryGetValue(key, out state);
            if (state.held != held) keys[key] = new State { held = held, changed = true, changedFrame = Time.frameCount };
        }

        public static bool GetMouseButton(int button) {
            return Button(button).held;
        }

        public static bool GetMouseButtonUp(int button) {
            var state = Button(button);
            return !state.held && Fresh(state);
        }

        public static bool GetKeyDown(KeyCode key) {
            var state = Key(key);
            return state.held && Fresh(state);
        }

        private static State Button(int button) {
            return button >= 0 && button < buttons.Length ? buttons[button] : new State();
        }

        private static State Key(KeyCode key) {
            State state;
            keys.TryGetValue(key, out state);
            return state;
        }

        /// <summary> True in the frame of the change and in the next one, the frame that reads a change made between frames. </summary>
        private static bool Fresh(State state) {
            int frame = Time.frameCount;
            return state.changed && (frame == state.changedFrame || frame == state.changedFrame + 1);
        }
    }
}
