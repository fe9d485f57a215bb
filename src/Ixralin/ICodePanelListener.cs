/*
 * Receives a code panel's outcome: read with an ok flag, or cancelled.
 */
using UnityEngine;

namespace Ixralin {
    public interface ICodePanelListener
    {
        public void OnCodeReaded(bool is_ok);
        public void OnCodeCancelled();
    }
} 
