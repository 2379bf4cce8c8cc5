/*
 * Estimates a matrix norm through repeated calls from the caller. dlacon returns with kase set to
 * 1 or 2 and a vector in x. The caller overwrites x with the matching product and calls again.
 * kase 0 means est holds the final estimate. The static fields carry the resume point and counters
 * between calls, so only one estimate may be in progress at a time.
 */
namespace Extreme.Mathematics.LinearAlgebra.LapackInterface
{
	/// <summary>
	/// Provides a wrapper class.
	/// </summary>
	internal static class Common
	{
		public static void dlacon (int n, double[] v, int vOffset, double[] x, int xOffset, int[] isgn, int isgnOffset, ref double est, ref int kase)
		{
			// C tranliteration using labels

			if (kase == 0) {
				i = 1;
				// On the first call x starts as 1/n in every slot, e.g. 0.25 each for n = 4.
				while (i <= n) {
					x [i - 1 + xOffset] = 1.0d / n;
					i = i + 1;
				}
				kase = 1;
				jump = 1;
				return;
			}

			// jump records where the previous call returned, so control resumes at the matching
			// label.
			switch (jump) {
			case 1:
				break;
			case 2:
				goto L20;
			case 3:
				goto L40;
			case 4:
				goto L70;
			case 5:
				goto L110;
			}

			// With one element, the estimate is simply the absolute value of the single returned
			// entry.
			if (n == 1) {
				v [vOffset] = x [xOffset];
				est = System.Math.Abs (v [vOffset]);
				// ... QUIT
				goto L150;
			}
			est = Kernel.Level1.Dasum (n, x, xOffset, 1);

			i = 0;
			while (i < n) {
				x [i + xOffset] = Support.Sign (1.0d, x [i + xOffset]);
				isgn [i + isgnOffset] = Support.Nint (x [i + xOffset]);
				i = i + 1;
			}
			kase = 2;
			jump = 2;
			return;

			// ... REPEATED PART OF THE ALGORITHM
			L20:
			j = Kernel.Level1.Idamax (n, x, xOffset, 1);
			iter = 2;

			// ... MAIN LOOP - ITERATIONS 2,3,...,ITMAX.
			L30:
			i = 0;
			while (i < n) {
				x [i + xOffset] = 0.0d;
				i = i + 1;
			}
			x [j - 1 + xOffset] = 1.0d;
			kase = 1;
			jump = 3;
			return;

			L40:
			Kernel.Level1.Dcopy (n, x, xOffset, 1, v, vOffset, 1);
			estold = est;
			est = Kernel.Level1.Dasum (n, v, vOffset, 1);
			i = 0;
			while (i < n) {
				// A sign that differs from the stored sign vector sends control on; identical
				// signs mean the iteration has converged.
				if (Support.Nint (Support.Sign (1.0d, x [i + xOffset])) != isgn [i + isgnOffset]) {
					goto L60;
				}
				i = i + 1;
			}
			// ... REPEATED SIGN VECTOR DETECTED, HENCE ALGORITHM HAS
			// ... CONVERGED.
			// ... TEST FOR CYCLING.

			goto L100;

			L60:
			if (est <= estold) {
				goto L100;
			}
			i = 0;
			while (i < n) {
				x [i + xOffset] = Support.Sign (1.0d, x [i + xOffset]);
				isgn [i + isgnOffset] = Support.Nint (x [i + xOffset]);
				i = i + 1;
			}
			kase = 2;
			jump = 4;
			return;

			L70:
			jlast = j;
			j = Kernel.Level1.Idamax (n, x, xOffset, 1);
			// The loop runs again only while the previous index no longer holds the largest
			// magnitude and fewer than five iterations have run.
			if (x [jlast - 1 + xOffset] != System.Math.Abs (x [j - 1 + xOffset]) && iter < 5) {
				iter = iter + 1;
				goto L30;
			}

			// ... ITERATION COMPLETE. FINAL STAGE.
			L100:
			altsgn = 1.0d;
			i = 0;
			while (i < n) {
				// Builds an alternating test vector, e.g. n = 3 gives 1, -1.5, 2.
				x [i + xOffset] = altsgn * (1.0d + (System.Convert.ToDouble (i)) / (System.Convert.ToDouble (n - 1)));
				altsgn = -altsgn;
				i = i + 1;
			}
			kase = 1;
			jump = 5;
			return;

			L110:
			temp = 2.0d * (Kernel.Level1.Dasum (n, x, xOffset, 1) / (3 * n));
			if (temp > est) {
				Kernel.Level1.Dcopy (n, x, xOffset, 1, v, vOffset, 1);
				est = temp;
			}
			// ... END OF LAPACK SUBROUTINE
			L150:
			kase = 0;
		}

		private static int i;
		private static int iter;
		private static int j;
		private static int jlast;
		private static int jump;
		private static double altsgn;
		private static double estold;
		private static double temp;
	}
}
