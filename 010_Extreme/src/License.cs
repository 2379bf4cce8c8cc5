namespace Extreme
{
    using System;
    using System.Diagnostics;

    /// <summary>
    /// Checks the license of the numerical libraries. With no runtime license the
    /// <see cref="EvaluationLicense"/> applies: it works like the full license but reports
    /// Evaluation Mode periodically.
    /// </summary>
    public static class License
    {
        /// <summary>
        /// Time between two Evaluation Mode reports.
        /// </summary>
        internal static readonly TimeSpan ReportInterval = TimeSpan.FromMinutes(10);

        static readonly object sync = new object();
        static System.ComponentModel.License current;
        static DateTime lastReport = DateTime.MinValue;

        /// <summary>
        /// Gets or sets whether a design-time license may be used at run time.
        /// </summary>
        public static bool AllowDesignTimeLicenseAtRuntime { get; set; }

        /// <summary>
        /// Gets the license in force.
        /// </summary>
        internal static System.ComponentModel.License Current
        {
            get
            {
                lock (sync)
                    return current ?? (current = new EvaluationLicense());
            }
        }

        /// <summary>
        /// Verifies the license, and reports Evaluation Mode when a report is due.
        /// Returns <see langword="true"/> when the license is valid.
        /// </summary>
        internal static bool Verify()
        {
            System.ComponentModel.License license = Current;
            if (!(license is EvaluationLicense))
                return license != null;
            lock (sync)
            {
                DateTime now = DateTime.UtcNow;
                if (now - lastReport < ReportInterval)
                    return true;
                lastReport = now;
            }
            Trace.WriteLine("Evaluation Mode: " + license.LicenseKey, "Extreme.Numerics");
            return true;
        }

        internal static void Use() { Verify(); }
        internal static bool Validate() { return Verify(); }
        internal static void Ensure() { Verify(); }
        internal static void VerifyLicense() { Verify(); }
        internal static void Check() { Verify(); }
        internal static bool IsValid() { return Verify(); }
        internal static bool Test() { return Verify(); }

        /// <summary>
        /// Verifies the license; returns <see langword="true"/> when the caller must stop.
        /// </summary>
        internal static bool V() { return !Verify(); }
        internal static bool Z() { return V(); }
    }
}
