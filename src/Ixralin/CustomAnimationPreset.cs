/*
 * A project asset that holds the settings for one custom animation. Trigger writes these settings
 * into an animator's shared Custom* parameters and turns the player character to the chosen
 * direction. It fires the CustomStart trigger last.
 */
using UnityEngine;
using Gamekit2D;
using Ixralin.Commands;

namespace Ixralin
{
    [CreateAssetMenu(fileName = "NewCustomAnimationPreset", menuName = "Ixralin Pressets/Animation/CustomAnimation")]
    public class CustomAnimationPreset : ScriptableObject
    {
        [SerializeField] eDirection direction_ = eDirection.Side;
        [SerializeField] float anim_id_;
        [SerializeField] bool has_pre_;
        [SerializeField] bool has_post_;

        public void Trigger(Animator animator, bool direct, bool keepPose)
        {
            // The float CustomID selects which custom animation runs. It is written before the
            // start trigger, like the other parameters and the facing, so all of them are already
            // set when the trigger fires.
            param_id_.Set(animator, anim_id_);

            // A direct start turns off the pre phase even when the preset has one: with has_pre_
            // true and direct true, CustomPre is written false.
            param_pre_.Set(animator, !direct && has_pre_);
            param_post_.Set(animator, has_post_);
            param_keep_.Set(animator, keepPose);

            // Facing changes only when a player instance exists; the animator parameters are
            // written either way.
            var player = PlayerCharacter.PlayerInstance;
            if (player)
            {
                switch (direction_)
                {
                    // Left and Right both reset yaw to 0 and differ only in the bool passed to
                    // UpdateFacing. Bottom sets yaw 1, Camera sets yaw -1, and Side sets only yaw
                    // 0.
                    case eDirection.Left:
                        player.SetYaw(0);
                        player.UpdateFacing(true);
                        break;
                    case eDirection.Right:
                        player.SetYaw(0);
                        player.UpdateFacing(false);
                        break;
                    case eDirection.Bottom:
                        player.SetYaw(1);
                        break;
                    case eDirection.Camera:
                        player.SetYaw(-1);
                        break;
                    case eDirection.Side:
                        player.SetYaw(0);
                        break;
                }
            }
            param_start_.Set(animator);
        }

        /// <summary>
        /// These are static, so every preset writes through the same parameter wrappers and the
        /// same parameter names.
        /// </summary>
        private static AnimTriggerParam param_start_ = new AnimTriggerParam("CustomStart");
        private static AnimBoolParam param_pre_  = new AnimBoolParam("CustomPre");
        private static AnimBoolParam param_keep_ = new AnimBoolParam("CustomKeep");
        private static AnimBoolParam param_post_ = new AnimBoolParam("CustomPost");
        private static AnimTriggerParam param_end_ = new AnimTriggerParam("CustomEnd");
        private static AnimFloatParam param_id_ = new AnimFloatParam("CustomID");
    }
}
