using System;

namespace Extreme.Statistics.Random
{
	/// <summary>
	/// Provides a default implementation of many of the members of
	/// <see cref="ExtendedRandom"/>. This class can be used as a base class for 
	/// deriving concrete implementations of random number generators. 
	/// </summary>
	/// <remarks>
	/// This class is suitable for generators of unsigned 32-bit long words.
	/// </remarks>
	public abstract class RandomWordGenerator : ExtendedRandom
	{
		/// <summary>
		/// This constant is not read anywhere in this class.
		/// </summary>
		const double ratio = 1.1102230246251565e-16;
		int currentValue;

		/// <summary>
		/// Gets or sets the current generated value.
		/// </summary>
		protected int CurrentValue
		{
			get
			{
				return currentValue;
			}
			set
			{
				currentValue = value;
			}
		}

		/// <summary>
		/// Generates the next word, setting the <see cref="CurrentValue"/> property
		/// to the new word.
		/// </summary>
		protected abstract void GenerateNextWord();

		/// <summary>
		/// Performs a sampling step from a uniform distribution over <c>[0,1)</c>.
		/// </summary>
		/// <returns>
		/// A number greater than or equal to <c>0.0</c>, and less than <c>1.0</c>.
		/// </returns>
		public sealed override double NextDouble()
		{
			return Sample();
		}

		/// <summary>
		/// Returns a nonnegative random number.
		/// </summary>
		/// <returns>A 32-bit signed integer greater than or equal to zero.</returns>
		public override int Next()
		{
			GenerateNextWord();
			// Masking with Int32.MaxValue clears the sign bit, so the result always lies in
			// 0..Int32.MaxValue.
			return currentValue & Int32.MaxValue;
		}

		/// <summary>
		/// Fills the elements of a specified array of bytes with random numbers.
		/// </summary>
		/// <param name="buffer">Array of bytes to contain random numbers.</param>
		/// <exception cref="ArgumentNullException"><paramref name="buffer"/> is null.</exception>
		public override void NextBytes(byte[] buffer)
		{
			if (buffer == null)
			{
				ThrowException.ArgumentNull("buffer");
			}
			int i = 0;
			// Whole words are written big-endian, four bytes at a time, while at least four bytes
			// remain.
			while (i < buffer.Length - 3)
			{
				GenerateNextWord();
				uint currentWord = (uint)CurrentValue;
				buffer[i++] = (byte)((currentWord >> 24) & 255);
				buffer[i++] = (byte)((currentWord >> 16) & 255);
				buffer[i++] = (byte)((currentWord >> 8) & 255);
				buffer[i++] = (byte)((currentWord) & 255);
			}
			// The tail of 1 to 3 bytes takes the high-order bytes of one extra word; for a 6-byte
			// buffer, one word fills bytes 0..3 and the top two bytes of a second word fill bytes
			// 4..5.
			while (i < buffer.Length)
			{
				GenerateNextWord();
				uint currentWord = (uint)CurrentValue;
				buffer[i++] = (byte)((currentWord >> 24) & 255);
				if (i == buffer.Length)
				{
					break;
				}
				buffer[i++] = (byte)((currentWord >> 16) & 255);
				if (i == buffer.Length)
				{
					break;
				}
				buffer[i++] = (byte)((currentWord >> 8) & 255);
				if (i == buffer.Length)
				{
					break;
				} 
				buffer[i++] = (byte)((currentWord) & 255);
			}
		}

		/// <summary>
		/// Returns a random number greater than or equal to <c>0.0</c>, and less than <c>1.0</c>.
		/// </summary>
		protected sealed override double Sample()
		{
			GenerateNextWord();
			uint currentWord = (uint)CurrentValue;
			// The factor is 2^-32, so a word in 0..2^32-1 maps to [0, 1) and never reaches 1.0.
			return currentWord * 2.3283064365386963e-10;
		}
	}
}
