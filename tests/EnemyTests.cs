/*
 * Drives the level's Teuthid, the older EnemyBaseBehaviour enemy, noise sources and listeners, and
 * passages between scenes. States are checked through fsm_.GetCurrent() or an animator's
 * currentStateName. Until is the common wait: it steps one frame at a time, at 60 frames per game
 * second, and stops as soon as the condition holds, so a state is caught on the frame it is
 * entered. Save and load go through the terminal, and afterwards the level's objects are new
 * instances, so tests look them up again rather than reuse the old reference. Static events
 * subscribed here are removed in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using Gamekit2D;
using Ixralin;
using Ixralin.Passages;
using Ixralin.Teuthids;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class EnemyTests : GameTest
    {
        /// <summary>
        /// Finds the Teuthid named exactly Teuthid, the level's own, never a spawned one such as
        /// Teuthid_Spawned_0. It searches only active objects and First throws if none is found.
        /// The lookup runs afresh on every read, so after a load it returns the new instance.
        /// </summary>
        static Teuthid LevelTeuthid => UnityEngine.Object.FindObjectsOfType<Teuthid>().First(t => t.name == "Teuthid");
        static PlayerCharacter Player => PlayerCharacter.PlayerInstance;
        /// <summary>
        /// Current state name of the player's animator, used to follow Captured, Escape and
        /// EscapeElectro.
        /// </summary>
        static string PlayerState => Player.GetComponent<Animator>().currentStateName;

        /// <summary>Runs frames until the condition holds, for at most the given game seconds.</summary>
        static bool Until(Func<bool> condition, float seconds)
        {
            // The condition is checked before every frame, and at most seconds × 60 frames run,
            // for example 30 frames for 0.5 seconds.
            for (int i = 0; i < seconds * 60 && !condition(); i++) Frames(1);
            // Checked once more, so a condition that became true on the last frame still returns
            // true.
            return condition();
        }

        [Fact]
        public void TeuthidCapturesThePlayerWhoBreaksFreeByMashingThenByElectro()
        {
            StartNewGame();
            Type("statson");
            var teuthid = LevelTeuthid;
            int uncaptured = 0;
            Action count = () => uncaptured++;
            PlayerCharacter.OnPlayerUncaptured += count;
            try
            {
                // Stress first reaches WarningStress as the teuthid notices the player; capture
                // later raises it to MaxStress.
                Assert.True(Until(() => Player.stress.TargetStress == Player.WarningStress.Value, 10f));
                Assert.True(Until(() => PlayerState == "Captured", 20f));
                Assert.Equal(Player.MaxStress.Value, Player.stress.TargetStress);
                Assert.Contains("[screen] Level/Teuthid/EscapeUI/Mash: [X] Break free", Output);
                // While captured the input map takes no input, and it must be back once the player
                // is released.
                Assert.False(PlayerInput.Instance.Map.GettingInput);

                // Mashing X at 8 a second: the bar fills and the teuthid lets go in about 5 seconds.
                var fill = teuthid.transform.Find("EscapeUI/Bar/Fill");
                // Up to 60 presses, six frames apart, stopping as soon as the state leaves
                // Captured; the fill bar's y scale must then be above 0.9.
                for (int i = 0; i < 60 && PlayerState == "Captured"; i++) { Type("key X"); Frames(6); }
                Assert.Equal("Escape", PlayerState);
                Assert.True(fill.localScale.y > 0.9f);
                // Forty frames let the escape end: OnPlayerUncaptured fires once and input comes
                // back.
                Frames(40);
                Assert.Equal(1, uncaptured);
                Assert.True(PlayerInput.Instance.Map.GettingInput);
                Assert.True(Until(() => teuthid.fsm_.GetCurrent() is StAttackWait, 1f));

                // Caught again once the immunity is over; the electro costs energy and stuns the teuthid.
                Assert.True(Until(() => PlayerState == "Captured", 10f));
                Frames(40);
                // Space uses the electro while captured: within two frames the state is
                // EscapeElectro, energy reads 85 and the teuthid's m_HP reads 80.
                Type("key Space");
                Frames(2);
                Assert.Equal("EscapeElectro", PlayerState);
                Assert.Equal(85f, Player.energy.CurrentEnergy);
                Assert.Equal(80, teuthid.m_HP);
                Assert.True(Until(() => teuthid.fsm_.GetCurrent() is StStunned, 2f));
                // Breaking free by electro raises OnPlayerUncaptured as well, the second time
                // counted.
                Assert.Equal(2, uncaptured);
                // After the stun the teuthid goes back to StDetectPlayer.
                Assert.True(Until(() => teuthid.fsm_.GetCurrent() is StDetectPlayer, 4f));
            }
            finally
            {
                // Runs even when an assertion fails, since the event is static and the handler
                // would otherwise outlive this test.
                PlayerCharacter.OnPlayerUncaptured -= count;
            }
        }

        [Fact]
        public void ATeuthidSavedWhileDetectingThePlayerGoesOnDetectingItAfterTheLoad()
        {
            StartNewGame();
            var saved = LevelTeuthid;
            Assert.True(Until(() => saved.fsm_.GetCurrent() is StDetectPlayer, 10f));
            Type("save 1");
            Type("load 1");
            Teuthid loaded = null;
            // The wanted instance is any Teuthid other than the saved one whose fsm_ already has a
            // current state; the assignment inside the lambda keeps it for the check below.
            Assert.True(Until(() => (loaded = UnityEngine.Object.FindObjectsOfType<Teuthid>().FirstOrDefault(t => t != saved && t.fsm_.GetCurrent() != null)) != null, 3f));
            Assert.IsType<StDetectPlayer>(loaded.fsm_.GetCurrent());
        }

        [Fact]
        public void TerminalKillsTheVisibleTeuthidsAndTurnsThemOff()
        {
            StartNewGame();
            Type("kill"); // left of the camera's view around the player
            Assert.IsNotType<StDead>(LevelTeuthid.fsm_.GetCurrent());
            float camera_x = Camera.main.transform.position.x;
            Type("key A 2"); // the camera follows the player towards it
            // The camera must have moved more than 4 units left so that the teuthid is in view for
            // the second kill.
            Assert.True(Camera.main.transform.position.x < camera_x - 4f);
            Type("kill");
            Type("getgint TeuthidsKilled");
            // Only the one visible Teuthid is killed and counted in the TeuthidsKilled global.
            Assert.Contains("TeuthidsKilled: 1", Output);
            Assert.IsType<StDead>(LevelTeuthid.fsm_.GetCurrent());

            // Kept in a variable before teuthidsoff, because LevelTeuthid searches only active
            // objects and would find nothing once it is off.
            var teuthid = LevelTeuthid;
            Type("teuthidsoff");
            Assert.False(teuthid.gameObject.activeSelf);
            Type("teuthidson");
            Assert.True(TeuthidManager.Instance.TeuthidsEnabled);
            // Turning teuthids back on does not bring back a dead one: it stays inactive while
            // TeuthidsEnabled is true.
            Assert.False(teuthid.gameObject.activeSelf);
        }

        [Fact]
        public void HatchAlarmSendsTheTeuthidTowardsTheSound()
        {
            StartNewGame();
            var teuthid = LevelTeuthid;
            var hatch = UnityEngine.Object.FindObjectOfType<Escotilla>();
            // The alarm is rung directly; two frames later the teuthid is in StSeekSoundDetect,
            // and its m_AlarmListener points at the Escotilla's NoiseSource.
            hatch.GetComponent<Alarm>().ActivateAlarm();
            Frames(2);
            Assert.IsType<StSeekSoundDetect>(teuthid.fsm_.GetCurrent());
            Assert.Same(hatch.GetComponent<NoiseSource>(), teuthid.m_AlarmListener.GetSpot());
            Assert.True(Until(() => teuthid.fsm_.GetCurrent() is StSeekSoundGo, 1f));
            float x = teuthid.transform.position.x;
            Seconds(1f);
            // Once in StSeekSoundGo it moves towards the sound, so its x grows over one second.
            Assert.True(teuthid.transform.position.x > x);
        }

        [Fact]
        public void TheWallsAtTheLevelsEndsBoundTheTeuthidsSectionAndStopThePlayer()
        {
            StartNewGame();
            Type("save 1 B");
            Type("load 1");
            Frames(2);
            // Put back at random in its section: between where the sections' line meets the walls (-33.5 and 20.5),
            // less half its size of 4.
            Assert.InRange(LevelTeuthid.transform.position.x, -31.5f, 18.5f);

            Type("teuthidsoff");
            Type("key D 4");
            // With teuthids off nothing stops the walk right, and the player ends at x 20, just
            // inside the wall line at 20.5.
            Assert.Equal(20f, Player.transform.position.x, 3);
        }

        [Fact]
        public void SpawnedTeuthidComesBackAfterALoad()
        {
            StartNewGame();
            // SpawnTeuthid set to 1 asks for the special spawn, which the next load carries out.
            Type("setgint SpawnTeuthid 1");
            Type("save 1");
            Type("load 1");
            Type("hideplayer"); // out of its sight, so that it stays by its spawn point
            Seconds(2f);
            var spawned = UnityEngine.Object.FindObjectsOfType<Teuthid>().Where(t => t.name != "Teuthid").ToList();
            // Exactly one extra Teuthid exists, named Teuthid_Spawned_0.
            Assert.Equal("Teuthid_Spawned_0", Assert.Single(spawned).name);
            Assert.InRange(spawned[0].transform.position.x, 15f, 19f); // made at the hatch (17), appeared since
            Assert.True(spawned[0].appeared_);
            // The patrol area's centre is compared to 0 decimals, that is rounded to 17, the
            // hatch's x.
            Assert.Equal(17f, spawned[0].m_PatrolArea.GetGlobalArea().center.x, 0); // its area around it

            // Remembered by the spawner, it is made again on the next load; the special spawn is used up.
            Type("save 1");
            Type("load 1");
            Seconds(2f);
            spawned = UnityEngine.Object.FindObjectsOfType<Teuthid>().Where(t => t.name != "Teuthid").ToList();
            // Still a single spawned teuthid: the spawner's remembered one comes back, and the
            // used-up global adds no second.
            Assert.Equal("Teuthid_Spawned_0", Assert.Single(spawned).name);
        }

        [Fact]
        public void TeuthidThatSeesThePlayerCrossTheHatchFollowsIntoTheSceneBelow()
        {
            StartNewGame();
            var hatch = UnityEngine.Object.FindObjectOfType<Escotilla>();
            ((IEscotillaTerminal)hatch).Open();
            // The player stands two units right of the hatch and the teuthid one unit left of it,
            // so the teuthid sees the player cross.
            Player.transform.position = hatch.transform.position + new Vector3(2f, 0, 0);
            var teuthid = LevelTeuthid;
            teuthid.transform.position = hatch.transform.position + new Vector3(-1f, 0, 0);
            // One frame passes so the new positions apply before its facing is set.
            Frames(1);
            teuthid.SetFacingData(false);
            Assert.True(Until(() => teuthid.fsm_.GetCurrent() is StDetectPlayer, 1f));

            // E uses the open hatch; the player goes down to the Lower scene, and the teuthid that
            // was detecting it follows.
            Type("key E");
            Seconds(2f);
            Assert.Equal(Host.Scenes.Lower, SceneManager.GetActiveScene().name);
            var follower = Assert.Single(UnityEngine.Object.FindObjectsOfType<Teuthid>());
            Assert.Equal("Teuthid_Spawned_0", follower.name);
            Assert.True(follower.appeared_);
            // It comes out near the hatch's exit at -1, within 2 units either side.
            Assert.InRange(follower.transform.position.x, -3f, 1f); // out of the hatch, at -1

            // Gone from the level, it stays gone through a save, loaded by a new run and saved again;
            // a restart of the game brings it back to the level.
            Type("save 1 A");
            Boot();
            Type("key E");
            Seconds(2f);
            Type("save 2 A");
            // The save ending in _02.save must list Level/Teuthid under removed_persisters; the
            // doubled backslash in the pattern matches the JSON text Level\/Teuthid.
            Assert.Matches("\"removed_persisters\": \\[\\s*\"Level\\\\/Teuthid\"", File.ReadAllText(Directory.GetFiles(DataPath, "*_02.save").Single()));
            Type("die");
            // After death, S then E pick the second entry, which restarts; two seconds later the
            // game is back in Level with its own Teuthid.
            Type("key S");
            Type("key E");
            Seconds(2f);
            Assert.Equal(Host.Scenes.Level, SceneManager.GetActiveScene().name);
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<Teuthid>(), t => t.name == "Teuthid");
        }

        [Fact]
        public void ATravellerLeftInThePassageKeepsItsSceneThroughASaveAndComesThroughAfterTheLoad()
        {
            StartNewGame();
            var hatch = UnityEngine.Object.FindObjectOfType<Escotilla>();
            // With a base speed of 0, only extra motivation can send anything through this
            // passage.
            hatch.GetComponent<Passage>().motivation_speed_up_base_ = 0f; // nothing draws the teuthid through yet
            ((IEscotillaTerminal)hatch).Open();
            Player.transform.position = hatch.transform.position + new Vector3(2f, 0, 0);
            Frames(1);
            Type("key E");
            Seconds(2f);
            Assert.Equal(Host.Scenes.Lower, SceneManager.GetActiveScene().name);
            // The player crossed alone, so no teuthid is in the scene below.
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<Teuthid>());

            // Drawn in now, it comes through when the scene below is loaded again.
            var passage = UnityEngine.Object.FindObjectOfType<Passage>();
            // The motivator sits at the passage's own x, at a distance of 0 from it.
            PassageManager.Instance.AddExtraMotivation(new Motivator { x = passage.transform.position.x }, Resources.Load<PassageDirectMotivation>("Passages/PlayerEscaped"));
            Type("save 1");
            Type("load 1");
            Seconds(2f);
            // The traveller kept its scene through the save and load, so it comes through here as
            // Teuthid_Spawned_0.
            Assert.Equal("Teuthid_Spawned_0", Assert.Single(UnityEngine.Object.FindObjectsOfType<Teuthid>()).name);
        }

        [Fact]
        public void OldEnemyWakesChasesHitsAndSeeksThePlayer()
        {
            StartNewGame();
            // Teuthids are off, so only the old EnemyBaseBehaviour acts on the player.
            Type("teuthidsoff");
            Type("statson");
            var enemy = UnityEngine.Object.FindObjectOfType<EnemyBaseBehaviour>();
            // It is placed 2.5 units to the player's right, near enough to wake and chase within 7
            // seconds.
            enemy.transform.position = Player.transform.position + new Vector3(2.5f, 0, 0);
            var animator = enemy.GetComponent<Animator>();
            Assert.True(Until(() => animator.currentStateName == "Chase", 7f));
            Assert.True(Until(() => animator.currentStateName == "MeleeAttack", 3f));
            // A hit shows as the player's oxygen falling below 81.
            Assert.True(Until(() => Player.breather.m_oxygen < 81f, 1f));

            // Lost out of reach, it goes to look where the player was, and finds them again.
            Player.transform.position += new Vector3(10f, 0, 0);
            Assert.True(Until(() => animator.currentStateName == "SeekInit", 1f));
            Assert.True(Until(() => animator.currentStateName == "Chase", 5f));
        }

        [Fact]
        public void SonarSendsTheOldEnemyToWhereItSoundedThenBackHome()
        {
            StartNewGame();
            Type("teuthidsoff");
            Type("add Sonar");
            var enemy = UnityEngine.Object.FindObjectOfType<EnemyBaseBehaviour>();
            var animator = enemy.GetComponent<Animator>();
            float home = enemy.transform.position.x;
            // The test waits for PatrolIdle first, so the sonar finds the enemy at rest at its
            // home x.
            Assert.True(Until(() => animator.currentStateName == "PatrolIdle", 6f));

            // Behind it, out of its sight but within the sonar's range; then off, before it comes.
            Player.transform.position = enemy.transform.position + new Vector3(5f, 0, 0);
            Frames(2);
            Type("use Sonar");
            Assert.True(Until(() => animator.currentStateName == "SeekSound", 1f));
            // The player moves 10 further away, out of reach, before the enemy arrives.
            Player.transform.position += new Vector3(10f, 0, 0);
            Assert.True(Until(() => animator.currentStateName == "PatrolMoving", 5f));
            // It reaches the sounding spot at home + 5, compared to 0 decimals, and then
            // PatrolIdle brings it back home.
            Assert.Equal(home + 5f, enemy.transform.position.x, 0);
            Assert.True(Until(() => animator.currentStateName == "PatrolIdle", 5f));
            Assert.Equal(home, enemy.transform.position.x, 0);
        }

        [Fact]
        public void SonarWithATeuthidInRangeKeepsOnlyTheEnemiesThatHearIt()
        {
            StartNewGame();
            // Two moves left bring a teuthid within the sonar's range.
            Type("key A 2");
            Type("key A 1");
            Type("add Sonar");
            Type("use Sonar");
            Assert.Contains("Sonar used.", OutputLines);
            Assert.DoesNotContain(OutputLines, l => l.StartsWith("Error"));
            // No null is left in enemiesInRange: only the enemies that heard the sonar stay
            // listed.
            Assert.DoesNotContain(null, Player.sonar.enemiesInRange);
        }

        [Fact]
        public void ADeadTeuthidIsNotHurtAgain()
        {
            StartNewGame();
            // Hit through IDamageable, the same way a dart reaches it.
            IDamageable teuthid = LevelTeuthid;
            teuthid.Hurt(50);
            teuthid.Hurt(50);
            teuthid.Hurt(50); // a dart into the body
            Frames(2);
            Type("getgint TeuthidsKilled");
            // However many of the three hits land after its death, the kill is counted once.
            Assert.Contains("TeuthidsKilled: 1", OutputLines);
        }

        [Fact]
        public void NoiseListenerTakesTheFirstTypeOfItsListThenTheNearest()
        {
            StartNewGame();
            Type("teuthidsoff");
            var go = new GameObject("Listener");
            // The object is kept inactive until preset_ is set, so the component's startup code
            // already sees its preset.
            go.SetActive(false);
            var listener = go.AddComponent<NoiseListener>();
            listener.preset_ = Resources.Load<NoiseListenerPreset>("Noise/Teuthid");
            go.SetActive(true);
            INoiseListener ears = listener;

            // Makes a NoiseSource at x with its own preset of the given type and range; MakeNoise
            // starts a sound that lasts 5 seconds.
            NoiseSource Source(float x, NoiseType type, float range)
            {
                var preset = ScriptableObject.CreateInstance<NoiseSourcePreset>();
                preset.type_ = type;
                preset.range_x_ = range;
                preset.duration_ = 5f;
                var s = new GameObject("Noise" + x).AddComponent<NoiseSource>();
                s.transform.position = new Vector3(x, 0, 0);
                s.preset_ = preset;
                s.MakeNoise();
                return s;
            }
            var dux = Source(1f, NoiseType.Dux, 2f);
            var shot = Source(2f, NoiseType.Shot, 2f);
            var alarm_far = Source(12f, NoiseType.Alarm, 2f);
            var alarm_near = Source(-6f, NoiseType.Alarm, 2f);
            Source(-18f, NoiseType.Alarm, 2f); // 18 away: beyond 15 + 2

            // Listen returns true when the chosen spot changes. Alarms come first in the preset's
            // list, and of the two in range the one at -6 (6 away) wins over the one at 12.
            Assert.True(ears.Listen());
            Assert.Same(alarm_near, ears.GetSpot());
            // The spot has not changed, so Listen returns false.
            Assert.False(ears.Listen());
            ((INoiseSource)alarm_near).StopRinging();
            // Once the near alarm stops, the far one is taken; after both, Shot comes before Dux,
            // following the preset's order.
            Assert.True(ears.Listen());
            Assert.Same(alarm_far, ears.GetSpot());
            ((INoiseSource)alarm_far).StopRinging();
            ears.Listen();
            Assert.Same(shot, ears.GetSpot());
            ((INoiseSource)shot).StopRinging();
            ears.Listen();
            Assert.Same(dux, ears.GetSpot());

            // The noise ends after its duration; the listener keeps where it was.
            Seconds(5f);
            Assert.True(ears.Listen());
            Assert.Null(ears.GetSpot());
            // GetLastSpotX still gives 1, the x of dux, the last spot it held.
            Assert.Equal(1f, ears.GetLastSpotX());
        }

        /// <summary>
        /// Minimal IPassageMotivator that reports a fixed x.
        /// </summary>
        class Motivator : IPassageMotivator
        {
            public float x;
            public float GetX() => x;
        }

        [Fact]
        public void OpenPassageIsMotivatedByItsOwnSpeedAndByMotivatorsInRange()
        {
            StartNewGame();
            Type("teuthidsoff");
            var hatch = UnityEngine.Object.FindObjectOfType<Escotilla>();
            var passage = hatch.GetComponent<Passage>();
            var chase = Resources.Load<PassageSpeedMotivation>("Passages/Chase");
            float x = hatch.transform.position.x;
            // Two Chase motivators, 30 and 31 units left of the hatch; only the one at 30 counts,
            // as the sums below show.
            PassageManager.Instance.SetExtraMotivationSpeed(new Motivator { x = x - 30f }, chase);
            PassageManager.Instance.SetExtraMotivationSpeed(new Motivator { x = x - 31f }, chase);
            Seconds(1f);
            // While the hatch is closed its passage gathers no motivation, even with both
            // motivators present.
            Assert.Equal(0f, PassageManager.Instance.GetMotivation(passage));

            // Open: 0.005 a second of its own, and 0.005 from the one motivator within 30.
            ((IEscotillaTerminal)hatch).Open();
            Seconds(2f);
            // Two seconds at 0.005 + 0.005 a second gives 0.02, compared to 3 decimals.
            Assert.Equal(0.02f, PassageManager.Instance.GetMotivation(passage), 3);

            // Closed: it loses its own speed and no motivator reaches it.
            ((IEscotillaTerminal)hatch).Close();
            Seconds(1f);
            // One closed second at -0.005 a second takes 0.02 down to 0.015.
            Assert.Equal(0.015f, PassageManager.Instance.GetMotivation(passage), 3);
        }
    }
}
