/*
 * Holds one voltage system: its voltage, a total fault frequency and a list of fault-data rows. It
 * is filled either from an Excel worksheet (voltage parsed from the sheet name, rows read by
 * ParseWorkSheet) or from XML through OpenFromXML. SaveToXML writes it back. The total frequency
 * is split evenly across the rows, and rows whose own frequency differs from that even share count
 * as overridden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Excel = Microsoft.Office.Interop.Excel;
using System.Windows.Forms;
using WeldaTo;
using WeldaTo.Common;

namespace Argon.BatchProcessing
{
    public class BatchInputVoltageSystem : IConfigManager
    {
        /// <summary>
        /// Element name that wraps this object in XML; SaveToXML writes it and OpenFromXML expects
        /// it.
        /// </summary>
        public const string ClassXmlID = "VoltageSystem";
        /// <summary>
        /// Suffix stripped from worksheet names to get the voltage, and the default SystemNameText.
        /// </summary>
        public const string SystemNameCommon = "kV System";
        private const string AssetNameTitleValue = "Asset Name";

        private string myWorksheetName;
        private double mySystemVoltage;
        private Excel.Worksheet myWorksheet;
        private List<BatchInputFaultData> myListFaultData;
        private BatchCalcSystem mySystemCalc;

        private double mySystemFaultFrequency;

        private bool myDirty;
        private bool myNewEntry;
        private bool myMarkedForDeletion;

        bool myImportedFromTemplate;
        string mySystemNameText;

        #region PUBLIC PROPERTIES
        /// <summary>
        /// A new Guid is made per instance and is not written to XML, so an object reloaded from
        /// XML gets a different ID.
        /// </summary>
        public Guid ID { get; private set; }

        public string SystemNameText
        {
            get { return mySystemNameText; }
            set { mySystemNameText = value; }
        }

        public bool ImportedFromTemplate
        {
            get { return myImportedFromTemplate; }
            set { myImportedFromTemplate = value; }
        }

        public List<BatchInputFaultData> ListFaultData
        {
            get
            {
                return myListFaultData;
            }
        }

        public string WorksheetName
        {
            get { return myWorksheetName; }
        }

        public BatchCalcSystem SystemCalc
        {
            get
            {
                return mySystemCalc;
            }

            set
            {
                mySystemCalc = value;
            }
        }

        public double SystemVoltage
        {
            get
            {
                return mySystemVoltage;
            }

            set
            {
                mySystemVoltage = value;
            }
        }

        public bool Dirty
        {
            get
            {
                return myDirty;
            }

            set
            {
                myDirty = value;
            }
        }

        /// <summary>
        /// With voltage 33 and the default text this gives "33 kV System".
        /// </summary>
        public string Name
        {
            get
            {
                return mySystemVoltage.ToString() + " " + mySystemNameText;
            }
        }

        public double SystemFaultFrequency
        {
            get
            {
                return mySystemFaultFrequency;
            }

            set
            {
                mySystemFaultFrequency = value;
            }
        }
        #endregion

        /// <summary>
        /// True only when at least one fault-data row has been loaded.
        /// </summary>
        public bool ValidData
        {
            get
            {
                bool result = false;

                if (myListFaultData.Count > 0)
                {
                    result = true;
                }
                return result;
            }

        }

        #region New Entry Field Accessors

        public bool NewEntry
        {
            get
            {
                return myNewEntry;
            }

            set
            {
                myNewEntry = value;
            }
        }

        public bool MarkedForDeletion
        {
            get
            {
                return myMarkedForDeletion;
            }

            set
            {
                myMarkedForDeletion = value;
            }
        }
        #endregion


        #region CONSTRUCTOR

        /// <summary>
        /// Only this constructor sets the worksheet, so ParseWorkSheet can be used only on objects
        /// built this way.
        /// </summary>
        public BatchInputVoltageSystem(Excel.Worksheet worksheet)
            : this()
        {
            myWorksheet = worksheet;
            GetSystemVoltageFromWorksheetName();
        }

        public BatchInputVoltageSystem(string systemVoltageAsString)
            : this()
        {
            double tempSystemVoltage;
            // If the text does not parse, TryParse outputs 0, so the voltage becomes 0.
            double.TryParse(systemVoltageAsString, out tempSystemVoltage);
            mySystemVoltage = tempSystemVoltage;
        }

        public BatchInputVoltageSystem()
        {
            this.ID = Guid.NewGuid();
            myWorksheetName = null;
            mySystemVoltage = 0;
            myWorksheet = null;
            myListFaultData = new List<BatchInputFaultData>();
            mySystemCalc = null;
            // The default total fault frequency is 1.0, shared across all rows by
            // GetAverageFaultFrequency.
            mySystemFaultFrequency = 1.0;

            myDirty = false;
            myNewEntry = false;
            myMarkedForDeletion = false;
            mySystemNameText = SystemNameCommon;
        }
        #endregion

        private void GetSystemVoltageFromWorksheetName()
        {
            double tempSysVoltage;
            // A sheet named "33 kV System" becomes "33 ", which parses to 33 because the default
            // number style allows surrounding spaces; a name that does not parse gives 0.
            double.TryParse(myWorksheet.Name.Replace(SystemNameCommon, string.Empty), out tempSysVoltage);

            mySystemVoltage = tempSysVoltage;
        }

        /// <summary>
        /// Returns true only if the top-left cell of the used range is the asset-name header and
        /// every later row yields fault data.
        /// </summary>
        public bool ParseWorkSheet()
        {
            bool result = false;
            myWorksheetName = myWorksheet.Name;
            Excel.Range usedRange = myWorksheet.UsedRange;            
            // Value2 of a numeric cell is a double, so it is taken as text only when it holds a
            // string; any other value gives null.
            string firstValue = usedRange.Cells[1, 1].Value2 as string;          
         
            if ((!string.IsNullOrEmpty(firstValue)) && (firstValue == AssetNameTitleValue))
            {
                result = true;

                // Row 1 is the header, so data starts at row 2. The index is relative to the used
                // range, not to the sheet.
                for (int r = 2; r <= usedRange.Rows.Count; r++)
                {
                    BatchInputFaultData faultData = BatchInputFaultData.GetFaultData(usedRange, r);
                    if (faultData != null)
                    {
                        myListFaultData.Add(faultData);
                    }
                    else
                    {
                        // Parsing stops at the first row that gives null; rows already added stay
                        // in the list, and a second call appends to it again.
                        result = false;
                        break;
                    }
                }
            }            

            return result;
        }

        #region XML

        public void SaveToXML(XmlWriter writer)
        {
            // The order is: voltage, frequency, then one FaultData element per row, all inside the
            // class element. SystemNameText and the state flags are not written.
            writer.WriteStartElement(ClassXmlID);

            writer.WriteStartElement("SystemVoltage");
            writer.WriteValue(mySystemVoltage);
            writer.WriteEndElement();

            writer.WriteStartElement("SystemFaultFrequency");
            writer.WriteValue(mySystemFaultFrequency);
            writer.WriteEndElement();

            foreach (BatchInputFaultData faultData in myListFaultData)
            {
                faultData.SaveToXML(writer);
            }

            writer.WriteEndElement();
            writer.Flush();
        }

        /// <summary>
        /// Values read here are added to the existing state; the fault-data list is not cleared
        /// first.
        /// </summary>
        public void OpenFromXML(XmlReader reader)
        {
            reader.ReadStartElement(ClassXmlID);

            // The loop runs until the reader reaches EOF, not just the closing tag of this
            // element. That closing tag and any unknown nodes are passed over by the default
            // branch.
            while (!reader.EOF)
            {
                string elementToRead = reader.Name;
                switch (elementToRead)
                {
                    case "SystemVoltage":
                        mySystemVoltage = reader.ReadElementContentAsDouble();
                        break;

                    case "SystemFaultFrequency":
                        mySystemFaultFrequency = reader.ReadElementContentAsDouble();
                        break;

                    case "FaultData":
                        // The subtree reader limits BatchInputFaultData to this one element. After
                        // it is closed, the outer reader sits on the element's end tag, or on the
                        // element itself when it is empty.
                        XmlReader subReader = reader.ReadSubtree();
                        BatchInputFaultData faultData = new BatchInputFaultData();
                        faultData.OpenFromXML(subReader);

                        if (faultData != null)
                        {
                            myListFaultData.Add(faultData);
                        }

                        subReader.Close();

                        // This moves past the FaultData end tag, or past an empty element, so the
                        // next loop pass sees the following sibling.
                        if (reader.NodeType == XmlNodeType.EndElement)
                        {
                            reader.ReadEndElement();
                        }
                        else
                        {
                            reader.Read();
                        }
                        break;

                    default:
                        reader.Read();
                        break;
                }
            }
        }

        public List<BatchInputFaultData> GetFaultDataWithOverriddenFaultFrequency() 
        {
            return this.ListFaultData.Where(t => IsFaultDataFaultFrequencyOverridden(t)).ToList();
        }

        private bool IsFaultDataFaultFrequencyOverridden(BatchInputFaultData faultData)
        {
            // The even share is recomputed for each row and rounded to 4 decimals. With a total of
            // 1.0 and 3 rows it is 0.3333, so a row frequency of 0.33334 also rounds to 0.3333 and
            // is not overridden.
            double averageFaultFrequency = Math.Round(GetAverageFaultFrequency(), 4);

            return (Math.Round(faultData.FaultFrequency, 4) != averageFaultFrequency);
        }

        /// <summary>
        /// Splits the total frequency evenly across the rows, for example 1.0 / 4 = 0.25. It
        /// returns 0 for an empty list.
        /// </summary>
        public double GetAverageFaultFrequency()
        {
            double retVal = 0;
            if ((this.ListFaultData != null) && (this.ListFaultData.Count > 0))
            {
                retVal = this.SystemFaultFrequency / this.ListFaultData.Count;
            }
            return retVal;
        }

        public bool IsAllFaultDataFrequenciesOverridden() 
        {
            // Returns false for an empty list, even though every row in such a list could be said
            // to be overridden.
            return (this.ListFaultData.Count > 0) && (GetFaultDataWithOverriddenFaultFrequency().Count == this.ListFaultData.Count);
        }

        #endregion
    }
}
