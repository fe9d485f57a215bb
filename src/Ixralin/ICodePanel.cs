/*
 * Reads a code against a DoorCodeAsset and takes an ICodePanelListener for the outcome.
 */
using UnityEngine;

namespace Ixralin {
    public interface ICodePanel
    {
        public void ReadCode(ICodePanelListener listener, DoorCodeAsset code_asset);
    }
}
