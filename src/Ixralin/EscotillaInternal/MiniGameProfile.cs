/*
 * Asset that sets one round's difficulty: how many sequences must be completed, 3 by default, and
 * the time limit, 15 by default, which MiniGameTimer treats as seconds.
 */
using UnityEngine;

namespace Ixralin.EscotillaInternal
{
    [CreateAssetMenu(fileName = "NewMiniGameProfile", menuName = "Ixralin Pressets/Escotilla/MiniGameProfile")]
    public class MiniGameProfile : ScriptableObject
    {
        [SerializeField] private int num_sequences_ = 3;
        [SerializeField] private float time_limit_ = 15;

        public int GetNeededSequences()
        {
            return num_sequences_;
        }

        public float GetTimeLimit()
        {
            return time_limit_;
        }
    }
}
