/*
 * Holds the inputs for a fibrillation calculation and keeps each choice both as a stored name and
 * as a resolved object. SaveToXmlFile writes the names and plain values, and OpenFromXML reads
 * them back. UpdateObjectFieldsFromNames then turns the names into CurrentPathway, FootwearType,
 * SoilResistivity and SurfaceLayer objects through those classes' by-name lookups. Loading resets
 * every field first, so the object fields stay null until the resolve step runs again. Equals
 * compares only the names and plain values.
 */
using System;
using System.Xml;

using Argon.Enumerations;


namespace Argon.Inputs
{
    public class FibrillationInputs
    {
        /// <summary>
        /// Name of the enclosing XML element, written on save and required at the reader's position
        /// on load.
        /// </summary>
        public const string ClassXmlID = "FibrillationInputs";

        #region Member Variables (11)

        private string myCurrentPathwayName;
        private string myFootwearTypeDescription;
        private bool myWet;
        private string mySoilResistivityName;
        private string mySurfaceLayerName;
        private double myAppliedVoltage;
        /// <summary>
        /// Null means no fault duration was given; in that case the FaultDuration element is left
        /// out of the saved XML.
        /// </summary>
        private double? myFaultDuration;
        /// <summary>
        /// Resolved from myCurrentPathwayName by UpdateObjectFieldsFromNames; null until then, or
        /// when the name matches no entry.
        /// </summary>
        private CurrentPathway myCurrentPathway; 
        private FootwearType myFootwearType;
        private SoilResistivity mySoilResistivity;
        private SurfaceLayer mySurfaceLayer;

        #endregion Member Variables

        #region Properties (11)

        public string CurrentPathwayName
        {
            get { return myCurrentPathwayName; }
            set { myCurrentPathwayName = value; }
        }

        public string FootwearTypeDescription
        {
            get { return myFootwearTypeDescription; }
            set { myFootwearTypeDescription = value; }
        }

        public bool Wet
        {
            get { return myWet; }
            set { myWet = value; }
        }

        public string SoilResistivityName
        {
            get { return mySoilResistivityName; }
            set { mySoilResistivityName = value; }
        }

        public string SurfaceLayerTypeName
        {
            get { return mySurfaceLayerName; }
            set { mySurfaceLayerName = value; }
        }

        public double AppliedVoltage
        {
            get { return myAppliedVoltage; }
            set { myAppliedVoltage = value; }
        }

        public double? FaultDuration
        {
            get { return myFaultDuration; }
            set { myFaultDuration = value; }
        }

        public CurrentPathway CurrentPathway
        {
            get { return myCurrentPathway; }
            set { myCurrentPathway = value; }
        }

        public FootwearType FootwearType
        {
            get { return myFootwearType; }
            set { myFootwearType = value; }
        }

        public SoilResistivity SoilResistivity
        {
            get { return mySoilResistivity; }
            set { mySoilResistivity = value; }
        }

        public SurfaceLayer SurfaceLayer
        {
            get { return mySurfaceLayer; }
            set { mySurfaceLayer = value; }
        }

        #endregion Properties

        #region Constructors (2)

        /// <summary>
        /// Constructor that initialises fields to default values.
        /// </summary>
        public FibrillationInputs()
        {
            RestoreDefaultValues();
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="copy"></param>
        public FibrillationInputs(FibrillationInputs copy)
        {
            // The object fields are copied as references, so both instances share the same
            // CurrentPathway, FootwearType, SoilResistivity and SurfaceLayer objects.
            myCurrentPathwayName = copy.myCurrentPathwayName;
            myFootwearTypeDescription = copy.myFootwearTypeDescription;
            myWet = copy.myWet;
            mySoilResistivityName = copy.mySoilResistivityName;
            mySurfaceLayerName = copy.mySurfaceLayerName;
            myAppliedVoltage = copy.myAppliedVoltage;
            myFaultDuration = copy.myFaultDuration;
            myCurrentPathway = copy.myCurrentPathway;
            myFootwearType = copy.myFootwearType;
            mySoilResistivity = copy.mySoilResistivity;
            mySurfaceLayer = copy.mySurfaceLayer;
        }

        #endregion Constructors

        #region Methods (5)

        /// <summary>
        /// Each name takes its class's default ("Touch Voltage", "Standard Footwear", "50", "None")
        /// while the object fields go to null, so the objects must be resolved again after this
        /// runs.
        /// </summary>
        private void RestoreDefaultValues()
        {
            myCurrentPathwayName = CurrentPathway.GetDefaultName();
            myFootwearTypeDescription = FootwearType.GetDefaultName();
            myWet = false;
            mySoilResistivityName = SoilResistivity.GetDefaultName();
            mySurfaceLayerName = SurfaceLayer.GetDefaultName();
            myAppliedVoltage = 0.0;
            myFaultDuration = null;
            myCurrentPathway = null;
            myFootwearType = null;
            mySoilResistivity = null;
            mySurfaceLayer = null;
        }

        /// <summary>
        /// Writes one child element per name or value inside a ClassXmlID element, then flushes the
        /// writer so the output is pushed on before returning.
        /// </summary>
        public void SaveToXmlFile(XmlWriter writer)
        {
            writer.WriteStartElement(ClassXmlID);
            writer.WriteStartElement("CurrentPath");
            writer.WriteValue(myCurrentPathwayName);
            writer.WriteEndElement();

            writer.WriteStartElement("Footwear");
            writer.WriteValue(myFootwearTypeDescription);
            writer.WriteEndElement();

            writer.WriteStartElement("Wet");
            writer.WriteValue(myWet);
            writer.WriteEndElement();

            writer.WriteStartElement("SoilResistivity");
            writer.WriteValue(mySoilResistivityName);
            writer.WriteEndElement();

            writer.WriteStartElement("SurfaceLayer");
            writer.WriteValue(mySurfaceLayerName);
            writer.WriteEndElement();

            // Write out an integer version of applied voltage as well as
            // the version stored as a double so that older programs can read it.
            writer.WriteStartElement("AppliedVoltageDouble");
            writer.WriteValue(myAppliedVoltage);
            writer.WriteEndElement();

            writer.WriteStartElement("AppliedVoltage");
            // The cast truncates toward zero: 415.7 is written as 415 here and as 415.7 in
            // AppliedVoltageDouble.
            writer.WriteValue((int) myAppliedVoltage);
            writer.WriteEndElement();

            // When this element is absent, OpenFromXML keeps the null set by RestoreDefaultValues.
            if (myFaultDuration.HasValue)
            {
                writer.WriteStartElement("FaultDuration");
                writer.WriteValue(myFaultDuration.Value);
                writer.WriteEndElement();
            }

            writer.WriteEndElement(); // End of FibrillationInput Element.
            writer.Flush();
        }

        /// <summary>
        /// Expects the reader to be positioned on the ClassXmlID start element. Elements missing
        /// from the input keep their defaults, and the object fields stay null until
        /// UpdateObjectFieldsFromNames is called.
        /// </summary>
        public void OpenFromXML(XmlReader reader)
        {
            RestoreDefaultValues();
            reader.ReadStartElement(ClassXmlID);

            bool foundDoubleVersion = false;

            // The loop runs until the end of the whole input, not the end of this element, so
            // every later node, including this element's end tag, passes through the switch, and
            // unmatched nodes go to the default case.
            while (!reader.EOF)
            {
                String type = reader.Name;

                switch (type)
                {
                    case "CurrentPath":
                        myCurrentPathwayName = reader.ReadElementContentAsString();
                        break;

                    case "Footwear":
                        myFootwearTypeDescription = reader.ReadElementContentAsString();
                        break;

                    case "Wet":
                        myWet = reader.ReadElementContentAsBoolean();
                        break;

                    case "SoilResistivity":
                        mySoilResistivityName = reader.ReadElementContentAsString();
                        break;

                    case "SurfaceLayer":
                        mySurfaceLayerName = reader.ReadElementContentAsString();
                        break;

                    case "AppliedVoltageDouble":
                        myAppliedVoltage = reader.ReadElementContentAsDouble();
                        foundDoubleVersion = true;
                        break;

                    // The integer form is used only when AppliedVoltageDouble has not been read
                    // yet, and a later double overwrites it, so the double wins in either order. A
                    // file holding 415.7 and 415 keeps 415.7, while a file with only
                    // AppliedVoltage 415 gives 415.0.
                    case "AppliedVoltage":
                        int appliedvoltage = reader.ReadElementContentAsInt();
                        if (!foundDoubleVersion)
                            myAppliedVoltage = appliedvoltage;
                        break;

                    case "FaultDuration":
                        myFaultDuration = reader.ReadElementContentAsDouble();
                        break;

                    default:
                        // Advances one node for anything not matched, such as whitespace or an end
                        // tag.
                        reader.Read();
                        break;
                }
            }
        }

        /// <summary>
        /// An overload, not an override of Object.Equals; copy must not be null, because its fields
        /// are read directly. Names compare case-insensitively and numbers exactly. Two null fault
        /// durations count as equal, while null against a value does not. The resolved object
        /// fields are ignored.
        /// </summary>
        public Boolean Equals(FibrillationInputs copy)
        {
            Boolean result = true;

            if ((string.Compare(myCurrentPathwayName, copy.myCurrentPathwayName, true) != 0) ||
                (string.Compare(myFootwearTypeDescription, copy.myFootwearTypeDescription, true) != 0) ||
                (myWet != copy.myWet) ||
                (string.Compare(mySoilResistivityName, copy.mySoilResistivityName, true) != 0) ||
                (string.Compare(mySurfaceLayerName, copy.mySurfaceLayerName, true) != 0) ||
                (myAppliedVoltage != copy.myAppliedVoltage) ||
                (myFaultDuration != copy.myFaultDuration))
                result = false;

            return result;
        }

        /// <summary>
        /// Each lookup returns a new object, or null when the name matches nothing.
        /// useShortVersions affects only footwear: with true, the description must be a short form
        /// such as "Standard", so the default "Standard Footwear" resolves to null.
        /// </summary>
        public void UpdateObjectFieldsFromNames(bool useShortVersions)
        {
            myCurrentPathway = CurrentPathway.GetCurrentPathwayByName(myCurrentPathwayName);
            myFootwearType = FootwearType.GetFootwearTypeByName(myFootwearTypeDescription, useShortVersions);
            mySoilResistivity = SoilResistivity.GetSoilResistivityByName(mySoilResistivityName);
            mySurfaceLayer = SurfaceLayer.GetSurfaceLayerByName(mySurfaceLayerName);
        }

        #endregion Methods
    }
}
