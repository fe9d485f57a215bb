/*
 * Static float helpers for easing, range mapping and random picks. LinealToCurve reshapes a 0..1
 * parameter with the chosen easing curve. The ranged overload normalizes a value into 0..1, eases
 * it, and maps it back to min..max. RandomMultiRange picks uniformly across several ranges, each
 * weighted by its length.
 */
using System.Collections.Generic;
using UnityEngine;

public struct MathUtils
{
    public enum LerpType
    { Sinerp, Coserp, Exponential, Log10, Smooth, SuperSmooth, Lineal }

    public static float LinealToCurve(float t, LerpType lerp_type)
    {
        switch (lerp_type)
        {
            case LerpType.Lineal:
                break;
            case LerpType.Sinerp:
                // Eases out: t = 0.5 gives sin(pi/4), about 0.707.
                t = Mathf.Sin((t * (Mathf.PI * 0.5f)));
                break;
            case LerpType.Coserp:
                t = 1 - Mathf.Cos((t * (Mathf.PI * 0.5f)));
                break;
            case LerpType.Exponential:
                t = t * t;
                break;
            case LerpType.Log10:
                // Maps 0..1 onto log10 of 1..10, so the endpoints stay at 0 and 1.
                t = Mathf.Log10(1 + (t * (10 - 1)));
                break;
            case LerpType.Smooth:
                t = t * t * (3 - 2 * t);
                break;
            case LerpType.SuperSmooth:
                t = t * t * t * (t * (6f * t - 15f) + 10f); //6t5-15t4+10t3
                break;
            default:
                break;
        }
        return t;
    }

    public static float LinealToCurve(float value, float min, float max, LerpType lerp_type)
    {
        return Denormalize(LinealToCurve(Normalize(value, min, max), lerp_type), min, max);
    }

    public static float Normalize(float value, float min, float max)
    {
        // When max equals min, float division gives Infinity or NaN.
        return (value - min) / (max - min);
    }

    public static float Denormalize(float value, float min, float max)
    {
        return (value * (max - min)) + min;
    }

    public static float RandomMultiRange(IEnumerable<KeyValuePair<float, float>> ranges)
    {
        float distance_maximum = 0;
        foreach (var pair in ranges)
        {
            distance_maximum += (pair.Value - pair.Key);
        }

        // Example: ranges (0,2) and (5,6) give a total of 3. A draw of 2.5 exceeds 2, so it drops
        // to 0.5 and returns 5.5.
        float value = Random.Range(0, distance_maximum);
        foreach (var pair in ranges)
        {
            float distance_current_range = (pair.Value - pair.Key);
            if (value > distance_current_range)
            {
                value -= distance_current_range;
            }
            else
            {
                return pair.Key + value;
            }
        }

        // An empty sequence ends here.
        return 0;
    }

    public static bool RandomBool()
    {
        // The integer overload excludes the upper bound, so the draw is 0 or 1.
        return Random.Range(0, 2) == 1;
    }
}
