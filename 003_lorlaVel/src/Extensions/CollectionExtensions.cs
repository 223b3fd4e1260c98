using System.Collections.Generic;
using System.Linq;

namespace lorlaVel.Extensions
{
	public static class CollectionExtensions
	{
		/// <summary>
		/// Provides a not null collection that can be iterated without
		/// null checks.
		/// </summary>
		public static IEnumerable<T> OrEmpty<T>(this IEnumerable<T> source)
		{
			return source ?? Enumerable.Empty<T>();
		}

		/// <summary>
		/// Returns source as a IList{T} if it is not null always allocating
		/// a new IList in the case of source being null
		/// </summary>
		public static IList<T> AsList<T>(this IEnumerable<T> enumerable)
		{
			// An existing list is returned as it is, not copied, so changes made through the
			// result affect the source. A null input gives a new empty list.
			return enumerable as IList<T> ?? enumerable?.ToList() ?? new List<T>();
		}

		/// <summary>
		/// Returns source as a ICollection{T} if it is not null always allocating
		/// a new IList in the case of source being null
		/// </summary>
		public static ICollection<T> AsCollection<T>(this IEnumerable<T> enumerable)
		{
			return enumerable as ICollection<T> ?? enumerable?.ToList() ?? new List<T>();
		}

		/// <summary>
		/// Adds the given values to the collection set if it is of a List type
		/// of just adds them all to the existing set
		/// </summary>
		public static void AddRange<TValue>(this ICollection<TValue> set, IEnumerable<TValue> values)
		{
			// List.AddRange is used when possible so the list only grows once. A null values
			// argument throws in both paths.
			if (set is List<TValue> list)
				list.AddRange(values);
			else
				foreach (var value in values)
					set.Add(value);
		}

		/// <summary>
		/// Each batch is a new list, so callers can keep batches that were yielded earlier. The
		/// last batch may be partial. For example, 5 items with a size of 2 give batches of 2, 2
		/// and 1. A batchSize of 0 or less still yields batches of one item each, and a negative
		/// size throws when the list is created.
		/// </summary>
		public static IEnumerable<List<T>> Batch<T>(this IEnumerable<T> source, int batchSize)
		{
			var batch = new List<T>(batchSize);
			foreach (var item in source)
			{
				batch.Add(item);
				if (batch.Count >= batchSize)
				{
					yield return batch;
					batch = new List<T>(batchSize);
				}
			}
			if (batch.Count > 0)
				yield return batch;
		}
	}
}
