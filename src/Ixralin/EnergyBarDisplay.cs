/*
 * Each frame, scales a sprite's height to the fill ratio of a sibling energy reserve and tints it
 * from a threshold table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ixralin
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class EnergyBarDisplay : MonoBehaviour
    {
        [Serializable]
        public struct ColorValue { public float value; public Color color; }

        SpriteRenderer sprite_renderer_;
        IEnergyReserve energy_reserve_;
        /// <summary>
        /// Number of height steps: the height fraction is rounded up to a multiple of 1/slops.
        /// </summary>
        [Range(1, 128)][SerializeField] int slops = 32;

        [SerializeField] List<ColorValue> value_colors_;

        void Awake()
        {
            sprite_renderer_ = GetComponent<SpriteRenderer>();
            energy_reserve_ = gameObject.GetComponentInSibling<IEnergyReserve>();
        }

        void Update()
        {
            var sizeX = sprite_renderer_.size.x;
            var reserve = energy_reserve_.GetCurrentValue() / energy_reserve_.GetMaxValue();
            // Example: a ratio of 0.40 with 32 slops gives ceil(12.8) = 13, so the height is 13/32
            // ≈ 0.406.
            var sizeY = Mathf.Ceil(reserve * slops) / slops;
            sprite_renderer_.size = new Vector2(sizeX, sizeY);


            // Entry 0 is the default colour, and each later entry whose value is above the ratio
            // overrides it, so the last match wins. Example: entries at 0.5 and 0.2 with a ratio
            // of 0.1 both match, and the 0.2 colour is used. At least one entry is needed.
            var color = value_colors_[0].color;
            for (int i = 1; i < value_colors_.Count; i++)
            {
                if (reserve < value_colors_[i].value)
                {
                    color = value_colors_[i].color;
                }
            }
            sprite_renderer_.color = color;
        }
    }
}
