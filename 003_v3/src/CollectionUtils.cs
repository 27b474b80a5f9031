using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Drarotor.Pawn.Common
{
	/// <summary>
	/// Extension helpers for sequences and collections. The Empty* factories return shared
	/// fixed-size or immutable instances, so Add or Remove on them throws NotSupportedException.
	/// </summary>
	public static class CollectionUtils
	{
		public static IEnumerable EmptyEnumerable() => Enumerable.Empty<object>();
		public static IEnumerable<T> EmptyEnumerable<T>() => Enumerable.Empty<T>();
		public static Array EmptyArray() => Array.Empty<object>();
		public static T[] EmptyArray<T>() => Array.Empty<T>();
		public static ICollection EmptyCollection() => Array.Empty<object>();
		public static ICollection<T> EmptyCollection<T>() => Array.Empty<T>();
		public static IList EmptyList() => Array.Empty<object>();
		public static IList<T> EmptyList<T>() => Array.Empty<T>();
		public static IDictionary EmptyDictionary() => ImmutableDictionary<object, object>.Empty;
		public static IDictionary<TKey, TValue> EmptyDictionary<TKey, TValue>() => ImmutableDictionary<TKey, TValue>.Empty;
		public static ISet<T> EmptySet<T>() => ImmutableHashSet<T>.Empty;
		public static IReadOnlyCollection<T> EmptyReadOnlyCollection<T>() => Array.Empty<T>();
		public static IReadOnlyList<T> EmptyReadOnlyList<T>() => Array.Empty<T>();
		public static IReadOnlyDictionary<TKey, TValue> EmptyReadOnlyDictionary<TKey, TValue>() => ImmutableDictionary<TKey, TValue>.Empty;
		public static ISet<T> EmptyReadOnlySet<T>() => ImmutableHashSet<T>.Empty;
		public static ImmutableArray<T> EmptyImmutableArray<T>() => ImmutableArray<T>.Empty;
		public static IImmutableList<T> EmptyImmutableList<T>() => ImmutableList<T>.Empty;
		public static ImmutableDictionary<TKey, TValue> EmptyImmutableDictionary<TKey, TValue>() => ImmutableDictionary<TKey, TValue>.Empty;
		public static ImmutableHashSet<T> EmptyImmutableHashSet<T>() => ImmutableHashSet<T>.Empty;
		public static ImmutableQueue<T> EmptyImmutableQueue<T>() => ImmutableQueue<T>.Empty;
		public static ImmutableStack<T> EmptyImmutableStack<T>() => ImmutableStack<T>.Empty;

		public static bool IsNullOrEmpty([NotNullWhen(false)] this IEnumerable enumeration) => enumeration == null || enumeration.IsEmpty();
		public static bool IsNotNullAndEmpty([NotNullWhen(true)] this IEnumerable enumeration) => enumeration != null && enumeration.IsNotEmpty();
		/// <summary>
		/// Non-generic checks: an ICollection answers by Count, and any other sequence is started
		/// with at most one element read.
		/// </summary>
		public static bool IsEmpty(this IEnumerable enumeration) => enumeration is ICollection collection ? collection.Count == 0 : !enumeration.Cast<object>().Any();
		public static bool IsNotEmpty(this IEnumerable enumeration) => enumeration is ICollection collection ? collection.Count > 0 : enumeration.Cast<object>().Any();

		public static bool IsNullOrEmpty<T>([NotNullWhen(false)] this IEnumerable<T> enumeration) => enumeration == null || enumeration.IsEmpty();
		public static bool IsNotNullAndEmpty<T>([NotNullWhen(true)] this IEnumerable<T> enumeration) => enumeration != null && enumeration.IsNotEmpty();
		/// <summary>
		/// Any reads at most one element, but a lazy source is started again on every call.
		/// </summary>
		public static bool IsEmpty<T>(this IEnumerable<T> enumeration) => !enumeration.Any();
		public static bool IsNotEmpty<T>(this IEnumerable<T> enumeration) => enumeration.Any();

		/// <summary>
		/// For collections, these ICollection&lt;T&gt; overloads are picked over the
		/// IEnumerable&lt;T&gt; ones and read only Count.
		/// </summary>
		public static bool IsNullOrEmpty<T>([NotNullWhen(false)] this ICollection<T> collection) => collection == null || collection.Count == 0;
		public static bool IsNotNullAndEmpty<T>([NotNullWhen(true)] this ICollection<T> collection) => collection != null && collection.Count > 0;
		public static bool IsEmpty<T>(this ICollection<T> collection) => collection.Count == 0;
		public static bool IsNotEmpty<T>(this ICollection<T> collection) => collection.Count > 0;

		/// <summary>
		/// Runs action for each item and returns the same source, not a copy. A lazy source runs
		/// again if the result is enumerated.
		/// </summary>
		public static IEnumerable<T> ForEach<T>(this IEnumerable<T> enumeration, Action<T> action)
		{
			foreach (var item in enumeration)
				action(item);
			return enumeration;
		}

		/// <summary>
		/// The index passed to action starts at zero.
		/// </summary>
		public static IEnumerable<T> ForEach<T>(this IEnumerable<T> enumeration, Action<T, int> action)
		{
			var index = 0;
			foreach (var item in enumeration)
				action(item, index++);
			return enumeration;
		}

		/// <summary>
		/// Stops at the first item for which action returns false, so later items are not visited.
		/// </summary>
		public static IEnumerable<T> ForEach<T>(this IEnumerable<T> enumeration, Func<T, bool> action)
		{
			foreach (var item in enumeration)
				if (!action(item))
					break;
			return enumeration;
		}

		public static IEnumerable<T> ForEach<T>(this IEnumerable<T> enumeration, Func<T, int, bool> action)
		{
			var index = 0;
			foreach (var item in enumeration)
				if (!action(item, index++))
					break;
			return enumeration;
		}

		/// <summary>
		/// Returns how much the collection actually grew, so a set that ignores duplicates reports
		/// fewer: adding [1, 2] to {1} returns 1. List&lt;T&gt; goes through its own AddRange.
		/// </summary>
		public static int AddRange<T>(this ICollection<T> collection, IEnumerable<T> enumeration)
		{
			var oldCount = collection.Count;
			if (collection is List<T> list)
				list.AddRange(enumeration);
			else
				foreach (var item in enumeration)
					collection.Add(item);
			return collection.Count - oldCount;
		}

		/// <summary>
		/// Each element removes at most one match. Only successful removals are counted, so absent
		/// items add nothing.
		/// </summary>
		public static int RemoveRange<T>(this ICollection<T> collection, IEnumerable<T> enumeration)
		{
			var removedCount = 0;
			foreach (var item in enumeration)
				if (collection.Remove(item))
					removedCount++;
			return removedCount;
		}

		public static IEnumerable<T> WhereNotNull<T>(this IEnumerable<T> source) where T : class => source.Where(o => o != null).Select(o => o);
		public static IEnumerable<T> WhereNull<T>(this IEnumerable<T> source) where T : class => source.Where(o => o == null);
		/// <summary>
		/// The nullable-value WhereNotNull unwraps to T, while WhereNull keeps T? because every
		/// result is null.
		/// </summary>
		public static IEnumerable<T> WhereNotNull<T>(this IEnumerable<T?> source) where T : struct => source.Where(o => o.HasValue).Select(o => o.Value);
		public static IEnumerable<T?> WhereNull<T>(this IEnumerable<T?> source) where T : struct => source.Where(o => !o.HasValue);

		public static IEnumerable<T> ToEnumerable<T>(this T value) { yield return value; }
		public static IEnumerable<T> ToEnumerable<T>(T value1, T value2) { yield return value1; yield return value2; }
		public static IEnumerable<T> ToEnumerable<T>(T value1, T value2, T value3) { yield return value1; yield return value2; yield return value3; }
		/// <summary>
		/// Returns the params array itself, so later changes to an array passed in show in the
		/// sequence.
		/// </summary>
		public static IEnumerable<T> ToEnumerable<T>(params T[] values) => values;

		/// <summary>
		/// capacity only presizes the list; the source may hold more or fewer items.
		/// </summary>
		public static List<T> ToList<T>(this IEnumerable<T> source, int capacity)
		{
			var list = new List<T>(capacity);
			list.AddRange(source);
			return list;
		}

		public static HashSet<T> ToHashSet<T>(this IEnumerable<T> source) => new HashSet<T>(source);
		public static HashSet<T> ToHashSet<T>(this IEnumerable<T> source, IEqualityComparer<T> comparer) => new HashSet<T>(source, comparer);

		/// <summary>
		/// An existing ReadOnlyCollection is returned as is unless alwaysCreateNewInstance is set.
		/// An IList source is wrapped without copying, so its later changes show through; any other
		/// source is copied first.
		/// </summary>
		public static ReadOnlyCollection<T> ToReadOnly<T>(this IEnumerable<T> source, bool alwaysCreateNewInstance = false)
		{
			if (!alwaysCreateNewInstance && source is ReadOnlyCollection<T> readOnly) return readOnly;
			return new ReadOnlyCollection<T>(source as IList<T> ?? source.ToList());
		}
		/// <summary>
		/// capacity presizes the copy made when source is not an IList.
		/// </summary>
		public static ReadOnlyCollection<T> ToReadOnly<T>(this IEnumerable<T> source, int capacity, bool alwaysCreateNewInstance = false)
		{
			if (!alwaysCreateNewInstance && source is ReadOnlyCollection<T> readOnly) return readOnly;
			return new ReadOnlyCollection<T>(source as IList<T> ?? source.ToList(capacity));
		}
		public static ReadOnlyCollection<T> ToReadOnly<T>(this IList<T> source, bool alwaysCreateNewInstance = false)
		{
			if(!alwaysCreateNewInstance && source is ReadOnlyCollection<T> readOnly) return readOnly;
			return new ReadOnlyCollection<T>(source);
		}
		/// <summary>
		/// The ReadOnlyDictionary wraps source without copying, so later changes to source show
		/// through.
		/// </summary>
		public static ReadOnlyDictionary<TKey, TValue> ToReadOnly<TKey, TValue>(this IDictionary<TKey, TValue> source, bool alwaysCreateNewInstance = false)
		{
			if(!alwaysCreateNewInstance && source is ReadOnlyDictionary<TKey, TValue> readOnly) return readOnly;
			return new ReadOnlyDictionary<TKey, TValue>(source);
		}
		public static ObservableCollection<T> ToObservable<T>(this IEnumerable<T> source) => new ObservableCollection<T>(source);


		/// <summary>
		/// Without a comparer, lists answer through their own IndexOf; otherwise a linear scan uses
		/// the given or default comparer. Returns -1 when the item is absent.
		/// </summary>
		public static int IndexOf<T>(this IEnumerable<T> source, T item, IEqualityComparer<T> itemComparer = null)
		{
			if (itemComparer == null)
			{
				if (source is IList<T> list) return list.IndexOf(item);
				if (source is IList iList) return iList.IndexOf(item); // it's not the same as abouve, they are different interfaces
				itemComparer = EqualityComparer<T>.Default;
			}

			var index = 0;
			foreach (var current in source)
			{
				if (itemComparer.Equals(item, current))
					return index;
				index++;
			}
			return -1;
		}

		/// <summary>
		/// list must be sorted by comparison. Returns the match index, or the complement of the
		/// insert position: searching 4 in [1, 3, 5] returns ~2, which is -3.
		/// </summary>
		public static int BinarySearch<T, TSearch>(this IList<T> list, TSearch value, Func<TSearch, T, int> comparison)
		{
			var lower = 0;
			var upper = list.Count - 1;

			while (lower <= upper)
			{
				// Taking the midpoint this way keeps lower + upper from overflowing.
				var i = lower + ((upper - lower) >> 1);
				var comp = comparison(value, list[i]);
				if (comp < 0)
					upper = i - 1;
				else if (comp > 0)
					lower = i + 1;
				else
					return i;
			}
			return ~lower;
		}
		public static int BinarySearch<T>(this IList<T> list, T value) => BinarySearch(list, value, Comparer<T>.Default);
		public static int BinarySearch<T>(this IList<T> list, T value, IComparer<T> comparer) => BinarySearch(list, value, comparer.Compare);

		/// <summary>
		/// list must already be sorted by comparison. An item equal to the last one is appended, so
		/// equal items at the tail keep insertion order. The end checks avoid a search in those
		/// cases.
		/// </summary>
		public static void AddSorted<T>(this IList<T> list, T item, Func<T, T, int> comparison)
		{
			if (list.Count == 0 || comparison(list[^1], item) <= 0) // Add at the end of the list if it's empty or the item is greater than the last item
			{
				list.Add(item);
				return;
			}
			if (comparison(list[0], item) >= 0) // Add at the beginning of the list if the item is less than the first item
			{
				list.Insert(0, item);
				return;
			}

			/// See the <see cref="List{T}.BinarySearch(T)"/> method
			/// If not zero, the value is the bitwise complement of the zero-based index
			/// of the next element that is larger than item or, if there is no larger element, the bitwise complement of Count
			var index = BinarySearch(list, item, comparison);
			if (index < 0) // When the item is not found
				index = ~index; // make the bitwise complement to convert the value to a zero-based index
			list.Insert(index, item); // Insert the item at the correct position
		}

		public static void AddSorted<T>(this IList<T> list, T item) => AddSorted(list, item, Comparer<T>.Default);
		public static void AddSorted<T>(this IList<T> list, T item, IComparer<T> comparer) => AddSorted(list, item, comparer.Compare);

		/// <summary>Determines whether two sequences are equal by comparing the elements by using the default equality comparer for their type.</summary>
		public static bool SequenceEqual<T>(this IEnumerable<T> first, IEnumerable<T> second) => SequenceEqualInternal(first, second, EqualityComparer<T>.Default.Equals);

		/// <summary>Determines whether two sequences are equal by comparing their elements by using a specified <see cref="Func{A, B, Bool}"/>.</summary>
		public static bool SequenceEqual<T>(this IEnumerable<T> first, IEnumerable<T> second, Func<T, T, bool> compareFunc) => SequenceEqualInternal(first, second, compareFunc ?? EqualityComparer<T>.Default.Equals);

		/// <summary>Determines whether two sequences are equal by comparing their elements by using a specified <see cref="Func{A, B, Bool}"/>.</summary>
		public static bool SequenceEqual2<T1, T2>(this IEnumerable<T1> first, IEnumerable<T2> second, Func<T1, T2, bool> compareFunc) => SequenceEqualInternal(first, second, compareFunc);

		/// <summary>
		/// Returns false when the lengths differ, because elements left in either sequence after
		/// the shared part fail the check. Both enumerators are disposed.
		/// </summary>
		private static bool SequenceEqualInternal<T1, T2>(IEnumerable<T1> first, IEnumerable<T2> second, Func<T1, T2, bool> compareFunc)
		{
			using (var enum1 = first.GetEnumerator())
			using (var enum2 = second.GetEnumerator())
			{
				while (enum1.MoveNext())
					if (!enum2.MoveNext() || !compareFunc(enum1.Current, enum2.Current)) 
						return false;
				if (enum2.MoveNext())
					return false;
			}
			return true;
		}

		/// <summary>Determines whether two sequences are equal by comparing the elements by using the default equality comparer for their type.</summary>
		public static bool SequenceEqual(this IEnumerable first, IEnumerable second) => SequenceEqualInternal(first, second, EqualityComparer<object>.Default.Equals);

		/// <summary>Determines whether two sequences are equal by comparing their elements by using a specified <see cref="IEqualityComparer{T}"/>.</summary>
		public static bool SequenceEqual(this IEnumerable first, IEnumerable second, IEqualityComparer<object> comparer) => SequenceEqualInternal(first, second, comparer.Equals);

		/// <summary>Determines whether two sequences are equal by comparing their elements by using a specified <see cref="Func{A, B, Bool}"/>.</summary>
		public static bool SequenceEqual(this IEnumerable first, IEnumerable second, Func<object, object, bool> compareFunc) => SequenceEqualInternal(first, second, compareFunc);

		/// <summary>
		/// Non-generic enumerators need not be IDisposable, so each one is disposed only when it
		/// implements it.
		/// </summary>
		private static bool SequenceEqualInternal(IEnumerable first, IEnumerable second, Func<object, object, bool> compareFunc)
		{
			var enum1 = first.GetEnumerator();
			try
			{
				var enum2 = second.GetEnumerator();
				try
				{
					while (enum1.MoveNext())
						if (!enum2.MoveNext() || !compareFunc(enum1.Current, enum2.Current))
							return false;
					if (enum2.MoveNext())
						return false;
				}
				finally
				{
					(enum2 as IDisposable)?.Dispose();
				}
			}
			finally
			{
				(enum1 as IDisposable)?.Dispose();
			}
			return true;
		}

		/// <summary>
		/// Walks depth-first in pre-order: each element is yielded before recursion is asked for
		/// its children, and a null result means no children. Stopping early disposes every open
		/// enumerator through the finally block.
		/// </summary>
		public static IEnumerable<T> Flatten<T>(this IEnumerable<T> source, Func<T, IEnumerable<T>> recursion)
		{
			var stack = new Stack<IEnumerator<T>>();
			try
			{
				stack.Push(source.GetEnumerator());
				while (stack.Count > 0)
				{
					while (stack.Peek().MoveNext())
					{
						var element = stack.Peek().Current;
						yield return element;
						var children = recursion(element);
						if (children != null) stack.Push(children.GetEnumerator());
					}
					stack.Pop().Dispose();
				}
			}
			finally
			{
				while (stack.Count > 0) stack.Pop().Dispose();
			}
		}

		/// <summary>
		/// Copies into a zero-based jagged array and honours non-zero lower bounds: bounds [1..2,
		/// 5..7] give two rows of three, and result[0][0] is source[1, 5].
		/// </summary>
		public static T[][] ToJaggedArray<T>(this T[,] twoDimensionalArray)
		{
			var rowsFirstIndex = twoDimensionalArray.GetLowerBound(0);
			var rowCount = twoDimensionalArray.GetUpperBound(0) - rowsFirstIndex + 1;
			var colsFirstIndex = twoDimensionalArray.GetLowerBound(1);
			var colCount = twoDimensionalArray.GetUpperBound(1) - colsFirstIndex + 1;

			var jaggedArray = new T[rowCount][];
			for (var i = 0; i < rowCount; i++)
			{
				jaggedArray[i] = new T[colCount];
				for (var j = 0; j < colCount; j++)
				{
					jaggedArray[i][j] = twoDimensionalArray[i + rowsFirstIndex, j + colsFirstIndex];
				}
			}
			return jaggedArray;
		}

		/// <summary>
		/// Every row must have the same length. Differing lengths make SingleOrDefault throw, which
		/// is reported as ArgumentException. An empty input gives a 0 by 0 array.
		/// </summary>
		public static T[,] To2dArray<T>(this T[][] jaggedArray)
		{
			try
			{
				var rowCount = jaggedArray.Length;
				var columnCount = jaggedArray.GroupBy(row => row.Length).SingleOrDefault()?.Key ?? 0;
				var array = new T[rowCount, columnCount];
				for (var i = 0; i < rowCount; i++)
				{
					for (var j = 0; j < columnCount; j++)
					{
						array[i, j] = jaggedArray[i][j];
					}
				}
				return array;
			}
			catch (InvalidOperationException) { throw new ArgumentException("The given jagged array is not rectangular.", nameof(jaggedArray)); }
		}

		/// <summary>
		/// Splits source into consecutive batches of up to partitionSize items. Each batch is
		/// materialised to a list, and source is read once per enumeration.
		/// </summary>
		public static IEnumerable<IEnumerable<T>> Partition<T>(this IEnumerable<T> source, int partitionSize) => new PartitionHelper<T>(source, partitionSize);
		private sealed class PartitionHelper<T> : IEnumerable<IEnumerable<T>>
		{
			private readonly IEnumerable<T> _items;
			private readonly int _partitionSize;
			private bool _hasMoreItems;

			internal PartitionHelper(IEnumerable<T> items, int partitionSize) { _items = items; _partitionSize = partitionSize; }

			public IEnumerator<IEnumerable<T>> GetEnumerator()
			{
				var state = new PartitionHelper<T>(_items, _partitionSize); // this enumeration's own _hasMoreItems
				using (var enumerator = _items.GetEnumerator())
				{
					// Call MoveNext to get the first item, and get the loop started:					
					state._hasMoreItems = enumerator.MoveNext();

					while (state._hasMoreItems)
					{
						// When we call GetNextBatch, it'll read as many items as
						// are in the batch, and set _hasMoreItems to false
						// if there aren't any more.

						yield return state.GetNextBatch(enumerator).ToList();
					}
				}
			}

			/// <summary>
			/// Expects enumerator to already sit on an item, and leaves it on the first item of the
			/// next batch.
			/// </summary>
			private IEnumerable<T> GetNextBatch(IEnumerator<T> enumerator)
			{
				// In this method, on each iteration, we return the item from
				// the enumerator, then check to see if enumerator.MoveNext()
				// signals that there are no more items.

				for (var i = 0; i < _partitionSize; i++)
				{
					// Yielding enumerator.Current means that we'll return
					// whatever item the last call to MoveNext pulled
					// back from the enumerator:
					yield return enumerator.Current;

					// (moves enumerator to the next item):
					_hasMoreItems = enumerator.MoveNext();

					// If MoveNext says there aren't any more items, return.
					if (!_hasMoreItems)
						yield break;
				}
			}

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
		}
	}
}
