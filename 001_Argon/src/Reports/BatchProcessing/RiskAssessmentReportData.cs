using System;
using Argon.CalculatorDataStructures;
using CDSOccurrenceProbability;

namespace Argon.Reports.BatchProcessing
{
    /// <summary>
    /// Represents the Risk assessment report
    /// </summary>
    public class RiskAssessmentReportData
    {
        #region Properties
        /// <summary>
        /// Gets the GUID of the risk assessment 
        /// </summary>
        public Guid RiskAssessmentID { get; private set; }

        /// <summary>
        /// Holds validation text for the report and may be replaced at any time; the constructor
        /// guarantees it is never null initially.
        /// </summary>
        public string PercentEprValidation { get; set; }

        #endregion

        #region Constructor
        /// <summary>
        /// Default constructor for the class.
        /// </summary>
        /// <param name="riskAssessmentID">The ID of the risk assessment that has produced these calculation results</param>
        public RiskAssessmentReportData(Guid riskAssessmentID)
        {
            this.RiskAssessmentID = riskAssessmentID;
            // Starts as an empty string rather than null, so readers can append to or print the
            // validation text without a null check.
            PercentEprValidation = String.Empty;
        }
        #endregion
    }

}
