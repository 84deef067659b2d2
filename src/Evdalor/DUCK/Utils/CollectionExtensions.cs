using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Evdalor.DUCK.Utils
{
	public static class CollectionExtensions
	{
		/// <summary>
		/// returns a randomly selected value of a collection
		/// </summary>
		/// <typeparam name="T">The Generic type of the collection</typeparam>
		/// <param name="collection">The enumeration </param>
		/// <returns>returns a generic type</returns>
		public static T Random<T>(this IEnumerable<T> collection)
		{
			// Unity's integer Random.Range excludes the upper bound, so the index stays in [0,
			// Count). An empty collection gives index 0, and ElementAt then throws. Count and
			// ElementAt may each walk the sequence.
			return collection.ElementAt(UnityEngine.Random.Range(0, collection.Count()));
		}

		/// <summary>
		/// Shuffle an enumeration based on a seed.
		/// </summary>
		/// <typeparam name="T">The type of the enumeration.</typeparam>
		/// <param name="collection">The enumeration to be shuffled.</param>
		/// <returns>A shuffled array copy.</returns>
		public static T[] Shuffle<T>(this IEnumerable<T> collection, int seed)
		{
			// The same seed always produces the same order for the same input, so results can be
			// reproduced.
			var random = new System.Random(seed);

			return ShuffleCollection(collection, random);
		}

		/// <summary>
		/// Shuffle an enumeration.
		/// </summary>
		/// <typeparam name="T">The type of the enumeration.</typeparam>
		/// <param name="collection">The enumeration to be shuffled.</param>
		/// <returns>A shuffled array copy.</returns>
		public static T[] Shuffle<T>(this IEnumerable<T> collection)
		{
			var random = new System.Random();

			return ShuffleCollection(collection, random);
		}

		private static T[] ShuffleCollection<T>(this IEnumerable<T> collection, System.Random random)
		{
			// ToArray makes a copy, so the caller's collection is never reordered.
			var array = collection.ToArray<T>();

			var n = array.Length;
			while (n > 1)
			{
				// Fisher–Yates: k is drawn from [0, n) before n drops, so a slot may swap with
				// itself. For length 3, index 2 swaps with one of 0..2, then index 1 swaps with
				// 0..1, and the loop stops at n = 1.
				var k = random.Next(n);

				n -= 1;

				var temp = array[k];
				array[k] = array[n];
				array[n] = temp;
			}

			return array;
		}

		/// <summary>
		/// Loops through an enumeration and performs an action on each item in the enumeration.
		/// </summary>
		/// <typeparam name="T">The type to loop through.</typeparam>
		/// <param name="enumeration">The enumeration.</param>
		/// <param name="action">The action to perform on each item.</param>
		public static void ForEach<T>(this IEnumerable<T> enumeration, Action<T> action)
		{
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}

			foreach (T item in enumeration)
			{
				action(item);
			}
		}

	}
}
