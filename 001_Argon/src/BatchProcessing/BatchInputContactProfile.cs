/*
 * Holds one contact profile for batch risk runs: the current pathway, footwear, wet or dry state,
 * surface layer, soil resistivity, percentage of EPR, and individual and societal contact counts
 * and durations, with links to the owning risk assessment and to the calculated scenario results.
 * GetEG0Input builds a profile from one Excel row. It accepts the row only when its settings map
 * to a fibrillation data file name from BuildFibrillationDataFilename. SaveToXML and OpenFromXML
 * write and read the same HazardScenario element names, so the two must change together. Once
 * BatchCalcHazardScenario is attached, the probability methods read per-voltage results back out
 * of it.
 */
using System;
using System.Linq;
using System.Xml;
using Argon.Inputs;

namespace Argon.BatchProcessing
{
	/// <summary>
	/// It is a list of contact circumstances for each pathway.
	/// </summary>
	public class BatchInputContactProfile
	{
		/// <summary>
		/// Root element name that SaveToXML writes and that OpenFromXML requires through
		/// ReadStartElement, so files written under another name cannot be read.
		/// </summary>
		public const string ClassXmlID = "HazardScenario";

        /// <summary>
        /// String used in Excel scenario for contact profile (if not specified contact profile is ignored)
        /// </summary>
        public const string HazardScenarioNamePrepend = "Contact Profile ";

		#region Private Fields

        /// <summary>
        /// These are 1-based column numbers within the passed Range, because Excel's Cells indexer
        /// starts at 1. GetEG0Input and DeriveFibrillationDataFilename read them for each row, so
        /// they must match the sheet's column layout.
        /// </summary>
        const int ExcelColumnIndexLocation         = 1;
		const int ExcelColumnIndexCurrentPath      = 2;
		const int ExcelColumnIndexFootwear         = 3;
		const int ExcelColumnIndexWetDry           = 4;
		const int ExcelColumnIndexSoilResitivity   = 5;
		const int ExcelColumnIndexSurfaceLayer     = 6;
		const int ExcelColumnIndexPercentEpr       = 8;

		/// <summary>
		/// Only contact counts and durations have columns. The gathering values are never read from
		/// Excel, so a profile built from a row keeps them at DefaultContacts.
		/// </summary>
		const int ExcelColumnIndexNumContactsIndividual             = 10;
        const int ExcelColumnIndexContactDurationIndividual         = 11;
  		const int ExcelColumnIndexNumContactsSocietal               = 12;
        const int ExcelColumnIndexContactDurationSocietal           = 13;
        const int ExcelColumnIndexPopulationSize                    = 14;

        /// <summary>
        /// BuildFibrillationDataFilename also matches this text to choose the D code, so changing
        /// it changes which input counts as dry.
        /// </summary>
        public const string DefaultWetDry = "Dry";
        public const double DefaultPercentEPR = 100;
        /// <summary>
        /// Zero is the starting value for every contact and gathering figure until a row or an XML
        /// element sets it.
        /// </summary>
        public const double DefaultContacts = 0;

		/// <summary>
		/// Equals compares this identity first. New profiles get a fresh Guid, and the copy
		/// constructor keeps the source's Guid.
		/// </summary>
		private Guid myID;
		private string myScenarioName;

		private bool myFibFileValid;
		/// <summary>
		/// Holds the name built by BuildFibrillationDataFilename. When both profiles have one,
		/// Equals compares it instead of the five settings it encodes.
		/// </summary>
		private string myFibFileName;

        private string myCurrentPathway;
		private string myFootwear;
        private string myWetDry;
        private string mySurfaceLayer;
        /// <summary>
        /// Soil resistivity is kept as text and copied into the file name unchanged. SaveToXML
        /// omits it when it is null or empty.
        /// </summary>
        private string mySoilRes;
		/// <summary>
		/// Null means no percentage was given. SaveToXML then writes no PercentEPR element, and
		/// reading an empty PercentEPR element leaves the value as it was.
		/// </summary>
		private double? myPercentEPR;

		/// <summary>
		/// Equals compares the contact and gathering values only when this profile's scenario is
		/// AccessScenario.OtherString.
		/// </summary>
		private string myContactScenario;
		private double myIndividualNumContacts;
		private double myIndividualContactsDuration;
		private double myIndividualNumGatherings;
		private double myIndividualGatheringDuration;
		private double mySocietalNumContacts;
		private double mySocietalContactsDuration;
		private double mySocietalNumGatherings;
		private double mySocietalGatheringDuration;

		private BatchInputRiskAssessment myBatchInputHazardAssessment; // pointer
		/// <summary>
		/// Holds the calculated results for this profile. While it is null,
		/// GetFaultDataProbabilities returns zeros and GetProbabilityFatalitySumForSystemVoltage
		/// returns null.
		/// </summary>
		private BatchCalcHazardScenario myBatchCalcHazardScenario; // pointer

		#endregion

		#region Public Properties

        public string Name
        {
            get { return myScenarioName; }
            set { myScenarioName = value; }
        }

        public bool FibFileValid
        {
            get { return myFibFileValid; }
            set { myFibFileValid = value; }
        }

        public string FibFileName
        {
            get { return myFibFileName; }
            set { myFibFileName = value; }
        }

        public double? PercentEPR
        {
            get { return myPercentEPR; }
            set { myPercentEPR = value; }
        }

        public string ContactScenario
        {
            get { return myContactScenario; }
            set { myContactScenario = value; }
        }

        public double IndividualNumContacts
        {
            get { return myIndividualNumContacts; }
            set { myIndividualNumContacts = value; }
        }

        public double IndividualContactsDuration
        {
            get { return myIndividualContactsDuration; }
            set { myIndividualContactsDuration = value; }
        }

        public double SocietalNumContacts
        {
            get { return mySocietalNumContacts; }
            set { mySocietalNumContacts = value; }
        }

        public double SocietalContactsDuration
        {
            get { return mySocietalContactsDuration; }
            set { mySocietalContactsDuration = value; }
        }

        /// <summary>
        /// Reads straight through the owning assessment. It throws NullReferenceException if
        /// BatchInputHazardAssessment has not been set, which is the case after the parameterless
        /// constructor.
        /// </summary>
        public int PopulationSize
        {
            get { return myBatchInputHazardAssessment.PopulationSize; }
        }

		#endregion

		#region Public Properties

		public string CurrentPathway 
		{
			get { return myCurrentPathway; }
			set { myCurrentPathway = value; }
		}

        public string Footwear
        {
            get { return myFootwear; }
            set { myFootwear = value; }
        }

        public string WetDry
        {
            get { return myWetDry; }
            set { myWetDry = value; }
        }

        public string SurfaceLayer
        {
            get { return mySurfaceLayer; }
            set { mySurfaceLayer = value; }
        }

        public string SoilRes
        {
            get { return mySoilRes; }
            set { mySoilRes = value; }
        }

		public BatchCalcHazardScenario BatchCalcHazardScenario
		{
			get { return myBatchCalcHazardScenario; }
			set { myBatchCalcHazardScenario = value; }
		}

        /// <summary>
        /// Get / set member value.
        /// </summary>
        public Guid ID
        {
            get { return myID; }
            set { myID = value; }
        }

        /// <summary>
        /// Get / set member value.
        /// </summary>
        public BatchInputRiskAssessment BatchInputHazardAssessment
        {
            get { return myBatchInputHazardAssessment; }
            set { myBatchInputHazardAssessment = value; }
        }

        /// <summary>
        /// Get / set member value.
        /// </summary>
        public double IndividualNumGatherings
        {
            get { return myIndividualNumGatherings; }
            set { myIndividualNumGatherings = value; }
        }

        /// <summary>
        /// Get / set member value.
        /// </summary>
        public double IndividualGatheringDuration
        {
            get { return myIndividualGatheringDuration; }
            set { myIndividualGatheringDuration = value; }
        }

        /// <summary>
        /// Get / set member value.
        /// </summary>
        public double SocietalNumGatherings
        {
            get { return mySocietalNumGatherings; }
            set { mySocietalNumGatherings = value; }
        }

        /// <summary>
        /// Get / set member value.
        /// </summary>
        public double SocietalGatheringDuration
        {
            get { return mySocietalGatheringDuration; }
            set { mySocietalGatheringDuration = value; }
        }

		#endregion

		#region Public Methods


		/// <summary>
		/// Constructor, so member values are defined with valid values.
		/// </summary>
		public BatchInputContactProfile()
		{
			// Every new profile gets its own Guid, so two separately constructed profiles never
			// pass Equals, even when all their settings match.
			this.myID = Guid.NewGuid();
			this.myScenarioName = HazardScenarioNamePrepend + "1";

            myFibFileValid = true;
            myFibFileName = string.Empty;

            // The pathway, footwear, wet or dry and surface defaults are all recognised by
            // BuildFibrillationDataFilename. Soil resistivity starts as null, though, so a default
            // profile has no valid file name until SoilRes is set (unless the pathway is Hand to
            // Hand).
            this.myCurrentPathway = "Touch Voltage";
            this.myFootwear = "Standard";
            this.myWetDry = DefaultWetDry;
            this.mySurfaceLayer = "None";
            this.mySoilRes = null;
            this.myPercentEPR = null;

            // Because the scenario starts at OtherString, Equals compares all contact values for a
            // default profile.
            myContactScenario = AccessScenario.OtherString;
            this.myIndividualNumContacts = DefaultContacts;
            this.myIndividualContactsDuration = DefaultContacts;
            this.myIndividualNumGatherings = DefaultContacts;
            this.myIndividualGatheringDuration = DefaultContacts;
            this.mySocietalNumContacts = DefaultContacts;
            this.mySocietalContactsDuration = DefaultContacts;
            this.mySocietalNumGatherings = DefaultContacts;
            this.mySocietalGatheringDuration = DefaultContacts;

            // Both links start empty. The constructor that takes a BatchInputRiskAssessment sets
            // the assessment link.
            this.myBatchCalcHazardScenario = null;
            this.myBatchInputHazardAssessment = null;
		}

		/// <summary>
		/// Copy Constructor, so member values are defined with valid values.
		/// </summary>
        public BatchInputContactProfile(BatchInputContactProfile copy)
		{
            // Keeping the source ID lets the copy pass Equals with its source. The two linked
            // objects at the end are shared with the source, not duplicated.
            myID = copy.myID;
			myScenarioName = copy.myScenarioName;

            myFibFileValid = copy.myFibFileValid;
            myFibFileName = copy.myFibFileName;

            myCurrentPathway = copy.myCurrentPathway;
            myFootwear = copy.myFootwear;
            myWetDry = copy.myWetDry;
            mySurfaceLayer = copy.mySurfaceLayer;
            mySoilRes = copy.mySoilRes;
            myPercentEPR = copy.myPercentEPR;

            myContactScenario = copy.myContactScenario;
			myIndividualNumContacts = copy.myIndividualNumContacts;
			myIndividualContactsDuration = copy.myIndividualContactsDuration;
			myIndividualNumGatherings = copy.myIndividualNumGatherings;
			myIndividualGatheringDuration = copy.myIndividualGatheringDuration;
			mySocietalNumContacts = copy.mySocietalNumContacts;
			mySocietalContactsDuration = copy.mySocietalContactsDuration;
			mySocietalNumGatherings = copy.mySocietalNumGatherings;
			mySocietalGatheringDuration = copy.mySocietalGatheringDuration;

			this.myBatchCalcHazardScenario = copy.myBatchCalcHazardScenario;
			this.myBatchInputHazardAssessment = copy.myBatchInputHazardAssessment;
		}

		/// <summary>
		/// Constructor, so member values are defined with valid values.
		/// </summary>
		public BatchInputContactProfile(BatchInputRiskAssessment batchInputHazardAssessment)
            : this()
		{
			// The default constructor runs first, and then the owning assessment is attached so
			// that PopulationSize can be read.
			myBatchInputHazardAssessment = batchInputHazardAssessment;
		}

        /// <summary>
        /// Create a hazard scenario from the EG 0 spreadsheet input.
        /// Set specified population data as well
        /// </summary>
        public static BatchInputContactProfile GetEG0Input(Microsoft.Office.Interop.Excel.Range range, int rowValue, out int population)
        {
            // Stays null unless the row yields a file name. Population starts at 1, and the
            // accepted path changes it only when the population cell is not empty.
            BatchInputContactProfile hazardScenised = null;
            population = 1;

            // Any exception while reading the row is swallowed and the method returns null.
            // Examples are a numeric cell assigned through the dynamic Value2 to a string
            // property, or an empty cell assigned to a double property.
            try
            {
                var hazardScenario = new BatchInputContactProfile();
                hazardScenario.Name = range.Cells[rowValue, ExcelColumnIndexLocation].Value2;


                // Get the Fibrilation filename from the other inputs
                string currentPath      = null;
                string footwear         = null;
                string soilRes          = null;
                string wetDry           = null;
                string surfaceLayer     = null;
                // The helper fills the five ref strings as it reads the cells, so they hold the
                // raw cell values even when the returned name is null.
                hazardScenario.FibFileName = DeriveFibrillationDataFilename(range, rowValue, ref currentPath, ref footwear, 
                                                                            ref soilRes, ref wetDry, ref surfaceLayer);
                // A null or empty name means some setting was not recognised. The row is then
                // dropped, and no further cells are read.
                if (!string.IsNullOrEmpty(hazardScenario.FibFileName))
                {
                    hazardScenario.CurrentPathway = currentPath;
                    hazardScenario.Footwear       = footwear;
                    hazardScenario.WetDry         = wetDry;
                    hazardScenario.SoilRes        = soilRes;
                    hazardScenario.SurfaceLayer   = surfaceLayer;

                    // Value2 gives a double for a numeric cell and null for an empty one, and both
                    // assign to the nullable PercentEPR. The contact properties below are
                    // non-nullable doubles, so an empty cell there throws and the row is dropped.
                    hazardScenario.PercentEPR             = range.Cells[rowValue, ExcelColumnIndexPercentEpr].Value2;

                    hazardScenario.IndividualNumContacts        = range.Cells[rowValue, ExcelColumnIndexNumContactsIndividual].Value2;
                    hazardScenario.IndividualContactsDuration   = range.Cells[rowValue, ExcelColumnIndexContactDurationIndividual].Value2;

                    hazardScenario.SocietalNumContacts      = range.Cells[rowValue, ExcelColumnIndexNumContactsSocietal].Value2;
                    hazardScenario.SocietalContactsDuration = range.Cells[rowValue, ExcelColumnIndexContactDurationSocietal].Value2;

                    // The cell is parsed as text, so a numeric 250 becomes "250" and parses. A
                    // value such as 2.5 or non-numeric text makes TryParse fail and set population
                    // to 0.
                    object val = range.Cells[rowValue, ExcelColumnIndexPopulationSize].Value2;
                    if (val != null)
                    {
                        int.TryParse(val.ToString(), out population);
                    }

                    // The profile is returned only after every field has been set, so the caller
                    // never receives a half-filled profile.
                    hazardScenised = hazardScenario;
                }
            }
            catch (Exception)
            {
            }


            return hazardScenised;            
        }

        private static string DeriveFibrillationDataFilename(Microsoft.Office.Interop.Excel.Range range, int rowValue, 
                                                            ref string currentPath, ref string footwear, ref string soilRes,
                                                            ref string wetDry, ref string surfaceLayer)
        {
            // Reads the five setting cells of the row. Soil resistivity goes through ToString
            // because a numeric cell comes back as a double, and an empty soil resistivity cell
            // makes that call throw.
            currentPath  = range.Cells[rowValue, ExcelColumnIndexCurrentPath].Value2;
            footwear     = range.Cells[rowValue, ExcelColumnIndexFootwear].Value2;
            wetDry       = range.Cells[rowValue, ExcelColumnIndexWetDry].Value2;
            soilRes      = range.Cells[rowValue, ExcelColumnIndexSoilResitivity].Value2.ToString();
            surfaceLayer = range.Cells[rowValue, ExcelColumnIndexSurfaceLayer].Value2;

            return BuildFibrillationDataFilename(currentPath, footwear, soilRes, wetDry, surfaceLayer);
        }

        /// <summary>
        /// Joins codes for pathway, footwear, wet or dry, soil resistivity and surface layer with
        /// underscores, matching each text without regard to case. For example, Touch Voltage,
        /// Standard, Dry, "100" and None give "T_FWY_D_100_N". Any text outside the recognised
        /// values, including null, or an empty soil resistivity for a pathway that uses it, makes
        /// the whole result null.
        /// </summary>
        public static string BuildFibrillationDataFilename(string currentPath, string footwear, string soilRes, string wetDry, string surfaceLayer)
        {
            // success gates each later stage, so the first unrecognised input skips everything
            // after it, and the partly built text is discarded at the end.
            bool success = true;
            string code = null;
            string result = null;

            if (string.Compare(currentPath, "Touch Voltage", true) == 0)
            {
                result = "T";
            }
            else if (string.Compare(currentPath, "Hand to Hand", true) == 0)
            {
                // Hand to Hand ignores the given soil resistivity and always uses 0. For example,
                // Hand to Hand, Electrical, Wet, any resistivity and Asphalt give "H_FWE_W_0_A".
                result = "H";
                soilRes = "0";
            }
            else if (string.Compare(currentPath, "Step Voltage", true) == 0)
            {
                result = "S";
            }
            else
            {
                // A null pathway lands here as well, because string.Compare never reports null as
                // equal to a non-null literal.
                success = false;
            }

            if (success)
            {
                result += "_";
                if (string.Compare(footwear, "Standard", true) == 0)
                {
                    code = "FWY";
                }
                else if (string.Compare(footwear, "Electrical", true) == 0)
                {
                    code = "FWE";
                }
                else if (string.Compare(footwear, "None", true) == 0)
                {
                    code = "FWN";
                }
                else
                {
                    success = false;
                }

                if (success)
                {
                    result += code;
                }
            }

            if (success)
            {
                result += "_";
                if (string.Compare(wetDry, "Wet", true) == 0)
                {
                    code = "W";
                }
                else if (string.Compare(wetDry, DefaultWetDry, true) == 0)
                {
                    code = "D";
                }
                else
                {
                    success = false;
                }

                if (success)
                {
                    result += code;
                }
            }

            if (success)
            {
                result += "_";
                // The resistivity text is not mapped to a code, so "100" and "100.0" produce
                // different file names.
                if (!string.IsNullOrEmpty(soilRes))
                {
                    result += soilRes;
                }
                else
                {
                    success = false;
                }
            }

            if (success)
            {
                result += "_";
                if (string.Compare(surfaceLayer, "None", true) == 0)
                {
                    code = "N";
                }
                else if (string.Compare(surfaceLayer, "Asphalt", true) == 0)
                {
                    code = "A";
                }
                else if (string.Compare(surfaceLayer, "Concrete Slab", true) == 0 || string.Compare(surfaceLayer, "Crushed Rock", true) == 0)
                {
                    code = "C";
                }
                else
                {
                    success = false;
                }

                if (success)
                {
                    result += code;
                }
            }

            // Clears the partial text, such as "T_FWY_", so callers only ever see a complete name
            // or null.
            if (!success)
            {
                result = null;
            }

            return result;
        }


        /// <summary>
        /// Returns one slot per entry in bfiSystem.ListFaultData, filled by position from the first
        /// calculated system whose SystemVoltage exactly equals bfiSystem's. Slots stay 0 when no
        /// results are attached or no voltage matches, and a null system gives an empty array. The
        /// calculated fault list must not be longer than ListFaultData, because it is written into
        /// an array of that length.
        /// </summary>
        public double[] GetFaultDataProbabilities(BatchInputVoltageSystem bfiSystem)
        {
            double[] probs = new double[bfiSystem != null ? bfiSystem.ListFaultData.Count : 0];
            if (bfiSystem != null && myBatchCalcHazardScenario != null)
            {
                foreach (BatchCalcSystem batchCalcSystem in myBatchCalcHazardScenario.ListSystemCalcs)
                {
                    // Exact double equality, so the two voltages must hold the same stored value,
                    // not just close values.
                    if (batchCalcSystem.VoltageSystem.SystemVoltage == bfiSystem.SystemVoltage)
                    {
                        int i = 0;
						foreach (BatchCalcFaultData fault in batchCalcSystem.ListFaultDataCalcs)
                        {
                            // i pairs the calculated fault at each position with the input fault
                            // at the same index.
                            probs[i] = fault.ProbabilityFatality;
                            ++i;
                        }
                    // Assume the BatchCalcHazardScenario->ListSystemCalcs is ordered to match the BF system list
                    break;
					}
				}
			}
            return probs;
		}


        /// <summary>
        /// Method to save the member values to XML format, in the format defined by Argon's
        /// xml schema.
        /// </summary>
        /// <param name="writer">Destination output.</param>
        public void SaveToXML(XmlWriter writer)
        {
            // So must write the tags Argon is expecting, <HazardScenario>
            writer.WriteStartElement(ClassXmlID);

            // These element names must match the case labels in OpenFromXML, including
            // IndividualContactDuration and SocietalContactDuration, which differ from the
            // property names. ID, FibFileName and FibFileValid are not written, so a reloaded
            // profile keeps its constructor values for them.
            writer.WriteStartElement("ScenarioName");
            writer.WriteValue(myScenarioName);
            writer.WriteEndElement();

            writer.WriteStartElement("CurrentPathway");
            writer.WriteValue(myCurrentPathway);
            writer.WriteEndElement();

            writer.WriteStartElement("Footwear");
            writer.WriteValue(myFootwear);
            writer.WriteEndElement();

            writer.WriteStartElement("WetDry");
            writer.WriteValue(myWetDry);
            writer.WriteEndElement();

            writer.WriteStartElement("SurfaceLayer");
            writer.WriteValue(mySurfaceLayer);
            writer.WriteEndElement();

            // Omitted when null or empty. Reading the file back then leaves SoilRes at whatever
            // value the profile already held.
            if (!string.IsNullOrEmpty(mySoilRes))
            {
                writer.WriteStartElement("SoilRes");
                writer.WriteValue(mySoilRes);
                writer.WriteEndElement();
            }

            // Omitted when no percentage is set, so reading the file back leaves PercentEPR
            // unchanged, which is null for a freshly constructed profile.
            if (myPercentEPR.HasValue)
            {
                writer.WriteStartElement("PercentEPR");
                writer.WriteValue(myPercentEPR.Value);
                writer.WriteEndElement();
            }

            writer.WriteStartElement("ContactScenario");
            writer.WriteValue(myContactScenario);
            writer.WriteEndElement();

            writer.WriteStartElement("IndividualNumContacts");
            writer.WriteValue(myIndividualNumContacts);
            writer.WriteEndElement();

            writer.WriteStartElement("IndividualContactDuration");
            writer.WriteValue(myIndividualContactsDuration);
            writer.WriteEndElement();

            writer.WriteStartElement("SocietalNumContacts");
            writer.WriteValue(mySocietalNumContacts);
            writer.WriteEndElement();

            writer.WriteStartElement("SocietalContactDuration");
            writer.WriteValue(mySocietalContactsDuration);
            writer.WriteEndElement();

            writer.WriteStartElement("IndividualNumGatherings");
            writer.WriteValue(myIndividualNumGatherings);
            writer.WriteEndElement();

            writer.WriteStartElement("IndividualGatheringDuration");
            writer.WriteValue(myIndividualGatheringDuration);
            writer.WriteEndElement();

            writer.WriteStartElement("SocietalNumGatherings");
            writer.WriteValue(mySocietalNumGatherings);
            writer.WriteEndElement();

            writer.WriteStartElement("SocietalGatheringDuration");
            writer.WriteValue(mySocietalGatheringDuration);
            writer.WriteEndElement();

            // Closes HazardScenario. Flush pushes buffered output to the destination but leaves
            // the writer open for more elements.
            writer.WriteEndElement();
            writer.Flush();
        }

        /// <summary>
        /// Method to open Contact profile data from XML format, in the format defined by Argon's
        /// xml schema.
        /// </summary>
        /// <param name="reader">Source input.</param>
        public void OpenFromXML(XmlReader reader)
        {	
            // The depth is taken before the start tag is consumed. The HazardScenario end tag sits
            // at this depth while its children sit one level deeper, which is how the loop
            // recognises its own end.
            int profileDepth = reader.Depth;
            // Skips leading whitespace and then throws XmlException unless the reader is on a
            // HazardScenario element.
            reader.ReadStartElement(ClassXmlID);

            // Elements may come in any order. An element that is absent leaves the current value,
            // so defaults from the constructor survive. The loop ends at the HazardScenario end
            // element, or at the end of the reader.
            while (!reader.EOF && !(reader.NodeType == XmlNodeType.EndElement && reader.Depth == profileDepth))   // Go through all the nodes
            {
                // Process all the values in the node. Beware, as the values may appear in a different order.
                switch (reader.Name)
                {
                    // ReadElementContentAsString and ReadElementContentAsDouble consume the whole
                    // element and leave the reader on the following node, so no extra Read follows
                    // them.
                    case "ScenarioName":
                        myScenarioName = reader.ReadElementContentAsString();
                        break;
                    case "CurrentPathway":
                        myCurrentPathway = reader.ReadElementContentAsString();
                        break;
                    case "Footwear":
                        myFootwear = reader.ReadElementContentAsString();
                        break;
                    case "WetDry":
                        myWetDry = reader.ReadElementContentAsString();
                        break;
                    case "SurfaceLayer":
                        mySurfaceLayer = reader.ReadElementContentAsString();
                        break;
                    case "SoilRes":
                        mySoilRes = reader.ReadElementContentAsString();
                        break;
                    case "PercentEPR":
                        // An empty PercentEPR element has no text to parse as a double. It is
                        // stepped over with Read, leaving PercentEPR unchanged. MoveToElement
                        // returns the reader to the element if it was on an attribute.
                        reader.MoveToElement();
                        if (!reader.IsEmptyElement)
                        {
                            myPercentEPR = reader.ReadElementContentAsDouble();
                        }
                        else
                        {
                            reader.Read();
                        }
                        break;
                    case "ContactScenario":
                        myContactScenario = reader.ReadElementContentAsString();
                        break;
                    case "IndividualNumContacts":
                        // A non-numeric value in any of these double elements throws, and this
                        // method does not catch it.
                        myIndividualNumContacts = reader.ReadElementContentAsDouble();
                        break;
                    case "IndividualContactDuration":
                        myIndividualContactsDuration = reader.ReadElementContentAsDouble();
                        break;
                    case "SocietalNumContacts":
                        mySocietalNumContacts = reader.ReadElementContentAsDouble();
                        break;
                    case "SocietalContactDuration":
                        mySocietalContactsDuration = reader.ReadElementContentAsDouble();
                        break;
                    case "IndividualNumGatherings":
                        myIndividualNumGatherings = reader.ReadElementContentAsDouble();
                        break;
                    case "IndividualGatheringDuration":
                        myIndividualGatheringDuration = reader.ReadElementContentAsDouble();
                        break;
                    case "SocietalNumGatherings":
                        mySocietalNumGatherings = reader.ReadElementContentAsDouble();
                        break;
                    case "SocietalGatheringDuration":
                        mySocietalGatheringDuration= reader.ReadElementContentAsDouble();
                        break;
                    default:
                        // Whitespace, text and unknown elements advance the reader one node at a
                        // time. Stepping into an unknown element means its children are then
                        // checked against the names above.
                        reader.Read();
                        break;
                }
            }

            // Consumes the HazardScenario end tag, so the caller's reader is left just after this
            // profile.
            if (!reader.EOF)
            {
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Method to compare the two contact profie inputs for similarity.
        /// </summary>
        /// <param name="copy">The other member to compare with.</param>
        public bool Equals(BatchInputContactProfile copy)
		{
			// This overload does not override object.Equals, so == and collection lookups still
			// compare references. ID, name, percentage and contact scenario are always compared.
			// Contact values are compared only for OtherString. Then either the file names or the
			// five settings decide.
			bool equal = true; 

			// Check parameters first
			if (myID != copy.myID
				|| myScenarioName != copy.myScenarioName
                || myPercentEPR != copy.myPercentEPR
                || myContactScenario != copy.myContactScenario)
			{
				equal = false; 
			}

            // Uses this profile's scenario. If the two scenarios differ, equal is already false
            // from the check above.
            if (myContactScenario == AccessScenario.OtherString)
            {
                if (myIndividualNumContacts != copy.myIndividualNumContacts
                    ||    myIndividualContactsDuration   !=   copy.myIndividualContactsDuration 
                    ||    myIndividualNumGatherings      !=   copy.myIndividualNumGatherings     
                    ||    myIndividualGatheringDuration  !=   copy.myIndividualGatheringDuration 
                    ||    mySocietalNumContacts          !=   copy.mySocietalNumContacts         
                    ||    mySocietalContactsDuration     !=   copy.mySocietalContactsDuration    
                    ||    mySocietalNumGatherings        !=   copy.mySocietalNumGatherings       
                    ||    mySocietalGatheringDuration    !=   copy.mySocietalGatheringDuration)
                {
                    equal = false;
                }
            }

            if (equal)
            {
                // When both file names are set, they stand for the pathway, footwear, wet or dry,
                // soil and surface settings, so those fields are skipped. If either name is empty,
                // the fields are compared directly.
                if (!string.IsNullOrEmpty(myFibFileName) && !string.IsNullOrEmpty(copy.myFibFileName))
                {
                    // Use the Fibrillation datafile names to do the comparison
                    if (myFibFileName != copy.myFibFileName)
                    {
                        equal = false;
                    }
                    return equal;
                }

                // These comparisons are case-sensitive. For example, "Touch voltage" and "Touch
                // Voltage" count as different here, although both give the same file name.
                if (myCurrentPathway != copy.myCurrentPathway
					||	myFootwear != copy.myFootwear
					||	myWetDry != copy.myWetDry
					||	mySurfaceLayer != copy.mySurfaceLayer
                    ||  mySoilRes != copy.mySoilRes)
				{
					equal = false;
				}
			}

			return equal;
		}

		/// <summary>
		/// Get the ProbabilityFatalitySum value for a particular BFI voltage in a scenario calc.
		/// </summary>
        /// <param name="systemVoltage">The system voltage.</param>
		/// <returns>The probability of fatality for BFI voltage.</returns>
        public double? GetProbabilityFatalitySumForSystemVoltage(double systemVoltage)
		{
            // The first calculated system whose voltage exactly equals systemVoltage supplies the
            // sum. Null means no results are attached or no voltage matched, which callers can
            // tell apart from a real sum of 0.
            double? value = null;
			if (this.BatchCalcHazardScenario != null)
			{
                foreach (BatchCalcSystem batchCalcSystem in this.BatchCalcHazardScenario.ListSystemCalcs)
				{
                    if (batchCalcSystem.VoltageSystem.SystemVoltage == systemVoltage)
					{
                        value = batchCalcSystem.ProbabilityFatalitySum;
            			break;
			        }
                }
            }
            return value;
        }

		#endregion
    }
}
