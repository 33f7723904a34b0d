// Stand-in for the weighted randomizer library's missing files: the randomizer interface, the dynamic randomizer and the NextLong extensions.
using System;
using System.Collections.Generic;

namespace Weighted_Randomizer
{
	public interface IWeightedRandomizer<TKey>
	{
		int this[TKey key] { get; set; }
		TKey NextWithReplacement();
	}

	// Returns each key with probability weight / total weight.
	public class DynamicWeightedRandomizer<TKey> : IWeightedRandomizer<TKey>
	{
		readonly ThreadAwareRandom random = new ThreadAwareRandom();
		readonly List<TKey> keys = new List<TKey>();
		readonly Dictionary<TKey, int> weights = new Dictionary<TKey, int>();
		long totalWeight;

		public int this[TKey key]
		{
			get { return weights[key]; }
			set
			{
				if (value < 0) throw new ArgumentOutOfRangeException(nameof(value), "Weight cannot be negative");
				if (weights.TryGetValue(key, out int old)) { totalWeight -= old; weights.Remove(key); keys.Remove(key); }
				if (value == 0) return;
				weights[key] = value;
				keys.Add(key);
				totalWeight += value;
			}
		}

		public TKey NextWithReplacement()
		{
			if (totalWeight <= 0) throw new InvalidOperationException("There are no items in the DynamicWeightedRandomizer");
			long r = random.NextLong(0, totalWeight);
			foreach (TKey key in keys)
			{
				r -= weights[key];
				if (r < 0) return key;
			}
			return keys[keys.Count - 1];
		}
	}

	public static class RandomExtensionMethods
	{
		public static long NextLong(this Random random) { return random.NextInt64(); }
		public static long NextLong(this Random random, long max) { return random.NextInt64(max); }
		public static long NextLong(this Random random, long min, long max) { return random.NextInt64(min, max); }
	}
}
