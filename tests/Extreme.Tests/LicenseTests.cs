using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using Extreme.Mathematics;
using Xunit;

namespace Extreme.Tests
{
    // Records what the library writes to the trace from the moment this assembly loads, before any test runs.
    static class TraceLog
    {
        public static readonly List<string> Lines = new List<string>();

        [ModuleInitializer]
        internal static void Attach()
        {
            Trace.Listeners.Add(new Recorder());
        }

        sealed class Recorder : TraceListener
        {
            public override void Write(string message) { }
            public override void WriteLine(string message) { lock (Lines) Lines.Add(message); }
        }
    }

    public class LicenseTests
    {
        [Fact]
        public void WithoutRuntimeLicenseTheLibraryRunsInEvaluationModeAndReportsItPeriodically()
        {
            // Both classes check the license when first used; no key is installed.
            Assert.Equal(5.0, Elementary.Hypot(3.0, 4.0));
            Assert.Equal(2.0, Math<double>.Abs(-2.0));

            string[] reports;
            lock (TraceLog.Lines)
                reports = TraceLog.Lines.Where(l => l.Contains("Evaluation Mode")).ToArray();
            // One report for all checks made within the report interval.
            Assert.Single(reports);
            Assert.Contains("License for Evaluation only.", reports[0]);
        }
    }
}
