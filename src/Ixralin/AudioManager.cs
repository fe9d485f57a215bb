/*
 * Routes audio playback, stopping and volume changes to one OutputManager per mixer group. The
 * first AudioManager instance builds these managers in Awake from the inspector list, keyed by
 * each definition's output group. It then ticks each manager every frame and disposes them when
 * destroyed. AudioParameters carries the clip, target group and playback settings that callers
 * pass in, and ApplyOn copies them onto an AudioSource.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using Ixralin.AudioCore;

namespace Ixralin
{
    public class AudioManager : MonoBehaviour
    {
        public static AudioManager Instance;

        public List<OutputDefinition>                   outputs_definitions_;

        private Dictionary<AudioMixerGroup, OutputManager>   outputs_managers_;

        private void Awake()
        {
            // Only the first instance survives; a later one destroys its GameObject before
            // building anything, which is why OnDestroy must handle a null map.
            if (Instance)
            {
                Destroy(gameObject);
                return;
            }

            // The managers exist before Instance is published, so anything reaching the singleton
            // finds them ready.
            Initialize();

            Instance = this;
        }

        void Initialize()
        {
            outputs_managers_ = new Dictionary<AudioMixerGroup, OutputManager>();
            foreach (OutputDefinition def in outputs_definitions_)
            {
                // Keyed by output group, so a later definition with the same group replaces the
                // earlier manager.
                outputs_managers_[def.output_] = new OutputManager(transform, def);
            }
        }

        public void     PlayAudio      (AudioParameters audio_params)
        {
            PlayAudio(audio_params, null);
        }

        public void     PlayAudio      (AudioParameters audio_params, Action on_finish)
        {
            // With no clip or no group nothing plays, but on_finish still runs at once so callers
            // chained on it carry on.
            if (audio_params.clip_ && audio_params.output_)
            {
                // The Dictionary indexer throws KeyNotFoundException when the group has no
                // definition; SetVolume and ResetVolume share this precondition.
                outputs_managers_[audio_params.output_].PlayAudio(audio_params, on_finish);
            }
            else
            {
                if(on_finish != null)
                {
                    on_finish();
                }
            }
        }

        public void      StopAudio  (AudioMixerGroup output_, AudioClip clip = null)
        {
            StopAudio(output_, false, null, clip);
        }

        public void     StopAudio  (AudioMixerGroup output, bool fade_out, Action on_finish, AudioClip clip = null)
        {
            // A null output asks every manager to stop, each receiving the same on_finish and
            // clip.
            if (output)
            {
                outputs_managers_[output].StopAudio(fade_out, on_finish, clip);
            }
            else
            {
                foreach(OutputManager output_manager in outputs_managers_.Values)
                {
                    output_manager.StopAudio(fade_out, on_finish, clip);
                }
            }
        }

        public void SetVolume(AudioMixerGroup audio_group, float volume, Action on_finish)
        {
            outputs_managers_[audio_group].SetVolume(volume, on_finish);
        }

        public void ResetVolume(AudioMixerGroup audio_group, Action on_finish)
        {
            outputs_managers_[audio_group].ResetVolume(on_finish);
        }

        /// <summary>
        /// The managers are driven only from here, once per frame.
        /// </summary>
        private void    Update      ()
        {
            foreach(OutputManager output_manager in outputs_managers_.Values)
            {
                output_manager.Update();
            }
        }

        private void OnDestroy()
        {
            // A second instance destroyed itself in Awake before it made any managers.
            if (outputs_managers_ == null) return;

            foreach (OutputManager output_manager in outputs_managers_.Values)
            {
                output_manager.Dispose();
            }
        }
    }

    [Serializable]
    public class AudioParameters
    {
        public AudioClip            clip_;
        public AudioMixerGroup      output_;
        public bool                 loop_;
        public bool                 fade_in_;
        [Range(0, 1)] public float  volume_ = 1;
        [Range(-3, 3)] public float pitch_ = 1;
        [Range(-1, 1)] public float pan_stereo_;

        public    AudioParameters()
        {
        }

        /// <summary>
        /// Copies all seven fields, so the copy can be changed without touching the source
        /// settings.
        /// </summary>
        public AudioParameters(AudioParameters ap)
        {
            clip_      = ap.clip_;
            output_    = ap.output_;
            loop_      = ap.loop_;
            fade_in_   = ap.fade_in_;
            volume_    = ap.volume_;
            pitch_     = ap.pitch_;
            pan_stereo_= ap.pan_stereo_;
        }

        /// <summary>
        /// Only volume, pitch and pan return to their defaults; clip, output, loop and fade_in_
        /// keep their values.
        /// </summary>
        public void     Reset   ()
        {
            volume_ = pitch_ = 1; pan_stereo_ = 0;
        }

        /// <summary>
        /// fade_in_ is not written here, since AudioSource has no such property.
        /// </summary>
        public void     ApplyOn(AudioSource audio)
        {
            audio.clip = clip_;
            audio.outputAudioMixerGroup = output_;
            audio.loop = loop_;
            audio.volume = volume_;
            audio.pitch = pitch_;
            audio.panStereo = pan_stereo_;
        }
    }
} // namespace Ixralin
