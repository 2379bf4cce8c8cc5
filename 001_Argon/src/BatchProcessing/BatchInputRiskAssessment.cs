/*
 * Represents one named risk assessment made up of an ordered list of contact profiles, with an ID,
 * a population size and editing flags for the batch profile editor. SaveToXML writes a
 * HazardAssessment element with name, ID and population size, then delegates each profile to its
 * own SaveToXML. OpenFromXML reverses this, creating a profile for each HazardScenario element
 * through a subtree reader and linking it back to this assessment before it parses. The copy
 * constructor duplicates the profile list item by item, while the processor and calculation
 * references stay shared. Equals compares identity, population, name and each profile in order.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Argon;
using System.Xml.Serialization;
using System.Windows.Forms;
using Argon.CalculatorDataStructures;

namespace Argon.BatchProcessing
{
    /// <summary>
    /// Implements IConfigManager through the NewEntry, MarkedForDeletion, ImportedFromTemplate and
    /// BatchProcessor members grouped in the region below.
    /// </summary>
    public class BatchInputRiskAssessment : IConfigManager
    {
        public const string ClassXmlID = "HazardAssessment";

        public const string HazardAssessmentNamePrepend = "Risk Assessment ";

        private const string LocationTitleValue = "Location";

        private string                              myName;
        /// <summary>
        /// Ordered list of contact profiles; saved and loaded as HazardScenario elements, and
        /// compared by position in Equals.
        /// </summary>
        private List<BatchInputContactProfile>      myListInputHazardScenarios;
        private bool                                myDirty;

        /// <summary>
        /// Calculation-side counterpart; not persisted to XML and shared rather than duplicated by
        /// the copy constructor.
        /// </summary>
        private BatchCalcHazardAssessment           myBatchCalcHazardAssessment;

        //An additional memeber that is calculated by the assessor, not by the
        //user - just carries the population size through for storage in a report.
        private int                                 myPopulationSize;
        private Guid                                myID;

        //Used specifically for batch profile editing.
        private bool                                myNewEntry;
        private bool                                myMarkedForDeletion;
        private bool                                myImportedFromTemplate;

        private BatchProcessor                      myBatchProcessor;

        public Guid ID
        {
            get
            {
                return this.myID;
            }
            set
            {
                this.myID = value;
            }
        }

        public int PopulationSize
        {
            get
            {
                return this.myPopulationSize;
            }
            set
            {
                this.myPopulationSize = value;
            }
        }

        /// <summary>
        /// An assessment counts as valid only when it holds at least one contact profile; the name
        /// and population size are not checked.
        /// </summary>
        public bool ValidData
        {
            get
            {
                bool valid = false;

                if (this.myListInputHazardScenarios.Count > 0)
                {
                    valid = true;
                }

                return valid;
            }
        }

        /// <summary>
        /// Returns the live list, so callers that add or remove profiles change this assessment
        /// directly.
        /// </summary>
        public List<BatchInputContactProfile> ContactProfiles
        {
            get
            {
                return this.myListInputHazardScenarios;
            }
        }

        public string Name
        {
            get
            {
                return this.myName;
            }
            set
            {
                this.myName = value;
            }
        }

        public bool Dirty
        {
            get
            {
                return this.myDirty;
            }

            set
            {
                this.myDirty = value;
            }
        }

        public BatchCalcHazardAssessment BatchCalcHazardAssessment
        {
            get
            {
                return this.myBatchCalcHazardAssessment;
            }
            set
            {
                this.myBatchCalcHazardAssessment = value;
            }
        }

        #region IConfigManager Implementation

        /// <summary>
        /// NewEntry, MarkedForDeletion and ImportedFromTemplate are editing state only and are
        /// neither saved to XML nor compared in Equals.
        /// </summary>
        public bool NewEntry
        {
            get
            {
                return this.myNewEntry;
            }
            set
            {
                this.myNewEntry = value;
            }
        }

        public bool MarkedForDeletion
        {
            get
            {
                return this.myMarkedForDeletion;
            }
            set
            {
                this.myMarkedForDeletion = value;
            }
        }

        public bool ImportedFromTemplate
        {
            get
            {
                return this.myImportedFromTemplate;
            }
            set
            {
                this.myImportedFromTemplate = value;
            }
        }

        /// <summary>
        /// Read-only; set only by the BatchProcessor constructor overload, and null for objects
        /// built with the parameterless constructor.
        /// </summary>
        public BatchProcessor BatchProcessor
        {
            get
            {
                return this.myBatchProcessor;
            }
        }


        #endregion

        //Basic Constructor
        public BatchInputRiskAssessment()
        {
            this.myID                       = Guid.NewGuid();
            this.myName                     = null;
            this.myListInputHazardScenarios = new List<BatchInputContactProfile>();
            this.myDirty                    = false;
            this.myBatchCalcHazardAssessment= null;
            // Population size starts at 1 and is replaced when an XML PopulationSize element is
            // read.
            this.myPopulationSize           = 1;

            this.myNewEntry                 = false;
            this.myMarkedForDeletion        = false;
            this.myBatchProcessor           = null;
        }

        //copy constructor
        public BatchInputRiskAssessment(BatchInputRiskAssessment copy)
        {
            // The copy keeps the same ID, so Equals can match a copy against its source.
            this.myID                       = copy.myID;
            this.myName                     = copy.myName;
            this.myDirty                    = copy.myDirty;
            // Reference copy: the copy and the source share one calculation object and one
            // processor.
            this.myBatchCalcHazardAssessment= copy.myBatchCalcHazardAssessment;
            this.myPopulationSize           = copy.myPopulationSize;

            this.myNewEntry                 = copy.myNewEntry;
            this.myMarkedForDeletion        = copy.myMarkedForDeletion;
            this.myBatchProcessor           = copy.myBatchProcessor;

            // Each profile goes through BatchInputContactProfile's copy constructor, so editing
            // the copy's list does not change the source's list.
            this.myListInputHazardScenarios = new List<BatchInputContactProfile>();
            foreach (BatchInputContactProfile hsc in copy.myListInputHazardScenarios)
            {
                BatchInputContactProfile hscCopy = new BatchInputContactProfile(hsc);
                this.myListInputHazardScenarios.Add(hscCopy);
            }
        }

        /// <summary>
        /// Chains to the parameterless constructor for defaults, then records the owning processor;
        /// BatchProcessor uses this overload when loading.
        /// </summary>
        public BatchInputRiskAssessment(BatchProcessor batchProcessor) : this()
        {
            this.myBatchProcessor = batchProcessor;
        }


        /// <summary>
        /// Writes the assessment header values and then each profile in list order, so the order is
        /// kept across save and load.
        /// </summary>
        public void SaveToXML(XmlWriter writer)
        {
            writer.WriteStartElement(ClassXmlID);

            writer.WriteStartElement("AssessmentName");
                writer.WriteValue(this.myName);
            writer.WriteEndElement();

            writer.WriteStartElement("ID");
                // Stored as the Guid's string form so that OpenFromXML can rebuild it with the
                // Guid string constructor.
                writer.WriteValue(this.myID.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("PopulationSize");
                writer.WriteValue(this.myPopulationSize);
            writer.WriteEndElement();

            foreach (BatchInputContactProfile hsc in myListInputHazardScenarios)
            {
                hsc.SaveToXML(writer);
            }

            writer.WriteEndElement();

            writer.Flush();
        }

        /// <summary>
        /// Reads until EOF, so it relies on being given a ReadSubtree reader scoped to one
        /// HazardAssessment element, as BatchProcessor does.
        /// </summary>
        public void OpenFromXML(XmlReader reader)
        {
            //Variables for parsing.
            reader.ReadStartElement(ClassXmlID);
            while (!reader.EOF)
            {
                String name = reader.Name;
                switch (name)
                {
                    case ("AssessmentName"):
                        this.myName = reader.ReadElementContentAsString();
                        break;

                    case ("PopulationSize"):
                    {
                        this.myPopulationSize = reader.ReadElementContentAsInt();
                    }
                    break;

                    case ("ID"):
                    {
                        string id = reader.ReadElementContentAsString();

                        // An empty ID element keeps the Guid made in the constructor; a malformed
                        // string makes the Guid constructor throw, which ends the load.
                        if (!string.IsNullOrEmpty(id))
                        {
                            this.myID = new Guid(id);
                        }
                    }
                    break;

                    // Each profile gets its own subtree reader, so its parser cannot read beyond
                    // its own element.
                    case ("HazardScenario"):
                    {
                        XmlReader subReader = reader.ReadSubtree();
                        BatchInputContactProfile newScenario = new BatchInputContactProfile();
                        // The back-reference is set before OpenFromXML so the profile can reach
                        // its parent while it parses.
                        newScenario.BatchInputHazardAssessment = this;
                        newScenario.OpenFromXML(subReader);
                        this.myListInputHazardScenarios.Add(newScenario);
                        subReader.Close();

                        // After a subtree reader closes, the main reader rests on the element's
                        // end tag if it had content, or still on the element itself if it was
                        // empty. Either branch moves past it so the next sibling is read.
                        if (reader.NodeType == XmlNodeType.EndElement)
                        {
                            reader.ReadEndElement();
                        }
                        else
                        {
                            reader.Read();
                        }
                    }
                    break;

                    // Skips unrecognised nodes and the closing HazardAssessment tag one node at a
                    // time.
                    default:
                        {
                            reader.Read();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Overload taking this type only, not an override of Object.Equals; a null argument throws
        /// NullReferenceException when its fields are read.
        /// </summary>
        public bool Equals(BatchInputRiskAssessment copy)
        {
            bool equal = true;

            // Name comparison uses string equality, so two null names count as equal.
            if (this.myID != copy.myID ||
                this.myPopulationSize != copy.myPopulationSize ||
                this.myName != copy.myName)
            {
                equal = false;
            }
            else 
            if (this.myListInputHazardScenarios.Count != copy.myListInputHazardScenarios.Count)
            {
                equal = false;
            }
            else
            {
                // Profiles are compared pairwise by index, so the same profiles in a different
                // order make the result false.
                for (int i = 0; i < this.myListInputHazardScenarios.Count; i++)
                {
                    if (this.myListInputHazardScenarios[i].Equals(copy.myListInputHazardScenarios[i]) == false)
                    {
                        equal = false;
                        break;
                    }
                }
            }

            return equal;
        }
    }
}
