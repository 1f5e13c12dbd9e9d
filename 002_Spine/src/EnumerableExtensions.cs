/*
 * Picks one element at random, with chances proportional to each element's weighted_probability.
 * It returns null when the total weight is zero, which includes an empty sequence.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public static class EnumerableExtensions
{
    public static T weighted_probability_pick<T>(this IEnumerable<T> pickables) where T:class, IPickable
    {
        var total_weight = 0;
        var count = 0;
        foreach (var itr in pickables)
        {
            count++;
            total_weight += ListExtensions.choke(itr.weighted_probability, 0, int.MaxValue);
        }

        if (total_weight == 0)
        {
            return null;
        }

        var current_index = 0;
        // The draw falls in the range [0, total). For example, weights 2 and 3 give a total of 5:
        // a draw of 0 or 1 returns the first element, and a draw of 2 to 4 returns the second.
        var p = UnityEngine.Random.Range(0, total_weight);
        foreach (var itr in pickables)
        {
            var weight = itr.weighted_probability;
            if (p >= current_index && p < current_index + weight)
            {
                return itr;
            }
            current_index += weight;
        }
        return null;
    }
}
