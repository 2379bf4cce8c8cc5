using System;
using Extreme.Mathematics;
using Extreme.Statistics.Random;

namespace Extreme
{
    /// <summary>The library's defaults that the statistics code reads.</summary>
    public static class NumericsConfiguration
    {
        [ThreadStatic]
        static ExtendedRandom defaultRandom;

        /// <summary>The generator used where no random number generator is given (one per thread).</summary>
        public static ExtendedRandom DefaultRandomNumberGenerator
        {
            get { return defaultRandom ?? (defaultRandom = new ExtendedRandom()); }
            set { defaultRandom = value; }
        }

        /// <summary>The intent with which results are returned where none is given.</summary>
        public static Intent DefaultIntent { get; set; } = Intent.WritableCopy;

        /// <summary>The level of detail of summaries where none is given.</summary>
        public static SummaryOptions SummaryOptions { get; set; } = SummaryOptions.Descriptives;
    }
}
