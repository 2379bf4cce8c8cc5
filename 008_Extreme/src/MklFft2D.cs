/*
 * Runs single-precision two-dimensional forward and backward FFTs on real or complex data, using a
 * native handle built in the constructor from the row and column counts. Forward transforms call
 * GSB.AB and backward transforms call GSB.BB, each with the handle, the data, the offset and the
 * array's leading dimension. Complex arrays are wrapped in a WL from BM.O for the length of the
 * call, while real arrays pass their Values directly. Dispose releases the handle through a
 * one-argument GSB.BB and then clears the field.
 */
namespace Extreme
{
    using Extreme.Collections;
    using Extreme.Mathematics;
    using Extreme.Mathematics.SignalProcessing;
    using System;

    internal class MklFft2D : Fft2D<float>
    {
        /// <summary>
        /// Filled by the constructor and reset to IntPtr.Zero after release, so a repeated
        /// Dispose(true) skips the release.
        /// </summary>
        private IntPtr handle;

        public MklFft2D(FftDomain domain, int rowCount, int columnCount) : base(domain, rowCount, columnCount)
        {
            // Unlike the one-dimensional class, the last two arguments are 1 and 1, and the row
            // count comes before the column count.
            int num = GSB.O(out this.handle, domain == FftDomain.Real, false, rowCount, columnCount, base.ForwardScaleFactor, base.BackwardScaleFactor, 1, 1);
        }

        public override void BackwardTransform(Array2D<Complex<float>> input, Array2D<float> output)
        {
            using (WL wl = BM.O<Complex<float>>(input))
            {
                // Each array's LeadingDimension is passed where the one-dimensional class passes a
                // stride, so padded rows are addressed correctly.
                long num = GSB.BB(this.handle, WL.O(wl), input.Offset, input.LeadingDimension, output.Values, output.Offset, output.LeadingDimension);
            }
        }

        public override void BackwardTransform(Array2D<Complex<float>> input, Array2D<Complex<float>> output)
        {
            using (WL wl = BM.O<Complex<float>>(input))
            {
                using (WL wl2 = BM.O<Complex<float>>(output))
                {
                    GSB.BB(this.handle, WL.O(wl), input.Offset, input.LeadingDimension, WL.O(wl2), output.Offset, output.LeadingDimension);
                }
            }
        }

        public override void BackwardTransformInPlace(Array2D<Complex<float>> input)
        {
            using (WL wl = BM.O<Complex<float>>(input))
            {
                long num = GSB.BB(this.handle, WL.O(wl), input.Offset, input.LeadingDimension);
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // The release happens only on the disposing path, and clearing the field afterwards
            // keeps a second call from releasing the same handle.
            if (disposing && (this.handle != IntPtr.Zero))
            {
                GSB.BB(this.handle);
                this.handle = IntPtr.Zero;
            }
        }

        public override void ForwardTransform(Array2D<float> input, Array2D<Complex<float>> output)
        {
            using (WL wl = BM.O<Complex<float>>(output))
            {
                // The real input passes its Values array unwrapped; only the complex output gets a
                // WL.
                long num = GSB.AB(this.handle, input.Values, input.Offset, input.LeadingDimension, WL.O(wl), output.Offset, output.LeadingDimension);
            }
        }

        public override void ForwardTransform(Array2D<Complex<float>> input, Array2D<Complex<float>> output)
        {
            using (WL wl = BM.O<Complex<float>>(input))
            {
                using (WL wl2 = BM.O<Complex<float>>(output))
                {
                    // The nested usings release the output wrapper first, then the input wrapper.
                    GSB.AB(this.handle, WL.O(wl), input.Offset, input.LeadingDimension, WL.O(wl2), output.Offset, output.LeadingDimension);
                }
            }
        }

        public override void ForwardTransformInPlace(Array2D<Complex<float>> input)
        {
            using (WL wl = BM.O<Complex<float>>(input))
            {
                long num = GSB.AB(this.handle, WL.O(wl), input.Offset, input.LeadingDimension);
            }
        }
    }
}
