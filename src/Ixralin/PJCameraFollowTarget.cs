/*
 * Moves a camera-follow target sideways ahead of the player. Start registers this object as the
 * camera's follow target. Each frame, Update moves its local x toward an offset picked from the
 * player's aiming, facing and speed. That move is capped by a maximum speed and eased by a
 * smoothing level, both chosen from the same player states.
 */
using UnityEngine;
using Gamekit2D;

namespace Ixralin
{
    public class PJCameraFollowTarget : MonoBehaviour
    {
        public float    max_offset_;
        public float    max_normal_speed_;
        public float    max_aim_speed_;
        public float    max_fast_speed_;
        [Range(0f, 0.99f)]
        public float    smooth_normal_level_;
        [Range(0f, 0.99f)]
        public float    smooth_aim_level_;
        [Range(0f, 0.99f)]
        public float    smooth_fast_level_;

        void Start()
        {
            CameraManager.SetCameraFollow(gameObject);
        }

        void Update()
        {
            float cur_x = transform.localPosition.x;
            float target_offset = CalcRelativeOffset() * max_offset_;
            float target_x = target_offset;
            float max_speed = CalcMaxSpeed();
            // Caps the step for this frame. For example, with a gap of 2, max_speed 5 and dt 0.1,
            // the step is 0.5 rather than 2. With no time passing, as in a pause, it is 0.
            float step_x = Mathf.Clamp(target_x - cur_x, -max_speed * Time.deltaTime, max_speed * Time.deltaTime);
            target_x = cur_x + step_x;
            float smooth_level = CalcSmoothLevel();
            // Continuing the step of 0.5 from 0 with a smoothing level of 0.5: 0.5 * 0 + 0.5 * 0.5
            // = 0.25.
            target_x = smooth_level * cur_x + (1 - smooth_level) * target_x;

            // Snaps to the exact offset or to zero when nearly there, so the target settles
            // instead of creeping.
            if (Mathf.Approximately(target_x, target_offset))
            {
                target_x = target_offset;
            }
            else if (Mathf.Approximately(target_x, 0f))
            {
                target_x = 0f;
            }
            // Only x is set; local y and z become 0.
            transform.localPosition = Vector2.right * target_x;
        }

        float CalcRelativeOffset()
        {
            PlayerCharacter player = PlayerCharacter.PlayerInstance;
            if (player.IsAiming)
            {
                // While aiming, the full offset goes to the side the player faces.
                return player.IsFacingLeft ? -1 : 1;
            }
            else
            {
                return player.GetRelativeSpeedX();
            }
        }

        float CalcMaxSpeed()
        {
            PlayerCharacter player = PlayerCharacter.PlayerInstance;
            if (player.IsAiming)
            {
                return max_aim_speed_;
            }
            return player.IsMovingFast ? max_fast_speed_ : max_normal_speed_;
        }

        float CalcSmoothLevel()
        {
            PlayerCharacter player = PlayerCharacter.PlayerInstance;
            if (player.IsAiming)
            {
                return smooth_aim_level_;
            }
            return player.IsMovingFast ? smooth_fast_level_ : smooth_normal_level_;
        }
    }
} // namespace Ixralin
