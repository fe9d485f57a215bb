/*
 * A hiding spot the player character enters and leaves, raising Unity events at each stage. Hide
 * fires OnPreHide and starts hiding on the player, who calls OnHidden back; after PostHideDelay
 * the player is allowed to show up again. ShowUp asks the player to leave with PreShowUpDelay, and
 * the player's OnShown callback fires OnShowUp and then, after PostShowUpDelay, OnPostShowUp.
 * PreHideDelay is not used in this class and is only exposed through the interface.
 */
using Gamekit2D;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Ixralin
{
    public class HidingPlace : MonoBehaviour, IHidingPlace
    {
        public float m_PreHideDelay = 1f;
        public float m_PostHideDelay = 1.5f;
        public float m_PreShowUpDelay = 1.5f;
        public float m_PostShowUpDelay = 1f;

        public UnityEvent OnPreHide;
        public UnityEvent OnHidden;
        public UnityEvent OnPostHidden;
        public UnityEvent OnPreShowUp;
        public UnityEvent OnShowUp;
        public UnityEvent OnPostShowUp;

        float IHidingPlace.PreHideDelay { get { return m_PreHideDelay; } }
        float IHidingPlace.PostHideDelay { get { return m_PostHideDelay; } }
        float IHidingPlace.PreShowUpDelay { get { return m_PreShowUpDelay; } }
        float IHidingPlace.PostShowUpDelay { get { return m_PostShowUpDelay; } }

        public void Hide()
        {
            OnPreHide.Invoke();

            // With no player instance, only the event fires.
            if (PlayerCharacter.PlayerInstance)
            {
                PlayerCharacter.PlayerInstance.HideAway(this);
            }
        }

        void IHidingPlace.OnHidden()
        {
            OnHidden.Invoke();
            // Showing up is enabled only once the post-hide delay has passed.
            StartCoroutine(PostHiddenCoroutine());
        }
        private IEnumerator PostHiddenCoroutine()
        {
            yield return new WaitForSeconds(m_PostHideDelay);
            if (PlayerCharacter.PlayerInstance)
            {
                PlayerCharacter.PlayerInstance.EnableShowUp();
            }
            OnPostHidden.Invoke();
        }

        void IHidingPlace.ShowUp()
        {
            OnPreShowUp.Invoke();

            if (PlayerCharacter.PlayerInstance)
            {
                // The pre-show-up delay is handed to the player rather than waited out here.
                PlayerCharacter.PlayerInstance.ShowUpAgain(m_PreShowUpDelay);
            }
        }
        void IHidingPlace.OnShown()
        {
            OnShowUp.Invoke();
            StartCoroutine(PostShownCoroutine());
        }

        private IEnumerator PostShownCoroutine()
        {
            yield return new WaitForSeconds(m_PostShowUpDelay);
            OnPostShowUp.Invoke();
        }
    }
}
