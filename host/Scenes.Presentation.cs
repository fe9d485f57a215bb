// The first scene's screen fader (every arrival at a scene fades in), audio outputs, main camera with the screenshot
// maker, pause menu (with the language buttons), screenshot listener and development-build label; in the level, the
// virtual camera following the player, the intro video's timeline, a radio and a lift that use the audio and fade
// commands, and the quality check on arriving.
using System.Collections.Generic;
using Cinemachine;
using Gamekit2D;
using Ixralin;
using Ixralin.AudioCore;
using Ixralin.Commands;
using Ixralin.Development;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;
using TMPro;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>A fader per layer, World (order 0) under Overlay (100). Every arrival at a scene fades in from the
        /// fade out the first scene starts with.</summary>
        static void BuildFader(Transform managers)
        {
            var fader = Obj("ScreenFader", managers);
            Add<ScreenFader>(fader);
            foreach (var layer in new[] { "World", "Overlay" })
            {
                var go = Obj(layer, fader.transform);
                go.AddComponent<Canvas>();
                go.AddComponent<CanvasGroup>();
                go.AddComponent<SimpleFader>().layer_ = Asset<Layer>("Layers/" + layer);
            }
            var fade_in = Cmd<CmdFadeIn>(fader.transform, "FadeIn");
            Set(fade_in, "unscaled", true);
            managers.GetComponent<SceneController>().defaultTransition = fade_in;
        }

        /// <summary>The mixer's groups, each with its exposed "NameVolume": music goes on under the pause, effects
        /// pause with the game.</summary>
        static void BuildAudio(Transform managers)
        {
            var mixer = new AudioMixer { name = "Mixer" };
            var outputs = new List<OutputDefinition>();
            foreach (var group in new[] { "Music", "Effects" })
            {
                mixer.SetFloat(group + "Volume", 0f);
                outputs.Add(new OutputDefinition { output_ = new AudioMixerGroup(mixer, group), max_audios_ = 2,
                    fade_in_time_ = 1f, fade_out_time_ = 1f, pause_sounds_ = group == "Effects" });
            }
            managers.GetComponent<AudioManager>().outputs_definitions_ = outputs;
        }

        static AudioMixerGroup Output(string name) => AudioManager.Instance.outputs_definitions_.Find(d => d.output_.name == name).output_;

        /// <summary>The main camera, which the screenshot maker renders.</summary>
        static void BuildCamera(Transform managers)
        {
            var camera = Obj("Main Camera", managers);
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.AddComponent<ScreenShotMaker>();
        }

        /// <summary>Shown on pause, hidden on resume: its buttons are a group that takes the selection, on Resume, while
        /// the menu is shown and gives it back when it hides. The title follows the language at once, the Resume label
        /// each time the menu shows; the language buttons switch it.</summary>
        static void BuildPauseMenu(Transform ui)
        {
            var pause = ui.parent.GetComponent<PauseManager>();
            var menu = Obj("PauseMenu", ui, false);
            var group = menu.AddComponent<UIButtonGroup>();
            var shown = menu.AddComponent<BasicEventListener>();
            shown.m_OnEnable.AddListener(group.Focus);
            shown.m_OnDisable.AddListener(group.Unfocus);
            var title = Obj("Title", menu.transform);
            title.AddComponent<TextMeshProUGUI>();
            title.AddComponent<TextMeshProIdiomatic>().IdiomaticText.key = "UI.Pause.Title";
            var resume = MenuButton(menu.transform, "Resume", "UI.Pause.Resume");
            resume.transform.Find("Label").gameObject.AddComponent<TextMeshProTranslator>();
            resume.onClick.AddListener(pause.Unpause);
            MenuButton(menu.transform, "English", "English").onClick.AddListener(() => Translator.SetLanguage("English"));
            MenuButton(menu.transform, "Spanish", "Español").onClick.AddListener(() => Translator.SetLanguage("Spanish"));
            pause.on_pause_.AddListener(() => menu.SetActive(true));
            pause.on_resume_.AddListener(() => menu.SetActive(false));
        }

        /// <summary>A button that the pointer selects as it passes over it.</summary>
        static Button MenuButton(Transform parent, string name, string text)
        {
            var go = Obj(name, parent);
            Obj("Label", go.transform).AddComponent<TextMeshProUGUI>().text = text;
            var button = go.AddComponent<Button>();
            go.AddComponent<HighlightFix>();
            return button;
        }

        /// <summary>The screenshot's listener puts the picture in a photo and shows a note for a second.</summary>
        static void BuildScreenShotUI(Transform ui)
        {
            var go = Obj("ScreenShot", ui);
            var photo = Obj("Photo", go.transform).AddComponent<RawImage>();
            var note = Obj("Note", go.transform, false);
            note.AddComponent<TextMeshProUGUI>();
            note.AddComponent<TextMeshProIdiomatic>().IdiomaticText.key = "UI.ScreenShot";
            var flash = Cmd<CmdSequence>(go.transform, "Flash");
            SetActiveCmd(flash.gameObject, note, true);
            var delay = flash.gameObject.AddComponent<CmdDelay>();
            delay.delayTime.Set(1f);
            delay.unscaled = true;
            SetActiveCmd(flash.gameObject, note, false);
            var listener = go.AddComponent<ScreenShotListener>();
            listener.onScreenShot.AddListener(() => listener.GetScreenShotTexture(photo));
            listener.onScreenShot.AddListener(flash.Invoke);
        }

        /// <summary>A label shown from the start in a development build.</summary>
        static void BuildDevelopmentBuild(Transform ui)
        {
            var label = Obj("DevelopmentBuild", ui, false);
            label.AddComponent<TextMeshProUGUI>().text = "Development Build";
            Obj("OnDevelopmentBuild", ui).AddComponent<OnDevelopmentBuild>().on_development_build_.AddListener(() => label.SetActive(true));
        }

        // ---- in the level ------------------------------------------------------------------------------------
        static void BuildPresentation(Transform level)
        {
            BuildCameraFollow(level);
            BuildIntroVideo(level);
            BuildRadio(level, 1.5f);
            BuildLift(level, 4.5f);
            var quality = Obj("QualityCheck", level);
            quality.AddComponent<OnLoadedScene>().on_loaded_scene_ = Cmd<CmdSetQualityAuto>(quality.transform, "SetQualityAuto");
        }

        /// <summary>The level's virtual camera, which the camera manager points at the player's follow target: a point
        /// that leads up to 2 units ahead of the player as it walks or aims.</summary>
        static void BuildCameraFollow(Transform level)
        {
            var camera = Obj("CameraManager", level).AddComponent<CameraManager>();
            camera.virtualCamera = Obj("VirtualCamera", camera.transform).AddComponent<CinemachineVirtualCamera>();
            camera.virtualCamera.transform.localPosition = new Vector3(0, 0, -10);
            var target = Obj("CameraFollowTarget", level.Find("Player")).AddComponent<PJCameraFollowTarget>();
            target.max_offset_ = 2f;
            target.max_normal_speed_ = 2f;
            target.max_aim_speed_ = 4f;
            target.max_fast_speed_ = 4f;
            target.smooth_normal_level_ = target.smooth_fast_level_ = 0.9f;
            target.smooth_aim_level_ = 0.8f;
        }

        /// <summary>The intro's timeline, played on entering the level: its video track has one clip, prepared a
        /// second ahead, playing from 2 to 5 seconds. It plays on the first visit only: saved as gone, a load hides
        /// it.</summary>
        static void BuildIntroVideo(Transform level)
        {
            var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
            var clip = timeline.CreateTrack<VideoScriptPlayableTrack>("Video").CreateClip<VideoScriptPlayableAsset>();
            clip.start = 2;
            clip.duration = 3;
            var video = (VideoScriptPlayableAsset)clip.asset;
            video.name = "Intro";
            video.preloadTime = 1;
            var director = Obj("IntroTimeline", level);
            director.AddComponent<PlayableDirector>().playableAsset = timeline;
            director.AddComponent<PersistenceActive>().m_Active = false;
        }

        /// <summary>Each use moves it on: on (its broadcast plays to the end), turned down 10 dB, off. When the broadcast
        /// ends, or is stopped, the volume is reset, the radio is off again and a hint says so.</summary>
        static void BuildRadio(Transform level, float x)
        {
            var go = Obj("Radio", level);
            go.transform.localPosition = new Vector3(x, 0, 0);
            var machine = go.AddComponent<StateEventMachine>();
            machine.overStateBehaviour = StateEventMachine.OverStateBehaviour.StayInLast;
            var effects = Output("Effects");

            var on = Cmd<CmdSequence>(go.transform, "TurnOn");
            EventCmd(on.gameObject, machine.NextState).wait = false;
            var play = on.gameObject.AddComponent<CmdPlayAudio>();
            Set(play, "audioParameters", new AudioParameters { clip_ = AudioClip.Create("Broadcast", 4 * 44100, 1, 44100, false), output_ = effects });
            play.wait = true;
            var reset = on.gameObject.AddComponent<CmdSetVolume>();
            reset.audio_group = effects;
            reset.reset = true;
            EventCmd(on.gameObject, () => machine.SetState(0));
            EventCmd(on.gameObject, Hint(go.transform, "Silent", "Hint.RadioOff").Invoke);

            var down = Cmd<CmdSequence>(go.transform, "TurnDown");
            EventCmd(down.gameObject, machine.NextState);
            var lower = down.gameObject.AddComponent<CmdSetVolume>();
            lower.audio_group = effects;
            lower.volume = -10f;

            var off = Cmd<CmdStopAudio>(go.transform, "TurnOff");
            Set(off, "output_", effects);
            machine.States = new List<StateEventMachine.StateDefinition>
            {
                new StateEventMachine.StateDefinition { stateName = "Off", invokeCommand = on },
                new StateEventMachine.StateDefinition { stateName = "On", invokeCommand = down },
                new StateEventMachine.StateDefinition { stateName = "Low", invokeCommand = off },
            };
            Labelled(Usable(go, 1f)).on_interact_.AddListener(machine.Invoke);
        }

        /// <summary>Using it fades the screen out, then leaves for the level's destination B.</summary>
        static void BuildLift(Transform level, float x)
        {
            var go = Obj("Lift", level);
            go.transform.localPosition = new Vector3(x, 0, 0);
            var leave = Cmd<CmdSequence>(go.transform, "Leave");
            leave.gameObject.AddComponent<CmdFadeOut>();
            EventCmd(leave.gameObject, Asset<SceneDestinationPreset>("Destinations/LevelB").Transition);
            Labelled(Usable(go, 1f)).on_interact_.AddListener(leave.Invoke);
        }
    }
}
