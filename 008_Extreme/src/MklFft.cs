/*
 * Runs single-precision one-dimensional forward and backward FFTs on real or complex data, either
 * out of place or in place, using a native handle that the constructor fills and Dispose hands to
 * GSB.BB. Each transform wraps every complex slice in a WL from BM.O inside a using block. It then
 * passes the handle, WL.O of the wrapper, and the slice's offset and stride to a GSB call. The
 * wrapper is disposed as soon as that call returns. Real float slices are passed as their Values
 * array, without a wrapper.
 */
namespace Extreme
{
    using Extreme.Collections;
    using Extreme.Mathematics;
    using Extreme.Mathematics.SignalProcessing;
    using System;

    internal class MklFft : Fft<float>
    {
        /// <summary>
        /// Set only through the constructor's out argument, and read unchanged by every transform,
        /// so it has to stay valid until Dispose.
        /// </summary>
        private IntPtr handle;

        public MklFft(FftDomain domain, int length) : base(domain, length)
        {
            // The flag is true only for FftDomain.Real, and the base class's scale factors are
            // read once here, so a different domain or length needs a new instance.
            GSB.O(out this.handle, domain == FftDomain.Real, false, length, base.ForwardScaleFactor, base.BackwardScaleFactor, 0, 0);
        }

        public override void BackwardTransform(ArraySlice<Complex<float>> input, ArraySlice<float> output)
        {
            using (WL wl = BM.O<Complex<float>>(input))
            {
                // Only the complex input is wrapped; the real output array goes straight through
                // with its own offset and stride.
                long num = GSB.Z(this.handle, WL.O(wl), input.Offset, input.Stride, output.Values, output.Offset, output.Stride);
            }
        }

        public override void BackwardTransform(ArraySlice<Complex<float>> input, ArraySlice<Complex<float>> output)
        {
            using (WL wl = BM.O<Complex<float>>(input))
            {
                using (WL wl2 = BM.O<Complex<float>>(output))
                {
                    // The using blocks nest, so the output wrapper is disposed before the input
                    // wrapper.
                    long num = GSB.Z(this.handle, WL.O(wl), input.Offset, input.Stride, WL.O(wl2), output.Offset, output.Stride);
                }
            }
        }

        public override void BackwardTransformInPlace(ArraySlice<Complex<float>> input)
        {
            using (WL wl = BM.O<Complex<float>>(input))
            {
                long num = GSB.Z(this.handle, WL.O(wl), input.Offset, input.Stride);
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Runs after base.Dispose, and the only guard on the release is that the handle is
            // non-zero.
            if (this.handle != IntPtr.Zero)
            {
                GSB.BB(this.handle);
            }
        }

        public override void ForwardTransform(ArraySlice<float> input, ArraySlice<Complex<float>> output)
        {
            using (WL wl = BM.O<Complex<float>>(output))
            {
                // Forward calls go through GSB.O overloads and backward calls through GSB.Z; here
                // the real input array is passed unwrapped.
                GSB.O(this.handle, input.Values, input.Offset, input.Stride, WL.O(wl), output.Offset, output.Stride);
            }
        }

        public override void ForwardTransform(ArraySlice<Complex<float>> input, ArraySlice<Complex<float>> output)
        {
            using (WL wl = BM.O<Complex<float>>(input))
            {
                using (WL wl2 = BM.O<Complex<float>>(output))
                {
                    long num = GSB.O(this.handle, WL.O(wl), input.Offset, input.Stride, WL.O(wl2), output.Offset, output.Stride);
                }
            }
        }

        public override void ForwardTransformInPlace(ArraySlice<Complex<float>> input)
        {
            using (WL wl = BM.O<Complex<float>>(input))
            {
                GSB.O(this.handle, WL.O(wl), input.Offset, input.Stride);
            }
        }
    }
}
