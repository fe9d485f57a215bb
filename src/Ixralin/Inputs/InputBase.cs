/*
 * Holds the enabled flag and the forbid/allow state that every input shares. Subclasses supply Get
 * to read the device and ForbidInternal to react when input stops. GettingInput is true when no
 * forbidder is registered, or when some allower is not blocked by a forbidder added after it.
 * ForbidCR and UnforceAllowCR compare GettingInput before and after their change, and run
 * ForbidInternal only on a true-to-false transition, so a second forbidder does not reset the
 * values again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Ixralin.Inputs
{
    public abstract class InputBase
    {
        [SerializeField]
        protected bool m_Enabled = true;
        public bool Enabled => m_Enabled;

        public bool GettingInput => m_Forbidders.Count == 0 || m_Allowers.Allowed;

        private HashSet<IForbidder> m_Forbidders = new HashSet<IForbidder>();
        private AllowerGroup m_Allowers = new AllowerGroup();

        public void Enable()
        {
            m_Enabled = true;
        }

        public void Disable()
        {
            m_Enabled = false;
        }

        public IEnumerator ForbidCR(IForbidder forbidder, bool resetValues)
        {
            bool wasGettingInput = GettingInput;
            m_Forbidders.Add(forbidder);
            // The forbidder also goes into the allower group, so allowers that are already present
            // lose their override.
            m_Allowers.AddForbidder(forbidder);
            if (wasGettingInput && !GettingInput)
            {
                yield return ForbidInternal(resetValues);
            }
        }

        public void Unforbid(IForbidder forbidder)
        {
            // Unforbidding never runs ForbidInternal, because removing a forbidder can only turn
            // input back on.
            m_Forbidders.Remove(forbidder);
            m_Allowers.RemoveForbidder(forbidder);
        }

        public void ForceAllow(IAllower allower)
        {
            m_Allowers.AddAllower(allower);
        }

        public IEnumerator UnforceAllowCR(IAllower allower, bool resetValues = true)
        {
            bool wasGettingInput = GettingInput;
            m_Allowers.RemoveAllower(allower);
            if (wasGettingInput && !GettingInput)
            {
                yield return ForbidInternal(resetValues);
            }
        }

        public abstract void Get(InputType inputType);
        public abstract IEnumerator ForbidInternal(bool resetValues);
        public List<string> GetDebugForbidders()
        {
            List<string> forbidders = new List<string>();
            foreach(IForbidder forbidder in m_Forbidders)
            {
                forbidders.Add(forbidder.ToString());
            }
            return forbidders;
        }
    }
}
