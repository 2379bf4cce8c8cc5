using System;
using Extreme.Mathematics;

namespace Extreme.Statistics.Random
{
	/// <summary>
	/// Implements a generalized feedback shift register.
	/// </summary>
	/// <remarks>
	/// <para>
	/// A generalized feedback shift register is a purely linear generator. In most cases,
	/// although they have very good uniformity properties, they should not be used for
	/// cryptography or general simulation purposes, where potentially biased sequences can
	/// lead to erroneous results. For those purposes, more sophisticated publicly available
	/// generators exist.
	/// </para>
	/// <para>
	/// A <see cref="GfsrGenerator"/> object is a pseudo random generator that is based on
	/// simulated shift-register hardware. The sequence is the XOR of delayed values of a
	/// maximum length shift-register sequence, where the XOR operation is performed word-by-word
	/// instead of bit-by-bit. When m = p + q bits are taken at one time, this leads to a random
	/// number generator with a period of 2<sup>p</sup>-1. This is many orders of magnitude
	/// larger than the word length m of the computer help to achieve.
	/// </para>
	/// <para>
	/// Larger delays p lead to longer periods, but also to substantial time and storage
	/// requirements. For normal work, <see cref="GfsrGenerator"/> has p = 14 and q = 9.
	/// </para>
	/// <para>
	/// All q least significant bits are random, and the period of the least significant
	/// bits is 2<sup>p</sup>-1. All q+k least significant bits are k-distributed to the
	/// accuracy of q bits.
	/// </para>
	/// <para>
	/// The characteristic polynomial for this random number generator is:
	/// <img src="images/GFSR1.gif" border="0" class="inlineequation" />
	/// where
	/// <img src="images/GFSR2.gif" border="0" class="inlineequation" />
	/// Here a = 471, b = 1586, c = 6988, d = 9689. 
	/// </para>
	/// </remarks>
	[Serializable]
	public sealed class GfsrGenerator : RandomWordGenerator
	{
		const int A = 471;
		const int B = 1586;
		const int C = 6988;
		const int D = 9689;
		/// <summary>
		/// M = 2^14 - 1 serves as an index mask, so the table holds 16384 words and indexes wrap by
		/// a bitwise AND.
		/// </summary>
		const int M = 16383;

		/// <summary>
		/// Internal storage used by the generator.
		/// </summary>
		int[] values = new int[M+1];
		int currentIndex;

		/// <summary>
		/// Internal storage used to record seeds.
		/// </summary>
		int[] seeds;

		/// <summary>
		/// Initializes a new instance of the <see cref="GfsrGenerator"/> class, using
		/// a seed based on the system clock.
		/// </summary>
		public GfsrGenerator() : this( Environment.TickCount )
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="GfsrGenerator"/> class, with the
		/// specified seed.
		/// </summary>
		/// <param name="seed">An integer used to generate the initial seed bits.</param>
		public GfsrGenerator( int seed )
		{
			Initialize( new int[] { seed } );
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="GfsrGenerator"/> class, with
		/// the specified seed values.
		/// </summary>
		/// <param name="seedArray">An array of integers to be used as the first seed values.</param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="seedArray"/> is <see langword="null"/>.
		/// </exception>
		public GfsrGenerator( int[] seedArray )
		{
			if ( seedArray == null )
			{
				ThrowException.ArgumentNull( "seedArray" );
			}
			// The seed array is cloned so Restart() replays the seeds even if the caller later
			// changes the array.
			Initialize( (int[])seedArray.Clone() );
		}

		private void Initialize( int[] seeds )
		{
			int I;

			this.seeds = seeds;

			// At most M seeds are copied, so a longer seed array is cut off.
			int numSeed = Math.Min( seeds.Length, M );
			Array.Copy( seeds, values, numSeed );

			// The last seed used drives the multiplicative filling of the remaining entries; a
			// zero would keep every product zero, so it is replaced.
			int state = seeds[numSeed-1];
			if ( state == 0 )
				state = 4357;

			uint Lmask = 0xFFFFFFFF;
			uint Hmask = 0x80000000;

			for ( I = numSeed; I <= M; I++ )
			{
				uint Temper = 0;
				uint Tempbit = Hmask;

				// Each filled word takes its 32 bits, from the top down, from the high bit of
				// successive states of state *= 69069.
				for ( int j = 0; j < 32; j++ )
				{
					state *= 69069;
					if ( ( state & Hmask ) != 0 )
						Temper |= Tempbit;

					Tempbit >>= 1;
				}

				values[I] = (int)Temper;
			}

			for ( I = 0; I < 32; I++ )
			{
				int j = 7 + I * 3;

				values[j] = ( values[j] & (int)Lmask ) | (int)Hmask;
				Lmask >>= 1;
				Hmask >>= 1;
			}

			// The loop exits with I = 32, so generation starts after index 32.
			currentIndex = I;
		}

		/// <summary>
		/// Restarts the generator, with the original set of seeds.
		/// </summary>
		public override void Restart()
		{
			Initialize( this.seeds );
		}

		/// <summary>
		/// Restarts the generator, with the specified seed.
		/// </summary>
		/// <param name="seed"> An integer that specifies the new seed.</param>
		public override void Restart( int seed )
		{
			Initialize( new int[] { seed } );
		}

		/// <summary>
		/// Restarts the generator using the specified seed values.
		/// </summary>
		/// <param name="seedArray">An array of integers to be used as seed values.</param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="seedArray"/> is <see langword="null"/>.
		/// </exception>
		public void Restart( int[] seedArray )
		{
			if ( seedArray == null )
			{
				ThrowException.ArgumentNull( "seedArray" );
			}
			Initialize( (int[])seedArray.Clone() );
		}

		/// <summary>
		/// Generates the next word.
		/// </summary>
		/// <remarks>
		/// This method is called whenever a new word is needed by one of
		/// the public functions of <see cref="RandomWordGenerator"/>.
		/// </remarks>
		protected override void GenerateNextWord()
		{
			currentIndex = ( currentIndex + 1 ) & M;

			// The index offsets equal the lags A, B, C and D, taken mod 16384 through the mask.
			// The literal numbers must stay equal to those constants.
			CurrentValue = values[currentIndex] = values[(currentIndex + (M-(471-1))) & M] ^
				values[(currentIndex+(M-(1586-1))) & M] ^
				values[(currentIndex + (M-(6988-1))) & M] ^
				values[(currentIndex + (M-(9689-1))) & M];
		}
	}
}
