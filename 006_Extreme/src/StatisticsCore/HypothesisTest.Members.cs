using System;

namespace Extreme.Statistics.Tests
{
    // The names the tests call to drop their results when an input changes, to compute them on demand,
    // and for the errors they throw when a sample is missing or a summary value is set while a sample is attached.
    public abstract partial class HypothesisTest
    {
        protected void OnModelChanged() { InvalidateResults(); }
        protected void ClearCalculatedValues() { InvalidateResults(); }
        protected void EnsureStatisticCalculated() { EnsureResults(); }
        protected void DoRelevantCalculations() { EnsureResults(); }
        protected void DemandCalculated() { EnsureResults(); }

        protected static Exception SampleUndefined() { return SampleNotSpecified(); }

        protected static Exception ParameterLocked(string propertyName)
        {
            return new InvalidOperationException("The property '" + propertyName + "' cannot be set while a sample is attached to the test.");
        }

        protected static Exception GetSampleNotNullException(string propertyName) { return ParameterLocked(propertyName); }
    }
}
