// Stand-in for UnityEngine Screen, QualitySettings, Gizmos and GUILayout: settings are stored (resolution changes print one line); nothing is drawn.
using System;

namespace UnityEngine
{
    public enum FullScreenMode
    {
        FullScreenWindow = 1,
        Windowed = 3,
    }

    public static class Screen
    {
        static int s_Width = 1920;
        static int s_Height = 1080;
        static FullScreenMode s_Mode = FullScreenMode.FullScreenWindow;

        public static int width { get { return s_Width; } }
        public static int height { get { return s_Height; } }

        public static bool fullScreen
        {
            get { return s_Mode != FullScreenMode.Windowed; }
            set { s_Mode = value ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed; }
        }

        public static Resolution currentResolution
        {
            // This always reports 60 Hz and the size last passed to SetResolution, which is
            // 1920x1080 before any call. Unity reports the display's actual mode instead.
            get { return new Resolution { width = s_Width, height = s_Height, refreshRate = 60 }; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            SetResolution(width, height, fullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed);
        }

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            s_Width = width;
            s_Height = height;
            s_Mode = fullscreenMode;
            Console.WriteLine("Screen: " + width + "x" + height + " fullscreen=" + fullScreen);
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawIcon(Vector3 center, string name) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public sealed class GUILayoutOption { }

    public static class GUILayout
    {
        // No GUI here: a button is never clicked.
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
        public static void Label(string text, params GUILayoutOption[] options) { }
    }
}
