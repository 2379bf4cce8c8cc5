using Extreme.Mathematics;
using Extreme.Collections;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    public partial class GenericLinearAlgebraOperations<T>
    {
		/// <summary>
		/// Swaps the components of two vectors.
		/// </summary>
		/// <param name="n">
		/// Indicates how many components are swapped.
		/// </param>
		/// <param name="dx">
		/// First array of components.
		/// </param>
		/// <param name="dy">
		/// Second array of components.
		/// </param>
        public override void Swap(int n, ArraySlice<T> dx, ArraySlice<T> dy) 
		{
			T temp = Operations<T>.Zero;

			int i = 0;
			int ix = 0;
			int iy = 0;
			int m = 0;

			Array1D<T> xArray = dx.AsArray1D();
			int incx = dx.Stride;
			Array1D<T> yArray = dy.AsArray1D();
			int incy = dy.Stride;

			if (n<=0) {
				return;
			}
			// With unit strides, the remainder n%3 is swapped first so the main loop can move
			// exactly three elements per pass. For n=7, one element is swapped and then two passes
			// of three follow.
			if (incx==1 && incy==1) {

				//
				//       code for both increments equal to 1
				//
				//
				//       clean-up loop
				//

				m = n%3;
				if (m!=0) {
					Vector.Swap(m,dx,dy);
					i = m;
					// If n is 1 or 2, the remainder swap already covered every element.
					if (n<3) {
						return;
					}
				}
				i = m+1-1;
				//DO
				for (; i<n; i+=3) {
					temp = xArray[i];
					xArray[i] = yArray[i];
					yArray[i] = temp;
					temp = xArray[i+1];
					xArray[i+1] = yArray[i+1];
					yArray[i+1] = temp;
					temp = xArray[i+2];
					xArray[i+2] = yArray[i+2];
					yArray[i+2] = temp;
				}
			} else {

				//
				//       code for unequal increments or equal increments not equal
				//         to 1
				//

				ix = 0;
				iy = 0;
				if (incx<0) {
					// With a negative stride, logical element 0 is at (n-1)*|inc|. For n=4 and
					// incx=-2, ix starts at 6.
					ix = (-n+1)*incx;
				}
				if (incy<0) {
					iy = (-n+1)*incy;
				}
				//DO
				for (i = 0; i<n; i++) {
					temp = xArray[ix];
					xArray[ix] = yArray[iy];
					yArray[iy] = temp;
					ix = ix+incx;
					iy = iy+incy;
				}
			}
        }
    }
}
