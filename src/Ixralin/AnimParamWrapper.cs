/*
 * Turns an Animator parameter name into its integer hash once, at construction, and then reads or
 * writes that parameter on whatever Animator is passed to each call, so one wrapper can serve
 * several animators. The generic base declares typed Set and Get. The float, int and bool
 * subclasses map these onto the matching Animator calls, and the trigger wrapper has only a
 * value-less Set. Every Set skips a null animator, but every Get calls through without a check.
 */
using UnityEngine;

namespace Ixralin
{
    public abstract class AnimParamWrapper
    {
        protected int HashId { get; set; }

        public AnimParamWrapper(string paramName)
        {
            // Animator accepts this hash in place of the name, so each later call skips hashing
            // the string again.
            HashId = Animator.StringToHash(paramName);
        }
    }

    public abstract class AnimParamWrapper<T> : AnimParamWrapper
    {
        public abstract void Set(Animator animator, T value);

        public abstract T Get(Animator animator);

        public AnimParamWrapper(string paramName) : base(paramName) { }
    }


    public class AnimFloatParam : AnimParamWrapper<float>
    {
        public AnimFloatParam(string paramName) : base(paramName) { }

        public override void Set(Animator animator, float value)
        {
            if (animator != null)
            {
                animator.SetFloat(HashId, value);
            }
        }

        public override float Get(Animator animator)
        {
            return animator.GetFloat(HashId);
        }

        public void Increase(Animator animator, float value)
        {
            // Increase is a read followed by a write. For example, a current value of 2.5 with
            // Increase(animator, 1) gives 3.5. With a null animator, the Get throws before Set's
            // null check is reached.
            Set(animator, Get(animator) + value);
        }

        public void Decrease(Animator animator, float value)
        {
            // Decrease negates its argument and delegates. For example, Decrease(animator, 0.5) on
            // 3.5 calls Increase with -0.5 and stores 3.0.
            Increase(animator, -value);
        }
    }

    public class AnimIntParam : AnimParamWrapper<int>
    {
        public AnimIntParam(string paramName) : base(paramName) { }

        public override void Set(Animator animator, int value)
        {
            if (animator != null)
            {
                animator.SetInteger(HashId, value);
            }
        }

        public override int Get(Animator animator)
        {
            return animator.GetInteger(HashId);
        }
    }

    public class AnimBoolParam : AnimParamWrapper<bool>
    {
        public AnimBoolParam(string paramName) : base(paramName) { }

        public override void Set(Animator animator, bool value)
        {
            if (animator != null)
            {
                animator?.SetBool(HashId, value);
            }
        }

        public override bool Get(Animator animator)
        {
            return animator.GetBool(HashId);
        }
    }

    public class AnimTriggerParam : AnimParamWrapper
    {
        public AnimTriggerParam(string paramName) : base(paramName) { }

        public void Set(Animator animator)
        {
            if (animator != null)
            {
                // Triggers take no value; Animator sets the trigger and leaves it for transitions
                // to consume.
                animator.SetTrigger(HashId);
            }
        }
    }
}
