/*
 * Start of patrol: sets Patrolling, and also sets Moving when there is a jurisdiction or when the
 * enemy is at least 0.1 horizontally away from its starting point.
 */
using UnityEngine;

namespace Ixralin
{
    public class EnemyBase_PatrolInit_SMB : EnemyBase_Patrol_SMB
    {
        public override void OnSLStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            EnemyBaseBehaviour.AnimParams.Patrolling.Set(animator, true);
            if (m_MonoBehaviour.HasPatrolArea() || !m_MonoBehaviour.IsNearToStartingPoint())
            {
                EnemyBaseBehaviour.AnimParams.Moving.Set(animator, true);
            }
        }
    }
}
