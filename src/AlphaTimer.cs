/*
 * Moves a 0-to-1 progress value forward by elapsed time over a set duration and holds it at 1; a
 * duration of zero or less starts it at 1.
 */
using UnityEngine;

public class AlphaTimer
{
    public float Alpha { get; private set; }
    float speed_;

    public AlphaTimer(float duration)
    {
        if (duration > 0) speed_ = 1 / duration;
        else Alpha = 1;
    }

    public float Tick(float elapsed)
    {
        Alpha += elapsed * speed_;
        Alpha = Mathf.Min(1, Alpha);
        return Alpha;
    }
}
