/*
 * Declares a getter and a setter for a single text value string.
 */
using UnityEngine;

namespace Ixralin
{
    public interface IIdiomaticTextProvider
    {
        public string GetTextValue();
        public void SetTextValue(string text);
    }

}
