using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Providers;
using Extreme.Providers.Mkl;

namespace Extreme
{
    /// <summary>
    /// The native single-precision library's identity, version, thread counts and reproducibility setting. Every member
    /// calls into the native library, so it is read only by the native providers, after the library has loaded.
    /// </summary>
    internal static class Mkl
    {
        public static string GetVersion()
        {
            int major, minor, update;
            SingleNativeMethods.GetVersion(out major, out minor, out update);
            return major + "." + minor + "." + update;
        }

        public static string GetName() { return "Intel MKL " + GetVersion() + " (single precision)"; }

        public static int GetMaxThreads(MklDomain domain) { return SingleNativeMethods.GetMaxThreads(domain); }

        public static void SetMaxThreads(MklDomain domain, int value) { SingleNativeMethods.SetMaxThreads(domain, value); }

        public static ConditionalNumericalReproducibility ConditionalNumericalReproducibility
        {
            get { return (ConditionalNumericalReproducibility)SingleNativeMethods.GetCbwr(); }
            set { SingleNativeMethods.SetCbwr((int)value); }
        }
    }

    /// <summary>Pins the storage of an array view for a native call, and the lengths the native sparse routines take.</summary>
    internal static class MklArray
    {
        public static PinnedArray Create<T>(T[] values) { return new PinnedArray(values); }
        public static PinnedArray Create<T>(Array1D<T> array) { return array.GetPinnedHandle(); }
        public static PinnedArray Create<T>(ArraySlice<T> array) { return array.GetPinnedHandle(); }
        public static PinnedArray Create<T>(Array2D<T> array) { return array.GetPinnedHandle(); }

        /// <summary>The length of the vector op(A)·x reads: the column count of A, or its row count when transposed.</summary>
        public static int GetLength(TransposeOperation transA, int rowCount, int columnCount)
        {
            return NativeHelpers.GetContractedDimension(transA, columnCount, rowCount);
        }
    }
}
