/*
 * Wraps a native MKL descriptor for two-dimensional double-precision FFTs, built once from the
 * domain, both dimensions and the base class's scale factors. Each transform pins its complex
 * arrays for the duration of the native call and passes a pointer, offset and leading dimension,
 * so a block inside larger storage can be transformed without copying. Real arrays are passed as
 * their managed backing arrays. Disposal frees the descriptor and clears the handle.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.SignalProcessing;
using Extreme.Providers.Mkl;

namespace Extreme
{
    class MklFft2D : Fft2D<double>
    {
        /// <summary>
        /// Handle to the native descriptor, reused by every transform and reset to zero once freed.
        /// </summary>
        private IntPtr nativeHandle;

        public MklFft2D(FftDomain domain, int rowCount, int columnCount) : base(domain, rowCount, columnCount)
        {
            // Both dimensions go to the descriptor, and the real flag is set only for the real
            // domain.
            MklFunctions.Dfti5InitDescriptor(out nativeHandle,
                domain == FftDomain.Real, false,
                rowCount, columnCount,
                ForwardScaleFactor, BackwardScaleFactor,
                1, 1);
        }

        public override void ForwardTransform(Array2D<double> input, Array2D<Complex<double>> output)
        {
            // The real input is not pinned; its managed array is handed over with its offset and
            // leading dimension, while the complex output is pinned until the call returns.
            using (var outputGchandle = output.GetPinnedHandle())
            {
                // The leading dimension is the storage distance between successive rows or
                // columns, which can exceed the logical size when the array is a view into a
                // larger one.
                MklFunctions.DfiExecute2DD(nativeHandle,
                    input.Values,input.Offset, input.LeadingDimension,
                    PinnedHandle.GetPointer(outputGchandle), output.Offset, output.LeadingDimension);
            }
        }

        public override void ForwardTransform(Array2D<Complex<double>> input, Array2D<Complex<double>> output)
        {
            // Both operands are pinned for exactly the span of the native call, so their addresses
            // stay fixed while the transform runs.
            using (var inputGchandle = input.GetPinnedHandle())
            using (var outputGchandle = output.GetPinnedHandle())
            {
                MklFunctions.DfiExecute2DD(nativeHandle,
                    PinnedHandle.GetPointer(inputGchandle), input.Offset, input.LeadingDimension,
                    PinnedHandle.GetPointer(outputGchandle), output.Offset, output.LeadingDimension);
            }
        }

        public override void ForwardTransformInPlace(Array2D<Complex<double>> input)
        {
            // The transform result replaces the input in place, so one pointer, offset and leading
            // dimension describe both source and destination.
            using (var inputGchandle = input.GetPinnedHandle())
                MklFunctions.DfiExecute2DD(nativeHandle, PinnedHandle.GetPointer(inputGchandle), input.Offset, input.LeadingDimension);
        }


        public override void BackwardTransform(Array2D<Complex<double>> input, Array2D<double> output)
        {
            // Complex-to-real backward transform: the complex input is pinned, the real output
            // goes through as its managed array.
            using (var inputGchandle = input.GetPinnedHandle())
                MklFunctions.DfiExecuteBackward2DD(nativeHandle, PinnedHandle.GetPointer(inputGchandle), input.Offset, input.LeadingDimension,
                    output.Values, output.Offset, output.LeadingDimension);
        }

        public override void BackwardTransform(Array2D<Complex<double>> input, Array2D<Complex<double>> output)
        {
            using (var inputGchandle = input.GetPinnedHandle())
            using (var outputGchandle = output.GetPinnedHandle())
                MklFunctions.DfiExecuteBackward2DD(
                    nativeHandle,
                    PinnedHandle.GetPointer(inputGchandle), input.Offset, input.LeadingDimension,
                    PinnedHandle.GetPointer(outputGchandle), output.Offset, output.LeadingDimension);
        }

        public override void BackwardTransformInPlace(Array2D<Complex<double>> input)
        {
            using (var inputGchandle = input.GetPinnedHandle())
                MklFunctions.DfiExecuteBackward2DD(nativeHandle, PinnedHandle.GetPointer(inputGchandle), input.Offset, input.LeadingDimension);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // The descriptor is freed only on an explicit Dispose, not on the finalizer path where
            // disposing is false.
            if (disposing)
            {
                if (nativeHandle != IntPtr.Zero)
                {
                    MklFunctions.DfiFreeDescriptor(nativeHandle);
                    // Clearing the handle makes a second Dispose skip the free instead of
                    // releasing the same descriptor twice.
                    nativeHandle = IntPtr.Zero;
                }
            }
        }
    }
}
