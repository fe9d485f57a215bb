/*
 * Runs the game through its host to check pausing, screen fades, audio outputs, the language
 * switch, display commands, screenshots and the intro video. Press types a key and waits six
 * frames for menus to react, and UseRadio walks to the radio and uses it. Layer, Source, Group and
 * Volume look up the fader's canvas groups, an output's first audio source and its mixer volume by
 * their scene names. This lets tests compare live objects where output text would not be enough.
 */
using Gamekit2D;
using Ixralin;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Pause, fades, sound, language and the display commands, through the game.</summary>
    public class PresentationTests : GameTest
    {
        const string Menu = "[screen] Managers/UI/PauseMenu/";
        /// <summary>
        /// Hint shown when the radio's sound ends; the tests use it to time that end.
        /// </summary>
        const string RadioOff = "[screen] Managers/UI/Help/Box/Text: The radio falls silent.";

        static CanvasGroup Layer(string name) => GameObject.Find("Managers/ScreenFader/" + name).GetComponent<CanvasGroup>();
        static AudioSource Source(string output) => GameObject.Find("Managers/" + output + "/AudioSource0").GetComponent<AudioSource>();
        static AudioMixerGroup Group(string name) => AudioManager.Instance.outputs_definitions_.Find(d => d.output_.name == name).output_;
        static float Volume(string output)
        {
            // The mixer parameter read is named after the output followed by Volume.
            Group(output).audioMixer.GetFloat(output + "Volume", out float volume);
            return volume;
        }

        static void Press(string key)
        {
            Type("key " + key);
            Frames(6);
        }

        /// <summary>From the start, to the radio, one step right.</summary>
        static void UseRadio()
        {
            Type("key D 0.3");
            Press("E");
        }

        [Fact]
        public void TheLevelsTimelinePreparesPlaysAndStopsTheIntroVideoAsItsTimePassesTheClip()
        {
            // A method group, so each call looks the director up again after the scene changes.
            System.Func<UnityEngine.Playables.PlayableDirector> director = Object.FindObjectOfType<UnityEngine.Playables.PlayableDirector>;
            System.Func<string[]> video = () => System.Array.FindAll(OutputLines, l => l.StartsWith("[video]"));
            Type("key E");
            // Waits up to 120 frames for the level's timeline to exist before timing from it.
            for (int i = 0; i < 120 && director() == null; i++) Frames(1);
            Seconds(1.5f);
            Assert.Equal(new[] { "[video] Intro: prepared" }, video());
            Seconds(1f);
            Assert.Equal(new[] { "[video] Intro: prepared", "[video] Intro: playing" }, video());
            Seconds(3f);
            // After the clip ends, the timeline's time reads 5 and the video reports stopped.
            Assert.Equal(5, director().time);
            Assert.Equal(new[] { "[video] Intro: prepared", "[video] Intro: playing", "[video] Intro: stopped" }, video());
        }

        [Fact]
        public void EscapePausesTimeAndSoundsWithTheMenuThenResumes()
        {
            StartNewGame();
            UseRadio();
            Assert.True(Source("Effects").isPlaying);
            Press("Escape");
            Assert.Equal(0f, Time.timeScale);
            Assert.Contains(Menu + "Title: Paused", Output);
            // Effects pause with the game; the last test shows that Music does not.
            Assert.False(Source("Effects").isPlaying);
            Seconds(5f);
            // Five paused seconds do not count toward the radio's sound, so it has not ended.
            Assert.DoesNotContain(RadioOff, Output);
            Press("Escape");
            Assert.Equal(1f, Time.timeScale);
            Assert.False(GameObject.Find("Managers/UI/PauseMenu"));
            Assert.True(Source("Effects").isPlaying);
            Seconds(4.2f);
            // The radio test puts the sound's end between 3.8 and 4.2 s of play, so 4.2 s after
            // resuming it has ended.
            Assert.Contains(RadioOff, Output);
        }

        [Fact]
        public void TheLiftFadesOutBeforeLeavingAndTheArrivalFadesIn()
        {
            StartNewGame();
            Assert.Equal(0f, Layer("World").alpha);
            // 1.5 s of D reaches the lift, and E starts it.
            Type("key D 1.5");
            Press("E");
            Seconds(0.5f);
            Assert.InRange(Layer("World").alpha, 0.3f, 0.8f);
            // Half a second in, both layers are fading together.
            Assert.Equal(Layer("World").alpha, Layer("Overlay").alpha);
            Seconds(2f);
            // The player arrives at x 10 with both layers clear again.
            Assert.Equal(10f, PlayerCharacter.PlayerInstance.transform.position.x);
            Assert.Equal(0f, Layer("World").alpha);
            Assert.Equal(0f, Layer("Overlay").alpha);
        }

        [Fact]
        public void TheRadioPlaysToTheEndOfItsSoundTurnsDownAndStops()
        {
            StartNewGame();
            UseRadio();
            Seconds(3.8f);
            Assert.DoesNotContain(RadioOff, Output);
            Seconds(0.4f);
            Assert.Contains(RadioOff, Output);

            Seconds(2f);
            ClearOutput();
            Press("E");
            Press("E");
            // After the sound ended, the first E plays the radio again and the second turns
            // Effects down to -10; the third stops it, shows the hint and sets the volume back to
            // 0.
            Assert.Equal(-10f, Volume("Effects"));
            Press("E");
            Assert.False(Source("Effects").isPlaying);
            Assert.Contains(RadioOff, Output);
            Assert.Equal(0f, Volume("Effects"));
        }

        [Fact]
        public void TheSpanishButtonRetranslatesTheShownTitleAndTheResumeLabelWhenShownAgain()
        {
            StartNewGame();
            Press("Escape");
            Assert.Contains(Menu + "Resume/Label: Resume", Output);
            // Two S presses reach the Spanish button, and E presses it.
            Press("S");
            Press("S");
            Press("E");
            Assert.Equal("Spanish", Translator.CurrentLanguage);
            Assert.Contains(Menu + "Title: Pausa", Output);
            // The resume label is not retranslated while shown; it changes only after the menu is
            // closed and opened again.
            Assert.DoesNotContain("Continuar", Output);
            Press("Escape");
            Press("Escape");
            Assert.Contains(Menu + "Resume/Label: Continuar", Output);
            Press("Escape");
        }

        [Fact]
        public void DisplayCommandsSetTheResolutionWindowModeAndFrameRate()
        {
            Type("res 1280");
            // res 1280 gives 1280x720 in full screen.
            Assert.Contains("Screen: 1280x720 fullscreen=True", Output);
            Type("window");
            Assert.Contains("Screen: 1280x720 fullscreen=False", Output);
            Type("fps 30");
            Assert.Equal(30, Application.targetFrameRate);
            Type("fps");
            // fps with no value sets -1, the platform's default rate.
            Assert.Equal(-1, Application.targetFrameRate);
        }

        [Fact]
        public void TestTakesAScreenshotThatReachesItsListener()
        {
            Type("test");
            var shot = ScreenShotMaker.Instance.screenshot;
            Assert.NotNull(shot);
            // The screenshot is taken at the screen's width.
            Assert.Equal(Screen.width, shot.width);
            Assert.Same(shot, GameObject.Find("Managers/UI/ScreenShot/Photo").GetComponent<RawImage>().texture);
            Frames(2);
            Assert.Contains("[screen] Managers/UI/ScreenShot/Note: Screenshot taken", Output);
            Type("test");
            // After the next screenshot, the old texture compares equal to null, as Unity's ==
            // does for a destroyed object.
            Assert.True(shot == null); // the next one replaces it
        }

        [Fact]
        public void BelowThirtyFramesASecondTheLevelLowersTheResolution()
        {
            Type("key E");
            // Frames of 0.05 s make 20 a second, below thirty, so the level lowers the resolution
            // and reports 20.
            for (int i = 0; i < 100; i++) Engine.Frame(0.05f);
            Assert.Contains("Adjusting resolution: 20", Output);
            Assert.Equal(1280, Screen.width);
            Assert.Equal(720, Screen.height);
        }

        [Fact]
        public void AFadeCoversItsLayerAndThoseBelowAndForbidsThePauseWhileItCovers()
        {
            StartNewGame();
            bool finished = false;
            // Fades the World layer out over 0.5 s with a callback; the Overlay layer stays clear.
            ScreenFader.Instance.FadeOut(Resources.Load<Layer>("Layers/World"), 0.5f, true, () => finished = true);
            Seconds(0.6f);
            Assert.True(finished);
            Assert.Equal(1f, Layer("World").alpha);
            Assert.Equal(0f, Layer("Overlay").alpha);
            Press("Escape");
            // While the fade covers the screen, Escape does not pause.
            Assert.Equal(1f, Time.timeScale);
            // A fade that a fade's end starts keeps its own callback.
            int chained = 0;
            // The inner fade, started from the outer fade's callback, runs its own callback
            // exactly once, and World ends clear.
            ScreenFader.Instance.FadeIn(null, 0.5f, true, () => ScreenFader.Instance.FadeIn(null, 0.1f, true, () => chained++));
            Seconds(0.8f);
            Assert.Equal(1, chained);
            Assert.Equal(0f, Layer("World").alpha);
            Press("Escape");
            Assert.Equal(0f, Time.timeScale);
            Assert.DoesNotContain("CameraFollowTarget' is not valid", Output); // the still player's lead, paused
            Press("Escape");
        }

        [Fact]
        public void AReusedSourceEndsItsEarlierSoundAndAFinishedSoundMayPlayTheNext()
        {
            StartNewGame();
            // A one-second clip: 44100 samples at 44100 Hz.
            AudioParameters Sound(string name) => new AudioParameters { clip_ = AudioClip.Create(name, 44100, 1, 44100, false), output_ = Group("Music") };
            bool first_ended = false;
            AudioManager.Instance.PlayAudio(Sound("First"), () => first_ended = true);
            AudioManager.Instance.PlayAudio(Sound("Second"));
            AudioManager.Instance.PlayAudio(Sound("Third"), () => AudioManager.Instance.PlayAudio(Sound("Fourth")));
            Assert.True(first_ended); // its source, the oldest, went to the third
            Seconds(1.1f);
            Assert.DoesNotContain("Exception", Output);
            // Fourth, started from Third's end callback, plays on AudioSource1.
            Assert.Equal("Fourth", GameObject.Find("Managers/Music/AudioSource1").GetComponent<AudioSource>().clip.name);
        }

        [Fact]
        public void OnlyOutputsThatPauseTheirSoundsPauseWithTheGame()
        {
            StartNewGame();
            var clip = AudioClip.Create("Clip", 44100, 1, 44100, false);
            AudioManager.Instance.PlayAudio(new AudioParameters { clip_ = clip, output_ = Group("Music") });
            AudioManager.Instance.PlayAudio(new AudioParameters { clip_ = clip, output_ = Group("Effects") });
            Press("Escape");
            // Music keeps playing through the pause while Effects stop, so pausing depends on the
            // output.
            Assert.True(Source("Music").isPlaying);
            Assert.False(Source("Effects").isPlaying);
            Press("Escape");
        }
    }
}
