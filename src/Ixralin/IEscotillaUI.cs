/*
 * Declares one method that shows this UI for a given IEscotillaTerminal.
 */
using UnityEngine;
using Ixralin.EscotillaInternal;
using TMPro;

namespace Ixralin
{
    public interface IEscotillaUI
    {
        public void Show(IEscotillaTerminal terminal);
        
    }
}
