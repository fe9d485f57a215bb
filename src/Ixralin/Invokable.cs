/*
 * Base component for a triggered action: Invoke stores an optional finish callback, replacing any
 * earlier one, then runs the subclass's Invoke_, which calls FinishInvoke when done.
 */
using UnityEngine;

namespace Ixralin
{
    public abstract class Invokable : MonoBehaviour
    {
        System.Action on_finish_ = null;

        protected abstract void Invoke_();

        protected void FinishInvoke()
        {
            if (on_finish_ != null) on_finish_();
        }

        public void Invoke()
        {
            Invoke(null);
        }

        public void Invoke(System.Action onFinish)
        {
            on_finish_ = onFinish;
            Invoke_();
        }

        [ContextMenu("TestInvoke")]
        void TestInvoke()
        {
            if (Application.isPlaying)
            {
                Invoke();
            }
        }
    }
}
