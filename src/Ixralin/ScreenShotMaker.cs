/*
 * Captures the main camera's view into a readable Texture2D and notifies registered listeners. One
 * static instance holds the listener set and the latest screenshot. CaptureScreenShot starts a
 * coroutine that renders the camera into a temporary RenderTexture, reads the pixels back, forces
 * every pixel opaque, restores the camera, and then notifies listeners.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace Ixralin
{
    public class ScreenShotMaker : MonoBehaviour
    {
        public interface IScreenShotListener
        {
            void OnScreenShot();
        }
        public static ScreenShotMaker Instance;

        private HashSet<IScreenShotListener> m_ScreenShotListeners = new HashSet<IScreenShotListener>();
        public Texture2D screenshot;
        void Awake()
        {
            // The newest maker replaces the older one and destroys the older one's whole
            // GameObject, including its screenshot field reference.
            if (Instance)
            {
                Destroy(Instance.gameObject);
            }
            Instance = this;
        }

        public void AddScreenShotListener(IScreenShotListener listener)
        {
            m_ScreenShotListeners.Add(listener);
        }

        public static void RemoveScreenShotListener(IScreenShotListener listener)
        {
            // This is static so that listeners can unregister after the instance is gone. The
            // null-conditional call makes that case a no-op.
            Instance?.m_ScreenShotListeners.Remove(listener);
        }

        public void CaptureScreenShot()
        {
            StartCoroutine(AsynScreenshot());
        }

        /// <summary>
        /// All the work happens before the first yield, and StartCoroutine runs a coroutine up to
        /// its first yield at once. So the capture and the notifications finish before
        /// CaptureScreenShot returns.
        /// </summary>
        IEnumerator AsynScreenshot()
        {
            // Screen-sized with a 24-bit depth buffer, so the readback rectangle below matches it
            // exactly.
            RenderTexture captureTexture = new RenderTexture(Screen.width, Screen.height, 24, RenderTextureFormat.ARGB32);
            captureTexture.useMipMap = false;
            captureTexture.antiAliasing = 1;

            // ReadPixels copies from the active RenderTexture, so this must be set before the
            // read.
            RenderTexture.active = captureTexture;


            // The camera is redirected and rendered by hand so that the frame lands in the capture
            // texture rather than on screen.
            Camera.main.targetTexture = captureTexture;

            Camera.main.Render();

            // Each capture allocates a new texture and destroys the previous one; listeners must
            // re-read screenshot after being notified.
            if (screenshot)
                Destroy(screenshot);
            screenshot = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);
            // Reads the full screen rectangle from the active RenderTexture into the new texture,
            // starting at its origin.
            screenshot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
            Color32[] pixels_ps = screenshot.GetPixels32();


            for (int i = 0; i < pixels_ps.Length; i++)
            {
                // Every alpha is set to 255, so the image shows as opaque whatever alpha the
                // camera wrote.
                pixels_ps[i].a = 255;
            }

            screenshot.SetPixels32(pixels_ps);
            screenshot.wrapMode = UnityEngine.TextureWrapMode.Clamp;
            // Apply uploads the edited pixels; until it runs, the GPU copy still holds the pixels
            // as they were read.
            screenshot.Apply();

            // The camera goes back to rendering on screen and the RenderTexture is detached before
            // it is destroyed.
            Camera.main.targetTexture = null;
            RenderTexture.active = null;
            Destroy(captureTexture);

            // The listener set is a HashSet, so notification order is not defined. A handler that
            // adds or removes a listener during this loop makes the enumeration throw
            // InvalidOperationException.
            foreach (IScreenShotListener listener in m_ScreenShotListeners)
            {
                listener.OnScreenShot();
            }

            yield return null;
        }

    }
}
