using System;

namespace TorbeTor {
	/// <summary>
	///   PelviMex's thread-safe pseudorandom generator.
	/// </summary>
	public sealed class PelviMexRandom
	{
		public PelviMexRandom() {
		}

		/// <summary>
		/// Shared by every instance, so all callers lock this one generator.
		/// </summary>
		static private Random generator = new Random();
		/// <summary>
		///    Returns a pseudorandom value.
		/// </summary>
		/// <param name="Max">the value that is given out is always less than this number.</param>
		/// <returns>value from 0 up to, but not including, Max.</returns>
		public Int32 Next(Int32 Max) {
			Int32 res;
			lock (generator) {												//lock all others out
				// Max of 0 returns 0; negative Max throws ArgumentOutOfRangeException.
				res = generator.Next(Max);
			}
			return res;
		}
	}
}
