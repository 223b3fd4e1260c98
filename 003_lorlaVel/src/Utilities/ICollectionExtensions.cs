/*
 * Extension helpers for collections: adding only absent items, index-aware and sequential async
 * iteration, read-only views, fluent adding and tail truncation, each working in the collection's
 * own enumeration order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace lorlaVel.Utilities
{
    public static class ICollectionExtensions
    {
        public static void AddMissing<T>(this ICollection<T> list, IEnumerable<T> values)
        {
            foreach (var item in values)
            {
                // The check runs against the growing list, so duplicates inside values are added
                // once: [1] plus [1, 2, 2] gives [1, 2].
                if (!list.Contains(item))
                {
                    list.Add(item);
                }
            }
        }

        // mainly added for naming consistency with the List
        public static int IndexOf<T>(this IList<T> list, Predicate<T> predicate)
        {
            var count = 0;
            foreach (var item in list)
            {
                if (predicate(item))
                {
                    return count;
                }

                count++;
            }

            return -1;
        }

        public static void ForEach<T>(this ICollection<T> list, Action<T, int> action)
        {
            var count = 0;
            foreach (var item in list)
            {
                action(item, count++);
            }
        }

        public static async Task ForEachAsync<T>(this ICollection<T> list, Func<T, Task> asyncAction)
        {
            foreach (var item in list)
            {
                // Each action finishes before the next one starts, and continuations do not
                // capture the calling context.
                await asyncAction(item).ConfigureAwait(false);
            }
        }

        public static IReadOnlyList<T> AsReadOnly<T>(this ICollection<T> list)
        {
            // A List<T> gets a wrapper that reflects later changes to it; any other collection is
            // copied into a snapshot.
            if (list is List<T> l)
            {
                return l.AsReadOnly();
            }

            return list.ToList().AsReadOnly();
        }

        // Mainly to help with chaining in the code
        public static T AddTo<T>(this T member, ICollection<T> list)
        {
            list.Add(member);
            return member;
        }

        /// <summary>
        /// Remove all elements starting at index until the end of the list.
        /// </summary>
        public static void TruncateAt<T>(this IList<T> list, int index)
        {
            // Removing from the end keeps lower indices valid: with Count 5 and index 2 it removes
            // 4, 3 and 2, leaving two items; an index at or past Count removes nothing.
            for (var i = list.Count - 1; i >= index; i--)
            {
                list.RemoveAt(i);
            }
        }
    }
}
