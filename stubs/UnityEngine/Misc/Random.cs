// Stands in for UnityEngine.Random (Unity engine): the engine's shared random generator (System.Random here).
namespace UnityEngine
{
	public static class Random
	{
		private static readonly System.Random s_Generator = new System.Random();

		// A float in 0..1, both ends included.
		public static float value
		{
			get { return (float)(s_Generator.Next(0, 16777217) / 16777216.0); }
		}

		// A float between min and max, both ends included.
		public static float Range(float minInclusive, float maxInclusive)
		{
			return minInclusive + (maxInclusive - minInclusive) * value;
		}

		// An int from min (included) to max (excluded); min when they are equal; when max is below min,
		// an int from max (excluded) to min (included), as Unity does.
		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive == maxExclusive)
			{
				return minInclusive;
			}
			if (maxExclusive > minInclusive)
			{
				return minInclusive + (int)(s_Generator.NextInt64((long)maxExclusive - minInclusive));
			}
			return minInclusive - (int)(s_Generator.NextInt64((long)minInclusive - maxExclusive));
		}
	}
}
