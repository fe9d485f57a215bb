/*
 * Triggers a custom animation with keep_pose_ set and checks that the player holds its Custom pose
 * until a separate finish command runs. It also checks that neither command's callback fires until
 * the closing CustomPost part has played out.
 */
using Gamekit2D;
using Ixralin;
using Ixralin.Commands;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class AnimationCommandTests : GameTest
    {
        [Fact]
        public void ACustomAnimationKeptInPoseEndsWithTheFinishCommandAfterItsClosingPart()
        {
            StartNewGame();
            var preset = ScriptableObject.CreateInstance<CustomAnimationPreset>();
            // has_post_ is turned on so that finishing must pass through CustomPost before
            // anything completes.
            Host.Scenes.Set(preset, "has_post_", true);
            var trigger = Host.Scenes.Cmd<CmdPlayerAnimTrigger>(null, "Trigger");
            trigger.anim_ = preset;
            trigger.keep_pose_ = true;
            var finish = Host.Scenes.Cmd<CmdPlayerAnimFinish>(null, "Finish");
            bool triggered = false, finished = false;
            trigger.ExecSafe(null, () => triggered = true);
            Seconds(2f);
            var animator = PlayerCharacter.PlayerInstance.GetComponent<Animator>();
            Assert.Equal("Custom", animator.currentStateName);
            Assert.True(animator.GetBool("CustomRunning"));
            // With keep_pose_ the trigger's own callback is held back for as long as the pose
            // lasts, even after two seconds.
            Assert.False(triggered);

            finish.ExecSafe(null, () => finished = true);
            Seconds(0.2f);
            Assert.Equal("CustomPost", animator.currentStateName);
            Assert.False(finished);
            // About 0.7 seconds after the finish, the closing part is over: both callbacks have
            // run and CustomRunning is cleared.
            Seconds(0.5f);
            Assert.True(triggered);
            Assert.True(finished);
            Assert.False(animator.GetBool("CustomRunning"));
        }
    }
}
