/*
 * Extension methods that binary-search an ascending IList and insert items without breaking that
 * order. The comparer overloads all route into the delegate versions. AddSorted checks both ends
 * before it falls back to a search.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace drarotor.pawn.Classes
{
	public static class CollectionUtils
	{
		public static int BinarySearch<T, TSearch>(this IList<T> list, TSearch value, Func<TSearch, T, int> comparison)
		{
			int l = 0;
			int r = list.Count - 1;
			while (l <= r)
			{
				int m = l + (r - l) / 2;
				int res = comparison(value, list[m]);
				if (res < 0)
					r = m - 1;
				else if (res > 0)
					l = m + 1;
				else
					return m;
			}
			// When the value is not found, this returns the bitwise complement of the insertion
			// point, which is always negative. For example, searching 5 in [1,3,7] ends with l=2
			// and returns -3.
			return ~l;
		}

		public static int BinarySearch<T>(this IList<T> list, T value)
			=> BinarySearch(list, value, Comparer<T>.Default);

		public static int BinarySearch<T>(this IList<T> list, T value, IComparer<T> comparer)
			=> BinarySearch<T, T>(list, value, comparer.Compare);

		public static void AddSorted<T>(this IList<T> list, T item, Func<T, T, int> comparison)
		{
			// An item that compares equal to the last element is appended, so equal items keep
			// their insertion order at the tail.
			if (list.Count == 0 || comparison(list[list.Count - 1], item) <= 0)
			{
				list.Add(item);
			}
			else if (comparison(list[0], item) >= 0)
			{
				list.Insert(0, item);
			}
			else
			{
				var idx = list.BinarySearch(item, comparison);
				if (idx < 0)
					idx = ~idx;
				list.Insert(idx, item);
			}
		}

		public static void AddSorted<T>(this IList<T> list, T item)
			=> list.AddSorted(item, Comparer<T>.Default);

		public static void AddSorted<T>(this IList<T> list, T item, IComparer<T> comparer)
			=> list.AddSorted(item, comparer.Compare);
	}
}
