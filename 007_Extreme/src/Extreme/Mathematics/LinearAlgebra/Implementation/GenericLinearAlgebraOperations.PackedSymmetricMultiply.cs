/*
 * Computes y := alpha*A*x + beta*y for an n-by-n symmetric A whose uplo triangle is packed column
 * by column in ap, with x and y given as strided slices. After the argument checks and quick
 * returns, y is scaled by beta. Each packed column is then read once, and its off-diagonal entries
 * serve both as column entries of A and, by symmetry, as row entries. Unit-stride and
 * general-stride loops are separate.
 */
using Extreme.Mathematics;
using Extreme.Collections;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    public partial class GenericLinearAlgebraOperations<T>
    {
        public void PackedSymmetricMultiplyAndAddInPlace(MatrixTriangle uplo, int n, T alpha, Array1D<T> ap,
			ArraySlice<T> x, T beta, ArraySlice<T> y) {
			T temp1 = Operations<T>.Zero;
			T temp2 = Operations<T>.Zero;

			int i = 0;
			int info = 0;
			int k = 0;
			int kk = 0;
			int ix = 0;
			int iy = 0;
			int j = 0;
			int jx = 0;
			int jy = 0;
			int kx = 0;
			int ky = 0;

			Array1D<T> xArray = x.AsArray1D();
			int incx = x.Stride;
			Array1D<T> yArray = y.AsArray1D();
			int incy = y.Stride;

			//
			//     Test the input parameters.
			//

			info = 0;
			// Each failure sets its own code for Xerbla, and the method returns with y untouched.
			if (uplo!=MatrixTriangle.Upper && uplo!=MatrixTriangle.Lower) {
				info = 1;
			} else if (n<0) {
				info = 2;
			} else if (incx==0) {
				info = 6;
			} else if (incy==0) {
				info = 9;
			}
			if (info!=0) {
				// xerbla
				ManagedLapack.Xerbla(Resources.LapackMessages.GetString(504),info);
				return;
			}

			//
			//     Quick return if possible.
			//

			if ((n==0) || ((Operations<T>.EqualTo(alpha,Operations<T>.Zero)) &&
				(Operations<T>.EqualTo(beta,Operations<T>.One)))) {
				// With n zero, or with alpha zero and beta one, y would come out unchanged.
				return;
			}

			//
			//     Set up the start points in  X  and  Y.
			//

			if (incx>0) {
				kx = 1;
			} else {
				// A negative stride puts the first logical element at the far end. kx is
				// one-based, so n=3 and incx=-2 give kx=5, and the loops read indices 4, 2, 0.
				kx = 1-((n-1)*incx);
			}
			if (incy>0) {
				ky = 1;
			} else {
				ky = 1-((n-1)*incy);
			}

			//
			//     Start the operations. In this version the elements of the array AP
			//     are accessed sequentially with one pass through AP.
			//
			//     First form  y := beta*y.
			//

			if (!Operations<T>.EqualTo(beta,Operations<T>.One)) {
				if (incy==1) {
					// A zero beta stores zeros instead of multiplying, so earlier contents of y,
					// including non-finite values, are discarded.
					if (Operations<T>.EqualTo(beta,Operations<T>.Zero)) {
						Vector.SetToScalar(n,Operations<T>.Zero,
							y);
						i = n;
					} else {
						Vector.Scale(n,beta,y);
						i = n;
					}
				} else {
					iy = ky-1;
					if (Operations<T>.EqualTo(beta,Operations<T>.Zero)) {
						//DO
						for (i = 0; i<n; i++) {
							yArray[iy] = Operations<T>.Zero;
							iy = iy+incy;
						}
					} else {
						//DO
						for (i = 0; i<n; i++) {
							yArray[iy] = Operations<T>.Multiply(beta,yArray[iy]);
							iy = iy+incy;
						}
					}
				}
			}
			if (Operations<T>.EqualTo(alpha,Operations<T>.Zero)) {
				return;
			}
			// kk is the zero-based start of packed column j in ap.
			kk = 0;
			// Upper packing stores column j as rows 0..j, so the diagonal is at kk+j and kk grows
			// by j+1. For n=3 the columns start at 0, 1 and 3.
			if (uplo==MatrixTriangle.Upper) {
				//
				//        Form  y  when AP contains the upper triangle.
				//

				if ((incx==1) && (incy==1)) {
					//DO
					for (j = 0; j<n; j++) {
						temp1 = Operations<T>.Multiply(alpha,xArray[j]);
						temp2 = Operations<T>.Zero;
						k = kk;
						//DO
						for (i = 0; i<j; i++) {
							// A(i,j) is used twice: as part of column j it adds temp1*A(i,j) to
							// y[i], and as its mirror A(j,i) it feeds temp2, which is row j's dot
							// product with x above the diagonal.
							yArray[i] = Operations<T>.Add(yArray[i],Operations<T>.Multiply(temp1,
								ap[k]));
							temp2 = Operations<T>.Add(temp2,Operations<T>.Multiply(ap[k],xArray[i]));
							k++;
						}
						yArray[j] = Operations<T>.Add(Operations<T>.Add(yArray[j],Operations<T>.Multiply(
							temp1,ap[kk+j])),Operations<T>.Multiply(alpha,temp2));
						kk = kk+(j+1);
					}
				} else {
					jx = kx-1;
					jy = ky-1;
					//DO
					for (j = 0; j<n; j++) {
						temp1 = Operations<T>.Multiply(alpha,xArray[jx]);
						temp2 = Operations<T>.Zero;
						// Column j covers rows 0..j-1, so the x and y walks restart at the first
						// logical element for every column.
						ix = kx-1;
						iy = ky-1;
						k = kk;
						//DO
						for (i = 0; i<j; i++) {
							yArray[iy] = Operations<T>.Add(yArray[iy],Operations<T>.Multiply(temp1,
								ap[k]));
							temp2 = Operations<T>.Add(temp2,Operations<T>.Multiply(ap[k],xArray[ix]));
							ix = ix+incx;
							iy = iy+incy;
							k++;
						}
						yArray[jy] = Operations<T>.Add(Operations<T>.Add(yArray[jy],Operations<T>.Multiply(
							temp1,ap[kk+j])),Operations<T>.Multiply(alpha,temp2));
						jx = jx+incx;
						jy = jy+incy;
						kk = kk+(j+1);
					}
				}
			} else {
				//
				//        Form  y  when AP contains the lower triangle.
				//

				if ((incx==1) && (incy==1)) {
					//DO
					for (j = 0; j<n; j++) {
						temp1 = Operations<T>.Multiply(alpha,xArray[j]);
						temp2 = Operations<T>.Zero;
						// Lower packing stores column j as rows j..n-1 with the diagonal first at
						// kk, so kk grows by n-j. For n=3 the columns start at 0, 3 and 5.
						yArray[j] = Operations<T>.Add(yArray[j],Operations<T>.Multiply(temp1,ap[
							kk]));
						k = kk+1;
						//DO
						for (i = j+1; i<n; i++) {
							yArray[i] = Operations<T>.Add(yArray[i],Operations<T>.Multiply(
								temp1,ap[k]));
							temp2 = Operations<T>.Add(temp2,Operations<T>.Multiply(ap[k],xArray[i]));
							k++;
						}
						yArray[j] = Operations<T>.Add(yArray[j],Operations<T>.Multiply(alpha,
							temp2));
						kk = kk+(n-j);
					}
				} else {
					jx = kx-1;
					jy = ky-1;
					//DO
					for (j = 0; j<n; j++) {
						temp1 = Operations<T>.Multiply(alpha,xArray[jx]);
						temp2 = Operations<T>.Zero;
						yArray[jy] = Operations<T>.Add(yArray[jy],Operations<T>.Multiply(temp1,
							ap[kk]));
						// The walk starts at element j and steps before each use, so it reaches
						// rows j+1..n-1. The loop bound only counts the n-j-1 off-diagonal
						// entries.
						ix = jx;
						iy = jy;
						k = kk+1;
						//DO
						for (i = kk+1; i<kk+n-j; i++) {
							ix = ix+incx;
							iy = iy+incy;
							yArray[iy] = Operations<T>.Add(yArray[iy],Operations<T>.Multiply(
								temp1,ap[k]));
							temp2 = Operations<T>.Add(temp2,Operations<T>.Multiply(ap[k],xArray[
								ix]));
							k++;
						}
						yArray[jy] = Operations<T>.Add(yArray[jy],Operations<T>.Multiply(alpha,
							temp2));
						jx = jx+incx;
						jy = jy+incy;
						kk = kk+(n-j);
					}
				}
			}
        }



    }
}
