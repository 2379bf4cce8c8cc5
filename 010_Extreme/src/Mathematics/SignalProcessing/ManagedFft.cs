using System;
using System.Collections.Generic;
using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;


namespace Extreme.Mathematics.SignalProcessing;


/// <summary>
/// Provides fast Fourier transformation in double precision.
/// </summary>
public sealed partial class ManagedFft : Fft<double>
{

	/// <summary>
	/// Only declared here; no shown code reads it.
	/// </summary>
	const int MinTwiddleLength = 32;

	Complex<double>[] buffer;

	int length;

	Unit[] units;

	Complex<double>[] twiddleFactors;

    /// <summary>
    /// Initializes a new instance of the ManagedFft class.
    /// </summary>
    /// <param name="domain">The FFT domain.</param>
    /// <param name="length">The FFT length.</param>
    public ManagedFft(FftDomain domain, int length) : base(domain, length) { }


	/// <summary>
	/// Grows the array only when it is missing or too short, so a buffer can be reused across calls
	/// and may be longer than needed.
	/// </summary>
	static void Reserve(ref Complex<double>[] array, int length)
	{
		if (array == null || array.Length < length)
			array = new Complex<double>[length];
	}


	/// <summary>
	/// Splits the length into a chain of radix stages, trying 4 first, then 2, 3 and the following
	/// primes. Example: 12 gives stages 4 and 3; 14 gives 2 and 7.
	/// </summary>
	static Unit[] CreateUnits(int fftLength)
    {
        Complex<double>[] twiddleBase = Unit.CreateTwiddleBase(fftLength);
        List<Unit> us = new List<Unit>();

        int stageSize = 4;
        // Once the trial radix passes the square root, the remaining length has no smaller factor
        // and so is prime, so it becomes a single generic stage.
        int rootOfN = (int)Math.Floor(Math.Sqrt(fftLength));
        do
        {
            // A radix of 4 that no longer divides falls back to 2, then 3, then each next prime.
            while (fftLength % stageSize != 0)
            {
                stageSize = stageSize switch {
					2 => 3,
					4 => 2,
					_ => IntegerMath.NextPrime(stageSize)
				};

                if (stageSize > rootOfN)
                    stageSize = fftLength;
            }

            // After the split, fftLength is the block length passed to the stage, and the loop
            // ends when it reaches 1.
            fftLength /= stageSize;
            // Radices 2, 3, 4, 5 and 7 have dedicated units; any other factor uses the O(p
            // squared) generic unit.
            us.Add(stageSize switch
            {
                2 => new Radix2Butterfly(fftLength, twiddleBase),
                3 => new Radix3Butterfly(fftLength, twiddleBase),
                4 => new Radix4Butterfly(fftLength, twiddleBase),
                5 => new Radix5Butterfly(fftLength, twiddleBase),
                7 => new Radix7Butterfly(fftLength, twiddleBase),
                _ => new GenericUnit(fftLength, twiddleBase, stageSize),
            });
        }
        while (fftLength > 1);
        return us.ToArray();
    }


	/// <summary>
	/// Parent class for units.
	/// </summary>
	abstract class Unit
	{

		/// <summary>
		/// Initializes a new instance of the Unit class.
		/// </summary>
		protected Unit(int blockLength, Complex<double>[] twiddleBase)
		{
			this.blockLength = blockLength;
			twiddle = twiddleBase;
		}


		/// <summary>
		/// Gets the point count for the unit.
		/// </summary>
		/// <value>The point count.</value>
		public abstract int PointCount { get; }

		/// <summary>
		/// Gets the block length for the unit.
		/// </summary>
		/// <value>The block length.</value>
		public int BlockLength
		{
			get { return blockLength; }
		}

		/// <summary>
		/// Applies the forward FFT step.
		/// </summary>
		/// <param name="value">The array containing the data.</param>
		/// <param name="outputOffset">The offset in the array at which the output data is to be stored.</param>
		/// <param name="outStride">The stride in the array at which the output data is to be stored.</param>
		/// <param name="inStride">The stride for the input and twiddle factors.</param>
		/// <param name="blockLength">The block length.</param>
		public abstract void ApplyForward(Complex<double>[] value, int outputOffset, int outStride, int inStride, int blockLength);

		/// <summary>
		/// Applies the backward FFT step.
		/// </summary>
		/// <param name="value">The array containing the data.</param>
		/// <param name="outputOffset">The offset in the array at which the output data is to be stored.</param>
		/// <param name="outStride">The stride in the array at which the output data is to be stored.</param>
		/// <param name="inStride">The stride for the input and twiddle factors.</param>
		/// <param name="blockLength">The block length.</param>
		public abstract void ApplyBackward(Complex<double>[] value, int outputOffset, int outStride, int inStride, int blockLength);

		/// <summary>
		/// Contains the twiddle factors.
		/// </summary>
		internal Complex<double>[] twiddle;

		int blockLength;


		/// <summary>
		/// Creates the twiddle base.
		/// </summary>
		/// <param name="fftLength">The FFT length.</param>
		/// <returns>An array containing the twiddle base.</returns>
		public static Complex<double>[] CreateTwiddleBase(int fftLength)
		{
			// All stages share one table of exp(-2*pi*i*k/N) for the full length N, and each stage
			// indexes it modulo N.
			Complex<double>[] twiddleBase = new Complex<double>[fftLength];
			for (int i = 0; i < fftLength; ++i)
			{
				double sign = +2.0;
				const double factor = -Math.PI;
				double angle = factor * i * sign / fftLength;
				twiddleBase[i] = Complex<double>.ExpI(angle);
			}
			return twiddleBase;
		}
	}

	#region Generic Unit

	/// <summary>
	/// A generic FFT calculation unit.
	/// </summary>
	sealed class GenericUnit : ManagedFft.Unit
	{

		int pointCount;
		Complex<double>[] t;

		/// <summary>
		/// Initializes a new instance of the GenericUnit class.
		/// </summary>
		/// <param name="length">The length of the FFT step.</param>
		/// <param name="twiddleBase">The twiddle base.</param>
		/// <param name="stageSize">The FFT stage size (block size).</param>
		public GenericUnit(int length, Complex<double>[] twiddleBase, int stageSize) : base(length, twiddleBase)
		{
			pointCount = stageSize;
			t = new Complex<double>[stageSize];
		}
		
		/// <summary>
		/// Gets the point count.
		/// </summary>
		/// <value>The point count.</value>
		public override int PointCount
		{
			get { return pointCount; }
		}
		
		/// <summary>
		/// Applies the transform.
		/// </summary>
		/// <param name="value">The array containing the data.</param>
		/// <param name="outputOffset">The offset in the array at which the output data is to be stored.</param>
		/// <param name="outStride">The stride in the array at which the output data is to be stored.</param>
		/// <param name="inStride">The stride for the input and twiddle factors.</param>
		/// <param name="blockLength">The block length.</param>
		public override void ApplyForward(Complex<double>[] value, int outputOffset, int outStride, int inStride, int blockLength)
		{
			Complex<double>[] twiddle = this.twiddle;
			int twLength = twiddle.Length;
			for (int i = 0; i < blockLength; ++i)
			{
				for (int r = 0; r < pointCount; ++r)
				{
					// Slot 0 is not copied; it is read straight from value[outputOffset] before
					// the outputs overwrite it.
					if (r != 0)
						t[r] = value[outputOffset + r * blockLength * outStride];
				}
				// Saved before the row loop because the row 0 output writes to this same position.
				double sum_r = value[outputOffset].Re;
				double sum_i = value[outputOffset].Im;
				int y = 0;
				for (int row = 0; row < pointCount; ++row)
				{
					double twid_r = sum_r;
					double twid_i = sum_i;
					for (int col = 1; col < pointCount; ++col)
					{
						double twid_i_tmp;
						double twid_r_tmp =
							Complex<double>.V(t[col],
								twiddle[(col * inStride * (i + (row * blockLength))) % twLength], out twid_i_tmp);
						twid_r += twid_r_tmp;
						twid_i += twid_i_tmp;
					}
					value[outputOffset + y * outStride] = new Complex<double>(twid_r, twid_i);
					y += blockLength;
				}
				outputOffset += outStride;
			}
		}

		/// <summary>
		/// Applies the backward FFT transformation.
		/// </summary>
		/// <param name="value">The array containing the data.</param>
		/// <param name="outputOffset">The offset in the array at which the output data is to be stored.</param>
		/// <param name="outStride">The stride in the array at which the output data is to be stored.</param>
		/// <param name="inStride">The stride for the input and twiddle factors.</param>
		/// <param name="blockLength">The block length.</param>
		public override void ApplyBackward(Complex<double>[] value, int outputOffset, int outStride, int inStride, int blockLength)
		{
			Complex<double>[] twiddle = this.twiddle;
			int twLength = twiddle.Length;
			// t is already sized to pointCount in the constructor, so this call leaves it
			// unchanged.
			ManagedFft.Reserve(ref t, pointCount);
			for (int i = 0; i < blockLength; ++i)
			{
				for (int r = 0; r < pointCount; ++r)
				{
					if (r != 0)
						t[r] = value[outputOffset + r * blockLength * outStride];
				}
				double sum_r = value[outputOffset].Re;
				double sum_i = value[outputOffset].Im;
				int y = 0;
				for (int row = 0; row < pointCount; ++row)
				{
					double twid_r = sum_r;
					double twid_i = sum_i;
					for (int col = 1; col < pointCount; ++col)
					{
						double twid_i_tmp;
						double twid_r_tmp =
							Complex<double>.Z(twiddle[(col * inStride * (i + (row * blockLength))) % twLength],
								t[col], out twid_i_tmp);
						twid_r += twid_r_tmp;
						twid_i += twid_i_tmp;
					}
					value[outputOffset + y * outStride] = new Complex<double>(twid_r, twid_i);
					y += blockLength;
				}
				outputOffset += outStride;
			}
		}
	}

	#endregion

	#region Transform computation

	struct ComputeStep
	{
		Unit[] units;
		Complex<double>[] output;
		int outStride;
		Complex<double>[] input;
		int inStride;
		bool inverse;

		public ComputeStep(Unit[] units, Complex<double>[] output, int outStride, Complex<double>[] input, int inStride, bool inverse)
		{
			this.units = units;
			this.output = output;
			this.outStride = outStride;
			this.input = input;
			this.inStride = inStride;
			this.inverse = inverse;
		}

		/// <summary>
		/// Recursively copies the input into decimated order in output, then applies this stage's
		/// butterflies. blockLength is the input stride multiplier built up from earlier stages.
		/// </summary>
		public void ComputeNextStep(
			int outputOffset,
			int inputOffset,
			int blockLength,
			int unitStageIndex)
		{
			/// Get next unit in line.
			Unit unit = units[unitStageIndex];

			int unitPointCount = unit.PointCount;
			int unitBlockLength = unit.BlockLength;

			/// LB. pos. we will need to store
			int firstStoreOffset = outputOffset;

			/// UB
			int lastBlockStorePosition =
				outputOffset + unitPointCount * unitBlockLength * outStride;

			/// Stride in input array.
			int inStrideIncrement = inStride * blockLength;

			/// Stride in output array.
			int outStrideIncrement = unitBlockLength * outStride;

			// At the last stage the samples are copied directly; earlier stages recurse with the
			// block length multiplied by the radix.
			if (unitBlockLength == 1)
			{
				do
				{
					output[outputOffset] = input[inputOffset];

					inputOffset += inStrideIncrement;

					outputOffset += outStrideIncrement;
				}
				while (outputOffset != lastBlockStorePosition);
			}
			else
			{
				++unitStageIndex;

				int newBlockLength = blockLength * unitPointCount;
				do
				{
					ComputeNextStep(outputOffset, inputOffset, newBlockLength, unitStageIndex);

					inputOffset += inStrideIncrement;
					outputOffset += outStrideIncrement;
				}
				while (outputOffset != lastBlockStorePosition);
			}
			// Restores the start of the block, since the loops above advanced outputOffset past
			// it.
			outputOffset = firstStoreOffset;

			if (inverse)
				unit.ApplyBackward(output, outputOffset, outStride, blockLength, unitBlockLength);
			else
				unit.ApplyForward(output, outputOffset, outStride, blockLength, unitBlockLength);
		}
	}

	void ComputeTransform(ArraySlice<Complex<double>> input, ArraySlice<Complex<double>> output, bool inverse)
	{
		Complex<double>[] inputValues = input.Values;
		int inputOffset = input.Offset;
		int inputStride = input.Stride;
		Complex<double>[] outputValues = output.Values;
		int outputOffset = output.Offset;
		int outputStride = output.Stride;
		// The recursion writes output while it is still reading input, so aliased arrays go
		// through the contiguous scratch buffer, which is then copied out with the output stride.
		if (inputValues == outputValues)
		{
			Reserve(ref buffer, length);
			new ComputeStep(units, buffer, 1, inputValues, inputStride, inverse).ComputeNextStep(0, inputOffset, 1, 0);
			LinearAlgebraOperations.Copy(length, buffer, output);
			return;
		}
		new ComputeStep(units, outputValues, outputStride, inputValues, inputStride, inverse).ComputeNextStep(outputOffset, inputOffset, 1, 0);
	}

	#endregion

	/// <summary>
	/// Commits the FFT for calculation and perform additional precalculations, if necessary.
	/// </summary>
	protected override void Commit()
	{
		if (Committed) return;

		base.Commit();

		// length and units are computed only once, even if Commit runs again.
		if (units != null) return;

		length = GetLength(0);

		// An even real length N is packed as N/2 complex samples. The twiddles are exp(-i*pi*(k/M
		// + 1/2)) with M = N/2, which equals -i times exp(-i*pi*k/M).
		if (Domain == FftDomain.Real && (length & 1) == 0)
		{
			this.length = length >> 1;

			twiddleFactors = new Complex<double>[this.length];
			for (int k = 0; k < this.length; ++k)
			{
				double angle = -Math.PI * ((double)k / this.length + 0.5);
				twiddleFactors[k] = Complex<double>.ExpI(angle);
			}
		}
		units = CreateUnits(this.length);
	}

	/// <summary>
	/// Performs the forward real FFT transformation.
	/// </summary>
	/// <param name="input">The input values.</param>
	/// <param name="output">The output values.</param>
	public override void ForwardTransform(ArraySlice<double> input, ArraySlice<Complex<double>> output)
	{
		if (Domain != FftDomain.Real) throw new InvalidOperationException();
		if (input == null) throw new ArgumentNullException("input");
		if (output == null) throw new ArgumentNullException("output");

		Commit();

		int fftLength = GetLength(0);
		if ((fftLength & 1) == 0)
		{
			// Even length.
			int halfN = length;
			Complex<double>[] r = new Complex<double>[halfN];
			for (int i = 0; i < r.Length; ++i)
			{
				// Even-indexed samples go in the real part and odd-indexed samples in the
				// imaginary part.
				r[i] = new Complex<double>(input[2 * i], input[2 * i + 1]);
			}
			ComputeTransform(r, output, false);
			Complex<double> first = output[0];
			// Even:
			output[0] = (Complex<double>)(first.Re + first.Im);
			// Odd:
			output[halfN] = (Complex<double>)(first.Re - first.Im);

			// Each pass sets bins i and M-i together from the conjugate-symmetric split, so i only
			// needs to go up to M/2.
			for (int i = 1; i <= halfN / 2; i++)
			{
				double reg1 = output[i].Re;
				double img1 = output[i].Im;
				double reg2 = output[halfN - i].Re;
				double img2 = -output[halfN - i].Im;

				// Even:
				double sum_r = reg1 + reg2;
				double sum_i = img1 + img2;
				double x_r = (reg1 - reg2) * twiddleFactors[i].Re
					- (img1 - img2) * twiddleFactors[i].Im;
				double y_i = (reg1 - reg2) * twiddleFactors[i].Im
					+ (img1 - img2) * twiddleFactors[i].Re;

				output[i] = new Complex<double>(0.5 * (sum_r + x_r), 0.5 * (sum_i + y_i));
				output[halfN - i] = new Complex<double>(0.5 * (sum_r - x_r), -0.5 * (sum_i - y_i));
			}
		}
		else
		{
			// Odd length.
			// Promote to complex transform.
			Complex<double>[] z = new Complex<double>[fftLength];
			for (int i = 0; i < z.Length; i++)
			{
				z[i] = new Complex<double>(input[i], 0);
			}
			ArraySlice<Complex<double>> tempResult = new ArraySlice<Complex<double>>(fftLength);
			// The calculted array is conjugate-symmetric, hence we only need the first half.
			ComputeTransform(z, tempResult, false);
			// Only bins 0..N/2 are kept, the non-redundant half of a real signal's spectrum.
			LinearAlgebraOperations.Copy(fftLength / 2 + 1, tempResult, output);
		}        
		
		// The output holds bins 0..N/2, and all of them are scaled.
		LinearAlgebraOperations.MultiplyInPlace(fftLength / 2 + 1, ForwardScaleFactor, output);
	}

	/// <summary>
	/// Performs the forward complex FFT transformation.
	/// </summary>
	/// <param name="input">The input values.</param>
	/// <param name="output">The output values.</param>
	public override void ForwardTransform(ArraySlice<Complex<double>> input, ArraySlice<Complex<double>> output)
	{
		if (Domain != FftDomain.Complex) throw new InvalidOperationException();
		if (input == null) throw new ArgumentNullException("input");
		if (output == null) throw new ArgumentNullException("output");
		if (input == output)
		{
			if (!InPlace)
				throw new InvalidOperationException("The input and output are the same, but the transform was not set up for in place calculation.");
		}
		Commit();
		ComputeTransform(input, output, false);
		LinearAlgebraOperations.MultiplyInPlace(length, ForwardScaleFactor, output);
	}

	/// <summary>
	/// Performs the forward complex FFT transformation in place.
	/// </summary>
	/// <param name="input">The input values.</param>
	public override void ForwardTransformInPlace(ArraySlice<Complex<double>> input)
	{
		if (Domain != FftDomain.Complex) throw new InvalidOperationException();
		if (!InPlace) throw new InvalidOperationException();
		if (input == null) throw new ArgumentNullException("input");

		Commit();

		// The result goes to a temporary slice first and is copied back, because the transform
		// cannot write over its own input.
		ArraySlice<Complex<double>> temp = new ArraySlice<Complex<double>>(length);
		ComputeTransform(input, temp, false);
		LinearAlgebraOperations.MultiplyInPlace(length, ForwardScaleFactor, temp);
		LinearAlgebraOperations.Copy(length, temp, input);
	}

	public override void BackwardTransform(ArraySlice<Complex<double>> input, ArraySlice<double> output)
	{
		if (Domain != FftDomain.Real)
		{
			throw new InvalidOperationException("The domain must be real.");
		}
		Commit();

		int fftLength = GetLength(0);
		if ((fftLength & 1) == 0)
		{
			// Even length.
			int halfN = length;
			// This overwrites the shared scratch buffer with a new array sized exactly to half the
			// length.
			buffer = new Complex<double>[length];

			// Now we have valid even and odd sub-array.
			buffer[0] = new Complex<double>(input[0].Re + input[halfN].Re,
								 input[0].Re - input[halfN].Re);

			// Interleave the even and odd sub-array.
			for (int i = 1; i <= halfN / 2; i++)
			{
				double reg1 = input[i].Re;
				double img1 = input[i].Im;
				double reg2 = input[halfN - i].Re;
				double img2 = -input[halfN - i].Im;

				// Even:
				double sum_r = reg1 + reg2;
				double sum_i = img1 + img2;
				double x_r = reg1 - reg2;
				double x_i = img1 - img2;

				double z_i;
				double z_r =
					Complex<double>.Z(twiddleFactors[i], new Complex<double>(x_r, x_i), out z_i);

				// Odd:
				buffer[i] = new Complex<double>(sum_r + z_r, sum_i + z_i);
				// Bin M-i gets the conjugate-side combination, mirroring the forward unpacking.
				buffer[halfN - i] = new Complex<double>(sum_r - z_r, z_i - sum_i);
			}

			Complex<double>[] g = new Complex<double>[halfN];
			ComputeTransform(buffer, g, true);

			for (int i = 0; i < halfN; i++)
			{
				// This undoes the even/odd packing from the forward transform.
				output[2 * i] = g[i].Re;
				output[2 * i + 1] = g[i].Im;
			}
		}
		else
		{
			// Odd length.
			// Complete to complex array.
			Complex<double>[] z = new Complex<double>[fftLength];
			LinearAlgebraOperations.Copy(fftLength / 2 + 1, input, z);
			// Rebuilds the upper half from conjugate symmetry: X[N-k] = conj(X[k]).
			for (int i = fftLength / 2 + 1; i < fftLength; i++)
			{
				z[i] = input[fftLength - i].Conjugate();
			}
			// Promote to complex transform.
			Complex<double>[] complexResult = new Complex<double>[fftLength];
			ComputeTransform(z, complexResult, true);
			for (int i = 0; i < complexResult.Length; i++)
			{
				output[i] = complexResult[i].Re;
			}
		}
		// Scales all fftLength real outputs, unlike the complex paths, which scale by length.
		LinearAlgebraOperations.MultiplyInPlace(fftLength, BackwardScaleFactor, output);
	}

	public override void BackwardTransform(ArraySlice<Complex<double>> input, ArraySlice<Complex<double>> output)
	{
		if (Domain != FftDomain.Complex)
		{
			throw new InvalidOperationException("The domain of the FFT is not complex.");
		}
		if (input == output && !InPlace)
		{
			throw new InvalidOperationException("The input and output are the same, but the transform was not set up for in place calculation.");
		}
		Commit();
		ComputeTransform(input, output, true);
		LinearAlgebraOperations.MultiplyInPlace(length, BackwardScaleFactor, output);
	}

	public override void BackwardTransformInPlace(ArraySlice<Complex<double>> input)
	{
		if (Domain != FftDomain.Complex) throw new InvalidOperationException();
		if (!InPlace) throw new InvalidOperationException();

		Commit();

		ArraySlice<Complex<double>> temp = new ArraySlice<Complex<double>>(length);
		ComputeTransform(input, temp, true);
		LinearAlgebraOperations.MultiplyInPlace(length, BackwardScaleFactor, temp);
		LinearAlgebraOperations.Copy(length, temp, input);
	}
}
