// Stand-in for Unity's engine: the Random class (seedable, System.Random underneath).
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random();
		public static int seed { set { rng = new System.Random(value); } }
		public static float value { get { return rng.Next(0, 16777217) / 16777216f; } }
		// int: max exclusive; float: both ends inclusive.
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		public static float Range(float min, float max) { return min + (max - min) * (rng.Next(0, 16777217) / 16777216f); }
		public static Vector2 insideUnitCircle { get { float a = value * Mathf.PI * 2f, r = Mathf.Sqrt(value); return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r); } }
	}
}
