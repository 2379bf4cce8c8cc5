/*
 * Owns the batch inputs, a list of risk assessments and a list of voltage systems plus a time-base
 * mode, and moves them between memory and an .rbb XML file. OpenXmlFile builds each assessment and
 * voltage system from its own subtree reader and appends it to the lists. SaveFile picks a path
 * from a dialog or the stored path and writes the same structure back. ProcessBatch creates a
 * BatchCalculator over this processor and relays its progress events through UpdateProgress.
 * Initialise must run before the supported data file name list is populated.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.Xml;
using System.IO;
using System.Xml.Serialization;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;
using Argon.Enumerations;
using System.Xml.Schema;
using Argon.CalculatorDataStructures;

namespace Argon.BatchProcessing
{
    /// <summary>
    /// Central holder passed to BatchCalculator and to each loaded BatchInputRiskAssessment, so
    /// they can read the shared lists and time-base mode.
    /// </summary>
    public class BatchProcessor
    {
        #region Constant Fields

        public const string FileExtension = "rbb";
        public const string ClassXmlID    = "ArgonBatchInputs";
       
        #endregion

        #region Non-Constant Fields
        
        /// <summary>
        /// Appended to by OpenFromXml and written after the assessments by SaveToXml.
        /// </summary>
        private List<BatchInputVoltageSystem> myListVoltageSystems;
        
        private BatchCalculator myBatchFileCalculator;
        private bool myParsing;
        private bool myProcessing;
        private bool myParseSuccess;
        private bool myProcessSuccess;
        
        /// <summary>
        /// Set by the host. UpdateBatchFileProgress forwards calculator progress through it and
        /// skips the call when it is null.
        /// </summary>
        private System.EventHandler myUpdateProgress;
        private System.EventHandler mySignalParseComplete;

        /// <summary>
        /// Assessments in load or insertion order; GetNextHazardAssessmentName scans it to pick new
        /// default names.
        /// </summary>
        private List<BatchInputRiskAssessment> myListHazardAssesments;
        private BatchInputRiskAssessment       mySelectedHazardAssesment;

        /// <summary>
        /// Prefixes of the .p7m files found by BuildListValidFibDataFilenames; empty until
        /// Initialise runs.
        /// </summary>
        private List<string> myListSupportedFibDataFilenames;

        /// <summary>
        /// Loaded from the file's TimeBaseMode element; OpenXmlFile warns the user when loading
        /// changes it.
        /// </summary>
        private TimeBaseMode myTimeBaseMode;
        private string myWindowsLayout;

        private string myFilePath;

        #endregion

        #region Accessors

        public bool ParseSuccess
        {
            get
            {
                return this.myParseSuccess;
            }
        }

        public EventHandler UpdateProgress
        {
            get
            {
                return this.myUpdateProgress;
            }
            set
            {
                this.myUpdateProgress = value;
            }
        }

        public EventHandler SignalParseComplete
        {
            get
            {
                return this.mySignalParseComplete;
            }
            set
            {
                this.mySignalParseComplete = value;
            }
        }

        public BatchCalculator BatchFileCalculator
        {
            get
            {
                return this.myBatchFileCalculator;
            }
        }

        public List<BatchInputVoltageSystem> ListVoltageSystems
        {
            get
            {
                return this.myListVoltageSystems;
            }
        }

        public bool ProcessSuccess
        {
            get
            {
                return this.myProcessSuccess;
            }
            set
            {
                this.myProcessSuccess = value;
            }
        }

        /// <summary>
        /// Sums ContactProfiles.Count over every assessment, so it is 0 when the list is empty.
        /// </summary>
        public int NumTotalHazardScenarios
        {
            get
            {
                int numScenarios = 0;

                foreach (BatchInputRiskAssessment assembler in this.myListHazardAssesments)
                {
                    numScenarios += assembler.ContactProfiles.Count;
                }

                return numScenarios;
            }
        }

        public List<BatchInputRiskAssessment> ListHazardAssesments
        {
            get
            {
                return this.myListHazardAssesments;
            }
        }

        public bool Parsing
        {
            get
            {
                return this.myParsing;
            }

            set
            {
                this.myParsing = value;
            }
        }

        public bool Processing
        {
            get
            {
                return this.myProcessing;
            }
            set
            {
                this.myProcessing = value;
            }
        }
       
        public List<string> ListSupportedFibDataFilenames
        {
            get
            {
                return this.myListSupportedFibDataFilenames;
            }
        }

        public BatchInputRiskAssessment SelectedHazardAssesment
        {
            get
            {
                return this.mySelectedHazardAssesment;
            }
            set
            {
                this.mySelectedHazardAssesment = value;
            }
        }

        public TimeBaseMode TimeBaseMode
        {
            get
            {
                return this.myTimeBaseMode;
            }
            set
            {
                this.myTimeBaseMode = value;
            }
        }

        public string FilePath
        {
            get
            {
                return this.myFilePath;
            }
        }

        public string WindowsLayout
        {
            get
            {
                return this.myWindowsLayout;
            }
            set
            {
                this.myWindowsLayout = value;
            }
        }

        #endregion

        #region Public Methods

        public BatchProcessor()
        {
            this.myFilePath = null;
            this.myUpdateProgress = null;
            this.mySignalParseComplete = null;

            // ProcessBatch does nothing unless this is true; the constructor is the only place in
            // this class that sets it.
            this.myParseSuccess = true;
            this.myBatchFileCalculator = null;

            this.myProcessSuccess = false;


            this.myListHazardAssesments = new List<BatchInputRiskAssessment>();

            this.myListVoltageSystems = new List<BatchInputVoltageSystem>();
            this.myParsing = false;
            this.myProcessing = false;

            this.myListSupportedFibDataFilenames = new List<string>();

            this.mySelectedHazardAssesment = null;
            
            // Default mode until a file with a TimeBaseMode element is opened.
            this.myTimeBaseMode = TimeBaseMode.GetDefaultTimeBaseMode();
            
            this.myWindowsLayout = String.Empty;
        }

        /// <summary>
        /// Only populates the supported data file list; safe to call again, because the scan is
        /// skipped once the list holds any names.
        /// </summary>
        public void Initialise()
        {
            this.BuildListValidFibDataFilenames();
        }

        /// <summary>
        /// Picks one more than the highest numeric suffix among names of the form
        /// prefix-plus-number. For example, "Risk Assessment 2", "Risk Assessment 7" and "Site A"
        /// give "Risk Assessment 8", and an empty list gives "Risk Assessment 1".
        /// </summary>
        public string GetNextHazardAssessmentName()
        {
            List<BatchInputRiskAssessment> hazardAssessmentReports = new List<BatchInputRiskAssessment>();

            int hazardAssessmentIndex = 0;

            foreach (BatchInputRiskAssessment hazardAssessment in this.myListHazardAssesments)
            {
                // Every assessment needs a non-null Name here, or Contains throws.
                if (hazardAssessment.Name.Contains(BatchInputRiskAssessment.HazardAssessmentNamePrepend))
                {
                    int index;
                    // The prefix is removed wherever it appears, so "My Risk Assessment 3" leaves
                    // "My 3", which fails TryParse and is ignored.
                    string indexString = hazardAssessment.Name.Replace(BatchInputRiskAssessment.HazardAssessmentNamePrepend, String.Empty);

                    if (!String.IsNullOrEmpty(indexString))
                    {
                        if (int.TryParse(indexString, out index))
                        {
                            //We need to find the highest value.
                            if (index > hazardAssessmentIndex)
                            {
                                hazardAssessmentIndex = index;
                            }
                        }
                    }
                }
            }

            // Starting from 0 means the first generated suffix is 1, and negative or zero suffixes
            // never raise the maximum.
            hazardAssessmentIndex++;

            return (BatchInputRiskAssessment.HazardAssessmentNamePrepend + hazardAssessmentIndex.ToString());
        }

        /// <summary>
        /// Runs a new calculator over the current inputs only when parsing succeeded, and records
        /// the result in ProcessSuccess as well as returning it.
        /// </summary>
        public bool ProcessBatch()
        {
            bool processSuccess = false;

            if (myParseSuccess)
            {
                // A new calculator is built on every call, replacing the one exposed by
                // BatchFileCalculator.
                this.myBatchFileCalculator = new BatchCalculator(this);
                // Subscribes the relay so that the host's UpdateProgress handler, if any, gets the
                // calculator's progress events.
                this.myBatchFileCalculator.UpdateProgress += new EventHandler(UpdateBatchFileProgress);
                processSuccess = this.myBatchFileCalculator.ProcessBatch();
            }

            this.myProcessSuccess = processSuccess;
            return processSuccess;
        }

        #endregion

        #region Private Methods

        private void UpdateBatchFileProgress(object sender, EventArgs e)
        {
            if (this.myUpdateProgress != null)
            {
                this.myUpdateProgress(sender, e);
            }
        }

        /// <summary>
        /// Comparison for List.Sort that puts higher SystemVoltage first: 33 against 11 returns -1,
        /// 11 against 33 returns 1, and equal voltages return 0.
        /// </summary>
        private static int CompareSystemsByVoltage(BatchInputVoltageSystem x, BatchInputVoltageSystem y)
        {
            if (x.SystemVoltage > y.SystemVoltage)
            {
                return -1;
            }
            else if (x.SystemVoltage < y.SystemVoltage)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Total fault-data rows across all voltage systems, 0 when there are none.
        /// </summary>
        public int NumFaultDataScenarios
        {
            get
            {
                int numScenarios = 0;

                foreach (BatchInputVoltageSystem system in myListVoltageSystems)
                {
                    numScenarios += system.ListFaultData.Count;
                }

                return numScenarios;
            }
        }

        /// <summary>
        /// Fills the list once from the .p7m files in the CalculationData folder under the
        /// application's startup path.
        /// </summary>
        private void BuildListValidFibDataFilenames()
        {
            // Runs only on an empty list, so a failed scan that found nothing is retried on the
            // next Initialise call.
            if (this.myListSupportedFibDataFilenames.Count == 0)
            {
                try
                {
                    DirectoryInfo dirInfo = new DirectoryInfo(Application.StartupPath + "\\CalculationData");

                    foreach (FileInfo info in dirInfo.GetFiles("*.p7m"))
                    {
                        // Each name is cut before the first "_V", so "Foo_V2.p7m" adds "Foo".
                        int index = info.Name.IndexOf("_V");

                        // A file name without "_V" gives index -1, so Substring throws. The catch
                        // then ends the scan and keeps only the names gathered so far.
                        string fibName = info.Name.Substring(0, index);
                        myListSupportedFibDataFilenames.Add(fibName);
                    }
                }
                catch (System.Exception)
                {                
                
                }
            }
        }

        #endregion

        #region Saving And Opening

        /// <summary>
        /// Returns true only when XML was written. cancelledByUser is set only when the dialog is
        /// dismissed, so a false result with it clear means there was no stored path, the file was
        /// read-only, or writing failed.
        /// </summary>
        public bool SaveFile(bool showFileDialog, out bool cancelledByUser)
        {
            bool succcess = false;
            bool doSave = true;

            string localFilePath = string.Empty;

            cancelledByUser = false;

            if (showFileDialog)
            {
                SaveFileDialog saveFile = new SaveFileDialog();

                // Pre-fills the dialog with the last used path so that Save As starts from the
                // current file.
                if (this.myFilePath != null)
                {
                    saveFile.FileName = this.myFilePath;
                }
                
                saveFile.DefaultExt       = FileExtension;
                saveFile.CheckPathExists  = true;
                saveFile.AddExtension     = true;
                saveFile.AutoUpgradeEnabled = true;
                saveFile.Filter           = "Argon Batch Files(*.rbb)|*.rbb";
                saveFile.FilterIndex      =  1;

                if (saveFile.ShowDialog() == DialogResult.OK)
                {
                    doSave = true;
                    localFilePath = saveFile.FileName;
                }
                else
                {
                    cancelledByUser = true;
                    doSave = false;
                }
            }
            else
            {
                // Without the dialog, a save needs a path from an earlier save or open; otherwise
                // nothing is written.
                if (String.IsNullOrEmpty(this.myFilePath))
                {
                    doSave = false;
                }
                else
                {
                    localFilePath = this.myFilePath;
                }
            }

            if (doSave)
            {
                FileInfo file = new FileInfo(localFilePath);

                // An existing read-only target is reported and skipped, and the stored path stays
                // as it was.
                if (file != null && file.Exists && file.IsReadOnly)
                {
                    MessageBox.Show(localFilePath + " is Read-Only. \r\n\nFile Save Aborted");
                }
                else
                {
                    // The path is stored before writing, so it changes even if SaveToXml then
                    // fails.
                    this.myFilePath = localFilePath;
                    succcess = SaveToXml(localFilePath);
                }
            }

            return succcess;
        }

        /// <summary>
        /// Writes the whole batch as one ArgonBatchInputs document and turns any exception into a
        /// false result.
        /// </summary>
        private bool SaveToXml(string saveFileName)
        {
            bool success = false;

            try
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                // Encoding.Default follows the machine's default encoding, so a file's bytes can
                // differ between systems.
                settings.Encoding            = System.Text.Encoding.Default;
                settings.NewLineOnAttributes = true;
                settings.NewLineChars        = "\r\n";
                settings.NewLineHandling     = NewLineHandling.Replace;

                XmlWriter writer = XmlWriter.Create(saveFileName, settings);

                writer.WriteStartDocument();

                writer.WriteStartElement(ClassXmlID);

                //Write out the time base setting.
                writer.WriteStartElement("TimeBaseMode");
                    // The enum name is stored so that OpenFromXml can recover it with Enum.Parse.
                    writer.WriteValue(this.myTimeBaseMode.TimeBaseModeEnum.ToString());
                writer.WriteEndElement();

                // Assessments are written before voltage systems, but the loader matches elements
                // by name, so the order is not needed for loading.
                foreach (BatchInputRiskAssessment assessment in this.myListHazardAssesments)
                {
                    assessment.SaveToXML(writer);
                }

                foreach (BatchInputVoltageSystem system in this.myListVoltageSystems)
                {
                    system.SaveToXML(writer);
                }

                writer.WriteEndElement();

                writer.WriteEndDocument();
                writer.Flush();
                writer.Close();

                success = true;
            }
            catch (System.Exception)
            {
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Loads a batch file into this processor, shows a message on a time-base change or on
        /// failure, and records the path only when the load succeeds.
        /// </summary>
        public bool OpenXmlFile(string filepath)
        {
            bool success = false;
            XmlReader reader = null;

            // A copy of the current mode, kept so it can be compared with the mode read from the
            // file.
            TimeBaseMode oldTimeBaseMode = new TimeBaseMode(this.myTimeBaseMode);

            try
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.IgnoreWhitespace = true;

                reader = XmlReader.Create(filepath, settings);

                // Adds to the existing lists without clearing them, so opening into a processor
                // that already holds data keeps the old entries, and a failed load can leave some
                // items added.
                OpenFromXml(reader);
                success = true;
                // Reached only when parsing did not throw, so a failed open keeps the previous
                // path.
                myFilePath = filepath;

                reader.Close();

                if (oldTimeBaseMode.TimeBaseModeEnum != this.myTimeBaseMode.TimeBaseModeEnum)
                {
                    //This means tried to open a file with a different time base mode in.
                    //We're changing the output mode to the one used in the file.
                    MessageBox.Show("Changing Time Base Mode to " + myTimeBaseMode.ToString(), "Time Base Mode Change", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            catch (Exception)
            {
                //Close the reader.
                if (reader != null)
                {
                    reader.Close();
                }

                MessageBox.Show("Cannot open file \"" + filepath + "\"", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            return success;
        }

        /// <summary>
        /// Reads the root element's children by name until EOF. The TimeBaseMode element sets the
        /// mode, and each HazardAssessment or VoltageSystem element becomes an object appended to
        /// its list.
        /// </summary>
        private void OpenFromXml(XmlReader reader)
        {
            //Variables for parsing.
            reader.ReadStartElement(ClassXmlID);
            while (!reader.EOF)
            {
                XmlReader subReader = null;

                switch (reader.Name)
                {
                    case ("TimeBaseMode"):
                        {
                            string timeBaseString = reader.ReadElementContentAsString();

                            if (string.IsNullOrEmpty(timeBaseString) == false)
                            {
                                // An unknown enum name makes Enum.Parse throw, which ends the load
                                // through OpenXmlFile's catch.
                                TimeBaseModeEnum timeBaseModeEnum = (TimeBaseModeEnum)Enum.Parse(typeof(TimeBaseModeEnum), timeBaseString);

                                this.myTimeBaseMode = TimeBaseMode.GetTimeBaseModeByEnum(timeBaseModeEnum);

                                // A mode lookup that returns null falls back to the default rather
                                // than leaving the field null.
                                if (this.myTimeBaseMode == null)
                                {
                                    this.myTimeBaseMode = TimeBaseMode.GetDefaultTimeBaseMode();
                                }
                            }

                            break;
                        }
                    
                    case ("HazardAssessment"):
                        {
                            // A subtree reader keeps the assessment's own parse loop, which runs
                            // until EOF, inside this one element.
                            subReader = reader.ReadSubtree();
                            BatchInputRiskAssessment assessment = new BatchInputRiskAssessment(this);
                            assessment.OpenFromXML(subReader);
                            this.myListHazardAssesments.Add(assessment);
                          
                            subReader.Close();

                            // After the subtree reader closes, the main reader is on the end tag
                            // of a non-empty element, or still on an empty one. Both branches move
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
                        }
                    case ("VoltageSystem"):
                        {
                            subReader = reader.ReadSubtree();
                            BatchInputVoltageSystem system = new BatchInputVoltageSystem();
                            system.OpenFromXML(subReader);

                            this.myListVoltageSystems.Add(system);
                           
                            subReader.Close();

                            if (reader.NodeType == XmlNodeType.EndElement)
                            {
                                reader.ReadEndElement();
                            }
                            else
                            {
                                reader.Read();
                            }

                            break;
                        }
                    // Skips unknown nodes and the closing root tag; the loop then ends at the end
                    // of the document.
                    default:
                        {
                            reader.Read();
                            break;
                        }
               }
            }
        }

        #endregion
    }
}
