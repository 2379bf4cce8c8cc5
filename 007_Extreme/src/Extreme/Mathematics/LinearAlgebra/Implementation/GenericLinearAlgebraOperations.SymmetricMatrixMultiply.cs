/*
 * Computes C := alpha*A*B + beta*C when side is Left, or C := alpha*B*A + beta*C when side is
 * Right. B and C are m-by-n, and only the uplo triangle of the symmetric A is read. Arguments are
 * first checked against the leading dimensions, and alpha zero reduces the work to scaling C. The
 * left case orders its row walk so that each row of C is initialised before other rows add into
 * it. The right case builds each column of C from columns of B.
 */
using System;
using Extreme.Mathematics;
using Extreme.Collections;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    public partial class GenericLinearAlgebraOperations<T>
    {
        public override void SymmetricMultiplyAndAddInPlace(MatrixOperationSide side, MatrixTriangle uplo, int m, int n, T alpha,
			Array2D<T> a, Array2D<T> b, T beta, Array2D<T> c) {
			T temp1 = Operations<T>.Zero;
			T temp2 = Operations<T>.Zero;

			int i = 0;
			int info = 0;
			int j = 0;
			int k = 0;
			int nRowsA = 0;
			bool upper = false;

			//
			//       Test the input parameters.
			//

			int lda = a.LeadingDimension;
			int ldb = b.LeadingDimension;
			int ldc = c.LeadingDimension;

			// A is m-by-m for the left side and n-by-n for the right side, which sets the minimum
			// lda.
			if (side==MatrixOperationSide.Left) {
				nRowsA = m;
			} else {
				nRowsA = n;
			}
			upper = uplo==MatrixTriangle.Upper;

			info = 0;
			if ((side!=MatrixOperationSide.Left && side!=MatrixOperationSide.Right)) {
				info = 1;
			} else if ((!upper && uplo!=MatrixTriangle.Lower)) {
				info = 2;
			} else if (m<0) {
				info = 3;
			} else if (n<0) {
				info = 4;
			} else if (lda<System.Math.Max(1,nRowsA)) {
				info = 7;
			} else if (ldb<System.Math.Max(1,m)) {
				info = 9;
			} else if (ldc<System.Math.Max(1,m)) {
				info = 12;
			}
			// A failure reports its code through Xerbla, and the method returns with C unchanged.
			if (info!=0) {
				// xerbla
				ManagedLapack.Xerbla(Resources.LapackMessages.GetString(543),info);
				return;
			}

			//
			//       Quick return if possible.
			//

			if ((m==0) || (n==0) || ((Operations<T>.EqualTo(alpha,Operations<T>.Zero)) &&
				(Operations<T>.EqualTo(beta,Operations<T>.One)))) {
				return;
			}

			//
			//       And when  alpha .eq. zero.
			//

			if (Operations<T>.EqualTo(alpha,Operations<T>.Zero)) {
				// With alpha zero, C becomes beta*C column by column; a zero beta writes zeros
				// instead of multiplying.
				if (Operations<T>.EqualTo(beta,Operations<T>.Zero)) {
					//DO
					for (j = 0; j<n; j++) {
						Vector.SetToScalar(m,Operations<T>.Zero,
							c.Column(j));
						i = m;
					}
				} else {
					//DO
					for (j = 0; j<n; j++) {
						Vector.Scale(m,beta,
							c.Column(j));
						i = m;
					}
				}
				return;
			}

			//
			//       Start the operations.
			//

			if (side==MatrixOperationSide.Left) {
				//
				//       Form  C := alpha*A*B + beta*C.
				//
				if (upper) {
					//DO
					for (j = 0; j<n; j++) {
						//DO
						for (i = 0; i<m; i++) {
							// Ascending i is required. Row i of column j gets its beta scaling
							// here, rows k<i (already scaled) receive temp1*A(k,i) from the stored
							// upper column, and temp2 collects the mirrored row part.
							temp1 = Operations<T>.Multiply(alpha,b[i,j]);
							temp2 = Operations<T>.Zero;
							//DO
							for (k = 0; k<i; k++) {
								c[k,j] = Operations<T>.Add(c[k,j],Operations<T>.Multiply(
									temp1,a[k,i]));
								temp2 = Operations<T>.Add(temp2,Operations<T>.Multiply(b[k,j],
									a[k,i]));
							}
							// A zero beta overwrites C without reading it, so earlier non-finite
							// values do not leak in.
							if (Operations<T>.EqualTo(beta,Operations<T>.Zero)) {
								c[i,j] = Operations<T>.Add(Operations<T>.Multiply(temp1,a[i,i])
									,Operations<T>.Multiply(alpha,temp2));
							} else {
								c[i,j] = Operations<T>.Add(Operations<T>.Add(Operations<T>.Multiply(
									beta,c[i,j]),Operations<T>.Multiply(temp1,a[i,i])),
									Operations<T>.Multiply(alpha,temp2));
							}
						}
					}
				} else {
					//DO
					for (j = 0; j<n; j++) {
						//DO
						for (i = m; i>=1; i--) {
							// The lower triangle holds column i below the diagonal, so rows run
							// from m down to 1. This keeps the rows that i adds into already
							// initialised. Indices here are one-based and shifted by one.
							temp1 = Operations<T>.Multiply(alpha,b[i-1,j]);
							temp2 = Operations<T>.Zero;
							//DO
							for (k = i+1; k<=m; k++) {
								c[k-1,j] = Operations<T>.Add(c[k-1,j],Operations<T>.Multiply(
									temp1,a[k-1,i-1]));
								temp2 = Operations<T>.Add(temp2,Operations<T>.Multiply(
									b[k-1,j],a[k-1,i-1]));
							}
							if (Operations<T>.EqualTo(beta,Operations<T>.Zero)) {
								c[i-1,j] = Operations<T>.Add(Operations<T>.Multiply(temp1,a[i-1,
									i-1]),Operations<T>.Multiply(alpha,temp2));
							} else {
								c[i-1,j] = Operations<T>.Add(Operations<T>.Add(Operations<T>.Multiply(
									beta,c[i-1,j]),Operations<T>.Multiply(temp1,a[i-1,i-1])),
									Operations<T>.Multiply(alpha,temp2));
							}
						}
					}
				}
			} else {
				//
				//       Form  C := alpha*B*A + beta*C.
				//

				//DO
				for (j = 0; j<n; j++) {
					// Column j of C starts as beta*C(:,j) + alpha*A(j,j)*B(:,j), then gains
					// alpha*A(k,j)*B(:,k) for every k other than j.
					temp1 = Operations<T>.Multiply(alpha,a[j,j]);
					if (Operations<T>.EqualTo(beta,Operations<T>.Zero)) {
						//DO
						for (i = 0; i<m; i++) {
							c[i,j] = Operations<T>.Multiply(temp1,b[i,j]);
						}
					} else {
						//DO
						for (i = 0; i<m; i++) {
							c[i,j] = Operations<T>.Add(Operations<T>.Multiply(beta,c[i,j]),
								Operations<T>.Multiply(temp1,b[i,j]));
						}
					}
					for (k = 0; k<j; k++) {
						// For k<j, A(k,j) lies above the diagonal, so lower storage reads its
						// mirror a[j,k]. The loop from j+1 reverses this.
						if (upper) {
							temp1 = Operations<T>.Multiply(alpha,a[k,j]);
						} else {
							temp1 = Operations<T>.Multiply(alpha,a[j,k]);
						}
						Vector.AddScaled(m,c.Column(j),temp1,b.Column(k)
							);
						i = m;
					}
					for (k = j+1; k<n; k++) {
						if (upper) {
							temp1 = Operations<T>.Multiply(alpha,a[j,k]);
						} else {
							temp1 = Operations<T>.Multiply(alpha,a[k,j]);
						}
						Vector.AddScaled(m,c.Column(j),temp1,b.Column(k)
							);
						i = m;
					}
				}
			}
        }




    }
}
