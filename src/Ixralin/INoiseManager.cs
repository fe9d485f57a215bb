/*
 * Manages noise per ICoreNoiseSource: add with an optional duration and end callback, remove,
 * disable, re-enable, query activity, and find a spot for a listener.
 */
using System;

namespace Ixralin
{
    /// <summary>
    /// Values are explicit and 1000 apart, so casting to int gives Dux 0, Alarm 1000, Shot 2000.
    /// </summary>
    public enum NoiseType { Dux = 0, Alarm = 1000, Shot = 2000 };

    public interface INoiseManager
    {
        void AddNoise(ICoreNoiseSource source, float? duration, Action on_end_up);
        void RemoveNoise(ICoreNoiseSource source);
        /// <summary>
        /// DisableNoise hands out a hash_id through out; CheckDisabledNoise and EnableNoise each
        /// take such an id with the same source.
        /// </summary>
        void DisableNoise(ICoreNoiseSource source, out string hash_id, Action on_end_up);
        bool CheckDisabledNoise(ICoreNoiseSource source, string hash_id);
        void EnableNoise(ICoreNoiseSource source, string hash_id, Action on_end_up);
        bool IsNoiseActive(ICoreNoiseSource source);
        INoiseSpot GetSpot(ICoreNoiseListener listener);

    }
}
