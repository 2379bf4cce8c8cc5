/*
 * Works on sparse vectors given as a compact value array x plus a list indx of zero-based
 * positions in a dense or strided y: dot products, scaled additions, gather, gather-and-zero and
 * scatter. SparseLinearAlgebraOperations<T> supplies virtual generic versions built on
 * Operations<T> and leaves sparse-matrix products and triangular solves abstract. The non-generic
 * subclass overrides the double and Complex<double> cases with direct arithmetic and sends its
 * dense-block product to a managed routine. Fortran holds string-splicing, rounding and sign
 * helpers. VectorDataOperations<T> copies, fills, swaps and gathers between Array1D and
 * ArraySlice, and takes unit-stride loops where it can.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Extreme.Collections;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
	/// <summary>
	/// This class derives from SparseLinearAlgebraOperations&lt;double&gt;, so its
	/// Complex&lt;double&gt; overrides replace the generic Complex&lt;T&gt; versions with T fixed
	/// to double. Name, Platform and the abstract solves are left to subclasses.
	/// </summary>
	public abstract class SparseLinearAlgebraOperations : SparseLinearAlgebraOperations<double>, ISparseLinearAlgebraOperations<double>, Extreme.Providers.IImplementation, IParallelized, ISparseLinearAlgebraOperations<Complex<double>>
	{
		protected SparseLinearAlgebraOperations()
		{
		}

		#region IGenericSparseLinearAlgebraProvider Members


		public override double DotProduct(int n, Array1D<double> x, Array1D<int> indx, ArraySlice<double> y)
		{
			CF.O(x, "x");
			CF.O(indx, "indx");
			CF.O(y, "y");
			// Example: x=(2,3), indx=(0,4), y[0]=5 and y[4]=1 give 2·5 + 3·1 = 13. When n is 0 the
			// result is 0.
			double sum = 0;
			for (int i = 0; i < n; ++i)
			{
				int j = indx[i];
				sum += x[i] * y[j];
			}
			return sum;
		}


		public override void ScaleAndAddInPlace(int n, double alpha, Array1D<double> x, Array1D<int> indx, ArraySlice<double> y)
		{
			CF.O(x, "x");
			CF.O(indx, "indx");
			CF.O(y, "y");
			// When an index repeats, its contributions add up; for example, indx (1,1) with x
			// (a,b) adds alpha·(a+b) to y[1].
			for (int i = 0; i < n; ++i)
			{
				int j = indx[i];
				y[j] += alpha * x[i];
			}
		}

		public override void MultiplyAndAddInPlace(TransposeOperation transA, int m, int n, int k, double alpha, MatrixStructure structure, MatrixTriangle storedTriangle, MatrixDiagonal matrixDiagonal, double[] a, int[] aRows, int[] aPointerB, int[] aPointerE, Array2D<double> b, double beta, Array2D<double> c)
		{
			// c is updated as beta·c plus a product, so alpha 0 with beta 1 leaves c unchanged,
			// and an empty m or n gives nothing to update.
			if (m == 0 || n == 0 || (alpha == 0 && beta == 1))
			{
				return;
			}
			// Every case that does real work, for any structure or triangle, is passed unchanged
			// to the managed routine.
			ManagedSparseLinearAlgebraOperations.ManagedMultiplyAndAddInPlace(transA, m, n, k, alpha, structure, storedTriangle, matrixDiagonal, a, aRows, aPointerB, aPointerE, b, beta, c);
		}

		#endregion
		#region IComplexSparseLinearAlgebraOperations Members

		public override Complex<double> DotProduct(int n, Array1D<Complex<double>> x, Array1D<int> indx, ArraySlice<Complex<double>> y)
		{
			CF.O(x, "x");
			CF.O(indx, "indx");
			CF.O(y, "y");
			// The complex product is plain: x is not conjugated, so this is a bilinear sum, not an
			// inner product.
			Complex<double> z = default(Complex<double>);
			for (int i = 0; i < n; ++i)
			{
				int j = indx[i];
				z = Generic.ComplexDoubleOperations.Add(z, Generic.ComplexDoubleOperations.Multiply(x[i], y[j]));
			}
			return z;
		}

		public override void ScaleAndAddInPlace(int n, Complex<double> alpha, Array1D<Complex<double>> x, Array1D<int> indx, ArraySlice<Complex<double>> y)
		{
			CF.O(x, "x");
			CF.O(indx, "indx");
			CF.O(y, "y");
			for (int i = 0; i < n; ++i)
			{
				int j = indx[i];
				// Same accumulation rule as the real version: a repeated index sums its terms.
				y[j] = Generic.ComplexDoubleOperations.Add(y[j], Generic.ComplexDoubleOperations.Multiply(alpha, x[i]));
			}
		}

		#endregion
	}
	/// <summary>
	/// Base for providers, with generic defaults that run on a single thread and dispatch
	/// arithmetic through Operations&lt;T&gt;.
	/// </summary>
	[DebuggerDisplay("{Name}")]
	public abstract class SparseLinearAlgebraOperations<T> : ISparseLinearAlgebraOperations<T>, Extreme.Providers.IImplementation, IParallelized, ISparseLinearAlgebraOperations<Complex<T>>
	{
		protected SparseLinearAlgebraOperations()
		{
		}

		#region ILinearAlgebraOperations Members

		public Type ImplementedType
		{
			// Returns the generic base type whatever the runtime subclass is.
			get { return typeof(SparseLinearAlgebraOperations<T>); }
		}

		public abstract string Name { get; }


		public abstract Extreme.Providers.Platform Platform { get; }
		#endregion


		public virtual int MaxDegreeOfParallelism
		{
			// Fixed at 1. The setter discards its value, so these defaults never run in parallel.
			get { return 1; }
			set { }
		}


		public virtual bool HasSharedDegreeOfParallelism
		{
			get { return false; }
		}

		#region ISparseLinearAlgebraOperations Members

		public virtual T DotProduct(int n, Array1D<T> x, Array1D<int> indx, ArraySlice<T> y)
		{
			T value = Operations<T>.Zero;
			for (int i = 0; i < n; ++i)
			{
				int j = indx[i];
				// y is read through its indexer, which applies its offset and stride to indx[i].
				value = Operations<T>.Add(value, Operations<T>.Multiply(x[i], y[j]));
			}
			return value;
		}


		public virtual void ScaleAndAddInPlace(int n, T alpha, Array1D<T> x, Array1D<int> indx, ArraySlice<T> y)
		{
			// The position is computed by hand instead of through the indexer. With offset 3,
			// stride 2 and j=4, the element is Values[11].
			int stride = y.Stride;
			int offset = y.Offset;
			for (int i = 0; i < n; ++i)
			{
				int j = indx[i];
				int index = offset + j * stride;
				y.Values[index] = Operations<T>.Add(y.Values[index], Operations<T>.Multiply(alpha, x[i]));
			}
		}

		public abstract void MultiplyAndAddInPlace(TransposeOperation transA, int m, int k, T alpha, MatrixStructure structure, MatrixTriangle storedTriangle, MatrixDiagonal matrixDiagonal, T[] a, int[] aRows, int[] aPointerB, int[] aPointerE, ArraySlice<T> x, T beta, ArraySlice<T> y);
		public abstract void TriangularSolve(TransposeOperation transA, int m, T alpha, MatrixStructure structure, MatrixTriangle storedTriangle, MatrixDiagonal matrixDiagonal, T[] a, int[] aRows, int[] aPointerB, int[] aPointerE, ArraySlice<T> x, ArraySlice<T> y);
		public abstract void MultiplyAndAddInPlace(TransposeOperation transA, int m, int n, int k, T alpha, MatrixStructure structure, MatrixTriangle storedTriangle, MatrixDiagonal matrixDiagonal, T[] a, int[] aRows, int[] aPointerB, int[] aPointerE, Array2D<T> b, T beta, Array2D<T> c);
		public abstract void TriangularSolve(TransposeOperation transA, int m, int n, T alpha, MatrixStructure structure, MatrixTriangle storedTriangle, MatrixDiagonal matrixDiagonal, T[] a, int[] aRows, int[] aPointerB, int[] aPointerE, Array2D<T> b, Array2D<T> c);

		#endregion
		#region IGenericSparseLinearAlgebraOperations Members


		public virtual void Gather(int n, ArraySlice<T> y, Array1D<T> x, Array1D<int> indx)
		{
			// Copies y at the positions in indx into x[0..n-1] and leaves y unchanged.
			VectorDataOperations<T>.Gather(n, y, x, indx);
		}

		/// <summary>
		/// Reads each indexed element into x and then zeroes it in y. If indx repeats a position,
		/// the second read sees the zero: indx (1,1) gives x = (y[1], zero).
		/// </summary>
		public virtual void GatherAndZero(int n, ArraySlice<T> y, Array1D<T> x, Array1D<int> indx)
		{
			T zero = Operations<T>.Zero;
			if (y.Stride == 1)
			{
				for (int i = 0; i < n; ++i)
				{
					int index = y.GetIndex(indx[i]);
					x[i] = y.Values[index];
					y.Values[index] = zero;
				}
			}
			else
			{
				for (int i = 0; i < n; ++i)
				{
					int index = y.GetIndex(indx[i]);
					x[i] = y.Values[index];
					y.Values[index] = zero;
				}
			}
		}

		/// <summary>
		/// Like Gather and DotProduct, Scatter uses zero-based indices, so it inverts Gather.
		/// </summary>
		public void Scatter(int n, Array1D<T> x, Array1D<int> indx, ArraySlice<T> y)
		{
			CF.O(x, "x");
			CF.O(indx, "indx");
			CF.O(y, "y");
			for (int i = 0; i < n; ++i)
			{
				// x[i] goes to y at position indx[i]. Example: indx (0,2) with x (a,b) sets
				// y[0]=a and y[2]=b. When an index repeats, the later write wins.
				y[indx[i]] = x[i];
			}
		}

		#endregion
		#region IComplexSparseLinearAlgebraOperations Members

		public virtual Complex<T> DotProduct(int n, Array1D<Complex<T>> x, Array1D<int> indx, ArraySlice<Complex<T>> y)
		{
			CF.O(x, "x");
			CF.O(indx, "indx");
			CF.O(y, "y");
			Complex<T> sum = Operations<Complex<T>>.Zero;
			for (int i = 0; i < n; ++i)
			{
				int j = indx[i];
				// As in the real version, x is not conjugated.
				sum = Operations<Complex<T>>.Add(sum, Operations<Complex<T>>.Multiply(x[i], y[j]));
			}
			return sum;
		}


		public virtual void ScaleAndAddInPlace(int n, Complex<T> alpha, Array1D<Complex<T>> x, Array1D<int> indx, ArraySlice<Complex<T>> y)
		{
			CF.O(x, "x");
			CF.O(indx, "indx");
			CF.O(y, "y");
			for (int i = 0; i < n; ++i)
			{
				int j = indx[i];
				y[j] = Operations<Complex<T>>.Add(y[j], Operations<Complex<T>>.Multiply(alpha, x[i]));
			}
		}

		public abstract void MultiplyAndAddInPlace(TransposeOperation transA, int m, int k, Complex<T> alpha, MatrixStructure structure, MatrixTriangle storedTriangle, MatrixDiagonal matrixDiagonal, Complex<T>[] a, int[] aRows, int[] aPointerB, int[] aPointerE, ArraySlice<Complex<T>> x, Complex<T> beta, ArraySlice<Complex<T>> y);
		public abstract void TriangularSolve(TransposeOperation transA, int m, Complex<T> alpha, MatrixStructure structure, MatrixTriangle storedTriangle, MatrixDiagonal matrixDiagonal, Complex<T>[] a, int[] aRows, int[] aPointerB, int[] aPointerE, ArraySlice<Complex<T>> x, ArraySlice<Complex<T>> y);
		public abstract void MultiplyAndAddInPlace(TransposeOperation transA, int m, int n, int k, Complex<T> alpha, MatrixStructure structure, MatrixTriangle storedTriangle, MatrixDiagonal matrixDiagonal, Complex<T>[] a, int[] aRows, int[] aPointerB, int[] aPointerE, Array2D<Complex<T>> b, Complex<T> beta, Array2D<Complex<T>> c);
		public abstract void TriangularSolve(TransposeOperation transA, int m, int n, Complex<T> alpha, MatrixStructure structure, MatrixTriangle storedTriangle, MatrixDiagonal matrixDiagonal, Complex<T>[] a, int[] aRows, int[] aPointerB, int[] aPointerE, Array2D<Complex<T>> b, Array2D<Complex<T>> c);

		public virtual void Gather(int n, ArraySlice<Complex<T>> y, Array1D<Complex<T>> x, Array1D<int> indx)
		{
			// Uses the same gather routine as the real case, instantiated for Complex<T>.
			VectorDataOperations<Complex<T>>.Gather(n, y, x, indx);
		}

		public virtual void GatherAndZero(int n, ArraySlice<Complex<T>> y, Array1D<Complex<T>> x, Array1D<int> indx)
		{
			CF.O(x, "x");
			CF.O(indx, "indx");
			CF.O(y, "y");
			Complex<T> zero = Operations<Complex<T>>.Zero;
			// Read and zero happen per element in order, so a repeated index gathers zero the
			// second time, as in the real version.
			for (int i = 0; i < n; ++i)
			{
				int j = indx[i];
				x[i] = y[j];
				y[j] = zero;
			}
		}

		public void Scatter(int n, Array1D<Complex<T>> x, Array1D<int> indx, ArraySlice<Complex<T>> y)
		{
			CF.O(x, "x");
			CF.O(indx, "indx");
			CF.O(y, "y");
			for (int i = 0; i < n; ++i)
			{
				// Zero-based indices, as in the real Scatter.
				y[indx[i]] = x[i];
			}
		}

		#endregion
	}
	public static partial class Fortran
	{
		#region Methods

		/// <summary>
		/// Splices one character in at position, so position must lie in 0..Length-1 or Substring
		/// throws. Example: ("abc", 1, 'x') gives "axc".
		/// </summary>
		public static string ReplaceChar(string original, int position, char replacement)
		{
			return original.Substring(0, position) + replacement + original.Substring(position + 1);
		}

		/// <summary>
		/// Replaces length characters starting at position: ("abcdef", 2, 3, "XY") gives "abXYf".
		/// The replacement may differ in length from the span it replaces.
		/// </summary>
		public static string ReplaceString(string original, int position, int length, string replacement)
		{
			return original.Substring(0, position) + replacement + original.Substring(position + length);
		}

		/// <summary>
		/// Rounds half away from zero by shifting 0.5 outward and truncating with the cast: 2.5
		/// gives 3, -2.5 gives -3 and -2.4 gives -2.
		/// </summary>
		public static int Nint(double a)
		{
			if (a >= 0)
			{
				return (int)(a + 0.5);
			}
			return (int)(a - 0.5);
		}

		public static int Nint<T>(T a)
		{
			// b is one scaled by 2^-1, that is one half, built through Operations<T> so the method
			// stays generic.
			T b = Operations<T>.ScaleByPowerOfTwo(Operations<T>.One, -1);
			if (Operations<T>.GreaterThanOrEqual(a, Operations<T>.Zero))
			{
				return Operations<T>.ToInt32(Operations<T>.Add(a, b));
			}
			return Operations<T>.ToInt32(Operations<T>.Subtract(a, b));
		}

		public static T Sign<T>(T a, T b)
		{
			// Only a strictly negative b flips the sign, so b equal to zero gives |a|.
			if (Operations<T>.Compare(b, Operations<T>.Zero) < 0)
			{
				return Operations<T>.Negate(Operations<T>.Abs(a));
			}
			return Operations<T>.Abs(a);
		}

		/// <summary>
		/// Fortran-style SIGN function. This function returns the absolute value of a with the sign of b.
		/// </summary>
		public static double Sign(double a, double b)
		{
			// The test is b >= 0, so b = -0.0 passes and gives |a|, while a NaN b fails the test
			// and gives -|a|.
			if (b >= 0)
			{
				return Math.Abs(a);
			}
			return  - Math.Abs(a);
		}

		public static float Sign(float a, float b)
		{
			if (b >= 0)
			{
				return Math.Abs(a);
			}
			return - Math.Abs(a);
		}

		public static int Sign(int a, int b)
		{
			// Math.Abs throws OverflowException when a is int.MinValue.
			if (b >= 0)
			{
				return Math.Abs(a);
			}
			return  - Math.Abs(a);
		}

		#endregion
	}

	/// <summary>
	/// Every routine takes an explicit length. Array1D is walked at unit stride from its Offset,
	/// and ArraySlice adds a Stride between elements.
	/// </summary>
	internal static class VectorDataOperations<T>
	{
		public static void CopySlice(int n, ArraySlice<T> x, ArraySlice<T> y)
		{
			// When this condition holds, the copy is done by the returned operations object and
			// the managed code below is skipped.
			if (CoreImplementations<T>.O(out ILinearAlgebraOperations<T> operations))
			{
				operations.Copy(n, x, y);
				return;
			}
			// Any slice with stride 1 is turned into an Array1D, so the copy runs the loop
			// overload matching the strides of x and y, out of four.
			if (x.Stride == 1)
			{
				Array1D<T> xArray = x.AsArray1D();
				if (y.Stride == 1)
				{
					Array1D<T> yArray = y.AsArray1D();
					VectorDataOperations<T>.Copy(n, xArray, yArray);
					return;
				}
				VectorDataOperations<T>.Copy(n, xArray, y);
				return;
			}
			else
			{
				if (y.Stride == 1)
				{
					Array1D<T> yArray = y.AsArray1D();
					VectorDataOperations<T>.Copy(n, x, yArray);
					return;
				}
				VectorDataOperations<T>.Copy(n, x, y);
				return;
			}
		}


		public static void GatherSlice(int n, ArraySlice<T> y, Array1D<T> x, Array1D<int> indx)
		{
			// As in CopySlice, the returned sparse operations object takes the gather when the
			// condition holds.
			if (CoreImplementations<T>.O(out ISparseLinearAlgebraOperations<T> operations))
			{
				operations.Gather(n, y, x, indx);
				return;
			}
			VectorDataOperations<T>.Gather(n, y, x, indx);
		}

		public static void Gather(int n, ArraySlice<T> y, Array1D<T> x, Array1D<int> indx)
		{
			T[] xValues = x.Values;
			T[] yValues = y.Values;
			int[] indices = indx.Values;
			int xOffset = x.Offset;
			int yOffset = y.Offset;
			int indexOffset = indx.Offset;
			int stride = y.Stride;
			// With stride 1 the multiply is skipped. Otherwise an index of 4 with stride 3 and
			// offset 2 reads yValues[14].
			if (stride == 1)
			{
				for (int i = 0; i < n; ++i)
				{
					xValues[i + xOffset] = yValues[indices[i + indexOffset] + yOffset];
				}
				return;
			}
			for (int j = 0; j < n; ++j)
			{
				xValues[j + xOffset] = yValues[stride * indices[j + indexOffset] + yOffset];
			}
		}

		public static void SetValue(int length, T value, Array1D<T> a)
		{
			T[] values = a.Values;
			int offset = a.Offset;
			if (Operations<T>.IsZero(value))
			{
				// Array.Clear writes default(T), so it is used only when default(T) itself counts
				// as zero. Otherwise the zero value is written element by element.
				if (Operations<T>.IsZero(default(T)))
				{
					Array.Clear(values, offset, length);
					return;
				}
				for (int i = 0; i < length; ++i)
				{
					values[offset + i] = value;
				}
				return;
			}
			else
			{
				for (int j = 0; j < length; ++j)
				{
					values[offset + j] = value;
				}
				return;
			}
		}

		public static void SetValue(int length, T value, ArraySlice<T> a)
		{
			T[] values = a.Values;
			int offset = a.Offset;
			if (a.Stride == 1)
			{
				// A unit-stride slice is wrapped as an Array1D over the same array and offset so
				// that it can reuse the Array.Clear path.
				VectorDataOperations<T>.SetValue(length, value, new Array1D<T>(values, offset));
				return;
			}
			int stride = a.Stride;
			for (int i = 0; i < length; ++i)
			{
				values[offset + i * stride] = value;
			}
		}
		public static void Copy(int length, ArraySlice<T> source, Array1D<T> destination)
		{
			// The counter runs from -length up to 0, and destinationEnd is offset+length, so the
			// writes go to offset..offset+length-1. With length 3 and offset 5, the writes are 5,
			// 6 and 7. Length must not be negative.
			int counter = -length;
			int destinationEnd = destination.Offset - counter;
			int sourceIndex = source.Offset;
			int stride = source.Stride;
			T[] sourceValues = source.Values;
			T[] destinationValues = destination.Values;
			while (counter != 0)
			{
				destinationValues[destinationEnd + counter] = sourceValues[sourceIndex];
				counter++;
				sourceIndex += stride;
			}
		}

		public static void Copy(int length, Array1D<T> source, ArraySlice<T> destination)
		{
			// This mirrors the previous overload: the counter indexes the source backward from its
			// end, while the strided destination advances by stride.
			int counter = -length;
			int sourceEnd = source.Offset - counter;
			int destinationIndex = destination.Offset;
			int stride = destination.Stride;
			T[] sourceValues = source.Values;
			T[] destinationValues = destination.Values;
			while (counter != 0)
			{
				destinationValues[destinationIndex] = sourceValues[sourceEnd + counter];
				counter++;
				destinationIndex += stride;
			}
		}

		public static void Copy(int length, Array1D<T> a, Array1D<T> b)
		{
			T[] aValues = a.Values;
			int aIndex = a.Offset;
			T[] bValues = b.Values;
			int offset = b.Offset;
			// a is walked from its own offset in step with b, one element each.
			int end = offset + length;
			for (int i = offset; i < end; ++i)
			{
				bValues[i] = aValues[aIndex++];
			}
		}

		public static void Copy(int length, ArraySlice<T> source, ArraySlice<T> destination)
		{
			int stride = source.Stride;
			// The loop ends on inequality, so a negative stride walks backward. With offset 5,
			// stride -1 and length 3, i runs 5, 4, 3. With stride 0, end equals the start and
			// nothing is copied.
			int end = source.Offset + length * stride;
			int destinationIndex = destination.Offset;
			int destinationStride = destination.Stride;
			T[] sourceValues = source.Values;
			T[] destinationValues = destination.Values;
			for (int i = source.Offset; i != end; i += stride)
			{
				destinationValues[destinationIndex] = sourceValues[i];
				destinationIndex += destinationStride;
			}
		}

		public static void Swap(int length, ArraySlice<T> source, Array1D<T> destination)
		{
			// Same counter scheme as the Copy overload, exchanging elements instead of only
			// writing.
			int counter = -length;
			int destinationEnd = destination.Offset - counter;
			int sourceIndex = source.Offset;
			int stride = source.Stride;
			T[] sourceValues = source.Values;
			T[] destinationValues = destination.Values;
			while (counter != 0)
			{
				T temp = sourceValues[sourceIndex];
				sourceValues[sourceIndex] = destinationValues[destinationEnd + counter];
				destinationValues[destinationEnd + counter] = temp;
				counter++;
				sourceIndex += stride;
			}
		}

		public static void Swap(int length, Array1D<T> source, ArraySlice<T> destination)
		{
			// Same counter scheme as the Copy overload, exchanging each pair through temp.
			int counter = -length;
			int sourceEnd = source.Offset - counter;
			int destinationIndex = destination.Offset;
			int stride = destination.Stride;
			T[] sourceValues = source.Values;
			T[] destinationValues = destination.Values;
			while (counter != 0)
			{
				T temp = sourceValues[sourceEnd + counter];
				sourceValues[sourceEnd + counter] = destinationValues[destinationIndex];
				destinationValues[destinationIndex] = temp;
				counter++;
				destinationIndex += stride;
			}
		}

		public static void Swap(int length, Array1D<T> a, Array1D<T> b)
		{
			T[] aValues = a.Values;
			int aIndex = a.Offset;
			T[] bValues = b.Values;
			int offset = b.Offset;
			int end = offset + length;
			for (int i = offset; i < end; ++i)
			{
				T temp = aValues[aIndex];
				aValues[aIndex++] = bValues[i];
				bValues[i] = temp;
			}
		}

		public static void Swap(int length, ArraySlice<T> source, ArraySlice<T> destination)
		{
			int stride = source.Stride;
			// Same loop bound as the slice Copy, so the same rules for negative and zero source
			// strides apply.
			int end = source.Offset + length * stride;
			int destinationIndex = destination.Offset;
			int destinationStride = destination.Stride;
			T[] sourceValues = source.Values;
			T[] destinationValues = destination.Values;
			for (int i = source.Offset; i != end; i += stride)
			{
				T temp = sourceValues[i];
				sourceValues[i] = destinationValues[destinationIndex];
				destinationValues[destinationIndex] = temp;
				destinationIndex += destinationStride;
			}
		}
	}
}
