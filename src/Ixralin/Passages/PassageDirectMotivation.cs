/*
 * An asset whose motivation value is the fixed number set in the inspector, where its Range
 * attribute limits it to 0 to 1.
 */
using UnityEngine;

namespace Ixralin.Passages
{
    [CreateAssetMenu(fileName = "PassageDirectMotivation", menuName = "Ixralin Pressets/Passages/PassageDirectMotivation")]
    public class PassageDirectMotivation : PassageMotivation
    {
        [Range(0,1)]
        public float value = 0.25f;

        public override float GetValue()
        {
            return value;
        }
    }
}
