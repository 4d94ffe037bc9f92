/*
 * ShuffleArray and Shuffle both reorder in place through one IList-based shuffle, and the two
 * NextItem extensions share one pick, so arrays and lists behave alike.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Utils
{
    /// <summary>
    /// Random order and picks on the engine's random numbers. NextItem of an empty list throws.
    /// </summary>
    public static class GameRandom
    {
        public static void ShuffleArray<T>(T[] items)
        {
            ShuffleItems(items);
        }

        public static void Shuffle<T>(List<T> items)
        {
            ShuffleItems(items);
        }

        public static T NextItem<T>(this List<T> items)
        {
            return PickItem(items);
        }

        public static T NextItem<T>(this T[] items)
        {
            return PickItem(items);
        }

        private static void ShuffleItems<T>(IList<T> items)
        {
            // Walking down from the last index, each slot swaps with a random slot at or below it;
            // the int form of Range excludes its upper bound, hence i + 1, so for i = 2 the swap
            // partner j is 0, 1 or 2.
            for (var i = items.Count - 1; i > 0; i--)
            {
                var j = UnityEngine.Random.Range(0, i + 1);
                var item = items[i];
                items[i] = items[j];
                items[j] = item;
            }
        }

        private static T PickItem<T>(IList<T> items)
        {
            return items[UnityEngine.Random.Range(0, items.Count)];
        }
    }
}
