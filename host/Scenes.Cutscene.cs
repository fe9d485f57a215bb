// The lab door's passage: once Door1 is open, using it runs a cutscene that takes the player through it to the level's
// destination B, and the door's leaf, which its opening slides aside.
using Ixralin;
using Ixralin.Commands;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>Stands in for the clip of a state that puts its animator's object at a place.</summary>
        public class PlacedAt : StateMachineBehaviour
        {
            public Vector3 local_position_;

            public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
            {
                animator.transform.localPosition = local_position_;
            }
        }

        /// <summary>The player walks up to the door, turns to it and opens it, goes in (a custom animation held in its
        /// pose), comes out at B facing the camera, ends the animation with its closing part, and looks back at the
        /// door. The leaf stays aside, also after a load.</summary>
        static void BuildDoorPassage(Transform level)
        {
            var door = level.Find("Door1").GetComponent<Door>();
            var leaf = Obj("Leaf", door.transform);
            var animator = leaf.AddComponent<Animator>();
            animator.AddState("Closed");
            animator.AddState("Open", new PlacedAt { local_position_ = new Vector3(0, 2, 0) });
            animator.AddTransition("Closed", "Open", a => a.GetBool("is_open"));
            leaf.AddComponent<TransformPersister>();

            var passage = Cmd<CmdSequence>(door.transform, "Passage");
            var go = passage.gameObject;
            go.AddComponent<CmdBlockPlayer>();
            go.AddComponent<CmdWalkTo>().target = new CmdGObjectParam("Target", door.gameObject);
            go.AddComponent<CmdLookTo>().direction = new CmdDirectionParam("Direction", eDirection.Bottom);
            EventCmd(go, door.OpenAnim);
            var enter = ScriptableObject.CreateInstance<CustomAnimationPreset>();
            Set(enter, "direction_", eDirection.Bottom);
            Set(enter, "has_post_", true);
            var anim = go.AddComponent<CmdPlayerAnimTrigger>();
            anim.anim_ = enter;
            anim.keep_pose_ = true;
            anim.wait = false;
            go.AddComponent<CmdDelay>().delayTime.Set(1f);
            go.AddComponent<CmdTeleportPlayer>().target = new CmdGObjectParam("Target", level.Find("Destination B").gameObject);
            var wrapper = go.AddComponent<PlayerWrapper>();
            EventCmd(go, () => wrapper.SetYaw(-1f));
            go.AddComponent<CmdPlayerAnimFinish>();
            go.AddComponent<CmdLookAt>().target = new CmdGObjectParam("Target", door.gameObject);
            go.AddComponent<CmdUnblockPlayer>();
            door.OnOpened = passage;
        }
    }
}
