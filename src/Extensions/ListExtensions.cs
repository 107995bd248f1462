/*
 * Extension helpers for picking and reordering list items with Unity's random generator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Extensions
{
    public static class ListExtensions
    {
        public static void Shuffle<T>(this IList<T> list)
        {
            int n = list.Count;
            while (n > 1)
            {
                n--;
                // Range with int arguments excludes its upper bound, so k falls in 0..n and any
                // element up to n can be swapped into slot n.
                int k = UnityEngine.Random.Range(0, n + 1);
                var value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }

        public static T Random<T>(this IList<T> list)
        {
            var rnd = UnityEngine.Random.Range(0, list.Count);
            return list[rnd];
        }

        public static T Last<T>(this IList<T> list)
        {
            return list[list.Count - 1];
        }

        public static List<T> GetRandomElements<T>(this List<T> list, int elementsCount)
        {
            // Sorting by fresh Guids gives a random order. At most the list's size is taken, so
            // asking a 3-item list for 5 returns 3, in a new list.
            return list.OrderBy(arg => System.Guid.NewGuid()).Take(list.Count < elementsCount ? list.Count : elementsCount).ToList();
        }
    }
}
