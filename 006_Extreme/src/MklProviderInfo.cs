/*
 * Reports MKL details through static helpers: a description string built from the native version
 * and the process bitness, a reproducibility mode and per-domain thread limits. Each member calls
 * into MklFunctions on every use, with no caching.
 */
using System;
using Extreme.Providers;
using Extreme.Providers.InteropServices;
using Extreme.Providers.Mkl;
#pragma warning disable 1591

namespace Extreme
{
    class MklProviderInfo
    {
        public static string Description()
        {
            // Is64BitProcess picks the x64 or x86 label for the description string.
            return "Intel® Math Kernel Library (" + Version() + ") " + "based implementation for " +
                   (RuntimeServices.Is64BitProcess ? "x64" : "x86") + " (P/Invoke)";
        }

        public static string Version()
        {
            int major, minor, update;
            MklFunctions.GetVersion(out major, out minor, out update);
            // Example: major 11, minor 3, update 2 produce "v11.3 update 2".
            return string.Format("v{0}.{1} update {2}", major, minor, update);
        }

        public static ConditionalNumericalReproducibility ConditionalNumericalReproducibility
        {
            // The native value is an int cast to the enum and back, so enum members must match the
            // native integer codes.
            get { return (ConditionalNumericalReproducibility)MklFunctions.ConditionalNumericalReproducibility; }
            set { MklFunctions.ConditionalNumericalReproducibility = (int)value; }
        }

        public static int GetMaxThreads(MklDomain domain)
        {
            // The domain argument lets FFT thread limits be read separately from other MKL
            // domains.
            return MklFunctions.GetMaxThreads(domain);
        }

        public static void SetMaxThreads(MklDomain domain, int maxThreads)
        {
            MklFunctions.SetMaxThreads(domain, maxThreads);
        }

    }
}
