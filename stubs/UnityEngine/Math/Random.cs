// Stand-in for Unity's engine (UnityEngine): Random, a deterministic seeded generator.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random(0);

		// Back to the start of the sequence (the host's Reset, so each run draws the same numbers).
		internal static void Reset() { rng = new System.Random(0); }

		// Float range: both ends inclusive.
		public static float Range(float min, float max) { return min + (max - min) * (float)(rng.Next(0, 16777217) / 16777216.0); }

		// Int range: max exclusive (min when max <= min).
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
	}
}
