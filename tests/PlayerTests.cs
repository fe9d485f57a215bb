/*
 * Plays the player through a new game with typed keys and checks position, animator states,
 * energy, the chest light and on-screen prompts; a second class tests the interaction manager and
 * input buttons with no game running. In PlayerRulesTests, Actor stands in for the player and
 * Thing for an interactable, so each Run step shows which thing the manager enabled, hid, disabled
 * or fired. Token serves as both forbidder and allower for an InputButton, whose GettingInput
 * depends on the order in which tokens are added and removed.
 */
using System.Collections.Generic;
using Gamekit2D;
using Ixralin;
using Ixralin.Inputs;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The player walks, gasses, crouches, lights, aims, shoots, reloads and uses things with the keys.</summary>
    public class PlayerTests : GameTest
    {
        /// <summary>
        /// Prefix of the ammo text shown above the equipped weapon while aiming.
        /// </summary>
        const string Ammo = "[screen] Level/Player/flippeables/FireWeapon(Clone)/BulletInfo/Ammo: ";
        const string Hint = "[screen] Managers/UI/Help/Box/Text: ";

        static PlayerCharacter Player => PlayerCharacter.PlayerInstance;
        static Animator Animator => Player.GetComponent<Animator>();
        static float Energy => Player.energy.CurrentEnergy;

        [Fact]
        public void WalkingIntoTheItemShowsItsPromptAndEPicksItUp()
        {
            StartNewGame();
            // One second of D walks the player onto the oxygen pack, whose prompt then shows.
            Type("key D 1");
            Assert.Contains("[screen] Level/Item O2Pack/prompt_: E: use", Output);
            Type("key E");
            Frames(1);
            Type("inventory");
            Assert.Contains("O2Pack: x1", Output);
            float x = Player.transform.position.x;
            Type("key LeftArrow 0.5");
            Assert.True(Player.IsFacingLeft);
            // Half a second of walking left covers between 1.2 and 1.6 units.
            Assert.InRange(Player.transform.position.x, x - 1.6f, x - 1.2f);
        }

        [Fact]
        public void GasPushesThePlayerOnAndUsesEnergyWhichOnceGoneRunsTheFailCommand()
        {
            StartNewGame();
            Type("energylow");
            // After energylow, one second of gas moves the player past x 1 and leaves less than 5
            // energy.
            Type("key LeftShift 1");
            Assert.Equal("Gas", Animator.currentStateName);
            Assert.True(Player.transform.position.x > 1f);
            Assert.True(Energy < 5f);
            Type("key LeftShift 3");
            Assert.Equal(0f, Energy);
            // With energy at 0, the gas ends by itself and the player goes back to Locomotion.
            Seconds(1.5f);
            Assert.Equal("Locomotion", Animator.currentStateName);
            // Running out during the gas shows no hint; only trying the gas again with nothing
            // left does.
            Assert.DoesNotContain(Hint + "No energy left.", Output);
            Type("key LeftShift");
            Frames(2);
            Assert.Contains(Hint + "No energy left.", Output);

            // With energy again, the gas takes it past its walking speed to the left too.
            Type("energymax");
            Type("key A down");
            Type("key LeftShift 1");
            // IsMovingFast is checked while A is still held during the gas; A is released
            // afterwards.
            Assert.True(Player.IsMovingFast);
            Type("key A up");
        }

        [Fact]
        public void CrouchingMakesThePlayerInvisibleForcesTheLightOffAndUsesEnergy()
        {
            StartNewGame();
            Type("statson");
            // The light is switched on first, so the test can see crouching force it off and bring
            // it back.
            Type("key F");
            Frames(1);
            Type("key S down");
            Seconds(1f);
            Assert.Equal("Crouch", Animator.currentStateName);
            Assert.True(Animator.GetBool("Invisible"));
            Assert.False(Player.chestLight.IsTurnedOn);
            Assert.InRange(Energy, 98.5f, 99.1f);
            Type("key S up");
            Seconds(0.5f);
            Assert.Equal("Locomotion", Animator.currentStateName);
            Assert.False(Animator.GetBool("Invisible"));
            Assert.True(Player.chestLight.IsTurnedOn);
        }

        [Fact]
        public void ChestLightKeySwitchesTheLightWhichUsesEnergy()
        {
            StartNewGame();
            Type("statson");
            Type("key F");
            Seconds(1f);
            Assert.Contains("ChestLight Interaction: True", Output);
            Assert.True(Player.chestLight.lightEffect.activeSelf);
            // A second of light alone costs less than the second of crouching in the previous
            // test.
            Assert.InRange(Energy, 99.8f, 99.95f);
            Type("key F");
            Frames(1);
            Assert.Contains("ChestLight Interaction: False", Output);
            Assert.False(Player.chestLight.lightEffect.activeSelf);
        }

        [Fact]
        public void AimingShowsTheRoundsWhichReloadingAndShootingChange()
        {
            StartNewGame();
            Type("add Pistol");
            // Six bullets: a reload loads four and two stay in the inventory, as the last
            // assertion shows.
            Type("add Bullet.SPP 6");
            Type("key C down");
            Seconds(0.5f);
            Assert.Equal("Aiming", Animator.currentStateName);
            // Aiming with nothing loaded shows the reload hint instead of a count.
            Assert.Contains(Ammo + "D: reload", Output);
            Type("key D");
            Seconds(1.2f);
            Assert.Contains(Ammo + "4 / 4", Output);
            Type("key E");
            Frames(2);
            // One shot leaves 3 of the 4 loaded rounds.
            Assert.Contains(Ammo + "3 / 4", Output);
            Assert.Equal("Shooting", Animator.currentStateName);
            Type("key C up");
            Seconds(0.5f);
            Assert.False(Player.IsAiming);
            Type("inventory");
            Assert.Contains("Bullet.SPP: x2", Output);
        }

        [Fact]
        public void TheEnergyBoxRechargesThePlayerFromItsReserveUntilXCancels()
        {
            StartNewGame();
            Type("energylow");
            // Three seconds of D bring the player to the energy box.
            Type("key D 3");
            Assert.Contains("[screen] Level/EnergyBox/prompt_: E: use", Output);
            IEnergyReserve box = Object.FindObjectOfType<EnergyBox>();
            Type("key E");
            Seconds(1f);
            float energy = Energy;
            Assert.InRange(energy, 14f, 17f);
            // The box starts with 30 and the player had 5.5, so a player at 15 means 9.5 was taken
            // and 20.5 is left.
            Assert.Equal(30f - (energy - 5.5f), box.GetCurrentValue(), 3);
            Type("key X");
            Seconds(0.5f);
            // After X cancels, energy stays within half a unit of where it was.
            Assert.InRange(Energy, energy - 0.01f, energy + 0.5f);
            Type("key E");
            Seconds(3f);
            Assert.Equal(0f, box.GetCurrentValue());
            // Three more seconds drain the box: 5.5 plus the box's 30 gives 35.5, and the empty
            // box shows a hint.
            Assert.Equal(35.5f, Energy, 3);
            Assert.Contains(Hint + "The energy box is empty.", Output);
        }
    }

    /// <summary>The rules the player's keys rest on: which thing the interaction manager offers, and in which state;
    /// when an input is forbidden and when an allower lets it through.</summary>
    public class PlayerRulesTests : EngineTest
    {
        /// <summary>
        /// Stands in for the player: the test sets its x and whether it presses interact.
        /// </summary>
        class Actor : IInteractor
        {
            public float x;
            public bool press;
            public float GetX() => x;
            public eInteractionState GetInteractionState() => eInteractionState.Enabled;
            public bool CheckInteraction() => press;
        }

        /// <summary>
        /// Keeps only the last callback the manager made, so one string checks each step.
        /// </summary>
        class Thing : IInteractable
        {
            public float x;
            public string last = "";
            public float GetX() => x;
            public void OnHide() => last = "hide";
            public void OnDisable() => last = "disable";
            public void OnEnable() => last = "enable";
            public void OnInteract(IInteractor interactor) => last = "interact";
            public void OnForbiddenInteract(IInteractor interactor) => last = "forbidden";
            /// <summary>
            /// Its own restriction is always Enabled, so only a restriction added through the
            /// manager lowers its state.
            /// </summary>
            public IInteractionRestriction GetLocalRestriction() => new InteractionRestriction(eInteractionState.Enabled);
        }

        /// <summary>
        /// Empty; one type serves as both forbidder and allower.
        /// </summary>
        class Token : IForbidder, IAllower { }

        [Fact]
        public void InteractionManagerOffersTheNearestThingAndRestrictionsLowerItsState()
        {
            new GameObject("Managers").AddComponent<InteractionManager>();
            var manager = InteractionManager.Instance;
            var actor = new Actor();
            Thing far = new Thing { x = 2f }, near = new Thing { x = -1f };
            manager.AddInteraction(far, actor);
            manager.AddInteraction(near, actor);
            Run(0.02f);
            // The actor at 0 is 1 from near and 2 from far, so only near is enabled and far gets
            // no call.
            Assert.Equal(("", "enable"), (far.last, near.last));
            actor.x = 1.8f;
            Run(0.02f);
            // At 1.8, far is 0.2 away and becomes the nearest: it is enabled and near is hidden.
            Assert.Equal(("enable", "hide"), (far.last, near.last));

            var denier = new InteractionRestriction(eInteractionState.Disabled);
            manager.AddRestriction(denier, actor);
            Run(0.02f);
            Assert.Equal("disable", far.last);
            actor.press = true;
            Run(0.02f);
            // Under the Disabled restriction, a press reaches the thing as forbidden instead of as
            // an interaction.
            Assert.Equal("forbidden", far.last);
            manager.RemoveRestriction(denier, actor);
            Run(0.02f);
            // Once the restriction is removed, the press still held interacts.
            Assert.Equal("interact", far.last);
        }

        [Fact]
        public void AForbiddenInputIsLetThroughOnlyByAnAllowerThatNoLaterForbidderBlocks()
        {
            var owner = new GameObject("Input").AddComponent<UnityEventInvoker>();
            // extra_keys is set to an empty list, so E alone counts on the keyboard.
            var button = new InputButton(KeyCode.E, XboxControllerButtons.A) { extra_keys = new List<KeyCode>() };
            Token forbidder = new Token(), later = new Token(), allower = new Token(), fresh = new Token();
            Input.SetKey(KeyCode.E, true);
            Run(0.02f);
            button.Get(InputType.Keyboard);
            Run(0.02f);
            // Two frames with E held make Held true.
            button.Get(InputType.Keyboard);
            Assert.True(button.Held);

            // Started as a coroutine, the forbid takes effect at once, in its first step.
            owner.StartCoroutine(button.ForbidCR(forbidder, true));
            Assert.False(button.GettingInput);
            Assert.False(button.Held);
            Assert.True(button.Up); // held since an earlier frame, it is seen released
            button.Get(InputType.Keyboard);
            Assert.False(button.Held);

            // From here on, the input comes through only while no forbidder remains or some
            // allower was added after every forbidder still in place.
            button.ForceAllow(allower);
            Assert.True(button.GettingInput);
            button.ForbidCR(later, true).MoveNext();
            Assert.False(button.GettingInput);
            button.ForceAllow(fresh);
            Assert.True(button.GettingInput);
            button.UnforceAllowCR(fresh).MoveNext();
            Assert.False(button.GettingInput);
            button.Unforbid(later);
            Assert.True(button.GettingInput);
            button.UnforceAllowCR(allower).MoveNext();
            Assert.False(button.GettingInput);
            button.Unforbid(forbidder);
            Assert.True(button.GettingInput);
        }
    }
}
