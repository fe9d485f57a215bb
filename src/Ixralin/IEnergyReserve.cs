/*
 * Exposes an energy reserve's current and maximum values as floats.
 */
using UnityEngine;

namespace Ixralin {
    public interface IEnergyReserve {
        public float GetCurrentValue();
        public float GetMaxValue();
    }
}
