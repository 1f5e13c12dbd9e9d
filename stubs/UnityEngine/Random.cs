// Stand-in for the Unity engine: Random (one seedable generator).
namespace UnityEngine
{
	public static class Random
	{
		static System.Random s_Generator = new System.Random();

		public static void InitState(int seed)
		{
			s_Generator = new System.Random(seed);
		}

		// The maximum is excluded; Range(a, a) gives a.
		public static int Range(int min, int max)
		{
			if (min < max)
				return s_Generator.Next(min, max);
			if (min == max)
				return min;
			return s_Generator.Next(max + 1, min + 1);
		}

		// Both ends can come out.
		public static float Range(float min, float max)
		{
			float t = (float)(s_Generator.Next(0x1000001) / (double)0x1000000);
			return min + (max - min) * t;
		}
	}
}
