/*
 * Sets only the alpha of the Image on the same object, keeping its colour channels; the Image is
 * fetched once in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ixralin
{

[RequireComponent(typeof(Image))]
public class ImageExtension : MonoBehaviour
{
    private Image image_;

    private void Awake()
    {
        image_ = GetComponent<Image>();
    }

    /// <param name="value">Range of [0..255]</param>
    public void SetAlpha255(int value)
    {
        // For example, 128 becomes about 0.502.
        SetAlpha(value / 255f);
    }

    /// <param name="value">Range of [0..1]</param>
    public void SetAlpha(float value)
    {
        var c = image_.color;
        c.a = value;
        image_.color = c;
    }
}

} //namespace Ixralin
