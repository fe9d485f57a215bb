/*
 * Passes ScreenShotMaker notifications on to a UnityEvent set up in the inspector, and can copy
 * the latest screenshot into a RawImage. It joins the maker's listener set only while enabled.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Ixralin
{
    public class ScreenShotListener : MonoBehaviour, ScreenShotMaker.IScreenShotListener
    {
        public UnityEvent onScreenShot;
        public void OnScreenShot()
        {
            onScreenShot.Invoke();
        }

        public void GetScreenShotTexture(RawImage rawImage)
        {
            // The maker replaces this texture on every capture, so call this again after each
            // notification.
            rawImage.texture = ScreenShotMaker.Instance.screenshot;
        }

        #region MONO_BEHAVIOUR

        private void OnEnable()
        {
            // This needs ScreenShotMaker.Instance to exist before this component is enabled.
            // Removal, by contrast, tolerates a missing instance.
            ScreenShotMaker.Instance.AddScreenShotListener(this);
        }

        private void OnDisable()
        {
            ScreenShotMaker.RemoveScreenShotListener(this);
        }

        #endregion
    }
}
