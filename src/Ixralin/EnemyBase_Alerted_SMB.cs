/*
 * Base for the alerted states. It adds a player-lost exit on top of the death exit inherited from
 * EnemyBase_Alive_SMB.
 */
using Gamekit2D;
using UnityEngine;
using UnityEngine.Events;

namespace Ixralin
{
    public class EnemyBase_Alerted_SMB : EnemyBase_Alive_SMB
    {
        public override void AddSMBData()
        {
            AddExiterWithChecker(ForceExit, CheckSMBExit);
            base.AddSMBData();
        }

        private bool CheckSMBExit()
        {
            return m_MonoBehaviour.CheckPlayerLost();
        }

        /// <summary>
        /// On losing the player, it clears Alerted and starts seeking only if a living player
        /// exists. With no player at all, CheckPlayerLost is true and the enemy simply drops its
        /// alert.
        /// </summary>
        private void ForceExit(Animator animator)
        {
            EnemyBaseBehaviour.AnimParams.Alerted.Set(animator, false);
            if (PlayerCharacter.PlayerInstance && !PlayerCharacter.PlayerInstance.IsDead)
            {
                EnemyBaseBehaviour.AnimParams.SeekPlayer.Set(animator, true);
            }
        }
    }
}
