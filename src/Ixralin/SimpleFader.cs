using UnityEngine;
using Ixralin.Inputs;

namespace Ixralin
{

/// <summary>
/// Fades one CanvasGroup; alpha 1 covers the screen, so FadeOut raises alpha and FadeIn lowers it.
/// </summary>
public class SimpleFader : MonoBehaviour, ISimpleFader, IForbidder
{
    public Layer layer_;


    private CanvasGroup group_;
    private Canvas canvas_;

    private float alpha_ini_;
    private float last_alpha_factor;


    private void Awake()
    {
        group_ = GetComponent<CanvasGroup>();
        canvas_ = GetComponent<Canvas>();
        // Starts fully transparent with no fade in progress.
        last_alpha_factor = alpha_ini_ = group_.alpha = 0f;

        if (layer_)
        {
            // The sorting order is the value compared with the fade order.
            canvas_.sortingOrder = layer_.order;
        }
    }

    void ISimpleFader.FadeIn(int order, float alphaFactor)
    {
        if (canvas_.sortingOrder < order)
        {
            return;
        }

        // Different fade operations may interfere 
        // if they are applied to elements avaliable in both operations simultaneously.
        // Hence, we must cache the alpha at the start of every operation, 
        // so that the current one can overtake the previous, if any.
        PauseManager.Instance?.ForbidPause(this);
        FadeTo(0f, alphaFactor);
    }

    void ISimpleFader.FadeOut(int order, float alphaFactor)
    {
        if (canvas_.sortingOrder > order)
        {
            return;
        }

        PauseManager.Instance?.ForbidPause(this);
        FadeTo(1f, alphaFactor);
    }


    private void FadeTo(float target, float alphaFactor)
    {
        // A factor lower than the last one means a new fade began, so its starting alpha is
        // recaptured from the current one.
        if (last_alpha_factor > alphaFactor)
        {
            alpha_ini_ = group_.alpha;
        }
        last_alpha_factor = alphaFactor;

        group_.alpha = Mathf.Lerp(alpha_ini_, target, alphaFactor);

        // Pause is allowed again only once the layer is fully transparent.
        if (group_.alpha == 0)
        {
            PauseManager.Instance?.UnforbidPause(this);
        }
    }
}

} //namespace Ixralin
