/*
 * Holds the inputs for a coincidence estimate: fault frequency and duration, an optional contact
 * scenario and reduction measure, a population size, and a switch that lets a single directly
 * entered coincidence value stand in for the rest. Objects start from fixed defaults and can be
 * copied, compared field by field, and written to or read from an XML element named by ClassXmlID.
 * Saving writes either the override value or the detailed inputs, never both. Loading resets the
 * defaults first, so anything not saved comes back as its default. After loading,
 * UpdateObjectFieldsFromNames replaces the nested scenario and reduction with matching catalogue
 * entries.
 */
using System;
using System.Xml;

namespace Argon.Inputs
{
    public class CoincidenceInputs
    {
        public const string ClassXmlID = "CoincidenceInputs";

        private double myFaultFrequency;
        private double myFaultDuration;
        /// <summary>
        /// Null means no contact scenario is set. Saving skips it, and loading creates one only
        /// when its element is present.
        /// </summary>
        private AccessScenario myContactScenario;
        private CoincidenceReduction myCoincidenceReduction;
        private bool myOverrideCoincidence;
        /// <summary>
        /// Saved only while myOverrideCoincidence is true and this holds a value; otherwise the
        /// detailed inputs are written instead.
        /// </summary>
        private double? myOverridenCoincidenceValue;
        /// <summary>
        /// Decimal in memory, and loading parses it as a decimal, so a saved value may have a fraction.
        /// </summary>
        private decimal myPopulationSize;

        public double FaultFrequency
        {
            get { return myFaultFrequency; }
            set { myFaultFrequency = value; }
        }

        public double FaultDuration
        {
            get { return myFaultDuration; }
            set { myFaultDuration = value; }
        }

        public AccessScenario ContactScenario
        {
            get { return myContactScenario; }
            set { myContactScenario = value; }
        }

        public CoincidenceReduction CoincidenceReduction
        {
            get { return myCoincidenceReduction; }
            set { myCoincidenceReduction = value; }
        }

        public bool OverrideCoincidence
        {
            get { return myOverrideCoincidence; }
            set { myOverrideCoincidence = value; }
        }

        public double? OverridenCoincidenceValue
        {
            get { return myOverridenCoincidenceValue; }
            set { myOverridenCoincidenceValue = value; }
        }

        public decimal PopulationSize
        {
            get { return myPopulationSize; }
            set { myPopulationSize = value; }
        }

        public CoincidenceInputs()
        {
            RestoreDefaultValues();
        }

        /// <summary>
        /// The nested scenario and reduction are rebuilt through their own copy constructors rather
        /// than sharing references. A copied CoincidenceReduction keeps the source's ID. copy must
        /// not be null.
        /// </summary>
        public CoincidenceInputs(CoincidenceInputs copy)
        {
            myFaultFrequency = copy.myFaultFrequency;
            myFaultDuration = copy.myFaultDuration;
            if (copy.myContactScenario == null)
            {
                myContactScenario = null;
            }
            else
            {
                myContactScenario = new AccessScenario(copy.myContactScenario);
            }
            if (copy.myCoincidenceReduction == null)
            {
                myCoincidenceReduction = null;
            }
            else
            {
                myCoincidenceReduction = new CoincidenceReduction(copy.myCoincidenceReduction);
            }
            myOverrideCoincidence = copy.myOverrideCoincidence;
            myOverridenCoincidenceValue = copy.myOverridenCoincidenceValue;
            myPopulationSize = copy.myPopulationSize;
        }

        /// <summary>
        /// The constructor and OpenFromXML both use this, so a load starts from the same state as a
        /// new object. Population size defaults to 1, and every other number defaults to zero.
        /// </summary>
        private void RestoreDefaultValues()
        {
            myFaultFrequency = 0d;
            myFaultDuration = 0d;
            myContactScenario = null;
            myCoincidenceReduction = null;
            myOverrideCoincidence = false;
            myOverridenCoincidenceValue = null;
            myPopulationSize = 1;
        }

        /// <summary>
        /// The flag is always written first. With the flag on and a value present, only that value
        /// follows, so frequency, duration, scenario, reduction and population size load back as
        /// defaults. With the flag on but a null value, the detailed branch runs instead.
        /// </summary>
        public void SaveToXmlFile(XmlWriter writer)
        {
            writer.WriteStartElement(ClassXmlID);

            writer.WriteStartElement("OverrideCoincidence");
            writer.WriteValue(this.OverrideCoincidence);
            writer.WriteEndElement();

            if (myOverrideCoincidence && myOverridenCoincidenceValue.HasValue)
            {
                writer.WriteStartElement("OverridenCoincidenceValue");
                writer.WriteValue(OverridenCoincidenceValue.Value);
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteStartElement("FaultFrequency");
                writer.WriteValue(myFaultFrequency);
                writer.WriteEndElement();

                writer.WriteStartElement("FaultDuration");
                writer.WriteValue(myFaultDuration);
                writer.WriteEndElement();

                if (myContactScenario != null)
                {
                    this.myContactScenario.SaveToXmlFile(writer);
                }

                if (myCoincidenceReduction != null)
                {
                    this.myCoincidenceReduction.SaveToXmlFile(writer);
                }

                writer.WriteStartElement("PopulationSize");
                writer.WriteValue(myPopulationSize);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
            writer.Flush(); 
        }

        /// <summary>
        /// Reads child elements in any order until the reader hits EOF, so the reader has to be
        /// scoped to this element, for example a subtree reader. Unknown nodes, whitespace and the
        /// closing tag fall to the default branch and are passed one node at a time.
        /// </summary>
        public void OpenFromXML(XmlReader reader)
        {
            // Without this reset, values from an earlier edit or load would survive wherever the
            // XML leaves an element out, such as the detail fields after an override save.
            RestoreDefaultValues();

            reader.ReadStartElement(ClassXmlID);
            while (!reader.EOF)
            {
                XmlReader xmlSubReader = null;
                switch (reader.Name)
                {
                    case "OverrideCoincidence":
                        this.myOverrideCoincidence = reader.ReadElementContentAsBoolean();
                        break;
                    case "FaultFrequency":
                        myFaultFrequency = (double)reader.ReadElementContentAsDouble();                         
                        break;
                    case "OverridenCoincidenceValue":
                        myOverridenCoincidenceValue = (double)reader.ReadElementContentAsDouble();                         
                        break;
                    case "FaultDuration":
                        myFaultDuration = (double)reader.ReadElementContentAsDouble();
                        break;
                    case "ContactScenario":
                        // The nested object parses from a subtree reader. Closing that reader
                        // leaves the outer reader on this element's end tag, or on the element
                        // itself if it was empty, and the branch below steps past whichever it is.
                        xmlSubReader = reader.ReadSubtree();
                        // RestoreDefaultValues has just set this to null, so a new object is made
                        // unless the element appears twice in one load.
                        if (this.myContactScenario == null)
                        {
                            this.myContactScenario = new AccessScenario();
                        }
                        myContactScenario.OpenFromXML(xmlSubReader);
                        xmlSubReader.Close();
                        if (reader.NodeType == XmlNodeType.EndElement)
                        {
                            reader.ReadEndElement();
                        }
                        else
                        {
                            reader.Read();
                        }
                        break;
                    case "CoincidenceReduction":
                        xmlSubReader = reader.ReadSubtree();
                        // The new reduction has a factor of 0. It receives a factor from the XML
                        // only when one was saved, which happens only for the "Other ..." entry.
                        if (this.myCoincidenceReduction == null)
                        {
                            this.myCoincidenceReduction = new CoincidenceReduction();
                        }
                        myCoincidenceReduction.OpenFromXML(xmlSubReader);
                        xmlSubReader.Close();
                        if (reader.NodeType == XmlNodeType.EndElement)
                        {
                            reader.ReadEndElement();
                        }
                        else
                        {
                            reader.Read();
                        }
                        break;
                    case "PopulationSize":
                        // Throws if the stored text is not a decimal number.
                        this.PopulationSize = reader.ReadElementContentAsDecimal();
                        break;
                    default:
                        // Read rather than Skip is used here, so an unknown element's children are
                        // visited one by one. Any child whose name matches a case above is read as
                        // if it were a direct child.
                        reader.Read();
                        break;
                }            
            }
        }

        /// <summary>
        /// This overloads Equals for this type rather than overriding object.Equals, and copy must
        /// not be null. Doubles are compared exactly, and the nullable override values count as
        /// equal when both are null.
        /// </summary>
        public bool Equals(CoincidenceInputs copy)
        {
            bool areTheyEqual = true;

            if (myFaultFrequency == copy.myFaultFrequency &&
                myFaultDuration == copy.myFaultDuration &&
                myOverrideCoincidence == copy.myOverrideCoincidence &&
                myOverridenCoincidenceValue == copy.myOverridenCoincidenceValue &&
                myPopulationSize == copy.myPopulationSize)
            {
                // NOTE: Skip on - GOTO would be much better.
            }
            else
            {
                areTheyEqual = false;
            }

            // NOTE: Make sure both of these SHARE A VALUE.
            if ((myContactScenario == null && copy.myContactScenario != null) ||
                (myContactScenario != null && copy.myContactScenario == null) ||
                (myContactScenario != null && copy.myContactScenario != null && 
                   myContactScenario.Equals(copy.myContactScenario) == false)) 
            {
                areTheyEqual = false;
            }
            else if ((myCoincidenceReduction == null && copy.myCoincidenceReduction != null) ||
                (myCoincidenceReduction != null && copy.myCoincidenceReduction == null) ||
                (myCoincidenceReduction != null && copy.myCoincidenceReduction != null && 
                   myCoincidenceReduction.Equals(copy.myCoincidenceReduction) == false)) 
            {
                areTheyEqual = false;
            }
            return areTheyEqual;
        }

        /// <summary>
        /// Update Object Fields From Names.
        /// </summary>
        public void UpdateObjectFieldsFromNames()
        {
            // NOTE: Update access scenario object from name.
            if (myContactScenario != null && myContactScenario.Name != AccessScenario.OtherString)
            {
                // The field takes whatever the lookup returns, including null.
                AccessScenario tempObject = AccessScenario.GetAccessScenarioByName(myContactScenario.Name);
                myContactScenario = tempObject;
            }

            // NOTE: Update coincidence reduction object from name.
            if (myCoincidenceReduction != null && myCoincidenceReduction.Name != CoincidenceReduction.OtherString)
            {
                CoincidenceReduction tempObject = CoincidenceReduction.GetCoincidenceReductionByName(myCoincidenceReduction.Name);
                myCoincidenceReduction = tempObject;
            }

            return;
        }
    }
}
