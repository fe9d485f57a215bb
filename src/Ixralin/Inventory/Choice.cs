/*
 * Swaps the label and highlight colors of two menu choices. SwapColorsWith copies both choices'
 * current colors into ColorChoice values, then writes each choice from the other's copy through
 * LerpColor.
 */
using UnityEngine;
using TMPro;
using Ixralin.Commands;

namespace Ixralin.Inventory
{
    public struct ColorChoice
    {
        public Color Text;
        public Color Highlight;

        public void SetFromChoice(Choice choice)
        {
            this.Text = choice.Text.color;
            this.Highlight = choice.Highlight.color;
        }
    }

    public class Choice : MonoBehaviour
    {
        public TextMeshProUGUI Text;
        public UnityEngine.UI.Image Highlight;

        /*
         *  `this` and `other` should have just the inverse colors (that is,
         * the same color, but "Text" and "Highlight" are swapped.
         */
        public void SwapColorsWith(Choice other)
        {
            // Both snapshots are taken before any write; otherwise the second LerpColor call would
            // read this choice's already-swapped colors, and both choices would end up the same.
            ColorChoice ini_this = new ColorChoice();
            ini_this.SetFromChoice(this);
            ColorChoice ini_other = new ColorChoice();
            ini_other.SetFromChoice(other);

            LerpColor(this,  ini_this,  ini_other, 1.0f);
            LerpColor(other, ini_other, ini_this,  1.0f);
        }

        public static void LerpColor(Choice choice, ColorChoice Ini, ColorChoice Fin, float alpha)
        {
            // Color.Lerp clamps alpha to 0..1, and 1.0 returns Fin exactly.
            choice.Text.color = Color.Lerp(Ini.Text, Fin.Text, alpha);
            choice.Highlight.color = Color.Lerp(Ini.Highlight, Fin.Highlight, alpha);
        }
    }
}
