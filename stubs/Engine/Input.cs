// Stand-in for Unity's Input and Screen: state is set by the host instead of read from devices.
namespace UnityEngine
{
    public static class Input
    {
        private static readonly bool[] buttonsDown = new bool[3];
        private static readonly bool[] buttonsHeld = new bool[3];

        public static Vector3 mousePosition { get; set; }
        public static int touchCount { get; set; }

        public static bool GetMouseButtonDown(int button)
        {
            return button >= 0 && button < buttonsDown.Length && buttonsDown[button];
        }

        // The host sets a press for the frame it happens in and clears it afterwards.
        public static void SetMouseButtonDown(int button, bool down)
        {
            buttonsDown[button] = down;
        }

        public static bool GetMouseButton(int button)
        {
            return button >= 0 && button < buttonsHeld.Length && buttonsHeld[button];
        }

        // The host holds a button from its press to its release.
        public static void SetMouseButton(int button, bool held)
        {
            buttonsHeld[button] = held;
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }
}
