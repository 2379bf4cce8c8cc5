/*
 * Holds one asset's fault inputs (asset name, EPR, fault frequency, clearing time and a
 * frequency-lock flag) for batch processing. Each object starts with the default constants and a
 * fresh Guid. It is filled either from one row of an Excel range through GetFaultData or from a
 * FaultData XML element through OpenFromXML. SaveToXML writes back only the five user-facing
 * values, so ID, ClearingTimeUsed and the calc-system list survive only in memory. OpenFromXML
 * expects a reader scoped to a single element, such as one from ReadSubtree, because it reads
 * until EOF.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Argon;
using System.Windows.Forms;


namespace Argon.BatchProcessing
{
    public class BatchInputFaultData
    {
        /// <summary>
        /// Element name used by both SaveToXML and OpenFromXML, so renaming it breaks loading of
        /// files already saved.
        /// </summary>
        public const string ClassXmlID = "FaultData";
        
        public const string FaultDataAssetNamePrepend = "Asset ";

        /// <summary>
        /// Excel Range.Cells indices are 1-based and relative to the range, so each row holds the
        /// asset name in its first column, then clearing time, EPR and fault frequency.
        /// </summary>
        private const int ExcelColumnIndexAssetName         = 1;
        private const int ExcelColumnIndexClearingTime      = 2;
        private const int ExcelColumnIndexEpr               = 3;
        private const int ExcelColumnIndexFaultFrequency    = 4;

        /// <summary>
        /// Values kept by a new object until a spreadsheet row or XML element supplies
        /// replacements; an XML element with a field missing leaves that field at these defaults.
        /// </summary>
        public const double DefaultFaultFrequency           = 1.0;
        public const double DefaultClearingTime             = 1.0;
        public const double DefaultEPR                      = 100.0;

        private Guid myID;

        private string myAssetName;
        private double myEPR;
        private double myFaultFrequency;
        private double myClearingTime;
        /// <summary>
        /// Kept in memory only; neither SaveToXML nor OpenFromXML touches it.
        /// </summary>
        private double myClearingTimeUsed;
        private bool myFaultFrequencyLocked;

        /// <summary>
        /// Starts empty and is not persisted to XML.
        /// </summary>
        private List<BatchCalcSystem> myListBatchCalcSystem;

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
        
        public string AssetName
        {
            get
            {
                return this.myAssetName;
            }
            set
            {
                this.myAssetName = value;
            }
        }

        public double EPR
        {
            get
            {
                return this.myEPR;
            }
            set
            {
                this.myEPR = value;
            }
        }

        public double FaultFrequency
        {
            get
            {
                return this.myFaultFrequency;
            }
            set
            {
                this.myFaultFrequency = value;
            }
        }

        public double ClearingTime
        {
            get
            {
                return this.myClearingTime;
            }
            set
            {
                this.myClearingTime = value;
            }
        }

        public double ClearingTimeUsed
        {
            get
            {
                return this.myClearingTimeUsed;
            }
            set
            {
                this.myClearingTimeUsed = value;
            }
        }

        public List<BatchCalcSystem> ListBatchCalcSystem
        {
            get
            {
                return this.myListBatchCalcSystem;
            }
            set
            {
                this.myListBatchCalcSystem = value;
            }
        }


        public bool FaultFrequencyLocked
        {
            get
            {
                return this.myFaultFrequencyLocked;
            }
            set
            {
                this.myFaultFrequencyLocked = value;
            }
        }

        /// <summary>
        /// Each instance gets a new Guid, and OpenFromXML does not restore one, so a reloaded
        /// object never keeps the ID it had before saving.
        /// </summary>
        public BatchInputFaultData()
        {
            this.myID               = System.Guid.NewGuid();
            this.myAssetName        = null;
            this.myEPR              = DefaultEPR;
            this.myFaultFrequency   = DefaultFaultFrequency;
            this.myClearingTime     = DefaultClearingTime;
            this.myClearingTimeUsed = DefaultEPR;

            this.myListBatchCalcSystem = new List<BatchCalcSystem>();

            this.myFaultFrequencyLocked = false;
        }

        /// <summary>
        /// Reads row rowValue of the range and returns null, not a half-filled object, when any
        /// cell read or conversion throws.
        /// </summary>
        public static BatchInputFaultData GetFaultData(Microsoft.Office.Interop.Excel.Range range, int rowValue)
        {
            BatchInputFaultData batchInputFaultData = null;

            try
            {
                BatchInputFaultData faultData = new BatchInputFaultData();
                // Value2 is dynamic, so a cell type that cannot convert to the property type, such
                // as text in a numeric column, throws at runtime and lands in the catch below.
                faultData.AssetName = range.Cells[rowValue, ExcelColumnIndexAssetName].Value2;
                faultData.ClearingTime = range.Cells[rowValue, ExcelColumnIndexClearingTime].Value2;
                faultData.EPR = range.Cells[rowValue, ExcelColumnIndexEpr].Value2;
                faultData.FaultFrequency = range.Cells[rowValue, ExcelColumnIndexFaultFrequency].Value2;
                // The result is assigned only after all four cells convert, which is why a failure
                // leaves the return value null.
                batchInputFaultData = faultData;

            }
            catch (Exception)
            {
            }
            // Callers must check for null; the swallowed exception gives no reason for the
            // failure.
            return batchInputFaultData;
        }


        /// <summary>
        /// Writes a FaultData element with one child per persisted value, in the order OpenFromXML
        /// accepts in any order.
        /// </summary>
        public void SaveToXML(XmlWriter writer)
        {
            writer.WriteStartElement(ClassXmlID);

            // asset name
            writer.WriteStartElement("AssetName");
            writer.WriteValue(this.myAssetName);
            writer.WriteEndElement();

            // EPR
            writer.WriteStartElement("EPR");
            writer.WriteValue(this.myEPR);
            writer.WriteEndElement();

            // Fault Frequency
            writer.WriteStartElement("FaultFrequency");
            writer.WriteValue(this.myFaultFrequency);
            writer.WriteEndElement();

            // Clearing time
            writer.WriteStartElement("ClearingTime");
            writer.WriteValue(this.myClearingTime);
            writer.WriteEndElement();

            // Locked
            writer.WriteStartElement("FaultFrequencyLocked");
            writer.WriteValue(this.myFaultFrequencyLocked);
            writer.WriteEndElement();


            writer.WriteEndElement();

            // Flushes so the element reaches the underlying stream even if the caller writes
            // nothing else.
            writer.Flush();
        }

        /// <summary>
        /// Consumes the FaultData start tag, then matches child elements by name until the reader
        /// reaches EOF.
        /// </summary>
        public void OpenFromXML(XmlReader reader)
        {
            //Variables for parsing.
            reader.ReadStartElement(ClassXmlID);
            // The loop ends only at EOF, so a reader over a whole document would run past this
            // element into its siblings.
            while (!reader.EOF)
            {
                switch (reader.Name)
                {
                    case "AssetName":
                        this.myAssetName = reader.ReadElementContentAsString();
                        break;
                    case "EPR":
                        this.myEPR = reader.ReadElementContentAsDouble();
                        break;
                    case "FaultFrequency":
                        this.myFaultFrequency = reader.ReadElementContentAsDouble();
                        break;
                    case "ClearingTime":
                        this.myClearingTime = reader.ReadElementContentAsDouble();
                        break;

                    case "FaultFrequencyLocked":
                        this.myFaultFrequencyLocked = reader.ReadElementContentAsBoolean();
                        break;

                    // Unknown elements, text and the closing FaultData tag are stepped over one
                    // node at a time, which also lets newer files with extra elements load.
                    default:
                        reader.Read();
                        break;
                }
            }
        }
    }
}
