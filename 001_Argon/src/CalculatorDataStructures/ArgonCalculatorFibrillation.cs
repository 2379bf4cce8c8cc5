/*
 * Finds the probability of fibrillation for an applied voltage and clearing time by looking it up
 * in tables read from encrypted, gzip-compressed CSV files. The data filename is built from the
 * fibrillation inputs and a version suffix. Two files are loaded: the main table and a companion
 * with a T0_ prefix that serves clearing times below 0.1. Calls go in this order: construct,
 * Initialise to load the decryption certificate, LoadFibrilationData to derive the name and parse
 * both tables, then CalculateFibrillationProbability for each lookup. Decrypted contents are
 * cached per path, so repeated loads skip the disk and decryption.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Argon.Enumerations;
using Argon.Utilities;
using System.Windows.Forms;

namespace Argon.CalculatorDataStructures
{
    // ------------------------------------------------------------------------
    // This class provides controlled access to the data files that store
    // the fibrillation probability data.  If separate fibrillation probabilities
    // are calculated for each clearing time, then this class will not be needed.
    // ------------------------------------------------------------------------
    public class ArgonCalculatorFibrillation
    {
        #region Private Config Variables
        /// <summary>
        /// Initialise joins the three access-code parts in the order 1, 2, 3 to open the
        /// certificate file.
        /// </summary>
        private const string AccessCodePart1 = "PFX_PASSWORD_PART1"; // password part for the certificate file
        private const string CryptoFolderName = "Crypto"; // folder where 'pkcs' file is located          
        private const string AccessCodePart2 = "PFX_PASSWORD_PART2";// password part for the certificate file
        private const string CryptoFileName = "Argon Data Manager.pfx"; // hard coded filename of pkcs file                 
        private const string AccessCodePart3 = "PFX_PASSWORD_PART3";// password part for the certificate file
        /// <summary>
        /// Prefix added to the derived filename to name the companion table of low clearing times,
        /// which loads into the T0 fields.
        /// </summary>
        private const string LowClearingTimeFileId = "T0_";
        /// <summary>
        /// Suffix of every derived data filename. Such files go through decryption and then gzip
        /// decompression before CSV parsing.
        /// </summary>
        private const string EncryptedDataFileSuffix = ".csv.gz.p7m";
        private const char FieldDelimiter = ',';
        #endregion

        #region Private Variables
        private Argon.Inputs.FibrillationInputs myFibrillationInputs;
        /// <summary>
        /// Limits of the main table. LoadFibrillationProbabilityData overwrites them in place on
        /// the object created in the constructor, so references handed out through
        /// CalculationSettings stay current.
        /// </summary>
        private CalculationSettings myCalculationSettings;
        /// <summary>
        /// Limits of the T0 table. Lookups with clearing times below 0.1 use them, and their
        /// minimum clearing time is the lower clamp in CalculateFibrillationProbability.
        /// </summary>
        private CalculationSettings myCalculationSettingsT0;
        /// <summary>
        /// Main probability table indexed [voltage row, clearing-time column]; it is null until a
        /// load reaches the table-building step.
        /// </summary>
        private FibrillationProbabiltyResults myFibrillationData;
        private FibrillationProbabiltyResults myFibrillationDataT0;
        private string myDataFileFolder;
        /// <summary>
        /// Name built by ConstructDataFilename. It is empty when the inputs are incomplete and null
        /// before the first build.
        /// </summary>
        private string myDerivedFilename;
        /// <summary>
        /// Version suffix such as "_V2_0_0_25" from CalculatorVersion, appended to every derived
        /// filename, so the data files must carry this build's version numbers.
        /// </summary>
        private string myCalculationDataVersion;
        private double myProbabilityFibrillation;
        /// <summary>
        /// Set by Initialise; while it is null, encrypted files are not read and loading fails.
        /// </summary>
        private WeldaTo.Crypto.NetworkEarthing.EncryptDecrypt myCrypto;
        /// <summary>
        /// Cache of decompressed file contents keyed by path, so a decrypted file is not read or
        /// decrypted again while this object lives.
        /// </summary>
        private List<ArgonRawFibrillationData> myListRawFibrillationData;
        #endregion

        #region Public Properties

        public double ProbabilityFibrillation
        {
            get { return myProbabilityFibrillation; }
        }

        /// <summary>
        /// Returns 0 when there are no settings; otherwise the main table's minimum voltage, which
        /// reflects file data only after a successful load.
        /// </summary>
        public double MinVoltageSettings
        {
            get
            {
                double voltageMin = 0;

                if (myCalculationSettings != null)
                {
                    voltageMin = myCalculationSettings.limits.VoltageMin;
                }

                return voltageMin;
            }
        }

        public CalculationSettings CalculationSettings
        {
            get { return myCalculationSettings; }
        }

        public CalculationSettings CalculationSettingsT0
        {
            get { return myCalculationSettingsT0; }
        }

        public FibrillationProbabiltyResults FibrillationData
        {
            get { return myFibrillationData; }
        }

        public FibrillationProbabiltyResults FibrillationDataT0
        {
            get { return myFibrillationDataT0; }
        }

        public string DerivedFilename
        {
            get { return myDerivedFilename; }
        }

        public Argon.Inputs.FibrillationInputs FibrillationInputs
        {
            get { return myFibrillationInputs; }
            set { myFibrillationInputs = value; }
        }

        #endregion
        #region Constructor and Initialisers

        public ArgonCalculatorFibrillation(string dataFileFolder, Argon.Inputs.FibrillationInputs fibrillationInputs)
        {
            myDataFileFolder = dataFileFolder;
            myFibrillationInputs = fibrillationInputs;

            myCalculationSettings = new CalculationSettings();
            myCalculationSettingsT0 = new CalculationSettings();
            myFibrillationData = null;
            myFibrillationDataT0 = null;
            myDerivedFilename = null;
            myProbabilityFibrillation = 0;
            myCrypto = null;
            myListRawFibrillationData = new List<ArgonRawFibrillationData>();
            myCalculationDataVersion = CalculatorVersion.GetFileVersionString();
        }

        /// <summary>
        /// Same as the other constructor but with default inputs, which can be replaced later
        /// through FibrillationInputs.
        /// </summary>
        public ArgonCalculatorFibrillation(string dataFileFolder)
        {
            myDataFileFolder = dataFileFolder;
            myFibrillationInputs = new Argon.Inputs.FibrillationInputs();

            myCalculationSettings = new CalculationSettings();
            myCalculationSettingsT0 = new CalculationSettings();
            myFibrillationData = null;
            myFibrillationDataT0 = null;
            myDerivedFilename = null;
            myProbabilityFibrillation = 0;
            myCrypto = null;
            myListRawFibrillationData = new List<ArgonRawFibrillationData>();
            myCalculationDataVersion = CalculatorVersion.GetFileVersionString();
        }

        /// <summary>
        /// Builds the path startup folder\Crypto\certificate file and loads the certificate and key
        /// with the joined access code. Any exception from that load is caught and discarded, so
        /// Initialise reports nothing and myCrypto is still set. It must run before encrypted data
        /// is loaded.
        /// </summary>
        public void Initialise()
        {
            string filename = Application.StartupPath + @"\" + CryptoFolderName + @"\" + CryptoFileName;
            myCrypto = new WeldaTo.Crypto.NetworkEarthing.EncryptDecrypt();
            try
            {
                myCrypto.GetCertificateAndKey(filename, AccessCodePart1 + AccessCodePart2 + AccessCodePart3);
            }
            catch (Exception)
            {
            }
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Loads the main table, then the T0 table, from the data folder. Both files must exist,
        /// and the T0 file is read only if the main one parsed. It returns false when no filename
        /// has been derived. If the main load succeeds and the T0 load fails, the main data stays
        /// loaded while false is returned.
        /// </summary>
        private bool LoadFibrillationDataFromFile()
        {
            bool success = false;

            if (!string.IsNullOrEmpty(myDerivedFilename))
            {
                // First try to load from data file
                string passingFilename = myDataFileFolder + @"\" + myDerivedFilename;
                // The companion path uses the same name with the T0_ prefix, for example
                // T0_A_B_W_C_S_V2_0_0_25.csv.gz.p7m.
                string clearingTimeFilename = myDataFileFolder + @"\" + LowClearingTimeFileId + myDerivedFilename;

                FileInfo passingFileInfo = new FileInfo(passingFilename);
                FileInfo clearingTimeFileInfo = new FileInfo(clearingTimeFilename);

                if (passingFileInfo != null && passingFileInfo.Exists && clearingTimeFileInfo != null && clearingTimeFileInfo.Exists)
                {
                    success = this.LoadFibrillationProbabilityData(passingFilename, ref myFibrillationData, ref myCalculationSettings, false);

                    if (success)
                    {
                        success = this.LoadFibrillationProbabilityData(clearingTimeFilename, ref myFibrillationDataT0, ref myCalculationSettingsT0, false);
                    }
                }
                else
                {
                    success = false;
                }
            }

            return success;
        }
        /// <summary>
        /// Returns the plain bytes of a file. It looks in the cache first; otherwise it reads the
        /// file directly when fileDataInRawFormat is true, or reads, decrypts with myCrypto and
        /// gunzips it. Only decrypted data is cached, so raw reads are repeated each time. It
        /// returns null when myCrypto is null or a stage yields no data, and the caller then treats
        /// this as a read error.
        /// </summary>
        byte[] DecryptAndUncompressDataFile(string filename, bool fileDataInRawFormat)
        {
            byte[] fileEncryptedData = null;
            byte[] fileCompressedData = null;
            byte[] uncompressedData = null;

            ArgonRawFibrillationData argonRawFibData = null;

            // Check if the file has already been loaded into memory
            if (myListRawFibrillationData.Count > 0)
            {
                // The cache match uses the exact path string, so the same file reached through a
                // differently written path is loaded again.
                argonRawFibData = myListRawFibrillationData.Find(rawData => rawData.EncryptedDataFilename == filename);
                if (argonRawFibData != null)
                    uncompressedData = argonRawFibData.RawData;
            }

            // If we didn't find it, then find it for the first time using this filename
            if (uncompressedData == null)
            {
                if (fileDataInRawFormat)
                {
                    using (FileStream fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read))
                    {
                        uncompressedData = new byte[fileStream.Length];
                        fileStream.Read(uncompressedData, 0, (Int32)fileStream.Length);

                        fileStream.Close();    // Ensure this file stream is closed as soon as the data has been read in
                    }
                }
                else
                {
                    if (myCrypto != null)
                    {
                        // Get the file and read it into string
                        using (FileStream fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read))
                        {
                            fileEncryptedData = new byte[fileStream.Length];
                            fileStream.Read(fileEncryptedData, 0, (Int32)fileStream.Length);

                            fileStream.Close();    // Ensure this file stream is closed as soon as the data has been read in
                        }

                        if (fileEncryptedData != null && fileEncryptedData.Length > 0)
                        {
                            fileCompressedData = myCrypto.Decrypt(fileEncryptedData);
                            if (fileCompressedData != null && fileCompressedData.Length > 0)
                            {
                                uncompressedData = Argon.Utilities.GZipUtility.UncompressFile(fileCompressedData);

                                if (uncompressedData != null)
                                {
                                    argonRawFibData = new ArgonRawFibrillationData(filename, uncompressedData);
                                    myListRawFibrillationData.Add(argonRawFibData);
                                }
                            }
                        }

                        System.GC.Collect();
                    }
                }
            }

            return uncompressedData;
        }

        /// <summary>
        /// Parses a decrypted CSV table. The first line is a leading comma followed by the voltage
        /// grid; each later line is a clearing time followed by one probability per voltage. On
        /// success it replaces fibData and copies the derived limits into calcSettings. It returns
        /// false on a read or parse failure, fewer than three lines, a header without a leading
        /// comma, or voltages whose first and last spacings are within 0.1 of each other.
        /// </summary>
        public bool LoadFibrillationProbabilityData(string dataFilename, ref FibrillationProbabiltyResults fibData, ref CalculationSettings calcSettings, bool fileDataInRawFormat)
        {
            bool success = false;
            bool readError = false;
            CalculationSettings tempCalculationSettings = null;

            List<String> linesInFile = new List<string>();

            // 1. Validate and decrypt the data filename, also load the data into memory
            byte[] decryptedUncompressedData = this.DecryptAndUncompressDataFile(dataFilename, fileDataInRawFormat);

            // 2. Load the byte array into the data lines list, then remove the byte array
            try
            {
                string readLine;
                // Null data, from a missing certificate or failed decryption, throws inside this
                // try and becomes a read error instead of escaping the method.
                using (Stream responseStream = new MemoryStream())
                {
                    responseStream.Write(decryptedUncompressedData, 0, decryptedUncompressedData.Length);   // Position is at the end of the written data

                    using (StreamReader responseReader = new StreamReader(responseStream))
                    {
                        // Writing leaves the position at the end of the stream, so it is rewound
                        // here; otherwise no lines would be read.
                        responseReader.BaseStream.Position = 0; // Set posn in the stream
                        while (!responseReader.EndOfStream)
                        {
                            readLine = responseReader.ReadLine();
                            linesInFile.Add(readLine);
                        }
                    }
                }
            }
            catch (Exception)
            {
                readError = true;
            }
            // 3. Data checking
            if (!readError)
            {
                // 3.0 Check minimum number of lines in file
                if (linesInFile.Count > 2)
                {
                    // 3.1 Read in the voltages
                    String line1 = linesInFile[0];
                    bool firstValueRead = false;
                    bool secondValueRead = false;
                    double voltageInterval = 0;
                    double previousVoltage = 0;
                    double lastVoltageInterval = 0;

                    double voltageValue = 0;
                    double voltageMin = 0;
                    double voltageMax = 0;

                    int numVoltages = 0;
                    int endIndexLine = 0;

                    // Only a header whose first character is the delimiter is parsed. Otherwise no
                    // branch below runs, success stays false and the load fails.
                    int nextIndexLine = line1.IndexOf(FieldDelimiter);

                    int lenIndexLine = 0;

                    if (nextIndexLine == 0) //There is a leading comma which we will need to skip in subsequent lines
                    {
                        nextIndexLine = 1;

                        // Walks the header fields. The first becomes voltageMin and the second
                        // sets voltageInterval relative to it. Middle fields update
                        // previousVoltage, so it ends as the next-to-last value. The last field
                        // sets voltageMax and lastVoltageInterval.
                        while (endIndexLine != -1)
                        {
                            bool isLastEntryInLine = false;

                            numVoltages++;

                            endIndexLine = line1.IndexOf(FieldDelimiter, nextIndexLine);

                            if (endIndexLine == -1)
                            {
                                isLastEntryInLine = true; //Ignore the last comma and convert the whole string
                                lenIndexLine = line1.Length - nextIndexLine;
                            }
                            else
                            {
                                lenIndexLine = endIndexLine - nextIndexLine;
                            }

                            // Convert string into double and check for read error

                            if (UsNumberFormat.TryParse(line1.Substring(nextIndexLine, lenIndexLine), out voltageValue))
                            {
                                if (!firstValueRead)
                                {
                                    firstValueRead = true;
                                    voltageMin = voltageValue;
                                }
                                else
                                {
                                    if (isLastEntryInLine)
                                    {
                                        voltageMax = voltageValue;
                                        lastVoltageInterval = voltageMax - previousVoltage;
                                    }
                                    else if (!secondValueRead)
                                    {
                                        voltageInterval = voltageValue - voltageMin;
                                        secondValueRead = true;
                                    }
                                    else
                                    {
                                        previousVoltage = voltageValue;
                                    }
                                }
                            }
                            else
                            {
                                readError = true;
                                break;
                            }

                            nextIndexLine = endIndexLine + 1;
                        }

                        if (!readError)
                        {
                            // Accepts the table only when the first and last voltage spacings
                            // differ by at least 0.1, as on a logarithmic grid. With 100 points
                            // per decade from 10 to 1000, the first step is about 0.23 and the
                            // last about 22.8. An evenly spaced header fails here and the load
                            // returns false.
                            if (!(Math.Abs(lastVoltageInterval - voltageInterval) < 0.1))
                            {
                                // 3.2 Read in the clearing times
                                bool firstClearingTimeRead = false;
                                double clearingTimeMin = 0;
                                double clearingTimeMax = 0;
                                double clearingTimeResolution = 0;
                                double clearingTimeCheck = 100;

                                int numTimes = 0;

                                // Remove the first line from the array prior to reading in the clearing times
                                linesInFile.Remove(linesInFile[0]);

                                // With the header removed, every remaining line is a data row, so
                                // the row count equals the number of clearing-time columns.
                                nextIndexLine = 0;
                                lenIndexLine = 0;
                                endIndexLine = 0;

                                double clearingValue = 0;
                                // Only the first field of each row is parsed here. The first value
                                // becomes clearingTimeMin and, after the loop, the last parsed
                                // value becomes clearingTimeMax; the resolution below is derived
                                // from these two ends alone.
                                foreach (String testLine in linesInFile)
                                {
                                    if (UsNumberFormat.TryParse(testLine.Substring(0, testLine.IndexOf(FieldDelimiter)), out clearingValue))
                                    {
                                        if (!firstClearingTimeRead)
                                        {
                                            firstClearingTimeRead = true;
                                            clearingTimeMin = clearingValue;
                                        }
                                    }
                                    else
                                    {
                                        readError = true;
                                        break;
                                    }
                                }
                                clearingTimeMax = clearingValue;

                                if (!readError)
                                {
                                    numTimes = linesInFile.Count;

                                    // Spacing is taken from the end points; for example rows from
                                    // 0.1 to 10 over 100 lines give 9.9 / 99 = 0.1. At least two
                                    // rows remain, because more than two lines were required
                                    // before the header was removed.
                                    clearingTimeResolution = (clearingTimeMax - clearingTimeMin) / (numTimes - 1);

                                    // 3.4 Store in the appropriate structures
                                    tempCalculationSettings = new CalculationSettings();

                                    tempCalculationSettings.limits.ClearingTimeMax = clearingTimeMax;
                                    tempCalculationSettings.limits.ClearingTimeMin = clearingTimeMin;
                                    tempCalculationSettings.limits.ClearingTimeResolution = clearingTimeResolution;
                                    tempCalculationSettings.limits.VoltageMax = voltageMax;
                                    tempCalculationSettings.limits.VoltageMin = voltageMin;
                                    // Fixed at 100, the same factor
                                    // DeriveProbabilityOfFibrillation uses to turn a log10 voltage
                                    // into a row index.
                                    tempCalculationSettings.limits.VoltageNumPointsPerDecade = clearingTimeCheck;
                                    //
                                    // Note that we swap the number of points per decade, the number of 
                                    // clearing times is used subsequently in the fibrillation probability 
                                    // data structure
                                    //
                                    fibData = new FibrillationProbabiltyResults(tempCalculationSettings, numVoltages);

                                    nextIndexLine = 0;
                                    endIndexLine = 0;
                                    lenIndexLine = 0;

                                    // Read the data into the result list
                                    int intClearingTimePosn = 0;

                                    // Each row fills one clearing-time column, and its values
                                    // after the clearing time go to voltage rows 0, 1, 2 and so
                                    // on.
                                    foreach (String newLine in linesInFile)
                                    {
                                        // Adding 1 moves past the clearing-time field and its
                                        // comma.
                                        nextIndexLine = newLine.IndexOf(FieldDelimiter) + 1; // skip the clear time fields

                                        endIndexLine = 0;
                                        int checkIndex = 0;

                                        while (endIndexLine != -1) //Read the whole line (or break if we find a problem)
                                        {
                                            endIndexLine = newLine.IndexOf(FieldDelimiter, nextIndexLine);
                                            if (endIndexLine == -1)
                                            {
                                                lenIndexLine = newLine.Length - nextIndexLine;
                                            }
                                            else
                                            {
                                                lenIndexLine = endIndexLine - nextIndexLine;
                                            }

                                            // Convert string into double and check for read error
                                            double dblValue = 0;

                                            if (UsNumberFormat.TryParse(newLine.Substring(nextIndexLine, lenIndexLine), out dblValue))
                                            {
                                                // Fibrillation data table positions are [voltage_index][clear_time_index]
                                                fibData[checkIndex, intClearingTimePosn] = dblValue;
                                            }
                                            else
                                            {
                                                readError = true;
                                                break;
                                            }

                                            nextIndexLine = endIndexLine + 1;

                                            checkIndex++;
                                        }

                                        intClearingTimePosn++;
                                    }

                                    if (!readError)
                                    {
                                        success = true;
                                    }
                                }
                            }
                        }
                    }
                }

                // Copies the limits into the caller's existing settings object instead of
                // replacing it. The instance held by this class and returned by
                // CalculationSettings or CalculationSettingsT0 therefore stays current.
                if (success && fibData != null)
                {
                    calcSettings.limits.VoltageMax = tempCalculationSettings.limits.VoltageMax;
                    calcSettings.limits.VoltageMin = tempCalculationSettings.limits.VoltageMin;
                    calcSettings.limits.VoltageNumPointsPerDecade = tempCalculationSettings.limits.VoltageNumPointsPerDecade;
                    calcSettings.limits.ClearingTimeMax = tempCalculationSettings.limits.ClearingTimeMax;
                    calcSettings.limits.ClearingTimeMin = tempCalculationSettings.limits.ClearingTimeMin;
                    calcSettings.limits.ClearingTimeResolution = tempCalculationSettings.limits.ClearingTimeResolution;
                }
                else
                {
                    readError = true;
                }
            }

            System.GC.Collect();

            return !readError;
        }

        /// <summary>
        /// Builds the data filename from pathway, footwear, wet or dry, soil resistivity and an
        /// optional surface layer, plus the version suffix. Components A, B, wet, C and S give
        /// "A_B_W_C_S_V2_0_0_25.csv.gz.p7m"; without a surface layer the result is
        /// "A_B_W_C__V2_0_0_25.csv.gz.p7m". A missing pathway, footwear or needed soil resistivity
        /// sets an empty name and returns false. With null inputs it returns true and keeps the
        /// previous name.
        /// </summary>
        private bool ConstructDataFilename()
        {
            bool success = true;
            if (myFibrillationInputs != null)
            {
                // 1. Construct the filename first
                string filename = string.Empty;
                if (myFibrillationInputs.CurrentPathway != null)
                {
                    filename = myFibrillationInputs.CurrentPathway.FilenameComponent + "_";
                }
                else
                {
                    success = false;
                }

                if (success)
                {
                    if (myFibrillationInputs.FootwearType != null)
                    {
                        filename = filename + myFibrillationInputs.FootwearType.FilenameComponent + "_";
                    }
                    else
                    {
                        success = false;
                    }
                }

                if (success)
                {
                    if (myFibrillationInputs.Wet)
                    {
                        filename += "W_";
                    }
                    else
                    {
                        filename += "D_";
                    }
                }

                if (success)
                {
                    // For the hand-to-hand pathway a fixed "0_" replaces the soil component, so
                    // SoilResistivity is not needed.
                    if (myFibrillationInputs.CurrentPathway.ID == Argon.Inputs.CurrentPathway.HandToHandID)
                    {
                        filename += "0_"; // default value
                    }
                    else if (myFibrillationInputs.SoilResistivity != null)
                    {
                        filename = filename + myFibrillationInputs.SoilResistivity.FilenameComponent + "_";
                    }
                    else
                    {
                        success = false;
                    }
                }

                if (success && myFibrillationInputs.SurfaceLayer != null)
                {
                    filename += myFibrillationInputs.SurfaceLayer.FilenameComponent;
                }

                if (success)
                {
                    filename += myCalculationDataVersion;
                    myDerivedFilename = filename + EncryptedDataFileSuffix;
                }
                else
                {
                    myDerivedFilename = string.Empty;
                }
            }

            return success;
        }

        /// <summary>
        /// Loading entry point: derives the filename, then loads both tables. Initialise must have
        /// run for encrypted files to be readable.
        /// </summary>
        public bool LoadFibrilationData()
        {
            bool success = false;

            if (ConstructDataFilename())
            {
                success = this.LoadFibrillationDataFromFile();
            }

            return success;
        }

        /// <summary>
        /// Sets ProbabilityFibrillation and returns false only for arguments out of range; both
        /// tables must be loaded first. A voltage of exactly 0 gives probability 0, success and
        /// clearingTimeUsed 0. A positive voltage with 0 &lt; clearingTime ≤ 10 is clamped up to
        /// the minimum voltage and minimum T0 clearing time, looked up, and capped at 1. Anything
        /// else, such as a negative voltage or a clearing time of 0 or above 10, gives probability
        /// 1 and false.
        /// </summary>
        public bool CalculateFibrillationProbability(double clearingTime, double appliedVoltage, out double clearingTimeUsed)
        {
            // 1. First check/ensure inputs are available to calculate the output.
            bool success = true;

            clearingTimeUsed = 0.0;
            if (appliedVoltage == 0)
            {
                myProbabilityFibrillation = 0.0;
            }
            else if ((appliedVoltage > 0) && (clearingTime > 0) && (clearingTime <= 10))
            {
                if (appliedVoltage < myCalculationSettings.limits.VoltageMin)
                {
                    appliedVoltage = myCalculationSettings.limits.VoltageMin;
                }

                // The lower bound comes from the T0 table, because times below 0.1 are looked up
                // there.
                if (clearingTime < myCalculationSettingsT0.limits.ClearingTimeMin)
                {
                    clearingTime = myCalculationSettingsT0.limits.ClearingTimeMin;
                }

                myProbabilityFibrillation = this.DeriveProbabilityOfFibrillation(clearingTime, appliedVoltage, out clearingTimeUsed);

                if (myProbabilityFibrillation > 1.0)
                {
                    myProbabilityFibrillation = 1.0;
                }
            }
            else
            {
                myProbabilityFibrillation = 1.0;
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Counts clearing-time columns across both tables; the main count includes both end points
        /// and the T0 count has no +1. For example, main 0–10 at 0.5 gives 21 and T0 0–0.1 at 0.05
        /// gives 2, for a total of 23. The int casts truncate each quotient.
        /// </summary>
        public int GetTotalNumClearingTimes()
        {
            int totalCT = (int)((myCalculationSettings.limits.ClearingTimeMax - myCalculationSettings.limits.ClearingTimeMin) / myCalculationSettings.limits.ClearingTimeResolution) + 1;
            int totalCT0 = (int)((myCalculationSettingsT0.limits.ClearingTimeMax - myCalculationSettingsT0.limits.ClearingTimeMin) / myCalculationSettingsT0.limits.ClearingTimeResolution);

            return totalCT + totalCT0;
        }

        /// <summary>
        /// Looks up a probability. Voltage is interpolated linearly between two adjacent rows of
        /// the main voltage grid. Clearing time is rounded to the nearest column of the main table,
        /// or of the T0 table below 0.1, and clearingTimeUsed reports that column's time.
        /// appliedVoltage must be positive for the logarithm.
        /// </summary>
        public double DeriveProbabilityOfFibrillation(double clearingTime, double appliedVoltage, out double clearingTimeUsed)
        {
            double probabilityFibrillation = 0;

            clearingTimeUsed = 0;

            // Row index comes from the log10 offset at 100 points per decade, minus 1 because row
            // i stands for 10^(VoltageMinPowerIndex + (i+1)/100). Example with
            // VoltageMinPowerIndex 1 and 50 V: (1.699 - 1) × 100 = 69.9, truncated to 69, gives
            // row 68 at 10^1.69 ≈ 48.98 V. Row 69 sits at 10^1.70 ≈ 50.12 V.
            int voltageIndex = (int)((Math.Log10(appliedVoltage) - myCalculationSettings.limits.VoltageMinPowerIndex) * 100.0) - 1;
            bool interpVoltage = true;

            // ------------------------------------------------------------------
            // Note that clearingTime and appliedVoltage are bilinearly
            // interpolated.
            double Voltage_Low = 0.0;
            double Voltage_High = 0.0;
            int Voltage_Low_Index = voltageIndex, Voltage_High_Index = voltageIndex + 1;

            // ------------------------------------------------------------------
            if (Voltage_High_Index < myFibrillationData.Results.GetLongLength(0))
            {
                Voltage_Low = Math.Pow(10, (myCalculationSettings.limits.VoltageMinPowerIndex + (Voltage_Low_Index + 1) / myCalculationSettings.limits.VoltageNumPointsPerDecade));
                Voltage_High = Math.Pow(10, (myCalculationSettings.limits.VoltageMinPowerIndex + (Voltage_High_Index + 1) / myCalculationSettings.limits.VoltageNumPointsPerDecade));
            }
            else
            {
                // Past the last pair of rows there is nothing to interpolate with, so the last
                // row's value is used directly.
                interpVoltage = false;
                voltageIndex = myFibrillationData.Results.GetLength(0) - 1;
            }

            CalculationSettings settingsToUse = myCalculationSettings;
            FibrillationProbabiltyResults resultsToUse = myFibrillationData;
            // Clearing times below 0.1 use the T0 table and its limits, while the voltage rows
            // still come from the main table's grid.
            if (clearingTime < 0.1)
            {
                settingsToUse = myCalculationSettingsT0;
                resultsToUse = myFibrillationDataT0;
            }

            // The index is truncated, then moved up when the upper grid point is closer; ties stay
            // at the lower point. With min 0.1 and resolution 0.1, 0.26 gives 1.6, truncated to 1.
            // The bounds 0.2 and 0.3 are 0.06 and 0.04 away, so the index becomes 2 and
            // clearingTimeUsed is 0.3.
            int clearIndex = (int)((clearingTime - settingsToUse.limits.ClearingTimeMin) / settingsToUse.limits.ClearingTimeResolution);
            double clearUpperLimit = settingsToUse.limits.ClearingTimeMin + ((clearIndex + 1) * settingsToUse.limits.ClearingTimeResolution);
            double clearLowerLimit = settingsToUse.limits.ClearingTimeMin + ((clearIndex + 0) * settingsToUse.limits.ClearingTimeResolution);
            if ((clearUpperLimit - clearingTime) < (clearingTime - clearLowerLimit))
            {
                clearIndex++;
            }

            // 2
            if (interpVoltage)
            {
                double tempFib_Low, tempFib_High;
                tempFib_Low = resultsToUse[voltageIndex, clearIndex];
                tempFib_High = resultsToUse[Voltage_High_Index, clearIndex];
                // Draws a straight line through the low and high grid points and evaluates it at
                // appliedVoltage. For example, values 0.1 at 48.98 V and 0.12 at 50.12 V give
                // about 0.1179 at 50 V.
                double slope = (tempFib_High - tempFib_Low) / (Voltage_High - Voltage_Low);
                probabilityFibrillation = (tempFib_High - slope * Voltage_High) + (slope * appliedVoltage);
            }
            else
            {
                probabilityFibrillation = resultsToUse[voltageIndex, clearIndex];
            }

            clearingTimeUsed = settingsToUse.limits.ClearingTimeMin +
                (clearIndex * settingsToUse.limits.ClearingTimeResolution);

            return probabilityFibrillation;
        }
        #endregion
    }

    /// <summary>
    /// Cache entry pairing a data file path with its decrypted, decompressed contents.
    /// DecryptAndUncompressDataFile creates these entries and finds them again by
    /// EncryptedDataFilename.
    /// </summary>
    public class ArgonRawFibrillationData
    {
        #region Private Variables
        string myEncryptedDataFilename;
        byte[] myRawData;
        #endregion

        public ArgonRawFibrillationData(string encryptedDataFilename, byte[] rawData)
        {
            myEncryptedDataFilename = encryptedDataFilename;
            myRawData = rawData;
        }

        #region Public Properties

        public string EncryptedDataFilename
        {
            get { return myEncryptedDataFilename; }
            set { myEncryptedDataFilename = value; }
        }

        public byte[] RawData
        {
            get { return myRawData; }
            set { myRawData = value; }
        }
        #endregion
    }
}
