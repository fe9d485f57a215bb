/*
 * Fades every ISimpleFader found among its children at Awake, giving each one a per-frame alpha
 * factor from an AlphaTimer. FadeIn and FadeOut turn a Layer into a sort-order limit and cancel
 * any running fade, whose finish callback then runs. They then start a coroutine that passes the
 * factor to every fader until the timer's Alpha reaches 1, and finally call the new fade's
 * callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Ixralin
{

public class ScreenFader : MonoBehaviour
{
    public float default_duration_ = 1f;


    protected static ScreenFader s_Instance;
    public static ScreenFader Instance { get { return s_Instance; } }


    private List<ISimpleFader> faders_;

    private bool is_fading_ = false;
    /// <summary>
    /// Reads through Instance, so it needs a live ScreenFader.
    /// </summary>
    public static bool IsFading { get { return Instance.is_fading_; } }
    private Action on_finish_;


    private void Awake()
    {
        if (s_Instance)
        {
            Destroy(gameObject);
            return;
        }

        s_Instance = this;

        faders_ = GetComponentsInChildren<ISimpleFader>().ToList();
    }

    public void FadeIn(Layer layer, bool scaled_time, Action on_finish)
    {
        FadeIn(layer, default_duration_, scaled_time, on_finish);
    }

    public void FadeOut(Layer layer, bool scaled_time, Action on_finish)
    {
        FadeOut(layer, default_duration_, scaled_time, on_finish);
    }

    /// <param name="layer">Fade in operation applies to every element greater or equal to this layer's order.</param>
    public void FadeIn(Layer layer, float duration, bool scaled_time, Action on_finish)
    {
        CancelFade();
        on_finish_ = on_finish;

        // A null layer gives int.MinValue, so every fader passes the sortingOrder check in
        // SimpleFader.
        int order = layer ? layer.order : int.MinValue;
        Action<ISimpleFader, float> fade_action = (ISimpleFader fader, float alphaFactor) => { fader.FadeIn(order, alphaFactor); };
        StartCoroutine(Fade(order, duration, scaled_time, fade_action));
    }

    /// <param name="layer">Fade out operation applies to every element less or equal to this layer's order.</param>
    public void FadeOut(Layer layer, float duration, bool scaled_time, Action on_finish)
    {
        CancelFade();
        on_finish_ = on_finish;

        // int.MaxValue likewise lets every fader fade out.
        int order = layer ? layer.order : int.MaxValue;
        Action<ISimpleFader, float> fade_action = (ISimpleFader fader, float alphaFactor) => { fader.FadeOut(order, alphaFactor); };
        StartCoroutine(Fade(order, duration, scaled_time, fade_action));
    }


    private void CancelFade()
    {
        if (!is_fading_)
        {
            return;
        }

        // Stops the running fade where it is, then runs its callback as if it had finished.
        StopAllCoroutines();
        FinishFade();
    }

    private void FinishFade()
    {
        is_fading_ = false;
        // Cleared before the call, so a fade that the callback starts keeps its own callback.
        var on_finish = on_finish_;
        on_finish_ = null;
        on_finish?.Invoke();
    }

    protected IEnumerator Fade(int order, float duration, bool scaled_time, Action<ISimpleFader, float> fade_action)
    {
        var timer = new AlphaTimer(duration);

        is_fading_ = true;
        // The timer ticks and every fader is updated at least once before Alpha is checked.
        do
        {
            // When scaled_time is false, unscaled time is used, so the fade still runs while
            // Time.timeScale is 0.
            float dt = scaled_time ? Time.deltaTime : Time.unscaledDeltaTime;
            float alpha = timer.Tick(dt);
            foreach (var fader in faders_)
            {
                fade_action?.Invoke(fader, alpha);
            }

            yield return null;
        }
        while (timer.Alpha < 1f);

        FinishFade();
    }
}

} //namespace Ixralin
