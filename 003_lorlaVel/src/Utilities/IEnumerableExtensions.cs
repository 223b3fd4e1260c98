/*
 * LINQ-style helpers over sequences: eager iteration and splitting, limited taking, null filtering
 * and wrapping, negated Any, a merge of two sequences by a matching rule, and a resolver that maps
 * each item on enumeration. Some run at once and return lists. Others return deferred queries or
 * iterators that do nothing until enumerated, so argument checks and side effects happen at
 * different times depending on the method.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace lorlaVel.Utilities
{
    public static class IEnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> enumerable, Action<T> action)
        {
            foreach (var item in enumerable)
            {
                action(item);
            }
        }

        public static IEnumerable<T> TakeMaxCount<T>(this IEnumerable<T> enumerable, int count)
        {
            // A count of 0 means no limit and returns the source unchanged; a count of 3 yields at
            // most three items.
            if (count == 0)
            {
                return enumerable;
            }

            return enumerable.Take(count);
        }

        public static IEnumerable<T> AsEnumerable<T>(this T? value)
        {
            // As an iterator this runs only on enumeration; null yields an empty sequence and any
            // other value a one-item sequence.
            if (value == null)
            {
                yield break;
            }

            yield return value;
        }

        public static IEnumerable<T> Merge<T>(this IEnumerable<T> enumT1, IEnumerable<T> enumT2,
            Func<T, T, bool> comparisonFunction,
            Func<T, T, T> mergeAction)
        {
            var list1 = GetEnumAsList(enumT1);
            var list2 = GetEnumAsList(enumT2);

            // Each list1 item is folded with every list2 item it matches, in list2 order, as
            // mergeAction(accumulated, t2). A list1 item with no match passes through unchanged as
            // the Aggregate seed, and list2 items that match nothing are appended after. For
            // example, list1 [a] and list2 [a2, b], with a matching a2, gives [mergeAction(a, a2),
            // b]. The result is materialized.
            return list1.Select(t1 =>
                list2.Where(t2 => comparisonFunction(t1, t2))
                    .Aggregate(t1, mergeAction)).ToList()
                .Concat(list2.Where(t2 => !list1.Any(t1 => comparisonFunction(t1, t2)))).ToList();
        }

        private static IList<T> GetEnumAsList<T>(IEnumerable<T> tEnum)
        {
            // Both lists are enumerated many times by the merge query, so a deferred source is run
            // once into a list, while an existing IList is used as it is.
            return tEnum is IList<T> tList ? tList : tEnum.ToList();
        }

        /// <summary>
        /// Applies the resolver function to each item in the collection on enumeration.
        /// <para>
        /// The resolver cannot be null.
        /// </para>
        /// </summary>
        /// <typeparam name="TSource">The type of the source.</typeparam>
        /// <param name="source">The source.</param>
        /// <param name="resolver">On enumeration, the result of this function is returned for each item.</param>
        /// <returns>The result of the resolving function for each item in the original collection.</returns>
        public static IEnumerable<TSource> Resolve<TSource>(this IEnumerable<TSource> source,
            Func<TSource, TSource> resolver)
        {
            Guard.NotNull(source, nameof(source));
            Guard.NotNull(resolver, nameof(resolver));

            // Keeping the yield in a separate method makes the null checks above throw at the call
            // rather than at first enumeration.
            return ResolvingIterator(source, resolver);
        }

        private static IEnumerable<TSource> ResolvingIterator<TSource>(IEnumerable<TSource> source,
            Func<TSource, TSource> resolver)
        {
            foreach (var item in source) yield return resolver(item);
        }

        public static bool IsNullOrEmpty<T>(this IEnumerable<T>? enumerable)
        {
            if (enumerable == null)
            {
                return true;
            }

            // Collections answer from Count; any other sequence starts enumerating to test for a
            // first item.
            if (enumerable is ICollection<T> list)
            {
                return list.Count == 0;
            }

            return !enumerable.Any();
        }

        public static (IList<T> matching, IList<T> nonMatching) SplitList<T>(this IEnumerable<T> enumerable,
            Func<T, bool> selector)
        {
            var matching = new List<T>();
            var nonMatching = new List<T>();

            foreach (var item in enumerable)
            {
                if (selector(item))
                {
                    matching.Add(item);
                }
                else
                {
                    nonMatching.Add(item);
                }
            }

            return (matching, nonMatching);
        }

        public static IEnumerable<T> NotNull<T>(this IEnumerable<T?> enumerable)
        {
            return enumerable.Where(t => t != null)!;
        }

        public static bool None<T>(this IEnumerable<T> enumerable)
        {
            return !enumerable.Any();
        }

        public static bool None<T>(this IEnumerable<T> enumerable,
            Func<T, bool> predicate)
        {
            return !enumerable.Any(predicate);
        }

        public static T? FirstOrNull<T>(this IEnumerable<T> source, Func<T, bool> predicate) where T : struct
        {
            Guard.NotNull(source, nameof(source));
            Guard.NotNull(predicate, nameof(predicate));

            foreach (var item in source)
            {
                if (predicate(item))
                {
                    // Returning T? tells a match equal to default(T) apart from no match: for [0,
                    // 5] and x < 1 the result is 0, not null.
                    return item;
                }
            }

            return null;
        }

        public static IEnumerable<TResult> OptionalAppend<TResult>(this IEnumerable<TResult> source,
            TResult? value) where TResult : class
        {
            if (value == null)
            {
                return source;
            }

            return source.Append(value);
        }
    }
}
