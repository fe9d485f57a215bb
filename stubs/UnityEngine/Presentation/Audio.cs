// Stand-in for Unity audio: AudioSource plays, pauses and stops silently, its time advancing with unscaled time
// (times |pitch|), and stops by itself after its clip's length unless looping; AudioMixer keeps its exposed floats.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            m_Floats[name] = value;
            return true;
        }

        /// <summary>False (and 0) when the parameter was never set.</summary>
        public bool GetFloat(string name, out float value) => m_Floats.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : Object
    {
        [SerializeField] AudioMixer m_AudioMixer;
        /// <summary>Stand-in only: Unity makes groups inside a mixer asset.</summary>
        public AudioMixerGroup(AudioMixer audioMixer, string name)
        {
            m_AudioMixer = audioMixer;
            this.name = name;
        }

        public AudioMixer audioMixer => m_AudioMixer;
    }
}

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        [SerializeField] int m_Samples;
        [SerializeField] int m_Frequency = 44100;
        /// <summary>Seconds: samples / frequency.</summary>
        public float length => m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, m_Samples = lengthSamples, m_Frequency = frequency };
        }
    }

    public sealed class AudioListener : Behaviour
    {
        /// <summary>Pauses every AudioSource that does not ignore listener pause.</summary>
        public static bool pause { get; set; }
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] AudioMixerGroup m_Output;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] float m_Pitch = 1f;
        [SerializeField] float m_PanStereo;
        [SerializeField] bool m_Loop;
        [SerializeField] bool m_PlayOnAwake = true;
        [SerializeField] bool m_IgnoreListenerPause;

        // Playback state, not copied by Instantiate.
        [NonSerialized] bool m_Playing, m_Paused;
        [NonSerialized] float m_Time;
        [NonSerialized] float m_OneShotLeft;     // seconds left of the longest PlayOneShot sound
        [NonSerialized] bool m_OneShot;
        [NonSerialized] int m_StartFrame = -1;   // playback advances from the frame after Play
        [NonSerialized] bool m_DestroyWhenDone;  // PlayClipAtPoint's object

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public AudioMixerGroup outputAudioMixerGroup { get => m_Output; set => m_Output = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public float pitch { get => m_Pitch; set => m_Pitch = Mathf.Clamp(value, -3f, 3f); }
        public float panStereo { get => m_PanStereo; set => m_PanStereo = Mathf.Clamp(value, -1f, 1f); }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool ignoreListenerPause { get => m_IgnoreListenerPause; set => m_IgnoreListenerPause = value; }

        /// <summary>True while playing (the clip or a one-shot) and not paused.</summary>
        public bool isPlaying => !m_Paused && (m_Playing || m_OneShot);

        /// <summary>Plays the clip from time (0 after a stop); restarts it when already playing or paused.</summary>
        public void Play()
        {
            if (m_Clip == null || !isActiveAndEnabled) return;
            if (m_Playing) m_Time = 0f;
            m_Playing = true;
            m_Paused = false;
            m_StartFrame = Time.frameCount;
        }

        public void Pause()
        {
            if (m_Playing || m_OneShot) m_Paused = true;
        }

        public void UnPause() => m_Paused = false;

        public void Stop()
        {
            m_Playing = m_Paused = m_OneShot = false;
            m_Time = 0f;
            m_OneShotLeft = 0f;
        }

        /// <summary>Plays the clip on a new object at the position, which is destroyed when the clip ends.</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => PlayClipAtPoint(clip, position, 1f);
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.m_DestroyWhenDone = true;
            source.Play();
            if (!source.isPlaying) Destroy(go);
        }

        void OnEnable()
        {
            if (m_PlayOnAwake && m_Clip != null) Play();
        }

        void OnDisable() => Stop();

        void Update()
        {
            if (m_Paused || !(m_Playing || m_OneShot) || Time.frameCount == m_StartFrame) return;
            if (AudioListener.pause && !m_IgnoreListenerPause) return;

            float step = Time.unscaledDeltaTime * Mathf.Abs(m_Pitch);
            if (m_OneShot)
            {
                m_OneShotLeft -= step;
                if (m_OneShotLeft <= 0f) { m_OneShot = false; m_OneShotLeft = 0f; }
            }
            if (m_Playing)
            {
                float length = m_Clip != null ? m_Clip.length : 0f;
                m_Time += step;
                if (m_Time >= length)
                {
                    if (m_Loop && length > 0f) m_Time %= length;
                    else { m_Playing = false; m_Time = 0f; }
                }
            }
            if (m_DestroyWhenDone && !m_Playing && !m_OneShot) Destroy(gameObject);
        }
    }
}
