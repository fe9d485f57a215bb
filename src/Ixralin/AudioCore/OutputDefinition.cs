/*
 * Serializable settings for one mixer output: its group, pool size, fade times, pause behaviour
 * and whether a clip may repeat while playing.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Ixralin.AudioCore
{
    [System.Serializable]
    public class OutputDefinition
    {
        public AudioMixerGroup output_;
        public int max_audios_;
        public float fade_in_time_;
        public float fade_out_time_;
        public bool pause_sounds_;
        public bool allow_repeated_clip_ = true;
    }
}
