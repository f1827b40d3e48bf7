using System;
using System.Collections.Generic;
using System.Linq;

namespace GameLibrary
{
    /// <summary>
    /// Small maths helpers.
    /// </summary>
    public static class MathLibrary
    {
        /// <summary>
        /// A random element, or default when there is none.
        /// </summary>
        public static T GetRandom<T>(this IEnumerable<T> items)
        {
            var list = items.ToList();
            if (list.Count == 0)
            {
                return default(T);
            }

            return list[UnityEngine.Random.Range(0, list.Count)];
        }

        /// <summary>
        /// The ratio elapsed / total, capped at max (max also for a total of 0 or less).
        /// </summary>
        public static double GetRatio(int elapsed, float total, float max)
        {
            if (total <= 0)
            {
                return max;
            }

            return Math.Min((double)elapsed / total, max);
        }
    }
}
