using System.Data;

namespace Argon.Reports.BatchProcessing
{
    /// <summary>
    /// The tables behind the batch processing report and its subreports. Columns hold any value;
    /// the report templates format them.
    /// </summary>
    public class BatchProcessingReportDataset : DataSet
    {
        public abstract class ReportDataTable : DataTable
        {
            protected ReportDataTable(string tableName) : base(tableName)
            {
            }

            protected DataColumn AddColumn(string columnName)
            {
                return Columns.Add(columnName, typeof(object));
            }
        }

        public class HeaderDataTable : ReportDataTable
        {
            public HeaderDataTable() : base("Header")
            {
                TitleColumn = AddColumn("Title");
                BackgroundColumn = AddColumn("Background");
                ScopeFixedColumn = AddColumn("ScopeFixed");
                ScopeAdditionalColumn = AddColumn("ScopeAdditional");
            }

            public DataColumn TitleColumn { get; private set; }
            public DataColumn BackgroundColumn { get; private set; }
            public DataColumn ScopeFixedColumn { get; private set; }
            public DataColumn ScopeAdditionalColumn { get; private set; }
        }

        public class RiskAssessmentDataTable : ReportDataTable
        {
            public RiskAssessmentDataTable() : base("RiskAssessment")
            {
                IDColumn = AddColumn("ID");
                NameColumn = AddColumn("Name");
                PopulationSizeColumn = AddColumn("PopulationSize");
                ProbabilityFatalityColumn = AddColumn("ProbabilityFatality");
                IndividualProbabilityFatalityImageColumn = AddColumn("IndividualProbabilityFatalityImage");
                SocietalProbabilityFatalityImageColumn = AddColumn("SocietalProbabilityFatalityImage");
                ProbabilitySocietalColumn = AddColumn("ProbabilitySocietal");
                ProbabilitySocietalTextColumn = AddColumn("ProbabilitySocietalText");
                PercentEprValidationColumn = AddColumn("PercentEprValidation");
            }

            public DataColumn IDColumn { get; private set; }
            public DataColumn NameColumn { get; private set; }
            public DataColumn PopulationSizeColumn { get; private set; }
            public DataColumn ProbabilityFatalityColumn { get; private set; }
            public DataColumn IndividualProbabilityFatalityImageColumn { get; private set; }
            public DataColumn SocietalProbabilityFatalityImageColumn { get; private set; }
            public DataColumn ProbabilitySocietalColumn { get; private set; }
            public DataColumn ProbabilitySocietalTextColumn { get; private set; }
            public DataColumn PercentEprValidationColumn { get; private set; }
        }

        public class FormattingDataTable : ReportDataTable
        {
            public FormattingDataTable() : base("Formatting")
            {
                ShowPSocietalColumnColumn = AddColumn("ShowPSocietalColumn");
            }

            public DataColumn ShowPSocietalColumnColumn { get; private set; }
        }

        public class VoltageSystemDataTable : ReportDataTable
        {
            public VoltageSystemDataTable() : base("VoltageSystem")
            {
                IDColumn = AddColumn("ID");
                VoltageSystemReportTextColumn = AddColumn("VoltageSystemReportText");
                ShowFaultDataSubreportColumn = AddColumn("ShowFaultDataSubreport");
            }

            public DataColumn IDColumn { get; private set; }
            public DataColumn VoltageSystemReportTextColumn { get; private set; }
            public DataColumn ShowFaultDataSubreportColumn { get; private set; }
        }

        public class RiskProbabilityDataTable : ReportDataTable
        {
            public RiskProbabilityDataTable() : base("RiskProbability")
            {
                RiskTextColumn = AddColumn("RiskText");
            }

            public DataColumn RiskTextColumn { get; private set; }
        }

        public class ContactProfileDataTable : ReportDataTable
        {
            public ContactProfileDataTable() : base("ContactProfile")
            {
                IDColumn = AddColumn("ID");
                RiskAssessmentIDColumn = AddColumn("RiskAssessmentID");
                NameColumn = AddColumn("Name");
                ContactScenarioColumn = AddColumn("ContactScenario");
                CurrentPathColumn = AddColumn("CurrentPath");
                FootwearColumn = AddColumn("Footwear");
                WetDryColumn = AddColumn("WetDry");
                SoilResColumn = AddColumn("SoilRes");
                SurfaceLayerColumn = AddColumn("SurfaceLayer");
                PercentEPRColumn = AddColumn("PercentEPR");
                IndividualNumberContactsColumn = AddColumn("IndividualNumberContacts");
                IndividualContactDurationColumn = AddColumn("IndividualContactDuration");
                SocietalNumberContactsColumn = AddColumn("SocietalNumberContacts");
                SocietalContactDurationColumn = AddColumn("SocietalContactDuration");
                PfatalityVoltSysAColumn = AddColumn("PfatalityVoltSysA");
                PfatalityVoltSysBColumn = AddColumn("PfatalityVoltSysB");
                PfatalityVoltSysCColumn = AddColumn("PfatalityVoltSysC");
                PfatalityVoltSysTotalColumn = AddColumn("PfatalityVoltSysTotal");
            }

            public DataColumn IDColumn { get; private set; }
            public DataColumn RiskAssessmentIDColumn { get; private set; }
            public DataColumn NameColumn { get; private set; }
            public DataColumn ContactScenarioColumn { get; private set; }
            public DataColumn CurrentPathColumn { get; private set; }
            public DataColumn FootwearColumn { get; private set; }
            public DataColumn WetDryColumn { get; private set; }
            public DataColumn SoilResColumn { get; private set; }
            public DataColumn SurfaceLayerColumn { get; private set; }
            public DataColumn PercentEPRColumn { get; private set; }
            public DataColumn IndividualNumberContactsColumn { get; private set; }
            public DataColumn IndividualContactDurationColumn { get; private set; }
            public DataColumn SocietalNumberContactsColumn { get; private set; }
            public DataColumn SocietalContactDurationColumn { get; private set; }
            public DataColumn PfatalityVoltSysAColumn { get; private set; }
            public DataColumn PfatalityVoltSysBColumn { get; private set; }
            public DataColumn PfatalityVoltSysCColumn { get; private set; }
            public DataColumn PfatalityVoltSysTotalColumn { get; private set; }
        }

        public class SocietalRiskDataPointsDataTable : ReportDataTable
        {
            public SocietalRiskDataPointsDataTable() : base("SocietalRiskDataPoints")
            {
                RiskAssessmentIDColumn = AddColumn("RiskAssessmentID");
                NumberOfFatalitiesColumn = AddColumn("NumberOfFatalities");
                FreqOfNOrMoreFatalitiesColumn = AddColumn("FreqOfNOrMoreFatalities");
                TargetNegligibleColumn = AddColumn("TargetNegligible");
                TargetIntolerableColumn = AddColumn("TargetIntolerable");
            }

            public DataColumn RiskAssessmentIDColumn { get; private set; }
            public DataColumn NumberOfFatalitiesColumn { get; private set; }
            public DataColumn FreqOfNOrMoreFatalitiesColumn { get; private set; }
            public DataColumn TargetNegligibleColumn { get; private set; }
            public DataColumn TargetIntolerableColumn { get; private set; }
        }

        public class VoltageSystemAssetFaultDataDataTable : ReportDataTable
        {
            public VoltageSystemAssetFaultDataDataTable() : base("VoltageSystemAssetFaultData")
            {
                VoltageSystemIDColumn = AddColumn("VoltageSystemID");
                AssetNameColumn = AddColumn("AssetName");
                FaultFrequencyColumn = AddColumn("FaultFrequency");
            }

            public DataColumn VoltageSystemIDColumn { get; private set; }
            public DataColumn AssetNameColumn { get; private set; }
            public DataColumn FaultFrequencyColumn { get; private set; }
        }
    }
}
