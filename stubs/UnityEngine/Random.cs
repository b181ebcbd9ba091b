// Stand-in for Unity's Random: Range with Unity's bounds (floats inclusive, ints max-exclusive), from a seeded generator.
namespace UnityEngine
{
	public static class Random
	{
		// Fixed seed, so that a run of the host repeats itself.
		private static readonly System.Random rng = new System.Random(0);

		public static float Range(float minInclusive, float maxInclusive)
		{
			return minInclusive + (maxInclusive - minInclusive) * (rng.Next(0x1000001) / (float)0x1000000);
		}

		// Equal bounds give min; min above max gives a value in (max, min].
		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive < maxExclusive)
			{
				return rng.Next(minInclusive, maxExclusive);
			}
			return minInclusive > maxExclusive ? minInclusive - rng.Next(minInclusive - maxExclusive) : minInclusive;
		}
	}
}
