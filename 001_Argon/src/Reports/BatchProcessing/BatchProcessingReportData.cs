/*
 * Holds the values a batch-processing report needs: text blocks, the calculator and input lists,
 * and per-asset fault data. AssetFaultData marks its unset state with a name/frequency pair, while
 * BatchProcessingReportData starts its strings empty and its object and list references null.
 */
using System.Collections.Generic;
using Argon.BatchProcessing;
using Argon.Properties;
using Argon.Types;

namespace Argon.Reports.BatchProcessing
{
	public class AssetFaultData
	{
		private const string InitialAssetName = "";
		private const double InitialFaultFrequency = 0.0;

		public AssetFaultData()
		{
			AssetName = InitialAssetName;
			FaultFrequency = InitialFaultFrequency;
		}

		/// <summary>
		/// True only when both values still equal their starting pair. With AssetName "" and
		/// FaultFrequency 0.0 it is true, and a named asset with frequency 0.0 is false. A null
		/// name is also false, because string equality compares null unequal to "".
		/// </summary>
		public bool IsEmpty
		{
			get { return ((AssetName == InitialAssetName) && (FaultFrequency == InitialFaultFrequency) ); }
		}

		public string AssetName { get; set; }

		public double FaultFrequency { get; set; }
	}

	public class BatchProcessingReportData
	{
		public string ReportTitle { get; set; }

		public string ReportBackground { get; set; }

		public string ScopeFixed { get; set; }

		public string ScopeAdditional { get; set; }

		public string RiskTextFixed { get; set; }

		public string RiskTextAdditional { get; set; }

		public string TimeBaseMode { get; set; }

		public BatchCalculator BatchCalculator { get; set; }

		public List<BatchInputRiskAssessment> RiskAssessments { get; set; }

		public List<BatchInputVoltageSystem> VoltageSystems { get; set; }

		public List<VoltageSystemAssetFaultData> VoltageSystemAssetFaultDataList { get; set; }

		public List<RiskAssessmentReportData> RiskAssessmentReportDataList { get; set; }

		/// <summary>
		/// Text properties start empty and every reference starts null, so a caller iterating a
		/// list before assigning it gets a null reference, not an empty list.
		/// </summary>
		public BatchProcessingReportData()
		{
			ReportTitle = string.Empty;
			ReportBackground = string.Empty;
			ScopeFixed = string.Empty;
			ScopeAdditional = string.Empty;
			RiskTextFixed = string.Empty;
			RiskTextAdditional = string.Empty;
			TimeBaseMode = string.Empty;
			BatchCalculator = null;
			RiskAssessments = null;
			VoltageSystems = null;
			VoltageSystemAssetFaultDataList = null;
			RiskAssessmentReportDataList = null;
		}
	}
}
