// Stand-in for Unity's Random: a seedable System.Random, seeded anew at each start as Unity does (a test that wants a sequence sets seed).
namespace UnityEngine
{
	/// <summary>
	/// Random numbers for the game's scripts.
	/// </summary>
	public static class Random
	{
		static int currentSeed = System.Guid.NewGuid().GetHashCode();
		static System.Random generator = new System.Random(currentSeed);

		/// <summary>Restarts the sequence from this seed.</summary>
		public static int seed
		{
			get { return currentSeed; }
			set
			{
				currentSeed = value;
				generator = new System.Random(value);
			}
		}

		/// <summary>A number in 0..1, both ends included.</summary>
		public static float value
		{
			get { return (float)(generator.Next() / (double)(int.MaxValue - 1)); }
		}

		/// <summary>A number in min..max, both ends included.</summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		/// <summary>A whole number from min up to but not including max (min when they are equal).</summary>
		public static int Range(int min, int max)
		{
			if (max <= min)
			{
				return min;
			}
			return generator.Next(min, max);
		}

		/// <summary>A point inside the sphere of radius 1.</summary>
		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (p.sqrMagnitude <= 1f)
					{
						return p;
					}
				}
			}
		}

		/// <summary>A new seed (an engine reset starts anew).</summary>
		internal static void Reset()
		{
			seed = System.Guid.NewGuid().GetHashCode();
		}
	}
}
