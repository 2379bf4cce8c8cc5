using System;

namespace Extreme.Statistics.Tests
{
    // The exceptions the one-sample tests throw when a summary value is set while a sample is
    // attached, or when the test lacks its sample, its summary values or its distribution function.
    public abstract partial class OneSampleTest<T>
    {
        protected static Exception CannotSetError(string propertyName)
        {
            return new InvalidOperationException("The property '" + propertyName + "' cannot be set while a sample is attached to the test.");
        }

        protected static Exception SampleIsNullError()
        {
            return new InvalidOperationException("The test has no sample.");
        }

        protected static Exception CannotPerformTestError()
        {
            return new InvalidOperationException("The test cannot be performed: neither a sample nor its summary values are set.");
        }

        protected static Exception DistributionFunctionIsNullError()
        {
            return new InvalidOperationException("The test has no distribution function.");
        }
    }
}
