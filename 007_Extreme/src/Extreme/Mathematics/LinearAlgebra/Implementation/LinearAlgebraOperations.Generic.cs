/*
 * Managed complex kernels for a general matrix product, a matrix-vector product and two rank-one
 * updates, all on Array2D storage read by columns with a leading dimension. Each method checks its
 * arguments in a fixed order, hands the first failing check to ManagedLapack.Xerbla with a routine
 * tag and returns without writing output. It then takes a quick exit when the result cannot
 * change, applies beta scaling before accumulating, and walks the output column by column. Strided
 * vectors are indexed by hand on their underlying Array1D, and a negative stride starts at the far
 * end.
 */
using System;
using Extreme.Mathematics;
using Extreme.Collections;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
	public partial class GenericLinearAlgebraOperations<T> 
	{
		/// <summary>
		/// Computes C = alpha*op(A)*op(B) + beta*C in place, where op is chosen by transa and
		/// transb, C is m by n and k is the inner dimension.
		/// </summary>
		public override void MultiplyAndAddInPlace(TransposeOperation transa,
			TransposeOperation transb, int m, int n, int k,
			Complex<T> alpha, Array2D<Complex<T>> a, Array2D<Complex<T>> b,
			Complex<T> beta, Array2D<Complex<T>> c) {
			Complex<T> @temp = Complex<T>.Zero;
			
			int info;
			int I;
			int J;
			int l;
			int nRowa;
			int nRowb;
			bool conja;
			bool conjb;
			bool nota;
			bool notb;

			int lda = a.LeadingDimension;
			int ldb = b.LeadingDimension;
			int ldc = c.LeadingDimension;

			// Any transa value other than the three enum members leaves nota and conja false and
			// fails the first check below.
			nota = (transa == TransposeOperation.NoTranspose);
			notb = (transb == TransposeOperation.NoTranspose);
			conja = (transa == TransposeOperation.ConjugateTranspose);
			conjb = (transb == TransposeOperation.ConjugateTranspose);

			// nRowa is the row count of A as stored: m when A is not transposed, otherwise k.
			// Example: m=3, k=5, transa=Transpose means A is stored 5 by 3, so lda must be at
			// least 5.
			if (nota) 
				nRowa = m;
			else 
				nRowa = k;
			if (notb) 
				nRowb = k;
			else 
				nRowb = n;

			info = 0;

			// The else-if chain reports only the first failing check. The codes follow the
			// argument positions of the BLAS routine named in the Xerbla call, where lda, ldb and
			// ldc are separate arguments, not this method's parameter list.
			if ((!nota) && (!conja) && (transa != TransposeOperation.Transpose)) 
				info = 1;
			else if ((!notb) && (!conjb) && (transb != TransposeOperation.Transpose))
				info = 2;
			else if (m < 0) 
				info = 3;
			else if (n < 0) 
				info = 4;
			else if (k < 0) 
				info = 5;
			else if (lda < Math.Max(1, nRowa)) 
				info = 8;
			else if (ldb < Math.Max(1, nRowb)) 
				info = 10;
			else if (ldc < Math.Max(1, m)) 
				info = 13;

			// On a failed check C is left untouched.
			if (info != 0) {
				ManagedLapack.Xerbla("CGEMM ", info);
				return;
			}
			
			// No work is done when C is empty, or when nothing is added (alpha zero or k zero) and
			// beta is one.
			if ((m == 0) || (n == 0) ||
				((Equals(@alpha, Complex<T>.Zero) || (k == 0)) && Equals(@beta, Complex<T>.One))) 
				return;

			// With alpha zero only the beta scaling remains. Beta zero assigns zeros instead of
			// multiplying, so old values in C are not read.
			if (Equals(@alpha,Complex<T>.Zero)) {
				if (Equals(@beta, Complex<T>.Zero)) {
					for (J = 0; J < n; J++) {
						Array1D<Complex<T>> col = c.Column(J);
						VectorOperations<Complex<T>>.SetToScalar(m, Complex<T>.Zero, col);
					}
				} else {
					for (J = 0; J < n; J++) {
						Array1D<Complex<T>> @temp1 = c.Column(J);
						ComplexVectorOperations<T>.MultiplyByScalarInPlace(m, beta, temp1);
					}
				}
				return;
			}

			if (notb) {
				if (nota) {
					// No transpose, no transpose

					for (J = 0; J < n; J++) {
						// Column J of C is built as a sum of columns of A, each weighted by entry
						// B(l,J).
						Array1D<Complex<T>> cCol = c.Column(J);
						Array1D<Complex<T>> bCol = b.Column(J);

						// First, compute C = beta*C.
						if (Equals(@beta, Complex<T>.Zero)) {
							// Scaling happens before accumulation. Beta one skips it entirely.
							VectorOperations<Complex<T>>.SetToScalar(m, Complex<T>.Zero, cCol);
						} else if (!Equals(@beta, Complex<T>.One)) {
							ComplexVectorOperations<T>.MultiplyByScalarInPlace(m, beta, cCol);
						}
						// Now, compute C = alpha*A*B+C.
						for (@l = 0; @l < k; @l++) {
							Array1D<Complex<T>> aCol = a.Column(@l);

							// Zero weights are skipped, which saves a full pass over m entries.
							if (!Equals(bCol[@l], Complex<T>.Zero)) {
								@temp = Operations<Complex<T>>.Multiply(alpha, bCol[@l]);
								ComplexVectorOperations<T>.Add(m, cCol, @temp, aCol);
							}
						}
					}
				} else if (conja) {
					// Conjugate transpose, no transpose

					for (J = 0; J < n; J++) {
						Array1D<Complex<T>> cCol = b.Column(J);
						Array1D<Complex<T>> cCol2 = c.Column(J);
						for (I = 0; I < m; I++) {
							Array1D<Complex<T>> aCol = a.Column(I);
							 @temp = Complex<T>.Zero;
							 @temp = Operations<Complex<T>>.Add(@temp,
								ComplexVectorOperations<T>.ConjugateDot(k, aCol, cCol));

							// Beta zero overwrites C(I,J) without reading it. Otherwise the result
							// is alpha*temp + beta*C(I,J). Example: alpha=2, temp=3, beta=0 gives
							// 6 whatever C held.
							if (Equals(@beta, Complex<T>.Zero)) {
								Array1D<Complex<T>> cCol1 = c.Column(J);
								cCol1[I] = Operations<Complex<T>>.Multiply(alpha, @temp);
							} else {
								cCol2[I] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(alpha, @temp),
									Operations<Complex<T>>.Multiply(beta, cCol2[I]));
							}

						}

					}
				} else {
					// Transpose, no transpose

					for (J = 0; J < n; J++) {
						// Same as the branch above but with the plain Dot, since A is only
						// transposed.
						Array1D<Complex<T>> cCol2 = b.Column(J);
						Array1D<Complex<T>> cCol3 = c.Column(J);
						for (I = 0; I < m; I++) {
							Array1D<Complex<T>> aCol1 = a.Column(I);
							@temp = Complex<T>.Zero;
							@temp = Operations<Complex<T>>.Add(@temp, ComplexVectorOperations<T>.Dot(k, aCol1, cCol2));

							if (Equals(@beta, Complex<T>.Zero)) {
								Array1D<Complex<T>> bCol = c.Column(J);
								bCol[I] = Operations<Complex<T>>.Multiply(alpha, @temp);
							} else {
								cCol3[I] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(alpha, @temp), Operations<Complex<T>>.Multiply(beta, cCol3[I]));
							}

						}

					}
				}
			} else if (nota) {
				if (conjb) {
					// No transpose, conjugate transpose

					for (J = 0; J < n; J++) {
						Array1D<Complex<T>> cCol1 = c.Column(J);
						// B is transposed, so the weights come from row J of B, that is B(J,l).
						// Each weight is combined with alpha through ConjugateMultiply before
						// scaling column l of A into column J of C.
						ArraySlice<Complex<T>> bl = b.Row(J);

						// First, compute C = beta*C.
						if (Equals(@beta, Complex<T>.Zero)) {
							VectorOperations<Complex<T>>.SetToScalar(m, Complex<T>.Zero, cCol1);
						} else if (!Equals(@beta, Complex<T>.One)) {
							ComplexVectorOperations<T>.MultiplyByScalarInPlace(m, beta, cCol1);
						}
						// Now, compute C = alpha*A*B+C.
						for (l = 0; l < k; l++) {
							if (!Equals(bl[l], Complex<T>.Zero)) {
								Array1D<Complex<T>> aCol = a.Column(l);
								 @temp = Operations<Complex<T>>.ConjugateMultiply(bl[l], alpha);
								 ComplexVectorOperations<T>.Add(m, cCol1, @temp, aCol);
							}
						}
					}
				} else {
					// No transpose, transpose

					for (J = 0; J < n; J++) {
						Array1D<Complex<T>> cCol3 = c.Column(J);
						// Same column build as above, with the weight B(J,l) multiplied by alpha
						// without conjugation.
						ArraySlice<Complex<T>> cRow = b.Row(J);

						// First, compute C = beta*C.
						if (Equals(@beta, Complex<T>.Zero)) {
							VectorOperations<Complex<T>>.SetToScalar(m, Complex<T>.Zero, cCol3);
						} else if (!Equals(@beta, Complex<T>.One)) {
							ComplexVectorOperations<T>.MultiplyByScalarInPlace(m, beta, cCol3);
						}
						// Now, compute C = alpha*A*B+C.
						for (l = 0; l < k; l++) {
							if (!Equals(cRow[l], Complex<T>.Zero)) {
								Array1D<Complex<T>> aCol = a.Column(l);
								@temp = Operations<Complex<T>>.Multiply(alpha, cRow[l]);
								 ComplexVectorOperations<T>.Add(m, cCol3, @temp, aCol);
							}
						}
					}
				}
			} else if (conja) {
				if (conjb) {
					// Conjugate transpose, conjugate transpose

					for (J = 0; J < n; J++) {
						ArraySlice<Complex<T>> row1 = b.Row(J);
						Array1D<Complex<T>> col1 = c.Column(J);

						for (I = 0; I < m; I++) {
							Array1D<Complex<T>> aCol2 = a.Column(I);
							@temp = Complex<T>.Zero;
							l = 0;
							while (l < k) {
								@temp = Operations<Complex<T>>.Add(@temp, Operations<Complex<T>>.ConjugateMultiply(aCol2[l],
									Complex<T>.Conjugate(row1[l])));
								l++;
							}

							if (Equals(@beta, Complex<T>.Zero)) {
								col1[I] = Operations<Complex<T>>.Multiply(alpha, @temp);
							} else {
								col1[I] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(alpha, @temp),
									Operations<Complex<T>>.Multiply(beta, col1[I]));
							}

						}

					}
				} else {
					// Conjugate transpose, transpose

					for (J = 0; J < n; J++) {
						ArraySlice<Complex<T>> row2 = b.Row(J);
						Array1D<Complex<T>> col2 = c.Column(J);

						for (I = 0; I < m; I++) {
							Array1D<Complex<T>> aCol2 = a.Column(I);
							@temp = Complex<T>.Zero;
							@temp = Operations<Complex<T>>.Add(@temp, ComplexVectorOperations<T>.ConjugateDot(k, aCol2, row2));

							if (Equals(@beta, Complex<T>.Zero)) {
								col2[I] = Operations<Complex<T>>.Multiply(alpha, @temp);
							} else {
								col2[I] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(alpha, @temp),
									Operations<Complex<T>>.Multiply(beta, col2[I]));
							}
						}

					}
				}
			} else {
				if (conjb) {
					// Transpose, conjugate transpose

					for (J = 0; J < n; J++) {
						// Only the B entries are conjugated here. The A entries enter through
						// plain Multiply.
						ArraySlice<Complex<T>> row3 = b.Row(J);
						Array1D<Complex<T>> col3 = c.Column(J);

						for (I = 0; I < m; I++) {
							Array1D<Complex<T>> aCol3 = a.Column(I);
							@temp = Complex<T>.Zero;
							l = 0;
							while (l < k) {
								@temp = Operations<Complex<T>>.Add(@temp, Operations<Complex<T>>.Multiply(aCol3[l],
									Complex<T>.Conjugate(row3[l])));
								l++;
							}

							if (Equals(@beta, Complex<T>.Zero)) {
								col3[I] = Operations<Complex<T>>.Multiply(alpha, @temp);
							} else {
								col3[I] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(alpha, @temp),
									Operations<Complex<T>>.Multiply(beta, col3[I]));
							}
						}

					}
				} else {
					// Transpose, transpose

					for (J = 0; J < n; J++) {
						ArraySlice<Complex<T>> row4 = b.Row(J);
						Array1D<Complex<T>> col4 = c.Column(J);

						for (I = 0; I < m; I++) {
							Array1D<Complex<T>> aCol4 = a.Column(I);
							@temp = Complex<T>.Zero;
							 @temp = Operations<Complex<T>>.Add(@temp, ComplexVectorOperations<T>.Dot(k, aCol4, row4));

							if (Equals(@beta, Complex<T>.Zero)) {
								col4[I] = Operations<Complex<T>>.Multiply(alpha, @temp);
							} else {
								col4[I] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(alpha, @temp),
									Operations<Complex<T>>.Multiply(beta, col4[I]));
							}
						}
					}
				}
			}
		}


		/// <summary>
		/// Computes y = alpha*op(A)*x + beta*y, with A stored m by n and op chosen by trans.
		/// </summary>
		public override void MultiplyAndAddInPlace(TransposeOperation trans,
			int m, int n, Complex<T> alpha, Array2D<Complex<T>> a, ArraySlice<Complex<T>> x, Complex<T> beta,
			ArraySlice<Complex<T>> y) 
		{
			Complex<T> @temp = Complex<T>.Zero;
			int info;
			int I;
			int J;
			int Ix;
			int Iy;
			int Jx;
			int Jy;
			int kx;
			int ky;
			int lenx;
			int leny;
			bool noconj;
			int lda = a.LeadingDimension;
			// The strides are read separately because positions in x and y are computed by hand
			// below.
			Array1D<Complex<T>> a1d_x = x.AsArray1D();
			int incX = x.Stride;
			Array1D<Complex<T>> a1d_y = y.AsArray1D();
			int incY = y.Stride;

			info = 0;
			// Zero strides are rejected. The info codes follow the argument order of the routine
			// named in the Xerbla call.
			if (((trans != TransposeOperation.NoTranspose) &&
				(trans != TransposeOperation.Transpose)) && (trans != TransposeOperation.ConjugateTranspose))
				info = 1;
			else if (m < 0)
				info = 2;
			else if (n < 0)
				info = 3;
			else if (lda < Math.Max(1, m))
				info = 6;
			else if (incX == 0)
				info = 8;
			else if (incY == 0)
				info = 11;
			if (info != 0) {
				ManagedLapack.Xerbla("CGEMV ", info);
				return;
			}
			// When alpha is zero but beta is not one, execution continues so that y is still
			// scaled.
			if ((m == 0) || (n == 0) || ((Equals(@alpha, Complex<T>.Zero) && Equals(@beta, Complex<T>.One))))
				return;
			// noconj is true only for Transpose. ConjugateTranspose takes the conjugated products.
			noconj = trans == TransposeOperation.Transpose;

			// Example: m=3, n=5 with NoTranspose gives x 5 entries and y 3. Any transposed form
			// swaps these.
			if (trans == TransposeOperation.NoTranspose) {
				lenx = n;
				leny = m;
			} else {
				lenx = m;
				leny = n;
			}
			// kx and ky are 1-based start positions. Example: lenx=4, incX=-2 gives kx=7, so the
			// zero-based positions visited are 6, 4, 2, 0.
			if (incX > 0)
				kx = 1;
			else
				kx = 1 - (lenx - 1) * incX;
			if (incY > 0)
				ky = 1;
			else
				ky = 1 - (leny - 1) * incY;

			// y is scaled before anything is added, so the alpha-zero return below still leaves
			// beta*y in place.
			if (!Equals(@beta, Complex<T>.One)) {
				// Unit stride uses the vector helpers on y directly. Other strides step by hand
				// from ky-1.
				if (incY == 1) {
					if (Equals(@beta, Complex<T>.Zero)) {
						VectorOperations<Complex<T>>.SetToScalar(leny, Complex<T>.Zero, y);
					} else {
						ComplexVectorOperations<T>.MultiplyByScalarInPlace(leny, beta, y);
					}
				} else {
					Iy = ky - 1;
					if (Equals(@beta, Complex<T>.Zero)) {
						for (I = 0; I < leny; I++) {
							a1d_y[Iy] = Complex<T>.Zero;
							Iy += incY;
						}
					} else {
						for (I = 0; I < leny; I++) {
							a1d_y[Iy] = Operations<Complex<T>>.Multiply(beta, a1d_y[Iy]);
							Iy += incY;
						}
					}
				}
			}
			if (Equals(@alpha, Complex<T>.Zero))
				return;
			if (trans == TransposeOperation.NoTranspose) {
				// Y = alpha*A*X+Y
				Jx = kx - 1;
				// With incY equal to one the accumulation into y goes through the vector Add.
				// Otherwise it steps through y by hand.
				if (incY == 1) {
					J = 0;
					while (J < n) {
						Array1D<Complex<T>> acol = a.Column(J);
						if (!Equals(a1d_x[Jx], Complex<T>.Zero)) {
							@temp = Operations<Complex<T>>.Multiply(alpha, a1d_x[Jx]);
							ComplexVectorOperations<T>.Add(m, y, @temp, acol);
						}
						Jx = Jx + incX;
						J++;
					}
				} else {
					J = 0;
					while (J < n) {
						Array1D<Complex<T>> acol1 = a.Column(J);
						if (!Equals(a1d_x[Jx], Complex<T>.Zero)) {
							@temp = Operations<Complex<T>>.Multiply(alpha, a1d_x[Jx]);
							Iy = ky - 1;
							I = 0;
							while (I < m) {
								a1d_y[Iy] = Operations<Complex<T>>.Add(a1d_y[Iy],
									Operations<Complex<T>>.Multiply(@temp, acol1[I]));
								Iy = Iy + incY;
								I++;
							}
						}
						Jx = Jx + incX;
						J++;
					}
				}
			}
			// Y = alpha*A**T*X+Y or Y = alpha*A**H*X+Y

			else {
				// Each y(J) gains alpha times the product of column J of A with x over m entries.
				Jy = ky - 1;
				// With unit incX the Dot helpers take x directly. Otherwise x is walked from kx-1
				// by its stride.
				if (incX == 1) {
					J = 0;
					while (J < n) {
						Array1D<Complex<T>> aCol2 = a.Column(J);
						@temp = Complex<T>.Zero;
						if (noconj) {
							@temp = Operations<Complex<T>>.Add(@temp, ComplexVectorOperations<T>.Dot(m, aCol2, x));
						} else {
							@temp = Operations<Complex<T>>.Add(@temp, ComplexVectorOperations<T>.ConjugateDot(m, aCol2, x));
						}
						a1d_y[Jy] = Operations<Complex<T>>.Add(a1d_y[Jy],
							Operations<Complex<T>>.Multiply(alpha, @temp));
						Jy = Jy + incY;
						J++;
					}
				} else {
					J = 0;
					while (J < n) {
						Array1D<Complex<T>> aCol3 = a.Column(J);
						@temp = Complex<T>.Zero;
						Ix = kx - 1;
						if (noconj) {
							I = 0;
							while (I < m) {
								@temp = Operations<Complex<T>>.Add(@temp,
									Operations<Complex<T>>.Multiply(aCol3[I], a1d_x[Ix]));
								Ix = Ix + incX;
								I++;
							}
						} else {
							I = 0;
							while (I < m) {
								@temp = Operations<Complex<T>>.Add(@temp,
									Operations<Complex<T>>.ConjugateMultiply(aCol3[I], a1d_x[Ix]));
								Ix = Ix + incX;
								I++;
							}
						}
						a1d_y[Jy] = Operations<Complex<T>>.Add(a1d_y[Jy],
							Operations<Complex<T>>.Multiply(alpha, @temp));
						Jy = Jy + incY;
						J++;
					}
				}
			}
		}


		/// <summary>
		/// Adds a rank-one term built from x (m entries) and y (n entries) to the m by n matrix A
		/// in place, under the CGERC tag.
		/// </summary>
		public override void ConjugateRankUpdate(int m, int n, Complex<T> alpha, ArraySlice<Complex<T>> x,
			ArraySlice<Complex<T>> y, Array2D<Complex<T>> a) {
			Complex<T> @temp = Complex<T>.Zero;
			int info;
			int I;
			int J;
			int Ix;
			int Jy;
			int kx;
			Array1D<Complex<T>> a1d_x = x.AsArray1D();
			int incX = x.Stride;
			Array1D<Complex<T>> a1d_y = y.AsArray1D();
			int incY = y.Stride;
			int lda = a.LeadingDimension;

			info = 0;
			if (m < 0)
				info = 1;
			else if (n < 0)
				info = 2;
			else if (incX == 0)
				info = 5;
			else if (incY == 0)
				info = 7;
			else if (lda < Math.Max(1, m))
				info = 9;
			if (info != 0) {
				ManagedLapack.Xerbla("CGERC ", info);
				return;
			}
			// A zero alpha adds nothing, so A is returned unchanged.
			if ((m == 0) || (n == 0) || Equals(@alpha, Complex<T>.Zero))
				return;
			// Jy is zero-based. The form 1 - (n-1)*incY - 1 is the 1-based start minus one.
			// Example: n=3, incY=-1 gives Jy=2, then 1 and 0.
			if (incY > 0)
				Jy = 0;
			else
				Jy = 1 - (n - 1) * incY - 1;

			// For each column J, a factor is formed from y(J) and alpha with ConjugateMultiply,
			// and that factor times x is added to column J. A zero y(J) skips the column.
			if (incX == 1) {
				for (J = 0; J < n; J++) {
					Array1D<Complex<T>> aCol = a.Column(J);
					if (!Equals(a1d_y[Jy], Complex<T>.Zero)) {
						@temp = Operations<Complex<T>>.ConjugateMultiply(a1d_y[Jy], @alpha);
						ComplexVectorOperations<T>.Add(m, aCol, @temp, x);
					}
					Jy = Jy + incY;
				}
			} else {
				// kx is the 1-based start in x, computed as in the matrix-vector product, so a
				// negative incX begins at the last entry.
				if (incX > 0)
					kx = 1;
				else
					kx = 1 - (m - 1) * incX;
				J = 0;
				while (J < n) {
					Array1D<Complex<T>> aCol1 = a.Column(J);
					if (!Equals(a1d_y[Jy], Complex<T>.Zero)) {
						@temp = Operations<Complex<T>>.ConjugateMultiply(a1d_y[Jy], @alpha);
						Ix = kx - 1;

						for (I = 0; I < m; I++) {
							aCol1[I] = Operations<Complex<T>>.Add(aCol1[I], Operations<Complex<T>>.Multiply(a1d_x[Ix], @temp));
							Ix = Ix + incX;
						}
					}
					Jy = Jy + incY;
					J++;
				}
			}
		}

		/// <summary>
		/// Same rank-one update as ConjugateRankUpdate, except the factor is alpha*y(J) with plain
		/// Multiply, under the CGERU tag.
		/// </summary>
		public override void RankUpdate(int m, int n, Complex<T> alpha, ArraySlice<Complex<T>> x, ArraySlice<Complex<T>> y,
			Array2D<Complex<T>> a) {
			Complex<T> @temp = Complex<T>.Zero;
			int info;
			int I;
			int J;
			int Ix;
			int Jy;
			int kx;
			Array1D<Complex<T>> a1d_x = x.AsArray1D();
			int incX = x.Stride;
			Array1D<Complex<T>> a1d_y = y.AsArray1D();
			int incY = y.Stride;
			int lda = a.LeadingDimension;

			info = 0;
			if (m < 0)
				info = 1;
			else if (n < 0)
				info = 2;
			else if (incX == 0)
				info = 5;
			else if (incY == 0)
				info = 7;
			else if (lda < Math.Max(1, m))
				info = 9;
			if (info != 0) {
				ManagedLapack.Xerbla("CGERU ", info);
				return;
			}
			if ((m == 0) || (n == 0) || Equals(@alpha, Complex<T>.Zero))
				return;
			if (incY > 0)
				Jy = 0;
			else
				Jy = 1 - (n - 1) * incY - 1;

			// Unit incX lets the vector Add take x directly. Other strides walk x by hand from
			// kx-1.
			if (incX == 1) {
				for (J = 0; J < n; J++) {
					Array1D<Complex<T>> aCol = a.Column(J);
					if (!Equals(a1d_y[Jy], Complex<T>.Zero)) {
						@temp = Operations<Complex<T>>.Multiply(@alpha, a1d_y[Jy]);
						ComplexVectorOperations<T>.Add(m, aCol, @temp, x);
					}
					Jy = Jy + incY;
				}
			} else {
				if (incX > 0)
					kx = 1;
				else
					kx = 1 - (m - 1) * incX;
				J = 0;
				while (J < n) {
					Array1D<Complex<T>> aCol1 = a.Column(J);
					if (!Equals(a1d_y[Jy], Complex<T>.Zero)) {
						@temp = Operations<Complex<T>>.Multiply(@alpha, a1d_y[Jy]);
						Ix = kx - 1;

						// Each entry of column J gains x(I) times the factor, where x(I) is read
						// at Ix and Ix advances by incX.
						for (I = 0; I < m; I++) {
							aCol1[I] = Operations<Complex<T>>.Add(aCol1[I],
								Operations<Complex<T>>.Multiply(a1d_x[Ix], @temp));
							Ix = Ix + incX;
						}
					}
					Jy = Jy + incY;
					J++;
				}
			}
		}
	}
}
