/*
 * Drives one Animator parameter through a controller object that holds the animator and a
 * hash-based parameter wrapper from AnimParamWrapper.cs. The non-generic base stores the animator.
 * The trigger controller only fires its trigger. The generic base reads the current value through
 * the wrapper, writes the new value, and raises OnValueChanged only when the two differ. The
 * float, int and bool controllers each create the matching wrapper in their constructors, so
 * param_ is set before Set or Get can run.
 */
using UnityEngine;

namespace Ixralin
{
    public abstract class AnimParamController
    {
        protected Animator animator_;

        public AnimParamController(Animator animator, string name)
        {
            this.animator_ = animator;
        }
    }

    public class AnimTriggerController : AnimParamController
    {
        AnimTriggerParam param_;

        public AnimTriggerController(Animator animator, string param_name)
            : base(animator, param_name)
        {
            param_ = new AnimTriggerParam(param_name);
        }

        public void Set()
        {
            param_.Set(this.animator_);
        }
    }

    public abstract class AnimParamController<T> : AnimParamController
    {
        protected AnimParamWrapper<T> param_;

        public event System.Action<T> OnValueChanged;

        public AnimParamController(Animator animator, string name) : base(animator, name) { }

        public void Set(T value)
        {
            // The comparison runs before the write so that it sees the old value. The wrappers'
            // Get dereferences the animator, so this needs a non-null animator even though the
            // wrappers' Set ignores null.
            bool valueChanged = !Get().Equals(value);
            param_.Set(animator_, value);
            if (valueChanged)
            {
                // Handlers run after the write, so a Get from inside a handler already returns the
                // new value. With no subscribers, the null-conditional call does nothing.
                OnValueChanged?.Invoke(value);
            }
        }

        public T Get()
        {
            return param_.Get(animator_);
        }
    }

    // T = float
    public class AnimFloatController : AnimParamController<float>
    {
        public AnimFloatController(Animator animator, string param_name)
           : base(animator, param_name)
        {
            param_ = new AnimFloatParam(param_name);
        }
    }

    // T = int
    public class AnimIntController : AnimParamController<int>
    {
        public AnimIntController(Animator animator, string param_name)
           : base(animator, param_name)
        {
            param_ = new AnimIntParam(param_name);
        }
    }

    // T = bool
    public class AnimBoolController : AnimParamController<bool>
    {
        public AnimBoolController(Animator animator, string param_name)
           : base(animator, param_name)
        {
            param_ = new AnimBoolParam(param_name);
        }
    }
}
