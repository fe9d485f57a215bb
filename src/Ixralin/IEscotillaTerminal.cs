/*
 * Terminal contract extending ICheckOpen: open, close, finish and unlock with an achievement flag,
 * unlocked and alerted queries, and its mini-game profile.
 */
using UnityEngine;

namespace Ixralin
{
    public interface IEscotillaTerminal : ICheckOpen
    {
        public void Unlock(bool achieved);
        public void Open();
        public void Close();
        public void Finish();
        public bool IsUnlocked();
        public bool IsAlerted();
        public EscotillaInternal.MiniGameProfile GetMiniGameProfile();

    }
}
