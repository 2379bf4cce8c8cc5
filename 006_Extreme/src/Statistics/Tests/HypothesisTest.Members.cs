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

        protected void CheckNotNull(object value, string paramName)
        {
            if (value == null) throw new ArgumentNullException(paramName);
        }

        protected static Exception ParameterLocked(string propertyName)
        {
            return new InvalidOperationException("The property '" + propertyName + "' cannot be set while a sample is attached to the test.");
        }

        protected static Exception GetSampleNotNullException(string propertyName) { return ParameterLocked(propertyName); }
        protected static Exception GetSampleMissingException() { return SampleNotSpecified(); }
        protected static Exception GetPredictedMissingException() { return new InvalidOperationException("The predicted distribution has not been specified."); }
    }
}

namespace Extreme
{
    internal static class StringExtensions
    {
        /// <summary>The message <paramref name="format"/> with its arguments filled in.</summary>
        internal static string FormatWith(this string format, params object[] args)
        {
            return string.Format(System.Globalization.CultureInfo.CurrentCulture, format, args);
        }
    }
}

namespace Extreme
{
    internal static class ArraySliceExtensions
    {
        /// <summary>The elements of <paramref name="values"/> from <paramref name="offset"/> on, <paramref name="stride"/> apart.</summary>
        internal static Collections.ArraySlice<T> From<T>(this T[] values, int offset, int stride = 1)
        {
            return new Collections.ArraySlice<T>(values, offset, stride);
        }
    }
}
