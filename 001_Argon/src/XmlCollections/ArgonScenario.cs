/*
 * Holds one assessment scenario: a name, comments, a time base mode, a file path and the
 * Coincidence and Fibrillation input objects. It writes and reads an ArgonScenario XML element,
 * handing the two input sections to those objects' own SaveToXmlFile and OpenFromXML. The copy
 * constructor and Equals let ArgonCollection compare the current scenario with a saved copy. The
 * file path is copied and compared but never written to or read from XML.
 */
using System;
using System.Xml;
using Argon.Inputs;
using Argon.Enumerations;

namespace Argon.XmlCollections
{
    public class ArgonScenario
    {
        private const string FileExtension = "rba";
        private const string DefaultName = "Default Scenario";
        public const string ClassXmlID = "ArgonScenario";

        /// <summary>
        /// Starts empty. It is not part of the XML, yet Equals compares it.
        /// </summary>
        private string myFilePath;
        private string myName;
        private string myComments;
        private CoincidenceInputs myCoincidenceInputs;
        private FibrillationInputs myFibrillationInputs;
        /// <summary>
        /// Stored in XML by enum name and parsed back with Enum.Parse.
        /// </summary>
        private TimeBaseModeEnum myCurrentTimeBaseMode;

        #region "Properties"

        public TimeBaseModeEnum CurrentTimeBaseMode
        {
            get { return myCurrentTimeBaseMode; }
            set { myCurrentTimeBaseMode = value; }
        }

        public string FilePath
        {
            get { return myFilePath; }
            set { myFilePath = value; }
        }

        public string Comments
        {
            get { return myComments; }
            set { myComments = value; }
        }
        #endregion "Properties"

        /// <summary>
        /// Keeps the caller's input objects, shared rather than copied. It also sets the name to
        /// "Default Scenario", the mode to NotAssigned and the path and comments to empty.
        /// </summary>
        public ArgonScenario(CoincidenceInputs coincidenceInputs, FibrillationInputs fibrillationInputs)
        {
            myCoincidenceInputs = coincidenceInputs;
            myFibrillationInputs = fibrillationInputs;
            myName = DefaultName;
            myCurrentTimeBaseMode = TimeBaseModeEnum.NotAssigned;
            myFilePath = string.Empty;
            myComments = string.Empty;
        }

        /// <summary>
        /// Builds new input objects through their copy constructors, so the copy does not share
        /// those objects with the source. The strings and the mode are copied as they are.
        /// </summary>
        public ArgonScenario(ArgonScenario copy)
        {
            myCoincidenceInputs = new CoincidenceInputs(copy.myCoincidenceInputs);
            myFibrillationInputs = new FibrillationInputs(copy.myFibrillationInputs);
            myName = copy.myName;
            myCurrentTimeBaseMode = copy.myCurrentTimeBaseMode;
            myFilePath = copy.myFilePath;
            myComments = copy.myComments;
        }

        /// <summary>
        /// Writes ScenarioName, TimeBaseMode, both input sections and Comments, in that order.
        /// OpenFromXML matches elements by name, so reading does not depend on this order.
        /// </summary>
        public void SaveToXmlFile(XmlWriter writer)
        {
            writer.WriteStartElement(ClassXmlID);

            writer.WriteStartElement("ScenarioName");
            writer.WriteValue(myName);
            writer.WriteEndElement();

            writer.WriteStartElement("TimeBaseMode");
            // Writes the enum name, such as "TimeIndependent", which Enum.Parse on reading turns
            // back into the same value.
            writer.WriteValue(myCurrentTimeBaseMode.ToString());
            writer.WriteEndElement();

            myCoincidenceInputs.SaveToXmlFile(writer);
            myFibrillationInputs.SaveToXmlFile(writer);
            writer.WriteStartElement("Comments");
            writer.WriteValue(myComments);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Uses the same loop as the other readers: it reads until EOF, so it expects a reader
        /// limited to this element, such as the subtree ArgonCollection passes in.
        /// </summary>
        public void OpenFromXML(XmlReader reader)
        {
            reader.ReadStartElement(ClassXmlID);
            while (!reader.EOF)
            {
                string name = reader.Name;
                switch (name)
                {
                    case "ScenarioName":
                        myName = reader.ReadElementContentAsString();
                        break;
                    case "TimeBaseMode":
                        string typeText = reader.ReadElementContentAsString();
                        // An empty value keeps the current mode. Enum.Parse is case-sensitive and
                        // throws ArgumentException for an unknown name, which escapes this method.
                        if(!string.IsNullOrEmpty(typeText))
                        {
                            myCurrentTimeBaseMode = (TimeBaseModeEnum)Enum.Parse(typeof(TimeBaseModeEnum), typeText);
                        }
                        break;
                    case "CoincidenceInputs":
                        XmlReader coincidenceReader = reader.ReadSubtree();
                        // An input object is created only when it is missing. Otherwise the
                        // existing, possibly shared, object is filled in place.
                        if (myCoincidenceInputs == null)
                        {
                            myCoincidenceInputs = new CoincidenceInputs();
                        }
                        myCoincidenceInputs.OpenFromXML(coincidenceReader);
                        coincidenceReader.Close();
                        // After the subtree reader closes, the outer reader is on the section's
                        // end tag, or on the element itself when it was empty. Either branch steps
                        // past it.
                        if (reader.NodeType == XmlNodeType.EndElement)
                        {
                            reader.ReadEndElement();
                        }
                        else
                        {
                            reader.Read();
                        }
                        break;
                    case "FibrillationInputs":
                        XmlReader fibrilationReader = reader.ReadSubtree();
                        if (myFibrillationInputs == null)
                        {
                            myFibrillationInputs = new FibrillationInputs();
                        }
                        myFibrillationInputs.OpenFromXML(fibrilationReader);
                        fibrilationReader.Close();
                        if (reader.NodeType == XmlNodeType.EndElement)
                        {
                            reader.ReadEndElement();
                        }
                        else
                        {
                            reader.Read();
                        }
                        break;
                    case "Comments":
                        myComments = reader.ReadElementContentAsString();
                        break;
                   default:
                        reader.Read();
                        break;
                }
            }
        }

        /// <summary>
        /// This is an overload, not an override of Object.Equals. The path, name and comments are
        /// compared ignoring case, so "Notes" matches "notes". Only then are the input objects
        /// compared with their own Equals and the mode compared exactly.
        /// </summary>
        public bool Equals(ArgonScenario copy)
        {
            bool matched = true;
            if (String.Compare(myFilePath, copy.myFilePath, true) != 0 ||
                String.Compare(myName, copy.myName, true) != 0 ||
                String.Compare(myComments, copy.myComments, true) != 0)
            {
                matched = false;
            }
            else if (!myCoincidenceInputs.Equals(copy.myCoincidenceInputs) ||
                     !myFibrillationInputs.Equals(copy.myFibrillationInputs) ||
                     myCurrentTimeBaseMode != copy.myCurrentTimeBaseMode)
            {
                matched = false;
            }
            return matched;
        }
    }
}
