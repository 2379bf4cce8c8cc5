/*
 * Wraps a native MKL FFT descriptor as an Fft<double>. The constructor creates one descriptor for
 * the given domain and length, and every transform overload runs that same descriptor on the
 * caller's slices. Complex slices are pinned for the length of each native call so the garbage
 * collector cannot move them, while real slices are passed as their arrays. Dispose frees the
 * descriptor and zeroes the handle.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.SignalProcessing;
using Extreme.Providers.Mkl;

namespace Extreme
{
    class MklFft : Fft<double>
    {
        /// <summary>
        /// Native descriptor handle, zero after disposal; the transform methods pass it on without
        /// checking it.
        /// </summary>
        private IntPtr nativeHandle;

        public MklFft(FftDomain domain, int length) : base(domain, length)
        {
            // The descriptor is set up for real input only when the domain is Real, and it takes
            // its scale factors from the base class, whose constructor has already run with this
            // domain and length.
            MklFunctions.Dfti5InitDescriptor(out nativeHandle,
                domain == FftDomain.Real, false,
                length,
                ForwardScaleFactor, BackwardScaleFactor,
                0, 0);
        }

        public override void ForwardTransform(ArraySlice<double> input, ArraySlice<Complex<double>> output)
        {
            // Only the complex output is pinned; the real input goes over as its managed array,
            // with offset and stride locating the slice in each buffer.
            using (var outputGchandle = output.GetPinnedHandle())
            {
                MklFunctions.DfiExecuteD(nativeHandle,
                    input.Values, input.Offset, input.Stride,
                    PinnedHandle.GetPointer(outputGchandle), output.Offset, output.Stride);
            }
        }

        public override void ForwardTransform(ArraySlice<Complex<double>> input, ArraySlice<Complex<double>> output)
        {
            using (var inputGchandle = input.GetPinnedHandle())
            using (var outputGchandle = output.GetPinnedHandle())
            {
                MklFunctions.DfiExecuteD(nativeHandle,
                    PinnedHandle.GetPointer(inputGchandle), input.Offset, input.Stride,
                    PinnedHandle.GetPointer(outputGchandle), output.Offset, output.Stride);
            }
        }

        public override void ForwardTransformInPlace(ArraySlice<Complex<double>> input)
        {
            // One pinned buffer serves as both input and output here.
            using (var inputGchandle = input.GetPinnedHandle())
                MklFunctions.DfiExecuteD(nativeHandle, PinnedHandle.GetPointer(inputGchandle), input.Offset, input.Stride);
        }


        public override void BackwardTransform(ArraySlice<Complex<double>> input, ArraySlice<double> output)
        {
            // This mirrors the real forward case: the complex input is pinned and the real output
            // is passed as its array.
            using (var inputGchandle = input.GetPinnedHandle())
                MklFunctions.DfiExecuteBackwardD(nativeHandle, PinnedHandle.GetPointer(inputGchandle), input.Offset, input.Stride,
                    output.Values, output.Offset, output.Stride);
        }

        public override void BackwardTransform(ArraySlice<Complex<double>> input, ArraySlice<Complex<double>> output)
        {
            // Both pins are released, in reverse order, only after the native call returns.
            using (var inputGchandle = input.GetPinnedHandle())
            using (var outputGchandle = output.GetPinnedHandle())
                MklFunctions.DfiExecuteBackwardD(
                    nativeHandle,
                    PinnedHandle.GetPointer(inputGchandle), input.Offset, input.Stride,
                    PinnedHandle.GetPointer(outputGchandle), output.Offset, output.Stride);
        }

        public override void BackwardTransformInPlace(ArraySlice<Complex<double>> input)
        {
            using (var inputGchandle = input.GetPinnedHandle())
                MklFunctions.DfiExecuteBackwardD(nativeHandle, PinnedHandle.GetPointer(inputGchandle), input.Offset, input.Stride);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Zeroing the handle after freeing it keeps a second Dispose call from freeing the
            // descriptor again.
            if (nativeHandle != IntPtr.Zero)
            {
                MklFunctions.DfiFreeDescriptor(nativeHandle);
                nativeHandle = IntPtr.Zero;
            }
        }
    }
}
