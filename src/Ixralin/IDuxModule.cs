/*
 * Activates an effect given an Action for completion, and reports whether it has ended.
 */
using System;

namespace Ixralin
{
    public interface IDuxModule
    {
        public void ActivateEffect(Action on_finished);
        public bool IsEnded();
    }

}
