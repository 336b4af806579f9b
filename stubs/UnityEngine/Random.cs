// Stand-in for Unity's Random: a seedable System.Random, so runs repeat (fixed seed until set).
namespace UnityEngine
{
	/// <summary>
	/// Random numbers for the game's scripts.
	/// </summary>
	public static class Random
	{
		const int DefaultSeed = 12345;
		static int currentSeed = DefaultSeed;
		static System.Random generator = new System.Random(DefaultSeed);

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

		/// <summary>Back to the default seed (an engine reset).</summary>
		internal static void Reset()
		{
			seed = DefaultSeed;
		}
	}
}
