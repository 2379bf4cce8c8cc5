/*
 * Applies the symmetric rank-two update A := alpha*x*y' + alpha*y*x' + A in place, where the uplo
 * triangle of the n-by-n A is packed column by column in ap. kk tracks the one-based start of each
 * packed column as the columns are visited in order. A column is skipped when x[j] and y[j] are
 * both zero. Unit-stride and general-stride loops are separate, and the general loops run whenever
 * either stride is not one.
 */
using Extreme.Mathematics;
using Extreme.Collections;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    public partial class GenericLinearAlgebraOperations<T>
    {
        public void PackedSymmetricRankUpdate(MatrixTriangle uplo, int n, T alpha, ArraySlice<T> x, ArraySlice<T> y,
			Array1D<T> ap) {
			T temp1 = Operations<T>.Zero;
			T temp2 = Operations<T>.Zero;

			int i = 0;
			int info = 0;
			int ix = 0;
			int iy = 0;
			int j = 0;
			int jx = 0;
			int jy = 0;
			int k = 0;
			int kk = 0;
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
			// A failure reports its code through Xerbla, and the method returns with ap unchanged.
			if (uplo!=MatrixTriangle.Upper && uplo!=MatrixTriangle.Lower) {
				info = 1;
			} else if (n<0) {
				info = 2;
			} else if (incx==0) {
				info = 5;
			} else if (incy==0) {
				info = 7;
			}
			if (info!=0) {
				// xerbla
				ManagedLapack.Xerbla(Resources.LapackMessages.GetString(530),info);
				return;
			}

			//
			//     Quick return if possible.
			//

			if ((n==0) || (Operations<T>.EqualTo(alpha,Operations<T>.Zero))) {
				// With n or alpha zero, the update adds nothing.
				return;
			}

			//
			//     Set up the start points in X and Y if the increments are not both
			//     unity.
			//

			if ((incx!=1) || (incy!=1)) {
				if (incx>0) {
					kx = 1;
				} else {
					kx = 1-((n-1)*incx);
				}
				if (incy>0) {
					ky = 1;
				} else {
					ky = 1-((n-1)*incy);
				}
				jx = kx-1;
				jy = ky-1;
			}

			//
			//     Start the operations. In this version the elements of the array AP
			//     are accessed sequentially with one pass through AP.
			//

			kk = 1;
			// kk is one-based, so k = kk-1 is the zero-based index. In upper storage column j
			// holds rows 0..j, and kk advances by j+1.
			if (uplo==MatrixTriangle.Upper) {
				//
				//        Form  A  when upper triangle is stored in AP.
				//

				if (incx==1 && incy==1) {
					//DO
					for (j = 0; j<n; j++) {
						if (!(Operations<T>.EqualTo(xArray[j],Operations<T>.Zero)) ||
							!(Operations<T>.EqualTo(yArray[j],Operations<T>.Zero))) {
							temp1 = Operations<T>.Multiply(alpha,yArray[j]);
							temp2 = Operations<T>.Multiply(alpha,xArray[j]);
							k = kk-1;
							//DO
							for (i = 0; i<=j; i++) {
								// Entry (i,j) receives x[i]*alpha*y[j] + y[i]*alpha*x[j], which is
								// symmetric in i and j, so updating one triangle is enough.
								ap[k] = Operations<T>.Add(Operations<T>.Add(ap[k],
									Operations<T>.Multiply(xArray[i],temp1)),Operations<T>.Multiply(
									yArray[i],temp2));
								k++;
							}
						}
						kk = kk+(j+1);
					}
				} else {
					//DO
					for (j = 0; j<n; j++) {
						if (!(Operations<T>.EqualTo(xArray[jx],Operations<T>.Zero)) ||
							!(Operations<T>.EqualTo(yArray[jy],Operations<T>.Zero))) {
							temp1 = Operations<T>.Multiply(alpha,yArray[jy]);
							temp2 = Operations<T>.Multiply(alpha,xArray[jx]);
							// Upper columns begin at row 0, so both walks restart at the first
							// logical element.
							ix = kx-1;
							iy = ky-1;
							//DO
							for (k = kk-1; k<kk+j; k++) {
								ap[k] = Operations<T>.Add(Operations<T>.Add(ap[k],
									Operations<T>.Multiply(xArray[ix],temp1)),Operations<T>.Multiply(
									yArray[iy],temp2));
								ix = ix+incx;
								iy = iy+incy;
							}
						}
						jx = jx+incx;
						jy = jy+incy;
						kk = kk+(j+1);
					}
				}
			} else {
				//
				//        Form  A  when lower triangle is stored in AP.
				//

				if (incx==1 && incy==1) {
					//DO
					for (j = 0; j<n; j++) {
						if (!(Operations<T>.EqualTo(xArray[j],Operations<T>.Zero)) ||
							!(Operations<T>.EqualTo(yArray[j],Operations<T>.Zero))) {
							temp1 = Operations<T>.Multiply(alpha,yArray[j]);
							temp2 = Operations<T>.Multiply(alpha,xArray[j]);
							k = kk-1;
							//DO
							for (i = j; i<n; i++) {
								ap[k] = Operations<T>.Add(Operations<T>.Add(ap[k],
									Operations<T>.Multiply(xArray[i],temp1)),Operations<T>.Multiply(
									yArray[i],temp2));
								k++;
							}
						}
						kk = kk+(n-j);
					}
				} else {
					//DO
					for (j = 0; j<n; j++) {
						if (!(Operations<T>.EqualTo(xArray[jx],Operations<T>.Zero)) ||
							!(Operations<T>.EqualTo(yArray[jy],Operations<T>.Zero))) {
							temp1 = Operations<T>.Multiply(alpha,yArray[jy]);
							temp2 = Operations<T>.Multiply(alpha,xArray[jx]);
							// Lower columns begin at the diagonal, so the walks start at element j
							// and cover rows j..n-1. These match the n-j packed entries k =
							// kk-1..kk+n-j-2.
							ix = jx;
							iy = jy;
							//DO
							for (k = kk-1; k<=kk+n-j-2; k++) {
								ap[k] = Operations<T>.Add(Operations<T>.Add(ap[k],
									Operations<T>.Multiply(xArray[ix],temp1)),Operations<T>.Multiply(
									yArray[iy],temp2));
								ix = ix+incx;
								iy = iy+incy;
							}
						}
						jx = jx+incx;
						jy = jy+incy;
						kk = kk+(n-j);
					}
				}
			}
        }





    }
}
