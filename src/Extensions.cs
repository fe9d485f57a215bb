/*
 * Runs an action on every element of any enumerable, in order.
 */
using System;
using System.Collections.Generic;

internal static class Extensions
{
    public static void ForEach<T>(this IEnumerable<T> ie, Action<T> action)
    {
        foreach (var i in ie)
        {
            action(i);
        }
    }
}
