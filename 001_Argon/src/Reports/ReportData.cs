/*
 * Holds the values for a single risk-assessment report as a flat set of get/set properties, each
 * backed by its own private field. Coincidence, fibrillation and fatality values are kept as
 * strings, so any number formatting or parsing happens in the code that fills or reads the object.
 * Graphics are kept as byte arrays. Three constant blocks of surface-layer application-note text
 * sit alongside. The constructor sets a known starting state; after that, callers may set
 * properties in any order, since no setter touches another property's field.
 */
using Argon.Reports.Properties;
using Argon.Enumerations;

namespace Argon.Reports
{
	public class ReportData
	{
		/// <summary>
		/// Each of the three note constants uses \r\n\n for paragraph breaks and tab-indented
		/// bullet characters, so their layout depends on whatever renders them honouring those
		/// control characters.
		/// </summary>
		public const string CrushedRockApplicationNoteText = "Crushed Rock is only considered effective when installed within a secured area.  It commonly serves multiple roles, including series resistance, vehicle driveway and walkway, and weed control layer. Therefore, its specification must consider electrical properties and trafficability. It is insufficient to leave the specification open as quarries may provide material that has too large a range of gravel size (i.e. too many fines (poor electrical quality), and too large size (poor trafficability)), and poor electrical resistivity performance. A typical specification would include figures such as:\r\n\n    •\tInstalled depth: At least 100mm.\r\n    •\tGravel size: 30 – 50 mm\r\n    •\tElectrical properties: 3000 Ω-m\r\n\nPrior to accepting delivery of the full consignment of material some utilities carry out a brief testing process [see ENA EG-0].\r\n\nNOTE: Surface layer materials exhibit a wide range of electrical properties both initially and over time, and any design requiring their use for safety reasons should take care to ensure the installation matches the required specification initially and on an ongoing basis" ;
		/// <summary>
		/// As a const, this text is copied into every compiled assembly that references it, so an
		/// edit only shows up once those assemblies are rebuilt.
		/// </summary>
		public const string AsphaltApplicationNoteText = "Asphalt may also be used to limit body current flow and allow trafficability of vehicles and people. Unfortunately asphalt exhibits highly variable electrical properties as shown in HV testing research [see ENA EG-0]. Therefore care must be taken in the specification of asphalt for body current limiting purposes. Key aspects to be considered include:\r\n\n•\t Preparation:  Use of compacted road base (and possibly plastic underlay for weed control)\r\n•\t Material:  Well compacted hot mix at least 50mm thickness compacted (as cold mix electrical properties compromised in wet condition).\r\n•\t Electrical properties:  As it is difficult to type test a batch of hot asphalt, conservative values of resistance and voltage withstand are often used.\r\n•\t Asphalt Resistivity – 10,000 Ω-m\r\n•\t Asphalt Voltage withstand – 3kV\r\n\nNOTE: Surface layer materials exhibit a wide range of electrical properties both initially and over time, and any design requiring their use for safety reasons should take care to ensure the installation matches the required specification initially and on an ongoing basis";
		/// <summary>
		/// The shortest note, a single statement followed by one paragraph break and a closing
		/// NOTE.
		/// </summary>
		public const string SlabApplicationNoteText = "Concrete slabs which are covered so that they are not subject to water (e.g. rain or shower) have an effective resistivity in the order of 3,000 Ω-m.\r\n\nNOTE: Concrete slabs which are exposed to the weather do not provide an effective resistance barrier but do provide a level, usually dry surface. Touch voltage control may be achieved by bonding external accessible metalwork to the concrete reinforcement to create an equipotential grid.";

		#region Constructor
		/// <summary>
		/// Resets every explicitly listed field so a new instance carries no leftover state.
		/// Booleans start false except IncludeApplicationNotes, and TimeBaseMode starts as
		/// NotAssigned. Strings and byte arrays start null, so reading a property that was never
		/// set yields null rather than an empty string or empty array.
		/// </summary>
		public ReportData()
		{
			myOverrideCoincidenceCalculations = false;
			myIgnoreFibrillation = false;
			myIncludeGroup = false;
			myIncludeGathering = false;
			myIncludeApplicationNotes = true; // Default to including application notes

			// The value stays NotAssigned until a caller sets TimeBaseMode; nothing in this class
			// checks it.
			myTimeBaseMode = TimeBaseModeEnum.NotAssigned;
			myCoincidenceScenarioName = null;
			myCoincidenceScenarioDescription = null;
			myCoincidenceContactsPerYear = null;
			myCoincidenceContactDuration = null;
			myCoincidenceExposureDuration = null;
			myCoincidenceFaultFrequency = null;
			myCoincidenceFaultDuration = null;
			myCoincidenceReductionMethod = null;
			myCoincidenceReductionFactor = null;
			myCoincidenceProbabilityValue = null;
			// The Group-suffixed values are reset alongside the individual ones. The two
			// Individual gathering fields are not listed here and start null through the default
			// field value.
			myCoincidenceScenarioDescriptionGroup = null;
			myCoincidenceContactsPerPeriodGroup = null;
			myCoincidenceContactDurationGroup = null;
			myCoincidenceGatheringNumEventsGroup = null;
			myCoincidenceGatheringEventDurationGroup = null;
			myCoincidenceGroupPopulationSize = null;

			myFibrillationCurrentPath = null;
			// Starts false, so a hand-to-hand current path is not assumed until a caller sets it.
			myFibrillationCurrentPathIsHandToHand = false;
			myFibrillationFootwear = null;
			myFibrillationWetDry = null;
			myFibrillationSoilResistivity = null;
			myFibrillationAppliedVoltage = null;
			myFibrillationFaultDuration = null;
			myFibrillationSurfaceLayerType = null;
			myFibrillationSurfaceLayerResistivity = null;
			myFibrillationSurfaceLayerDepth = null;
			myFibrillationSurfaceLayerFlashoverVoltage = null;
			myFibrillationProbabilityValue = null;
			myFibrillationDisplayFootwearNotes = false;
			myFibrillationDisplaySurfaceLayerNotes = false;
			myFibrillationSurfaceLayerNotes = null;

			myFatalityRiskZone = null;
			myFatalityProbabilityValue = null;
			// Never-assigned graphics read as null, not as a zero-length array.
			myFatalityCoincidenceRangeGraphic = null;
			myFatalityRiskMitigationComments = null;
			myFatalityComplianceStatus = null;
			myFatalityRiskZoneGroup = null;

			myDesignCurve = null;
			myFNCurve = null;

			myDesignCurveGroup = null;

			// Author, organisation, location and version strings also start null until the code
			// building the report assigns them.
			myReportAuthor = null;
			myOrganisation = null;
			myDesignLocation = null;
			myApplicationVersion = null;
			myCalculatorVersion = null;
		}
		#endregion // Constructor

		#region Public Properties
		/// <summary>
		/// Every property below passes straight through to its backing field, with no validation,
		/// defaulting or change notification. Null, empty or malformed text is stored exactly as
		/// given.
		/// </summary>
		public bool OverrideCoincidenceCalculations
		{
			get { return myOverrideCoincidenceCalculations; }
			set { myOverrideCoincidenceCalculations = value; }
		}

		/// <summary>
		/// Only stored here; this class attaches no behaviour to the flag, so any effect comes from
		/// the code that reads it.
		/// </summary>
		public bool IgnoreFibrillation
		{
			get { return myIgnoreFibrillation; }
			set { myIgnoreFibrillation = value; }
		}

		/// <summary>
		/// The only flag that starts true, so application notes are included unless a caller turns
		/// them off.
		/// </summary>
		public bool IncludeApplicationNotes
		{
			get { return myIncludeApplicationNotes; }
			set { myIncludeApplicationNotes = value; }
		}

		public string CoincidenceScenarioName
		{
			get { return myCoincidenceScenarioName; }
			set { myCoincidenceScenarioName = value; }
		}

		public string CoincidenceScenarioDescription
		{
			get { return myCoincidenceScenarioDescription; }
			set { myCoincidenceScenarioDescription = value; }
		}

		/// <summary>
		/// Kept as text, like the other numeric-looking coincidence values, so zero, negative or
		/// non-numeric input is stored unchanged and a caller needing arithmetic has to parse it.
		/// </summary>
		public string CoincidenceContactsPerYear
		{
			get { return myCoincidenceContactsPerYear; }
			set { myCoincidenceContactsPerYear = value; }
		}

		public string CoincidenceContactDuration
		{
			get { return myCoincidenceContactDuration; }
			set { myCoincidenceContactDuration = value; }
		}

		public string CoincidenceExposureDuration
		{
			get { return myCoincidenceExposureDuration; }
			set { myCoincidenceExposureDuration = value; }
		}

		public string CoincidenceFaultFrequency
		{
			get { return myCoincidenceFaultFrequency; }
			set { myCoincidenceFaultFrequency = value; }
		}

		public string CoincidenceFaultDuration
		{
			get { return myCoincidenceFaultDuration; }
			set { myCoincidenceFaultDuration = value; }
		}

		public string CoincidenceReductionMethod
		{
			get { return myCoincidenceReductionMethod; }
			set { myCoincidenceReductionMethod = value; }
		}

		public string CoincidenceReductionFactor
		{
			get { return myCoincidenceReductionFactor; }
			set { myCoincidenceReductionFactor = value; }
		}

		public string CoincidenceProbabilityValue
		{
			get { return myCoincidenceProbabilityValue; }
			set { myCoincidenceProbabilityValue = value; }
		}

		/// <summary>
		/// A value such as "10" is held as a string, not as a number.
		/// </summary>
		public string CoincidenceGroupPopulationSize
		{
			get { return myCoincidenceGroupPopulationSize; }
			set { myCoincidenceGroupPopulationSize = value; }
		}

		public string FibrillationCurrentPath
		{
			get { return myFibrillationCurrentPath; }
			set { myFibrillationCurrentPath = value; }
		}

		/// <summary>
		/// Independent of the string FibrillationCurrentPath; nothing here keeps the two
		/// consistent, so setting one leaves the other unchanged.
		/// </summary>
		public bool FibrillationCurrentPathIsHandToHand
		{
			get { return myFibrillationCurrentPathIsHandToHand; }
			set { myFibrillationCurrentPathIsHandToHand = value; }
		}

		public string FibrillationFootwear
		{
			get { return myFibrillationFootwear; }
			set { myFibrillationFootwear = value; }
		}

		public string FibrillationWetDry
		{
			get { return myFibrillationWetDry; }
			set { myFibrillationWetDry = value; }
		}

		public string FibrillationSoilResistivity
		{
			get { return myFibrillationSoilResistivity; }
			set { myFibrillationSoilResistivity = value; }
		}

		public string FibrillationAppliedVoltage
		{
			get { return myFibrillationAppliedVoltage; }
			set { myFibrillationAppliedVoltage = value; }
		}

		public string FibrillationFaultDuration
		{
			get { return myFibrillationFaultDuration; }
			set { myFibrillationFaultDuration = value; }
		}

		public string  FibrillationSurfaceLayerType
		{
			get { return myFibrillationSurfaceLayerType; }
			set { myFibrillationSurfaceLayerType = value; }
		}

		public string FibrillationSurfaceLayerResistivity
		{
			get { return myFibrillationSurfaceLayerResistivity; }
			set { myFibrillationSurfaceLayerResistivity = value; }
		}

		public string FibrillationSurfaceLayerDepth
		{
			get { return myFibrillationSurfaceLayerDepth; }
			set { myFibrillationSurfaceLayerDepth = value; }
		}

		public string FibrillationSurfaceLayerFlashoverVoltage
		{
			get { return myFibrillationSurfaceLayerFlashoverVoltage; }
			set { myFibrillationSurfaceLayerFlashoverVoltage = value; }
		}

		public string FibrillationProbabilityValue
		{
			get { return myFibrillationProbabilityValue; }
			set { myFibrillationProbabilityValue = value; }
		}

		/// <summary>
		/// The two display flags and FibrillationSurfaceLayerNotes are separate fields. Turning a
		/// flag on does not fill the notes, and the notes text is kept even while its flag is
		/// false.
		/// </summary>
		public bool FibrillationDisplayFootwearNotes
		{
			get { return myFibrillationDisplayFootwearNotes; }
			set { myFibrillationDisplayFootwearNotes = value; }
		}

		public bool FibrillationDisplaySurfaceLayerNotes
		{
			get { return myFibrillationDisplaySurfaceLayerNotes; }
			set { myFibrillationDisplaySurfaceLayerNotes = value; }
		}

		public string FibrillationSurfaceLayerNotes
		{
			get { return myFibrillationSurfaceLayerNotes; }
			set { myFibrillationSurfaceLayerNotes = value; }
		}

		public string FatalityRiskZone
		{
			get { return myFatalityRiskZone; }
			set { myFatalityRiskZone = value; }
		}

		public string FatalityProbabilityValue
		{
			get { return myFatalityProbabilityValue; }
			set { myFatalityProbabilityValue = value; }
		}

		/// <summary>
		/// Returns the same array instance that was assigned, with no copy made, so later changes
		/// to that array are visible through this property.
		/// </summary>
		public byte[] FatalityCoincidenceRangeGraphic
		{
			get { return myFatalityCoincidenceRangeGraphic; }
			set { myFatalityCoincidenceRangeGraphic = value; }
		}

		public string FatalityRiskMitigationComments
		{
			get { return myFatalityRiskMitigationComments; }
			set { myFatalityRiskMitigationComments = value; }
		}

		public string FatalityComplianceStatus
		{
			get { return myFatalityComplianceStatus; }
			set { myFatalityComplianceStatus = value; }
		}

		/// <summary>
		/// Same by-reference behaviour as the other byte-array properties.
		/// </summary>
		public byte[] DesignCurve
		{
			get { return myDesignCurve; }
			set { myDesignCurve = value; }
		}

		public byte[] FNCurve
		{
			get { return myFNCurve; }
			set { myFNCurve = value; }
		}

		/// <summary>
		/// Has its own field, so setting it leaves DesignCurve untouched and vice versa.
		/// </summary>
		public byte[] DesignCurveGroup
		{
			get { return myDesignCurveGroup; }
			set { myDesignCurveGroup = value; }
		}

		public string ReportAuthor
		{
			get { return myReportAuthor; }
			set { myReportAuthor = value; }
		}

		public string Organisation
		{
			get { return myOrganisation; }
			set { myOrganisation = value; }
		}

		public string DesignLocation
		{
			get { return myDesignLocation; }
			set { myDesignLocation = value; }
		}

		public string ApplicationVersion
		{
			get { return myApplicationVersion; }
			set { myApplicationVersion = value; }
		}

		public string CalculatorVersion
		{
			get { return myCalculatorVersion; }
			set { myCalculatorVersion = value; }
		}

        /// <summary>
        /// IncludeGroup and IncludeGathering both start false and are independent. Either can be
        /// true without the other, and setting one false does not clear the Group or gathering
        /// values.
        /// </summary>
        public bool IncludeGroup
		{
            get { return myIncludeGroup;  }
            set { myIncludeGroup = value; }
		}

        public bool IncludeGathering
        {
            get { return myIncludeGathering; }
            set { myIncludeGathering = value; }
        }

		/// <summary>
		/// The only enum-typed value; it starts as NotAssigned from the constructor.
		/// </summary>
		public TimeBaseModeEnum TimeBaseMode
		{
			get { return myTimeBaseMode; }
			set { myTimeBaseMode = value; }
		}

		public string CoincidenceScenarioDescriptionGroup
		{
			get { return myCoincidenceScenarioDescriptionGroup; }
			set { myCoincidenceScenarioDescriptionGroup = value; }
		}

		public string CoincidenceContactsPerPeriodGroup
		{
			get { return myCoincidenceContactsPerPeriodGroup; }
			set { myCoincidenceContactsPerPeriodGroup = value; }
		}

		public string CoincidenceContactDurationGroup
		{
			get { return myCoincidenceContactDurationGroup; }
			set { myCoincidenceContactDurationGroup = value; }
		}

		public string CoincidenceGatheringNumEventsGroup
		{
			get { return myCoincidenceGatheringNumEventsGroup; }
			set { myCoincidenceGatheringNumEventsGroup = value; }
		}

		public string CoincidenceGatheringEventDurationGroup
		{
			get { return myCoincidenceGatheringEventDurationGroup; }
			set { myCoincidenceGatheringEventDurationGroup = value; }
		}

		/// <summary>
		/// One of two gathering values the constructor does not assign. It reads null until set,
		/// the same start as the strings the constructor nulls explicitly.
		/// </summary>
		public string CoincidenceGatheringNumEventsIndividual
		{
			get { return myCoincidenceGatheringNumEventsIndividual; }
			set { myCoincidenceGatheringNumEventsIndividual = value; }
		}

		public string CoincidenceGatheringEventDurationIndividual
		{
			get { return myCoincidenceGatheringEventDurationIndividual; }
			set { myCoincidenceGatheringEventDurationIndividual = value; }
		}

		/// <summary>
		/// Held separately from FatalityRiskZone; the class does not derive one from the other.
		/// </summary>
		public string FatalityRiskZoneGroup
		{
			get { return myFatalityRiskZoneGroup; }
			set { myFatalityRiskZoneGroup = value; }
		}
		#endregion // Public Properties

		#region Private Member Variables
		/// <summary>
		/// Backing fields, grouped like the properties: flags first, then coincidence, fibrillation
		/// and fatality values, graphics and report identification.
		/// </summary>
		private bool myOverrideCoincidenceCalculations;
		private bool myIgnoreFibrillation;
        private bool myIncludeGroup;
        private bool myIncludeGathering;
        private bool myIncludeApplicationNotes;

		/// <summary>
		/// Before the constructor body runs, this holds the enum's zero value; the constructor then
		/// overwrites it with NotAssigned.
		/// </summary>
		private TimeBaseModeEnum myTimeBaseMode;
		private string myCoincidenceScenarioName;
		private string myCoincidenceScenarioDescription;
		private string myCoincidenceContactsPerYear;
		private string myCoincidenceContactDuration;
		private string myCoincidenceExposureDuration;
		private string myCoincidenceFaultFrequency;
		private string myCoincidenceFaultDuration;
		private string myCoincidenceReductionMethod;
		private string myCoincidenceReductionFactor;
		private string myCoincidenceProbabilityValue;
		private string myCoincidenceScenarioDescriptionGroup;
		private string myCoincidenceContactsPerPeriodGroup;
		private string myCoincidenceContactDurationGroup;
        private string myCoincidenceGatheringNumEventsGroup;
        private string myCoincidenceGatheringEventDurationGroup;
        private string myCoincidenceGatheringNumEventsIndividual;
        private string myCoincidenceGatheringEventDurationIndividual;
        private string myCoincidenceGroupPopulationSize;

		private string myFibrillationCurrentPath;
		private bool myFibrillationCurrentPathIsHandToHand;
		private string myFibrillationFootwear;
		private string myFibrillationWetDry;
		private string myFibrillationSoilResistivity;
		private string myFibrillationAppliedVoltage;
		private string myFibrillationFaultDuration;
		private string myFibrillationSurfaceLayerType;
		private string myFibrillationSurfaceLayerResistivity;
		private string myFibrillationSurfaceLayerDepth;
		private string myFibrillationSurfaceLayerFlashoverVoltage;
		private string myFibrillationProbabilityValue;
		private bool myFibrillationDisplayFootwearNotes;
		private bool myFibrillationDisplaySurfaceLayerNotes;
		private string myFibrillationSurfaceLayerNotes;

		private string myFatalityRiskZone;
		private string myFatalityProbabilityValue;
		private byte[] myFatalityCoincidenceRangeGraphic;
		private string myFatalityRiskMitigationComments;
		private string myFatalityComplianceStatus;
		private string myFatalityRiskZoneGroup;

		/// <summary>
		/// Curve images are raw bytes whose format is set by whoever assigns them; this class never
		/// inspects them.
		/// </summary>
		private byte[] myDesignCurve;
		private byte[] myFNCurve;

		private byte[] myDesignCurveGroup;

		private string myReportAuthor;
		private string myOrganisation;
		private string myDesignLocation;
		private string myApplicationVersion;
		private string myCalculatorVersion;
		#endregion // Private Member Variables
	}
}
