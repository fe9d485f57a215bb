/*
 * Plays clips for one mixer group from a fixed pool of AudioSources built at construction, reusing
 * the sources in turn. Each play is wrapped in a RunningAudio that runs its fade and calls its
 * finish callback once the source falls silent. Update drives those fades, drops finished audios
 * and then fires the StopAudio callbacks whose audios have all finished, so nothing progresses
 * unless the owner calls Update. Volume changes go through an exposed mixer parameter named after
 * the group. Pause and resume come from TimePauser events, which Dispose detaches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using Ixralin.Utils;

namespace Ixralin.AudioCore
{
    public class OutputManager
    {
        /// <summary>
        /// Fixed pool of max_audios_ sources made in the constructor; it never grows, so at most
        /// that many clips sound at once.
        /// </summary>
        private List<AudioSource> audio_sources_ = new List<AudioSource>();
        /// <summary>
        /// Audios started by PlayAudio; finished ones stay here until the end of the next Update.
        /// </summary>
        private List<RunningAudio> running_audios_ = new List<RunningAudio>();
        /// <summary>
        /// Each StopAudio callback with the audios it still waits for; Update invokes and removes
        /// an entry once its set is empty.
        /// </summary>
        private Dictionary<Action, HashSet<RunningAudio>> on_stop_callbacks_ = new Dictionary<Action, HashSet<RunningAudio>>();
        /// <summary>
        /// Index of the next source to hand out, wrapping round: with three sources it runs 0, 1,
        /// 2, 0.
        /// </summary>
        private int next_audio_ = 0;
        private OutputDefinition definition_;
        private float initial_volume_ = 0.0f;

        private AudioMixer GetAudioMixer()
        {
            return definition_.output_.audioMixer;
        }

        private string GetParamName()
        {
            return definition_.output_.name + "Volume";
        }

        public OutputManager( Transform parent, OutputDefinition definition )
        {
            definition_ = definition;

            GameObject root = new GameObject( definition.output_.name );
            root.transform.parent = parent;

            for( int i = 0; i < definition.max_audios_; i++ )
            {
                GameObject generic_audio = new GameObject( "AudioSource" + i );
                generic_audio.transform.parent = root.transform;

                audio_sources_.Add(generic_audio.AddComponent<AudioSource>());
            }

            GetAudioMixer().GetFloat( GetParamName(), out initial_volume_ );

            // These are static events, so they keep this manager referenced until Dispose removes
            // the handlers.
            TimePauser.OnPause += OnPause;
            TimePauser.OnResume += OnResume;
        }

        public void Dispose()
        {
            TimePauser.OnPause -= OnPause;
            TimePauser.OnResume -= OnResume;
        }

        /// <summary>
        /// A clip refused by the repeat filter returns without playing and without calling
        /// on_finish.
        /// </summary>
        public void PlayAudio( AudioParameters audio_params, Action on_finish )
        {
            if( !CheckRepeatedFilter( audio_params.clip_ ) )
            {
                return;
            }

            AudioSource source = audio_sources_[next_audio_];

            // Sources are taken in turn whether or not they are busy; with two sources, playing A,
            // B then C puts C on A's source and ends A.
            next_audio_ = (next_audio_ + 1) % audio_sources_.Count;

            // An earlier audio still running on the reused source ends here, callback and all, so
            // neither it nor its fade reaches the new one.
            foreach( var earlier in running_audios_.Where(a => !a.Finished && a.Plays(source)).ToList() )
            {
                // UnPause clears the Paused flag, which would otherwise keep Update from marking
                // it finished; Stop(0) silences it at once and Update then runs its finish
                // callbacks.
                earlier.UnPause();
                earlier.Stop( 0.0f );
                earlier.Update();
            }

            // Runs after the evicted audio's Update has cleared the source's clip, so that
            // clearing cannot undo what ApplyOn sets.
            audio_params?.ApplyOn( source );

            if( source.isPlaying )
            {
                source.Stop();
            }

            float fade_in_time = audio_params.fade_in_ ? definition_.fade_in_time_ : 0.0f;

            var running_audio = new RunningAudio( source, on_finish, fade_in_time );
            running_audios_.Add(running_audio);
        }

        /// <summary>
        /// With repeats disallowed, a clip is refused while any tracked audio holds it; finished
        /// audios have their clip cleared and no longer count.
        /// </summary>
        private bool CheckRepeatedFilter( AudioClip clip )
        {
            if( definition_.allow_repeated_clip_ ) return true;

            return running_audios_.FirstOrDefault(a => a.GetClip() == clip) == null;
        }

        /// <summary>
        /// Adds to the current parameter value and clamps to -80..20: -10 with volume -5 gives -15,
        /// while -78 with -5 gives -80. on_finish runs before returning.
        /// </summary>
        public void SetVolume( float volume, Action on_finish )
        {
            AudioMixer mixer = GetAudioMixer();
            string param_name = GetParamName();

            mixer.GetFloat( param_name, out float current_volume );

            current_volume += volume;
            
            current_volume = Mathf.Clamp( current_volume, -80.0f, 20.0f );

            mixer.SetFloat( param_name, current_volume );

            on_finish?.Invoke();
        }

        public void ResetVolume( Action on_finish )
        {
            AudioMixer mixer = GetAudioMixer();
            string param_name = GetParamName();

            mixer.SetFloat( param_name, initial_volume_ );

            on_finish?.Invoke();
        }

        /// <summary>
        /// A null clip targets every tracked audio, otherwise only audios whose source holds that
        /// clip; without fade_out the time is 0 and sources stop at once.
        /// </summary>
        public void StopAudio( bool fade_out, Action on_stopped, AudioClip clip = null)
        {
            float fade_out_time = fade_out ? definition_.fade_out_time_ : 0.0f;

            if( on_stopped != null )
            {
                // If no audio matches, the set is empty and the callback fires on the next Update.
                HashSet<RunningAudio> audios_to_stop = new HashSet<RunningAudio>();
                foreach( var running in GetFilteredAudios(clip) )
                {
                    audios_to_stop.Add(running);
                }

                // The same delegate already waiting also waits for these audios, and is called once.
                if( on_stop_callbacks_.TryGetValue(on_stopped, out var waiting) )
                    audios_to_stop.UnionWith(waiting);
                on_stop_callbacks_[on_stopped] = audios_to_stop;

                foreach( var running in GetFilteredAudios(clip) )
                {
                    // Added to the audio's own finish callback, so it takes the audio off the wait
                    // set when that audio is marked finished.
                    running.Stop( fade_out_time, () =>
                    {
                        AudioStopped(on_stopped, running);
                    });
                }
            }
            else
            {
                foreach( var running in GetFilteredAudios(clip) )
                {
                    running.Stop( fade_out_time );
                }
            }
        }

        private IEnumerable<RunningAudio> GetFilteredAudios( AudioClip clip = null )
        {
            return running_audios_.Where(r => r.CheckFilter(clip));
        }

        private void AudioStopped(Action on_stopped, RunningAudio running)
        {
            on_stop_callbacks_[on_stopped].Remove(running);
        }

        /// <summary>
        /// Advances every audio, drops the finished ones, then invokes and removes each stop
        /// callback that has nothing left to wait for.
        /// </summary>
        public void Update()
        {
            // A copy, as a finish callback may play another audio here.
            foreach( var running_audio in running_audios_.ToList() )
            {
                running_audio.Update();
            }

            running_audios_.RemoveAll( (audio) => audio.Finished );

            // Keys are gathered into a list first, since the dictionary cannot be changed while it
            // is being enumerated.
            var to_notify = on_stop_callbacks_.Where(pair => pair.Value.Count == 0).Select(pair => pair.Key).ToList();
            foreach( var action in to_notify )
            {
                action?.Invoke();
                on_stop_callbacks_.Remove(action);
            }
        }

        /// <summary>
        /// Pauses the tracked audios, whose Paused flag keeps Update from taking a paused source
        /// for a finished one, then every active AudioSource routed to this group, including
        /// sources outside the pool.
        /// </summary>
        private void OnPause()
        {
            if( !definition_.pause_sounds_ ) return;

            foreach( var running_audio in running_audios_ )
            {
                running_audio.Pause();
            }

            AudioSource[] sources = UnityEngine.Object.FindObjectsOfType<AudioSource>();
            foreach( var source in sources )
            {
                if( source.outputAudioMixerGroup == definition_.output_ )
                    source.Pause();
            }
        }

        private void OnResume()
        {
            if( !definition_.pause_sounds_ ) return;

            foreach( var running_audio in running_audios_ )
            {
                running_audio.UnPause();
            }

            AudioSource[] sources = UnityEngine.Object.FindObjectsOfType<AudioSource>();
            foreach( var source in sources )
            {
                if( source.outputAudioMixerGroup == definition_.output_ )
                    source.UnPause();
            }
        }
    }

    /// <summary>
    /// One playback on a pooled source: moves its volume at a steady rate for fades and runs the
    /// finish callback once, when the source stops playing.
    /// </summary>
    class RunningAudio
    {
        private AudioSource audio_source_;
        private Action on_finish_;
        /// <summary>
        /// Upper clamp for fades: the source's starting volume when fading in, otherwise 1.
        /// </summary>
        private float max_volume_ = 1.0f;
        private bool stopping_ = false;
        /// <summary>
        /// Volume change per second: positive while fading in, negative while fading out, zero when
        /// idle.
        /// </summary>
        private float speed_volume_ = 0.0f;

        public AudioClip GetClip()
        {
            return audio_source_.clip;
        }

        public RunningAudio( AudioSource audio, Action on_finish, float fade_time )
        {
            this.audio_source_ = audio;
            this.on_finish_ = on_finish;

            // The volume climbs by a full unit per fade_time, so a 0.6 volume with a 2 s fade
            // reaches 0.6 after 1.2 s.
            if( fade_time > 0.0f )
            {
                max_volume_ = audio.volume;
                speed_volume_ = 1.0f / fade_time;
                audio.volume = 0.0f;
            }

            audio.Play();
        }

        public bool CheckFilter( AudioClip clip )
        {
            return clip == null || clip == audio_source_.clip;
        }

        public bool Plays( AudioSource source )
        {
            return audio_source_ == source;
        }

        public bool Finished { get; private set; } = false;
        public bool Paused { get; private set; } = false;

        public void Stop( float fade_time )
        {
            Stop(fade_time, null);
        }

        public void Stop( float fade_time, Action on_stopped )
        {
            if(on_stopped != null)
                on_finish_ += on_stopped;

            // A source still silent, as at the start of a fade-in, has nothing to fade and stops now.
            if( fade_time > 0.0f && audio_source_.volume > 0.0f )
            {
                stopping_ = true;
                // Reaches zero in exactly fade_time: 0.8 over 2 s falls 0.4 per second. This also
                // replaces any fade-in rate still running.
                speed_volume_ = -audio_source_.volume / fade_time;
            }
            else
            {
                audio_source_.Stop();
            }
        }

        public void Update()
        {
            if( speed_volume_ != 0.0f )
            {
                // Sources that ignore listener pause use unscaled time, so their fades keep moving
                // while Time.timeScale is zero.
                float delta = audio_source_.ignoreListenerPause ? Time.unscaledDeltaTime : Time.deltaTime;
                audio_source_.volume = Mathf.Clamp( audio_source_.volume + (delta * speed_volume_), 0.0f, max_volume_ );

                if( audio_source_.volume == 0.0f || 
                    audio_source_.volume == max_volume_ )
                {
                    speed_volume_ = 0.0f;
                }

                if( stopping_ && audio_source_.volume == 0.0f )
                {
                    stopping_ = false;
                    audio_source_.Stop();
                }
            }

            // A paused source also reports not playing, hence the Paused check; Finished makes
            // this block run only once.
            if(  !Paused && !Finished && !audio_source_.isPlaying )
            {
                Finished = true;
                // Clearing the clip keeps a finished source from matching the repeat filter or
                // StopAudio's clip filter. It goes first, as the callback may play again on it.
                audio_source_.clip = null;
                on_finish_?.Invoke();
            }
        }

        public void Pause()
        {
            Paused = true;
            audio_source_.Pause();
        }

        public void UnPause()
        {
            Paused = false;
            audio_source_.UnPause();
        }
    }
}
