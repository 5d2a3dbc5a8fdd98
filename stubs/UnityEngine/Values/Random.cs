// Stand-in for UnityEngine.Random: a seeded generator (GAME_RANDOM_SEED, else 1) so runs repeat.
using System;

namespace UnityEngine {
	public static class Random {
		/// <summary>
		/// Each run starts from the same seed unless GAME_RANDOM_SEED changes it, unlike Unity,
		/// which seeds its generator randomly at startup.
		/// </summary>
		static int currentSeed = InitialSeed();
		static System.Random generator = new System.Random(currentSeed);

		internal static int InitialSeed() {
			int s;
			string text = Environment.GetEnvironmentVariable("GAME_RANDOM_SEED");
			return text != null && int.TryParse(text.Trim(), out s) ? s : 1;
		}

		public static int seed {
			get { return currentSeed; }
			set { currentSeed = value; generator = new System.Random(value); }
		}

		// From 0 to 1, both included.
		public static float value { get { return generator.Next(0, 16777217) / 16777216f; } }

		public static float Range(float min, float max) { return min + (max - min) * value; }

		// max is excluded; min comes back when max <= min.
		public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }

		public static Vector3 insideUnitSphere {
			get {
				while(true) {
					Vector3 p = new Vector3(value * 2f - 1f, value * 2f - 1f, value * 2f - 1f);
					if(p.sqrMagnitude <= 1f) return p;
				}
			}
		}

		// Uniform over all rotations.
		public static Quaternion rotation {
			get {
				double u1 = generator.NextDouble(), u2 = generator.NextDouble() * 2.0 * Math.PI, u3 = generator.NextDouble() * 2.0 * Math.PI;
				double a = Math.Sqrt(1.0 - u1), b = Math.Sqrt(u1);
				return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
			}
		}
	}
}
