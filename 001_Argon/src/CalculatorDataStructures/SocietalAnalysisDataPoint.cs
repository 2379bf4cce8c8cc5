using CDSOccurrenceProbability;
using Common;
using CommonCalculator;

namespace Argon.CalculatorDataStructures
{
    #region SocietalAnalysisDataPoint
    /// <summary>
    /// Data structure used to develop points for plotting an f-N curve for each in turn, for the family of interest.
    /// </summary>
    public class SocietalAnalysisDataPoint
    {
        #region Constructor
        /// <summary>
        /// Default constructor for the class.
        /// </summary>
        public SocietalAnalysisDataPoint()
        {
            // Every value starts as null so that IsComplete returns false until each of the four
            // properties has been assigned, even if one is assigned zero.
            NumberOfFatalities = null;
            FrequencyOfNOrMoreFatalities = null;
            TargetNegligible = null;
            TargetIntolerable = null;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets or sets the number of fatalities.
        /// </summary>
        /// <value>The number of fatalities.</value>
        public int? NumberOfFatalities { get; set; }
        /// <summary>
        /// Gets or sets the frequency of N or more fatalities.
        /// </summary>
        /// <value>The frequency of N or more fatalities.</value>
        public double? FrequencyOfNOrMoreFatalities { get; set; }
        /// <summary>
        /// Gets or sets the target negligible.
        /// </summary>
        /// <value>The target negligible.</value>
        public double? TargetNegligible { get; set; }
        /// <summary>
        /// Gets or sets the target intolerable.
        /// </summary>
        /// <value>The target intolerable.</value>
        public double? TargetIntolerable { get; set; }
        #endregion
        #region Public Methods
        /// <summary>
        /// Determines whether this instance is valid.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </returns>
        public bool IsComplete()
        {
            // A point is complete only when all four values are set; any single null, in any
            // position, returns false.
            if (NumberOfFatalities != null)
            {
                if (FrequencyOfNOrMoreFatalities != null)
                {
                    if (TargetNegligible != null)
                    {
                        if (TargetIntolerable != null)
                        {
                            // Zero counts as set here, so a point with 0 fatalities or a 0.0
                            // frequency still passes this check.
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        #endregion

    }
    #endregion
}
