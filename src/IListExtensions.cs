using System.Collections.Generic;

namespace Extensions.Ilist
{
    public static class IListExtensions {
        public static void Shuffle<T>(this IList<T> list)
        {
            list.ShuffleRange(list.Count);
        }

        /// <summary>
        /// Shuffles only the first count items; the rest stay where they are.
        /// </summary>
        public static void ShuffleRange<T>(this IList<T> list, int count)
        {
            for (int i = count - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                var item = list[i];
                list[i] = list[j];
                list[j] = item;
            }
        }
    }
}
