/*
 * Pairs a file path with an ArgonCollection and carries the Coincidence and Fibrillation input
 * objects that the collection's current scenario reads into and writes from. SaveFile and OpenFile
 * choose a path, showing a Windows Forms save or open dialog when needed, and hand it to the
 * collection. Both return false on failure, and message boxes report a missing save path, a
 * read-only target or a file that cannot be read. Change tracking is passed straight through to
 * the collection.
 */
using System;
using System.Xml;
using Argon.Inputs;
using Argon.Enumerations;

namespace Argon.XmlCollections
{
    public class ArgonFileData
    {
        public const string FileExtension = "rba";
        private ArgonCollection myDataCollection;
        private string myFilePath;
        /// <summary>
        /// This is the same object the current scenario fills on load. After a successful OpenFile,
        /// this property and FibrillationInputs show the loaded values.
        /// </summary>
        private CoincidenceInputs myCoincidenceInputs;
        private FibrillationInputs myFibrillationInputs;

        #region "Properties"
        public string FilePath
        {
            get { return myFilePath; }
            set { myFilePath = value; }
        }

        public ArgonCollection DataCollection
        {
            get { return myDataCollection; }
            set { myDataCollection = value; }
        }

        public CoincidenceInputs CoincidenceInputs
        {
            get { return myCoincidenceInputs; }
        }

        public FibrillationInputs FibrillationInputs
        {
            get { return myFibrillationInputs; }
        }
        #endregion "Properties"

        /// <summary>
        /// Stores the caller's input objects and builds the collection on them, so the caller, this
        /// object and the current scenario all share one pair.
        /// </summary>
        public ArgonFileData(CoincidenceInputs coincidenceInputs, FibrillationInputs fibrillationInputs)
        {
            myCoincidenceInputs = coincidenceInputs;
            myFibrillationInputs = fibrillationInputs;
            myFilePath = string.Empty;
            myDataCollection = new ArgonCollection(coincidenceInputs, fibrillationInputs);
        }

        /// <summary>
        /// Creates its own fresh input objects and shares them with the new collection.
        /// </summary>
        public ArgonFileData()
        {
            myCoincidenceInputs = new CoincidenceInputs();
            myFibrillationInputs = new FibrillationInputs();
            myFilePath = string.Empty;
            myDataCollection = new ArgonCollection(myCoincidenceInputs, myFibrillationInputs);
        }

        /// <summary>
        /// With showFileDialog true, the user picks the path. Otherwise the stored FilePath is
        /// used. If FilePath is empty, a message is shown and the method returns false; for
        /// example, SaveFile(false) on a new instance does nothing but show that message.
        /// </summary>
        public bool SaveFile(bool showFileDialog)
        {
            bool success = false;
            bool fileSelected = true;
            string filePathToUse = string.Empty;
            if (showFileDialog)
            {
                System.Windows.Forms.SaveFileDialog saveD = new System.Windows.Forms.SaveFileDialog();
                // Prefills the dialog with the current file so Save As starts from it.
                if(!String.IsNullOrEmpty(myFilePath))
                {
                    saveD.FileName = myFilePath;
                }
                saveD.DefaultExt = ArgonFileData.FileExtension;
                saveD.CheckPathExists = true;
                saveD.AddExtension = true;
                saveD.AutoUpgradeEnabled = true;
                saveD.Filter = "Argon Risk Based Assessment Files(*.rba)|*.rba";
                saveD.FilterIndex = 1;
                if (saveD.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    fileSelected = true;
                    filePathToUse = saveD.FileName;
                }
                else
                {
                    // A cancelled dialog saves nothing, leaves FilePath unchanged and returns
                    // false.
                    fileSelected = false;
                }
            }
            else if (!String.IsNullOrEmpty(myFilePath))
            {
                filePathToUse = myFilePath;
            }
            else
            {
                fileSelected = false;
                System.Windows.Forms.MessageBox.Show("Unexpected Error. Use SAVE AS menu entry to save file");
            }

            if (fileSelected)
            {
                //check this file is not readonly
                System.IO.FileInfo fi = new System.IO.FileInfo(filePathToUse);
                // An existing read-only file is never overwritten, while a path that does not
                // exist yet goes ahead.
                if ((fi != null) && fi.Exists && fi.IsReadOnly)
                {
                    System.Windows.Forms.MessageBox.Show(filePathToUse +
                                              " is Read-Only. \r\n\nFile Save Aborted");
                }
                else
                {
                    // The path is recorded before writing, so FilePath changes even when
                    // SaveCurrentScenario returns false.
                    myFilePath = filePathToUse;
                    success = myDataCollection.SaveCurrentScenario(myFilePath);
                }
            }
            return success;
        }

        /// <summary>
        /// A null or empty path opens a file dialog. Cancelling it returns false and leaves all
        /// data and FilePath untouched.
        /// </summary>
        public bool OpenFile(string filePath)
        {
            bool success = false;
            System.Windows.Forms.DialogResult dr = System.Windows.Forms.DialogResult.OK;

            if (String.IsNullOrEmpty(filePath))
            {
                System.Windows.Forms.OpenFileDialog openD = new System.Windows.Forms.OpenFileDialog();
                openD.DefaultExt = ArgonFileData.FileExtension;
                openD.CheckPathExists = true;
                openD.AddExtension = true;
                openD.AutoUpgradeEnabled = true;
                openD.Filter = "Argon Risk Based Assessment Files(*.rba)|*.rba";
                openD.FilterIndex = 1;
                openD.Multiselect = false;
                dr = openD.ShowDialog();
                filePath = openD.FileName;
            }

            if(dr == System.Windows.Forms.DialogResult.OK)
            {
                XmlReader reader = null;
                try
                {
                    XmlReaderSettings settings = new XmlReaderSettings();
                    // Skipping whitespace nodes means the element loops in the OpenFromXML methods
                    // meet only elements and end tags.
                    settings.IgnoreWhitespace = true;
                    
                    reader = XmlReader.Create(filePath,settings);
                    // Loads into the existing collection and its shared input objects. If reading
                    // fails part way, the values already read stay applied, but FilePath is
                    // updated only after a full read.
                    myDataCollection.OpenFromXML(reader);
                    success = true;
                    myFilePath = filePath;
                }
                catch
                {
                    // Any exception during reading, including a bad enum name in TimeBaseMode,
                    // ends up here. The user sees a warning and the method returns false.
                    System.Windows.Forms.MessageBox.Show("Cannot open file \"" + filePath + "\"", "Warning");
                }
                finally
                {
                    if (reader != null)
                    {
                        // Closes the reader whether the load succeeded or not.
                        reader.Close();
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Delegates to the collection, which returns false until a snapshot has been taken.
        /// </summary>
        public bool ModifiedScenariosDetected()
        {
            return myDataCollection.ModifiedScenariosDetected();
        }

        /// <summary>
        /// Snapshots the current scenario so later edits can be detected.
        /// </summary>
        public void UpdateLastSavedScenario()
        {
            myDataCollection.UpdateLastSavedScenario();
        }

    }
}
