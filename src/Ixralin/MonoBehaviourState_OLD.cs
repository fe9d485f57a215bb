/*
 * A state whose host MonoBehaviour is handed to Enter, stored for Leave and passed to each
 * callback and coroutine. Enter runs _Enter and then starts as many of the four _Update coroutines
 * as GetCoroutineMode asks; Leave stops those handles, clears them and calls _Leave.
 */
using System.Collections;
using UnityEngine;

namespace Ixralin
{
   
	public class MonoBehaviourState_OLD<T> where T : MonoBehaviour
	{
        /// <summary>
        /// The numeric value is the number of coroutines Enter starts.
        /// </summary>
        public enum CoroutineMode
        {
            None,
            Single,
            Double,
            Triple,
            Quadruple,
            SizePlusOne
        }
        const int MaxCoroutines = (int)CoroutineMode.Quadruple;
        T m_MonoBehaviour = null;
        Coroutine[] m_UpdateCoroutines = new Coroutine[MaxCoroutines];

        protected virtual CoroutineMode GetCoroutineMode() { return CoroutineMode.Single; }

        /// <summary>
        /// Enter must come before Leave, which uses the host stored here.
        /// </summary>
        public void Enter(T monoBehaviour)
        {
            m_MonoBehaviour = monoBehaviour;
            _Enter(monoBehaviour);
            var numCoroutines = GetCoroutineMode();
            int i = 0;
            if (numCoroutines > (CoroutineMode)i) m_UpdateCoroutines[i++] = monoBehaviour.StartCoroutine(_Update(monoBehaviour));
            if (numCoroutines > (CoroutineMode)i) m_UpdateCoroutines[i++] = monoBehaviour.StartCoroutine(_Update2(monoBehaviour));
            if (numCoroutines > (CoroutineMode)i) m_UpdateCoroutines[i++] = monoBehaviour.StartCoroutine(_Update3(monoBehaviour));
            if (numCoroutines > (CoroutineMode)i) m_UpdateCoroutines[i++] = monoBehaviour.StartCoroutine(_Update4(monoBehaviour));
        }

        public void Leave()
        {
            // Reads the mode again, so a mode that changed since Enter changes how many handles
            // are visited.
            for (int i = 0; i < (int)GetCoroutineMode(); i++)
                if (m_UpdateCoroutines[i] != null)
                {
                    m_MonoBehaviour.StopCoroutine(m_UpdateCoroutines[i]);
                    m_UpdateCoroutines[i] = null;
                }
            _Leave(m_MonoBehaviour);
        }

        //Callbacks
        protected virtual void _Enter(T m) { }
        protected virtual void _Leave(T m) { }

        //Coroutines
        protected virtual IEnumerator _Update(T m) { yield return null; }
        /// <summary>
        /// The defaults wait one frame and end.
        /// </summary>
        protected virtual IEnumerator _Update2(T m) { yield return null; }
        protected virtual IEnumerator _Update3(T m) { yield return null; }
        protected virtual IEnumerator _Update4(T m) { yield return null; }
    }

   
}
