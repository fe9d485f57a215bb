/*
 * Provides one-argument methods that set a named Animator bool to true or false, or a named float
 * to -1 or +1, on the Animator that Awake caches from this object.
 */
using UnityEngine;
namespace Ixralin
{
    [RequireComponent(typeof(Animator))]
    public class AnimatorExtension : MonoBehaviour
    {

        private Animator animator_;

        private void Awake()
        {
            // RequireComponent keeps an Animator on this object, but the setters rely on Awake
            // having run first.
            animator_ = GetComponent<Animator>();
        }

        public void SetBoolTrue(string name)
        {
            animator_.SetBool(name, true);
        }

        public void SetBoolFalse(string name)
        {
            animator_.SetBool(name, false);
        }

        public void SetMinusOne(string name)
        {
            animator_.SetFloat(name, -1);
        }

        public void SetPlusOne(string name)
        {
            animator_.SetFloat(name, 1);
        }
    }
}
