/*
 * Shared constants for the length of a year in hours and the exposure period in years.
 */
namespace Argon.CalculatorDataStructures
{
    public static class ArgonConstants
    {
        /// <summary>
        /// 8766 is 365.25 days times 24 hours.
        /// </summary>
        public const double NumHoursPerYear = 8766;
        public const double MinClearingTimeHighRange = 0.1;
        public const int DurationOfExposureInYears = 1;
    }
}
