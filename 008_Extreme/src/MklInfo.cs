/*
 * Static helpers that build a descriptive name and version string and read or set the
 * reproducibility mode and per-domain thread limits, each passing straight through to a GSB call.
 */
namespace Extreme
{
    using Extreme.Providers;
    using Extreme.Providers.InteropServices;
    using Extreme.Providers.Mkl;
    using System;

    internal class MklInfo
    {
        public static string GetName()
        {
            // Five parts are joined: prefix, version, middle text, architecture and suffix. For
            // example, version v11.3 update 2 in a 64-bit process ends with "(v11.3 update 2)
            // based implementation for x64 (P/Invoke)".
            string[] str2 = new string[5];
            str2[0] = "Intel® Math Kernel Library (";
            str2[1] = GetVersion();
            str2[2] = ") based implementation for ";
            string[] strArray = str2;
            int index = 3;
            string str3 = !RuntimeServices.Is64BitProcess ? "x86" : "x64";
            strArray[index] = str3;
            str2[4] = " (P/Invoke)";
            return string.Concat(str2);
        }

        public static string GetVersion()
        {
            int num;
            int num2;
            int num3;
            GSB.O(out num, out num2, out num3);
            // The three out values fill the format in order, so 11, 3 and 2 give "v11.3 update 2".
            return string.Format("v{0}.{1} update {2}", num, num2, num3);
        }

        public static ConditionalNumericalReproducibility Reproducibility
        {
            get
            {
                // The int is cast to the enum without a range check, and the setter casts back, so
                // values travel as plain ints.
                return (ConditionalNumericalReproducibility) GSB.O();
            }
            set
            {
                GSB.EB((int) value);
            }
        }

        public static int GetMaxThreads(MklDomain domain)
        {
            return GSB.O(domain);
        }

        public static void SetMaxThreads(MklDomain domain, int threadCount)
        {
            GSB.O(domain, threadCount);
        }
    }
}
