// Stand-in of Unity's Random: one seeded generator for the whole engine.
namespace UnityEngine
{
	public static class Random
	{
		static int mSeed = System.Environment.TickCount;
		static System.Random mRng = new System.Random(mSeed);

		public static int seed
		{
			get { return mSeed; }
			set { mSeed = value; mRng = new System.Random(value); }
		}

		// min inclusive, max exclusive; min when the range is empty.
		public static int Range(int min, int max)
		{
			return max > min ? mRng.Next(min, max) : min;
		}

		// Both ends inclusive.
		public static float Range(float min, float max)
		{
			return min + (max - min) * (mRng.Next(0, 0x1000001) / (float)0x1000000);
		}

		// A point inside the sphere of radius 1.
		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 p = new Vector3((float)(mRng.NextDouble() * 2 - 1), (float)(mRng.NextDouble() * 2 - 1), (float)(mRng.NextDouble() * 2 - 1));
					if (p.sqrMagnitude <= 1f) return p;
				}
			}
		}
	}
}
