/*
 * Base component whose Check result a Condition of type CheckMonobehaviour returns.
 */
using UnityEngine;

namespace Ixralin
{
    public abstract class MonobehaviourCondition : MonoBehaviour
    {

        public abstract bool Check();

    }
}
