/*
 * Holds a set of risk-assessment templates in two lists, uniform and gathering, together with an
 * author and comments, and reads and writes them as an XML template file. The static
 * GetHazardAssessmentTemplate builds an instance and points it at a path. If the file exists, it
 * loads it, records whether the path is a network path, and clears SoilRes and PercentEPR on every
 * contact profile. SaveFile either rewrites FilePath or exports to a file the user picks, and it
 * clears the same two fields before SaveToXml writes the document. The copy constructor and Equals
 * let callers snapshot a template set and later test whether it was changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using WeldaTo.Common;
using Argon.Utilities;

namespace Argon.BatchProcessing
{
    public class HazardAssessmentTemplates
    {
        public const string DefaultFilenamePartA = "DefaultRiskAssessments";
        /// <summary>
        /// Used for the save dialog's extension and filter; the path helpers below append the
        /// literal ".rbt" instead.
        /// </summary>
        public const string TemplateFileExtension = "rbt";

        public const string ClassXmlID = "HazardAssessmentTemplates";
        private const string XmlElementNameAuthor = "Author";
        private const string XmlElementNameComments = "Comments";
        private const string XmlElementNameTimeBaseListUniform = "UniformList";
        /// <summary>
        /// Element names of the two list containers; while reading, the container that was entered
        /// last decides which list later HazardAssessment elements join.
        /// </summary>
        private const string XmlElementNameTimeBaseListGathering = "GatheringList";

        private string myAuthor;
        private string myComments;

        private string myFilePath;
        /// <summary>
        /// Set by GetHazardAssessmentTemplate from a UNC check of the loaded file's full path; it
        /// stays false when no file was found.
        /// </summary>
        private bool myIsNetworkPath;
        /// <summary>
        /// True only after OpenXmlFile has read the whole document without an exception.
        /// </summary>
        private bool myFileLoaded;

        /// <summary>
        /// Both lists are created in every constructor, so code here iterates them without null
        /// checks apart from ForceNonTemplateFieldsToNull.
        /// </summary>
        private List<BatchInputRiskAssessment> myListHazardAssesmentsUniform;
        private List<BatchInputRiskAssessment> myListHazardAssesmentsGathering;

        #region PUBLIC PROPERTIES

        public bool IsNetworkPath
        {
            get { return myIsNetworkPath; }
            set { myIsNetworkPath = value; }
        }

        public string Author
        {
            get { return myAuthor; }
            set { myAuthor = value; }
        }

        public string Comments
        {
            get { return myComments; }
            set { myComments = value; }
        }

        public string FilePath
        {
            get { return myFilePath; }
            set { myFilePath = value; }
        }

        public bool FileLoaded
        {
            get { return myFileLoaded; }
            set { myFileLoaded = value; }
        }

        public List<BatchInputRiskAssessment> ListHazardAssesmentsGathering
        {
            get { return myListHazardAssesmentsGathering; }
            set { myListHazardAssesmentsGathering = value; }
        }

        public List<BatchInputRiskAssessment> ListHazardAssesmentsUniform
        {
            get { return myListHazardAssesmentsUniform; }
            set { myListHazardAssesmentsUniform = value; }
        }

        #endregion

        #region CONSTRUCTOR

        /// <summary>
        /// Default constructors.
        /// </summary>
        public HazardAssessmentTemplates()
        {
            myAuthor = null;
            myComments = null;
            myFileLoaded = false;
            myIsNetworkPath = false;
            
            // Starts at the default template path; GetHazardAssessmentTemplate replaces it with
            // the path it is given.
            myFilePath = GetDefaultTemplatePath();

            myListHazardAssesmentsUniform = new List<BatchInputRiskAssessment>();
            myListHazardAssesmentsGathering = new List<BatchInputRiskAssessment>();
        }
        

        /// <summary>
        /// This constructor takes all values from the passed object and loads them into 
        /// this instance -- by VALUE not reference.  A reimplimentation of the default copy
        ///  constructor, which copies instances by reference.
        /// </summary>
        /// <param name="copy"></param>
        public HazardAssessmentTemplates(HazardAssessmentTemplates copy)
        {
            myAuthor = copy.myAuthor;
            myComments = copy.myComments;
            myFilePath = copy.myFilePath;
            myFileLoaded = copy.myFileLoaded;
            myIsNetworkPath = copy.myIsNetworkPath;

            // New lists, with each entry built by the BatchInputRiskAssessment copy constructor,
            // so adding or removing entries in one instance does not change the other.
            this.myListHazardAssesmentsUniform = new List<BatchInputRiskAssessment>();
            foreach (BatchInputRiskAssessment ra in copy.myListHazardAssesmentsUniform)
            {
                BatchInputRiskAssessment append = new BatchInputRiskAssessment(ra);
                this.myListHazardAssesmentsUniform.Add(append);
            }

            this.myListHazardAssesmentsGathering = new List<BatchInputRiskAssessment>();
            foreach (BatchInputRiskAssessment ra in copy.myListHazardAssesmentsGathering)
            {
                BatchInputRiskAssessment append = new BatchInputRiskAssessment(ra);
                this.myListHazardAssesmentsGathering.Add(append);
            }
        }

        public static string GetDefaultTemplatePath()
        {
            // Yields the configured template folder plus "\DefaultRiskAssessments.rbt".
            return ApplicationSettings.GetDefaultTemplateLocation() + "\\" + DefaultFilenamePartA + ".rbt";
        }
        public static string GetHardCodedDefaultTemplateFolder()
        {
            return ApplicationSettings.GetHardCodedDefaultTemplateFolderLocation();
        }
        public static string GetHardCodedDefaultTemplateFile()
        {
            return GetHardCodedDefaultTemplateFolder() + "\\" + DefaultFilenamePartA + ".rbt";
        }


        #endregion

        #region XML SERIALISATION / DESERIALISATION

        /// <summary>
        /// Read from Disk
        /// </summary>
        public bool OpenXmlFile(string filepath)
        {
            bool isOpenSuccessful = false;
            XmlReader reader = null;            
            try
            {
                XmlReaderSettings readerSettings = new XmlReaderSettings();
                // Skipping whitespace nodes means reader.Name in OpenFromXml lands on element
                // names rather than on text between tags.
                readerSettings.IgnoreWhitespace = true;

                reader = XmlReader.Create(filepath, readerSettings);
                OpenFromXml(reader);                
                isOpenSuccessful = true;
                myFileLoaded = true;

                reader.Close();                                
            }
            catch
            {
                if (reader != null)
                {
                    reader.Close();
                }

                // Any failure shows a warning and returns false, but assessments read before the
                // failure remain in the lists.
                MessageBox.Show("Cannot open file \"" + filepath + "\"", "Warning", 
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);

                myFileLoaded = false;
            }
            return isOpenSuccessful;
        }

        /// <summary>
        /// Read from Disk
        /// </summary>
        private void OpenFromXml(XmlReader reader)
        {
            // Consumes the root start tag and then walks the rest of the document, filling Author,
            // Comments and the two lists.
            reader.ReadStartElement(ClassXmlID);

            // The list that HazardAssessment elements go into; it stays null until a UniformList
            // or GatheringList container is entered.
            List<BatchInputRiskAssessment> curListHazardAssesmentsInBlah = null;

            while (!reader.EOF)
            {
                XmlReader subReader = null;
                string elementToRead = reader.Name;
                switch (elementToRead)
                {
                    case XmlElementNameAuthor:
                        myAuthor = reader.ReadElementContentAsString();
                        break;

                    case XmlElementNameComments:
                        myComments = reader.ReadElementContentAsString();
                        break;

                    case XmlElementNameTimeBaseListUniform:
                        // On the container's end tag the reader just steps past it; on its start
                        // tag it moves inside and makes this list the target.
                        if (reader.NodeType == XmlNodeType.EndElement)
                        {
                            reader.ReadEndElement();
                        }
                        else
                        {
                            reader.Read();
                            curListHazardAssesmentsInBlah = myListHazardAssesmentsUniform;
                        }
                        break;

                    case "HazardAssessment":
                        subReader = reader.ReadSubtree();
                        // The null argument is cast so that the BatchProcessor overload is chosen,
                        // since template entries are read without a processor.
                        BatchInputRiskAssessment newHazardAssessment = new BatchInputRiskAssessment((BatchProcessor)null);
                        newHazardAssessment.OpenFromXML(subReader);

                        // An assessment found before any list container is read and then dropped.
                        if (curListHazardAssesmentsInBlah != null)
                        {
                            curListHazardAssesmentsInBlah.Add(newHazardAssessment);
                        }
                        subReader.Close();

                        // After the subtree reader closes, the main reader is on the assessment's
                        // end tag, or on the start node of an empty element, and this moves it
                        // forward in either case.
                        if (reader.NodeType == XmlNodeType.EndElement)
                        {
                            reader.ReadEndElement();
                        }
                        else
                        {
                            reader.Read();
                        }
                        break;

                    case XmlElementNameTimeBaseListGathering:
                        if (reader.NodeType == XmlNodeType.EndElement)
                        {
                            reader.ReadEndElement();
                        }
                        else
                        {
                            reader.Read();
                            curListHazardAssesmentsInBlah = myListHazardAssesmentsGathering;
                        }
                        break;


                    // Any other node, including the root end tag, is skipped, which lets the loop
                    // reach EOF.
                    default:
                        reader.Read();
                        break;
                }
            }
        }

        /// <summary>
        /// Returns true only when a file was written; cancelledByUser separates a dismissed dialog
        /// from a rejected or failed save, and both of those return false.
        /// </summary>
        public bool SaveFile(out bool cancelledByUser, bool exportToUserSpecifiedFile)
        {
            bool result = false;
            bool doSave = true;

            string saveFileName = string.Empty;

            cancelledByUser = false;

            if (exportToUserSpecifiedFile)
            {
                SaveFileDialog saveDialog = new SaveFileDialog();
                saveDialog.DefaultExt = TemplateFileExtension;
                saveDialog.CheckPathExists = true;
                saveDialog.AddExtension = true;
                saveDialog.AutoUpgradeEnabled = true;
                saveDialog.Filter = "Risk Assessment Template Files(*." + TemplateFileExtension + ")|*." + TemplateFileExtension + "";
                saveDialog.FilterIndex = 1;

                if (saveDialog.ShowDialog() == DialogResult.OK)
                {
                    // Exports to UNC paths are refused with an error message, and nothing is
                    // written.
                    if (GlobalUtilities.IsUNCPath(saveDialog.FileName))
                    {
                        MessageBox.Show("Template can only be exported to a local drive / folder" +
                        "\r\n\"" + saveDialog.FileName + "\" has been identified as a network path" +
                        "\r\n" +
                        "\nExport aborted", "Export Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);

                        doSave = false;
                    }
                    else if (this.myFilePath != null && string.Compare(this.myFilePath, saveDialog.FileName, true) == 0)
                    {
                        // Reached when the chosen file matches this instance's own FilePath,
                        // compared case-insensitively, because exporting must not overwrite the
                        // default settings file.
                        MessageBox.Show("Template can NOT be exported to default settings file" + 
                            "\r\nClick \"Save\" to update default settings file as required." +
                            "\r\n" +
                            "\nExport aborted", "Export Error",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);

                        doSave = false;
                    }
                    else
                    {
                        doSave = true;
                        saveFileName = saveDialog.FileName;
                    }
                }
                else
                {
                    // Closing the dialog without choosing a file is reported through
                    // cancelledByUser rather than through a message.
                    cancelledByUser = true;
                    doSave = false;
                }
            }
            else
            {
                // Without a FilePath there is nowhere to save, so the method returns false.
                if (String.IsNullOrEmpty(this.FilePath))
                {
                    doSave = false;
                }
                else
                {
                    saveFileName = this.FilePath;
                }
            }

            if (doSave == true)
            {
                // Only a normal save keeps the path; an export leaves FilePath pointing at the
                // default file.
                if (!exportToUserSpecifiedFile)
                {
                    this.myFilePath = saveFileName;
                }

                // These loops clear SoilRes and PercentEPR on the in-memory objects, not on a
                // copy, so the values are also gone from this instance after saving.
                foreach (BatchInputRiskAssessment ra in myListHazardAssesmentsUniform)
                {
                    foreach (BatchInputContactProfile cp in ra.ContactProfiles)
                    {
                        cp.SoilRes = null;
                        cp.PercentEPR = null;
                    }
                }

                foreach (BatchInputRiskAssessment ra in myListHazardAssesmentsGathering)
                {
                    foreach (BatchInputContactProfile cp in ra.ContactProfiles)
                    {
                        cp.SoilRes = null;
                        cp.PercentEPR = null;
                    }
                }

                result = SaveToXml(saveFileName);
            }

            return result;
        }

        /// <summary>
        /// Writes the root element, then Author and Comments, then a UniformList and a
        /// GatheringList container, each holding its assessments' own XML, which is the layout
        /// OpenFromXml reads.
        /// </summary>
        private bool SaveToXml(string saveFileName)
        {
            bool result = false;
            try
            {
                XmlWriterSettings setting = new XmlWriterSettings();
                // Uses the system's default ANSI encoding, so the file's declared encoding depends
                // on the machine that saved it.
                setting.Encoding = Encoding.Default;
                // Newlines are written as character entities so that line breaks in values survive
                // a round trip.
                setting.NewLineHandling = NewLineHandling.Entitize;

                XmlWriter writer = XmlWriter.Create(saveFileName, setting);
                writer.WriteStartDocument();
                writer.WriteStartElement(ClassXmlID);

                writer.WriteStartElement(XmlElementNameAuthor);
                writer.WriteValue(myAuthor);
                writer.WriteEndElement();

                writer.WriteStartElement(XmlElementNameComments);
                writer.WriteValue(myComments);
                writer.WriteEndElement();

                writer.WriteStartElement(XmlElementNameTimeBaseListUniform);
                foreach (BatchInputRiskAssessment ra in myListHazardAssesmentsUniform)
                {
                    ra.SaveToXML(writer);
                }
                writer.WriteEndElement();
                writer.Flush();

                writer.WriteStartElement(XmlElementNameTimeBaseListGathering);
                foreach (BatchInputRiskAssessment ra in myListHazardAssesmentsGathering)
                {
                    ra.SaveToXML(writer);
                }
                writer.WriteEndElement();
                writer.Flush();

                writer.WriteEndElement();
                writer.WriteEndDocument();
                writer.Flush();
                writer.Close();

                result = true;
            }
            catch (Exception)
            {
                // Any exception makes the method return false with no message, unlike OpenXmlFile.
                result = false;
            }
            return result;
        }

        #endregion

        #region PUBLIC METHODS
        
        /// <summary>
        /// Only the chosen list is examined; for example, names "Risk Assessment 2", "Risk
        /// Assessment 7" and "Custom" give "Risk Assessment 8", and an empty list gives "Risk
        /// Assessment 1".
        /// </summary>
        public string GetNextHazardAssessmentName(bool checkGathering)
        {
            List<BatchInputRiskAssessment> raList = this.myListHazardAssesmentsUniform;
            if (checkGathering)
            {
                raList = this.myListHazardAssesmentsGathering;
            }

            int maxNextIndex = 0;
            foreach (BatchInputRiskAssessment ra in raList)
            {
                // Names are matched by Contains and then the prefix is removed, so "My Risk
                // Assessment 3" leaves "My 3", which does not parse and is ignored.
                if (ra.Name.Contains("Risk Assessment "))
                {
                    string nameBit = ra.Name.Replace("Risk Assessment ", string.Empty);
                    if (!string.IsNullOrEmpty(nameBit))
                    {
                        int curIndex;
                        if (int.TryParse(nameBit, out curIndex))
                        {
                            if (curIndex > maxNextIndex)
                            {
                                maxNextIndex = curIndex;
                            }
                        }
                    }
                }
            }

            maxNextIndex = maxNextIndex + 1;
            return "Risk Assessment " + maxNextIndex.ToString();
        }

        /// <summary>
        /// Compares the comments and then both lists item by item, in order, through
        /// BatchInputRiskAssessment.Equals; author, file path and the flags are not compared.
        /// </summary>
        public bool Equals(HazardAssessmentTemplates copy)
        {
            bool result = true;

            if (this.myComments != copy.myComments)
            {
                result = false;
            }
            else
            {
                if (myListHazardAssesmentsUniform.Count != copy.myListHazardAssesmentsUniform.Count)
                {
                    result = false;
                }
                else
                {
                    for (int i = 0; i < myListHazardAssesmentsUniform.Count; i++)
                    {
                        if (myListHazardAssesmentsUniform[i].Equals(copy.myListHazardAssesmentsUniform[i]) == false)
                        {
                            result = false;
                            break;
                        }
                    }
                }

                if (result)
                {
                    if (myListHazardAssesmentsGathering.Count != copy.myListHazardAssesmentsGathering.Count)
                    {
                        result = false;
                    }
                    else
                    {
                        for (int i = 0; i < myListHazardAssesmentsGathering.Count; i++)
                        {
                            if (myListHazardAssesmentsGathering[i].Equals(copy.myListHazardAssesmentsGathering[i]) == false)
                            {
                                result = false;
                                break;
                            }
                        }
                    }
                }
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Loads the template stored at the default template path.
        /// </summary>
        public static HazardAssessmentTemplates GetDefaultHazardAssessmentTemplate(out FileInfo fi)
        {
            return GetHazardAssessmentTemplate(GetDefaultTemplatePath(), out fi);
        }

        /// <summary>
        /// As GetDefaultHazardAssessmentTemplate, for the template file given.
        /// </summary>
        public static HazardAssessmentTemplates GetHazardAssessmentTemplate(string defaultFilePath, out FileInfo fi)
        {
            HazardAssessmentTemplates newTemplates;


            newTemplates = new HazardAssessmentTemplates();
            newTemplates.FilePath = defaultFilePath;
            // When the file does not exist, the result is an empty template with FilePath set and
            // FileLoaded false.
            fi = new FileInfo(defaultFilePath);
            if ((fi != null) && (fi.Exists))
            {
                // A failed load shows a warning but still returns the instance, which has
                // FileLoaded false and may hold partial lists.
                newTemplates.OpenXmlFile(defaultFilePath);
                newTemplates.IsNetworkPath = GlobalUtilities.IsUNCPath(fi.FullName);  
              
                // Clears the two contact-profile fields so a loaded template never carries them.
                ForceNonTemplateFieldsToNull(newTemplates);
            }

            return newTemplates;
        }

        /// <summary>
        /// Applies the same clearing as SaveFile to both lists; a null argument or a null list is
        /// skipped.
        /// </summary>
        private static void ForceNonTemplateFieldsToNull(HazardAssessmentTemplates hazardAssessmentTemplates)
        {
            if (hazardAssessmentTemplates != null)
            {
                if (hazardAssessmentTemplates.myListHazardAssesmentsUniform != null)
                {
                    foreach (BatchInputRiskAssessment ra in hazardAssessmentTemplates.myListHazardAssesmentsUniform)
                    {
                        foreach (BatchInputContactProfile cp in ra.ContactProfiles)
                        {
                            cp.SoilRes = null;
                            cp.PercentEPR = null;
                        }
                    }
                }

                if (hazardAssessmentTemplates.myListHazardAssesmentsGathering != null)
                {
                    foreach (BatchInputRiskAssessment ra in hazardAssessmentTemplates.myListHazardAssesmentsGathering)
                    {
                        foreach (BatchInputContactProfile cp in ra.ContactProfiles)
                        {
                            cp.SoilRes = null;
                            cp.PercentEPR = null;
                        }
                    }
                }
            }
        }
    }
}
