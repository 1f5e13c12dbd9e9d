/*
 * Picks one dictionary value at random by weight, ignoring the keys, and returns null when the
 * total weight is zero.
 */
using System.Collections.Generic;

public static class DictionaryExtensions
{
    public static T weighted_dictionary_pick<T>(this Dictionary<string, T> dict) where T:class, IPickable
    {
        return dict.Values.weighted_probability_pick<T>();
    }
}
