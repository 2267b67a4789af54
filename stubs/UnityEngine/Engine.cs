// Stands in for the Unity engine: input, screen, frame time and coroutine types.
namespace UnityEngine {
    public static class Input {
        // Not in Unity: the host sets the mouse, which Unity reads from the device.
        public static readonly bool[] mouseButtons = new bool[3];
        public static Vector3 mousePosition { get; set; }

        public static bool GetMouseButton(int button) {
            return mouseButtons[button];
        }
    }

    public static class Screen {
        public static int width { get; private set; }
        public static int height { get; private set; }

        public static void SetResolution(int width, int height, bool fullscreen) {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Time {
        public static float deltaTime { get; internal set; }
    }

    public struct Touch {
    }

    public class WaitForSeconds {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine {
        internal MonoBehaviour owner;
        internal System.Collections.IEnumerator routine;
        internal float wait;
    }
}
