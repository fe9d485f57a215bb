/*
 * Noise contracts: sources ring, stop ringing and are disabled or enabled through a hash id; spots
 * report a NoiseType and x; listeners find spots and listen.
 */
using System;
using UnityEngine;

namespace Ixralin
{ 
    public interface INoiseListener
    {
        public INoiseSpot GetSpot();
        public float GetLastSpotX();
        public bool Listen();
    }

    public interface INoiseSpot
    {
        public NoiseType GetAlarmType();
        public float GetX();
    }


    public interface INoiseSource
    {
        void StartRinging(Action onEnd);
        void StopRinging();
        bool IsRinging();
        void EnableNoise(string hash_id, Action on_end_up = null);
        bool CheckDisabled(string hash_id);
        /// <summary>
        /// Gives out the hash_id that CheckDisabled and EnableNoise take back; both end callbacks
        /// default to null.
        /// </summary>
        void DisableNoise(out string hash_id_, Action on_end_up = null);
    }


    /// <summary>
    /// Through IRangeX and IGetX, implementers also supply GetX and GetRangeX.
    /// </summary>
    public interface ICoreNoiseListener : IRangeX
    {
        /// <summary>
        /// Returns a bool and also hands out an integer priority through out.
        /// </summary>
        bool CheckPriority(INoiseSpot alarm_spot, out int priority);
    }

    public interface IRangeX : IGetX
    {
        public float GetRangeX();
    }

}
