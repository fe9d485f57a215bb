/*
 * Entry step of the alerted states. It raises Alerted and sets OnMeleeAttackRange according to
 * whether a visible player is already within melee entry range.
 */
using Gamekit2D;
using UnityEngine;
using UnityEngine.Events;

namespace Ixralin
{
    public class EnemyBase_AlertInit_SMB : EnemyBase_Alerted_SMB
    {
        public override void OnSLStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            EnemyBaseBehaviour.AnimParams.Alerted.Set(animator, true);
            var onMeleeAttackRange = !m_MonoBehaviour.PlayerHidden&&m_MonoBehaviour.CheckMeleeAttackRangeIn();
            EnemyBaseBehaviour.AnimParams.OnMeleeAttackRange.Set(animator,onMeleeAttackRange);
        }
    }
}
