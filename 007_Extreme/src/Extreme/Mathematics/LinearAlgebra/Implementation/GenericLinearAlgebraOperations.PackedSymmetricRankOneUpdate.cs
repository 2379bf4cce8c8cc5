using Extreme.Mathematics;
using Extreme.Collections;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    public partial class GenericLinearAlgebraOperations<T>
    {
        /// <summary>
        /// Computes the rank-one update A := alpha*x*x' + A on a packed symmetric matrix. Only the
        /// triangle named by uplo is updated.
        /// </summary>
        public void PackedSymmetricRankUpdate(MatrixTriangle uplo, int n, T alpha, ArraySlice<T> x, Array1D<T> ap) {
			T temp = Operations<T>.Zero;

			int i = 0;
			int info = 0;
			int ix = 0;
			int j = 0;
			int jx = 0;
			int k = 0;
			int kk = 0;
			int kx = 0;

			Array1D<T> xArray = x.AsArray1D();
			int incx = x.Stride;

			//
			//     Test the input parameters.
			//

			info = 0;
			if (uplo!=MatrixTriangle.Upper && uplo!=MatrixTriangle.Lower) {
				info = 1;
			} else if (n<0) {
				info = 2;
			} else if (incx==0) {
				info = 5;
			}
			if (info!=0) {
				// xerbla
				ManagedLapack.Xerbla(Resources.LapackMessages.GetString(517),info);
				return;
			}

			//
			//     Quick return if possible.
			//

			if ((n==0) || (Operations<T>.EqualTo(alpha,Operations<T>.Zero))) {
				return;
			}

			//
			//     Set the start point in X if the increment is not unity.
			//

			if (incx<=0) {
				kx = 1-((n-1)*incx);
			} else if (incx!=1) {
				kx = 1;
			}

			//
			//     Start the operations. In this version the elements of the array AP
			//     are accessed sequentially with one pass through AP.
			//

			kk = 1;
			if (uplo==MatrixTriangle.Upper) {
				//
				//        Form  A  when upper triangle is stored in AP.
				//

				if (incx==1) {
					//DO
					for (j = 0; j<n; j++) {
						// A zero x[j] adds nothing to column j, so the whole column is skipped.
						if (!(Operations<T>.EqualTo(xArray[j],Operations<T>.Zero))) {
							temp = Operations<T>.Multiply(alpha,xArray[j]);
							k = kk-1;
							//DO
							for (i = 0; i<=j; i++) {
								ap[k] = Operations<T>.Add(ap[k],Operations<T>.Multiply(
									xArray[i],temp));
								k++;
							}
						}
						kk = kk+(j+1);
					}
				} else {
					jx = kx-1;
					//DO
					for (j = 0; j<n; j++) {
						if (!(Operations<T>.EqualTo(xArray[jx],Operations<T>.Zero))) {
							temp = Operations<T>.Multiply(alpha,xArray[jx]);
							ix = kx-1;
							k = kk-1;
							//DO
							for (k = kk-1; k<kk+j; k++) {
								ap[k] = Operations<T>.Add(ap[k],Operations<T>.Multiply(
									xArray[ix],temp));
								ix = ix+incx;
							}
						}
						jx = jx+incx;
						kk = kk+(j+1);
					}
				}
			} else {
				//
				//        Form  A  when lower triangle is stored in AP.
				//

				if (incx==1) {
					//DO
					for (j = 0; j<n; j++) {
						if (!(Operations<T>.EqualTo(xArray[j],Operations<T>.Zero))) {
							temp = Operations<T>.Multiply(alpha,xArray[j]);
							k = kk-1;
							//DO
							for (i = j; i<n; i++) {
								ap[k] = Operations<T>.Add(ap[k],Operations<T>.Multiply(
									xArray[i],temp));
								k++;
							}
						}
						kk = kk+(n-j);
					}
				} else {
					jx = kx-1;
					//DO
					for (j = 0; j<n; j++) {
						if (!(Operations<T>.EqualTo(xArray[jx],Operations<T>.Zero))) {
							temp = Operations<T>.Multiply(alpha,xArray[jx]);
							ix = jx;
							k = kk-1;
							//DO
							for (k = kk-1; k<=kk+n-j-2; k++) {
								ap[k] = Operations<T>.Add(ap[k],Operations<T>.Multiply(
									xArray[ix],temp));
								ix = ix+incx;
							}
						}
						jx = jx+incx;
						kk = kk+(n-j);
					}
				}
			}
        }


    }
}
