/*
 * Gives a motivation amount scaled by frame time, so speed is a rate per second; 0.005 over a 0.02
 * s frame gives 0.0001.
 */
using UnityEngine;

namespace Ixralin.Passages
{
    [CreateAssetMenu(fileName = "PassageDirectMotivation", menuName = "Ixralin Pressets/Passages/PassageSpeedMotivation")]
    public class PassageSpeedMotivation : PassageMotivation
    {
        [Range(0, 1)]
        public float speed = 0.005f;

        public override float GetValue()
        {
            return speed * Time.deltaTime;
        }
    }
}
