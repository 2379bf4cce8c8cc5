/*
 * Builds trees of named curve groups from comma-separated definition files. It also flattens those
 * groups or combines them with .rba curves for the design-curve folders. ReadCurveGroupsFromFile
 * opens a file with TextFieldParser and hands it to ProcessStream, which walks the lines as a
 * state machine. Group marker lines create CurveGroup nodes, a marker one level deeper recurses
 * into a nested ProcessStream, and a standard-curve marker starts a block of time/voltage rows
 * that ProcessDataDefinitionLevelEntry attaches to the latest group. All these readers share one
 * parser, so a line that ends one reader's section is handed back through ref or out fields for
 * the caller to reprocess rather than read again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Microsoft.VisualBasic.FileIO;
using System.IO;
using System.Globalization;
using Argon.XmlCollections;
using Argon.CalculatorDataStructures;
using Argon.Enumerations;

namespace Argon.DesignCurves
{
    /// <summary>
    /// One node of a curve hierarchy: a marker level, a descriptor, the curves defined directly
    /// under it and its child groups.
    /// </summary>
    public class CurveGroup
    {
        #region Constant values for parsing of definitions files.

        /// <summary>
        /// Matched with Contains against a line's first field; the level number is read from the
        /// text after it up to the first ']'.
        /// </summary>
        private const string GroupLevelPreamble = "[Argon Group Level";
        /// <summary>
        /// Compared for exact equality with a line's first field; the remaining fields of that line
        /// name the curves.
        /// </summary>
        private const string DataDefinitionLevelText = "[Argon Standard Curve]";

        #endregion Constant values for parsing of definitions files.

        #region Internal Fields

        /// <summary>
        /// Level taken from the file marker; the parser treats only values above zero as group
        /// lines, and it nests one level at a time.
        /// </summary>
        private int myLevel;
        private string myDescriptor;

        /// <summary>
        /// Null until a curve block is parsed for this group or a loader assigns it; a later block
        /// under the same group replaces it.
        /// </summary>
        private List<StandardCurve> myListStandardCurves;
        /// <summary>
        /// Set from a nested ProcessStream when the next group marker is exactly one level deeper;
        /// null otherwise.
        /// </summary>
        private List<CurveGroup> myListCurveGroups;
        
        #endregion Internal Fields

        #region Public Properties

        public List<StandardCurve> ListStandardCurves
        {
            get { return myListStandardCurves; }
            set { myListStandardCurves = value; }
        }

        public List<CurveGroup> ListCurveGroups
        {
            get { return myListCurveGroups; }
            set { myListCurveGroups = value; }
        }

        public int Level
        {
            get { return myLevel; }
            set { myLevel = value; }
        }

        public string Descriptor
        {
            get { return myDescriptor; }
            set { myDescriptor = value; }
        }

        #endregion Public Properties

        #region Constructors

        /// <summary>
        /// Both lists start null, so callers must assign a list before adding to it, as the folder
        /// loaders do.
        /// </summary>
        public CurveGroup(int level, string descriptor)
        {
            myLevel = level;
            myDescriptor = descriptor;

            myListStandardCurves = null;
            myListCurveGroups = null;
        }//CurveGroup

        #endregion Constructors

        #region Static methods

        /// <summary>
        /// Collects curves from the EG0 data folder into one level-1 group: .rba curves first, then
        /// curves from each .csv definition file. Only curves attached to the top-level groups
        /// returned by the parser are copied; curves of nested child groups are not, and the
        /// hierarchy itself is dropped.
        /// </summary>
        public static CurveGroup ProcessStandardCurveFolderEG0()
        {
            CurveGroup titleCurveGroup = new CurveGroup(1, "EG0 Curves");//Level 1
            titleCurveGroup.ListStandardCurves = new List<StandardCurve>();

            //Get all the .rba files.
            string folderRBAPath = Application.StartupPath + @"\DesignCurves\DataFiles\EG0";
            // GetFiles throws if the folder does not exist, and nothing here catches it.
            DirectoryInfo folderRBADstd = new DirectoryInfo(folderRBAPath);
            foreach (FileInfo fi in folderRBADstd.GetFiles("*.rba"))
            {
                // Files for which the reader returns null are skipped.
                StandardCurve standardCurve = StandardCurve.GetStandardCurveFromRbaFile(fi);
                if (standardCurve != null)
                {
                    titleCurveGroup.ListStandardCurves.Add(standardCurve);
                }
            }//foreach

            //Find all of the .csv standard curve definition files
            List<CurveGroup> listCsvCurveGroups = new List<CurveGroup>();
            string folderCSVPath = Application.StartupPath + @"\DesignCurves\DataFiles\EG0";
            DirectoryInfo folderCSVstd = new DirectoryInfo(folderCSVPath);
            foreach (FileInfo fi in folderCSVstd.GetFiles("*.csv"))
            {
                List<CurveGroup> listCurveGroup = ReadCurveGroupsFromFile(fi.FullName);
                if ((listCurveGroup != null) && (listCurveGroup.Count > 0))
                {
                    listCsvCurveGroups.AddRange(listCurveGroup);
                }//if
            }//foreach

            //Now add all of these defined standard curves to the first curve group.
            foreach (CurveGroup curveGroup in listCsvCurveGroups)
            {
                // Groups with no curve block of their own keep a null list and contribute nothing.
                if (curveGroup.ListStandardCurves == null) continue;
                foreach (StandardCurve standardCurve in curveGroup.ListStandardCurves)
                {
                    titleCurveGroup.ListStandardCurves.Add(standardCurve);
                }
            }

            return titleCurveGroup;
        }//ProcessStandardCurveFolderEG0

        /// <summary>
        /// Same gathering as the EG0 loader but from a caller-given folder. Each curve from a .csv
        /// file also records that file's name through DataFilename; .rba curves are not stamped
        /// here.
        /// </summary>
        public static CurveGroup ProcessImportedCurveFolder(string fileFolder)
        {
            CurveGroup titleCurveGroup = new CurveGroup(1, "Imported Curves");//Level 1
            titleCurveGroup.ListStandardCurves = new List<StandardCurve>();

            //Get all the .rba files.
            string folderRBAPath = fileFolder;
            DirectoryInfo folderRBADstd = new DirectoryInfo(folderRBAPath);
            foreach (FileInfo fi in folderRBADstd.GetFiles("*.rba"))
            {
                StandardCurve standardCurve = StandardCurve.GetStandardCurveFromRbaFile(fi);
                if (standardCurve != null)
                {
                    titleCurveGroup.ListStandardCurves.Add(standardCurve);
                }
            }//foreach

            //Find all of the .csv standard curve definition files
            List<CurveGroup> listCsvCurveGroups = new List<CurveGroup>();
            string folderCSVPath = fileFolder;
            DirectoryInfo folderCSVstd = new DirectoryInfo(folderCSVPath);
            foreach (FileInfo fi in folderCSVstd.GetFiles("*.csv"))
            {
                List<CurveGroup> listCurveGroup = ReadCurveGroupsFromFile(fi.FullName);
                // ReadCurveGroupsFromFile returns null only for an empty path, and FullName is not
                // empty, so this loop can run before the null check below.
                foreach( CurveGroup cg in listCurveGroup )
                {
                    if (cg.ListStandardCurves == null) continue;
                    foreach( StandardCurve sc in cg.ListStandardCurves)
                    {
                        // Only the file name is stored, not its folder.
                        sc.DataFilename = fi.Name;
                    }//foreach
                }//foreach
                if ((listCurveGroup != null) && (listCurveGroup.Count > 0))
                {
                    listCsvCurveGroups.AddRange(listCurveGroup);
                }//if
            }//foreach

            //Now add all of these defined standard curves to the first curve group.
            foreach (CurveGroup curveGroup in listCsvCurveGroups)
            {
                if (curveGroup.ListStandardCurves == null) continue;
                foreach (StandardCurve standardCurve in curveGroup.ListStandardCurves)
                {
                    titleCurveGroup.ListStandardCurves.Add(standardCurve);
                }
            }

            return titleCurveGroup;
        }//ProcessImportedCurveFolder

        /// <summary>
        /// Unlike the EG0 loader, this keeps the parsed hierarchy: the top-level groups of every
        /// .csv file in the Other folder are appended file by file, and .rba files are ignored.
        /// </summary>
        public static List<CurveGroup> ProcessStandardCurveFolderOther()
        {
            List<CurveGroup> listCsvCurveGroups = new List<CurveGroup>();

            //Find all of the .csv standard curve definition files
            string folderCSVPath = Application.StartupPath + @"\DesignCurves\DataFiles\Other";
            DirectoryInfo folderCSVstd = new DirectoryInfo(folderCSVPath);
            foreach (FileInfo fi in folderCSVstd.GetFiles("*.csv"))
            {
                List<CurveGroup> listCurveGroup = ReadCurveGroupsFromFile(fi.FullName);
                if ((listCurveGroup != null) && (listCurveGroup.Count > 0))
                {
                    listCsvCurveGroups.AddRange(listCurveGroup);
                }//if
            }//foreach

            return listCsvCurveGroups;
        }//ProcessStandardCurveFolderOther

        /// <summary>
        /// Returns null for a null or empty path, otherwise the file's top-level groups, possibly
        /// none. ProcessStream starts with null fields so that it reads the first line itself; the
        /// line it hands back is discarded here.
        /// </summary>
        public static List<CurveGroup> ReadCurveGroupsFromFile(string filePath)
        {
            List<CurveGroup> listCurveGroups = null;
            if (!string.IsNullOrEmpty(filePath))
            {
                using (TextFieldParser textFieldParser = new TextFieldParser(filePath))
                {
                    textFieldParser.Delimiters = new string[] { ",", };
                    string[] fields;
                    listCurveGroups = ProcessStream(null, textFieldParser, out fields);
                }//using
            }//if
            return listCurveGroups;
        }//ReadCurveGroupsFromFile

        /// <summary>
        /// Reads one level of the hierarchy and returns its groups in file order. A non-null fields
        /// is the group line that caused a recursive call and is processed before anything is read.
        /// Reading stops at end of data, when a curve block fails, or at a marker shallower than
        /// the last group; that marker goes back in lastReadFields. Example: after groups at levels
        /// 1 and 2, a level-1 marker stops the inner call, and the outer call reuses it to create a
        /// level-1 sibling.
        /// </summary>
        private static List<CurveGroup> ProcessStream(string[] fields, TextFieldParser textFieldParser, out string[] lastReadFields)
        {
            List<CurveGroup> returnListCurveGroup = new List<CurveGroup>();
            CurveGroup prevCurveGroup = null;
            bool grabNextLine = false;
            lastReadFields = null;
            while( !textFieldParser.EndOfData )
            {
                // Reuse the held line when a callee has already read it; otherwise read the next
                // one.
                if (grabNextLine || (fields == null))
                {
                    fields = textFieldParser.ReadFields();
                }//if
                grabNextLine = true;
                int groupLevel = -1;
                // Lines that are neither a group marker nor a curve marker fall through both
                // branches and are skipped.
                if (LineIsGroupLevel(fields, ref groupLevel))
                {
                    if( prevCurveGroup != null )
                    {
                        // The first group in a call fixes its level, so a shallower marker belongs
                        // to an enclosing call.
                        if( groupLevel < prevCurveGroup.Level )
                        {
                            //Exit the stream reading. This area has already been read recursively.
                            lastReadFields = fields;
                            break;
                        }//if
                    }//if
                    bool breakFromProcessing;
                    // A null result means the line was taken by a nested call or had no name
                    // field; prevCurveGroup then stays unchanged.
                    CurveGroup curveGroup = ProcessGroupLevelEntry(ref fields, textFieldParser, groupLevel, prevCurveGroup, out breakFromProcessing);
                    // fields now holds the marker the nested call stopped on, so the next pass
                    // processes it without reading.
                    if (breakFromProcessing)
                    {
                        grabNextLine = false;
                    }
                    if (curveGroup != null)
                    {
                        prevCurveGroup = curveGroup;
                        returnListCurveGroup.Add(curveGroup);
                    }//if
                }
                else if( LineIsDataDefinitionLevel(fields))
                {
                    // On success fields holds the line that ended the block. On failure, or with
                    // no group yet to own the block, reading of the whole file stops and the
                    // groups found so far are returned.
                    if (ProcessDataDefinitionLevelEntry(ref fields, textFieldParser, prevCurveGroup))
                    {
                        //The child datapoints consume the next line.
                        grabNextLine = false;
                    }
                    else
                    {
                        break;
                    }
                }
            }//while
            return returnListCurveGroup;
        }//ProcessStream

        /// <summary>
        /// Turns a group marker into a new CurveGroup or hands it to a nested ProcessStream. A
        /// marker exactly one level below prevCurveGroup starts a recursive read whose result
        /// replaces that group's child list. If that read stopped on a shallower marker, fields is
        /// swapped for it and breakFromProcessing tells the caller to reuse it. Any other level,
        /// including a jump of two or more, creates a group in the current list. Example: after a
        /// level-1 group, a level 2 marker recurses, while a level 1 or 3 marker creates a sibling.
        /// </summary>
        private static CurveGroup ProcessGroupLevelEntry(ref string[] fields, TextFieldParser textFieldParser, int groupLevel, CurveGroup prevCurveGroup, out bool breakFromProcessing)
        {
            CurveGroup curveGroup = null;
            breakFromProcessing = false;
            if (textFieldParser != null)
            {
                // A marker without a second field yields no group, and the line is skipped.
                if (fields.Length > 1)
                {
                    if (prevCurveGroup != null)
                    {
                        //Check if we are at an iteration of the level.
                        if (groupLevel == prevCurveGroup.Level + 1)
                        {
                            string[] lastReadFields;
                            prevCurveGroup.ListCurveGroups = ProcessStream(fields, textFieldParser, out lastReadFields);
                            if (lastReadFields != null)
                            {
                                breakFromProcessing = true;
                                fields = lastReadFields;
                            }//if
                        }//if
                        //We have recursed deeper. We need to return any entry to the calling reading state.
                        else if (groupLevel < prevCurveGroup.Level)
                        {
                            breakFromProcessing = true;
                        }
                        //We are at the same level.
                        else
                        {
                            // The descriptor is the bracketed text of the second field, or null if
                            // that field has no brackets.
                            curveGroup = new CurveGroup(groupLevel, GetFieldName(fields[1]));
                        }//else
                    }
                    else
                    {
                        curveGroup = new CurveGroup(groupLevel, GetFieldName(fields[1]));
                    }//else
                }//if
            }//if
            return curveGroup;
        }//ProcessGroupLevelEntry

        /// <summary>
        /// Reads a curve marker line and the rows below it into new StandardCurve objects for
        /// parent. Curve names come from the marker's fields after the first, up to the first field
        /// without a bracketed name. Each later row holds a time in field 0 and one voltage per
        /// curve, parsed with the invariant culture. The block ends at the next group or curve
        /// marker, which is left in fields, or at end of data. A row with too few fields or an
        /// unparsable number fails the whole block and leaves parent unchanged.
        /// </summary>
        private static bool ProcessDataDefinitionLevelEntry(ref string[] fields, TextFieldParser textFieldParser, CurveGroup parent)
        {
            bool success = false;
            List<StandardCurve> listStandardCurves = null;

            // Without a parent the block cannot be stored, so the method returns false without
            // reading further.
            if( parent != null )
            {
                success = true;
                listStandardCurves = new List<StandardCurve>();
                //Add all the standard curve entries.
                for (int i = 1; i < fields.Length; i++)
                {
                    // Example: a marker line ending [c1],[c2],,x yields curves c1 and c2 and stops
                    // at the empty field.
                    string curveName = GetFieldName(fields[i]);
                    if (string.IsNullOrEmpty(curveName))
                    {
                        break;
                    }
                    else
                    {
                        StandardCurve standardCurve = new StandardCurve(curveName);
                        listStandardCurves.Add(standardCurve);
                    }
                }//for

                bool breakLoop = false;
                while (!textFieldParser.EndOfData && !breakLoop)
                {
                    fields = textFieldParser.ReadFields();
                    // An empty field array is skipped, and the next line is read.
                    if (fields.Length != 0)
                    {
                        int groupLevel = -1;
                        if (LineIsGroupLevel(fields, ref groupLevel))
                        {
                            breakLoop = true;
                        }
                        else if (LineIsDataDefinitionLevel(fields))
                        {
                            breakLoop = true;
                        }

                        if (!breakLoop)
                        {
                            //Add time voltage pairs.
                            if (fields.Length >= (listStandardCurves.Count + 1))
                            {
                                double timeValue = 0.0;
                                if (double.TryParse(fields[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out timeValue))
                                {
                                    for (int j = 1; j < (listStandardCurves.Count + 1); j++)
                                    {
                                        double voltageValue = 0.0;
                                        if (double.TryParse(fields[j], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out voltageValue))
                                        {
                                            // Pairs added before a later failure stay in these
                                            // curves, but the list is not handed to parent.
                                            listStandardCurves[j - 1].AddNewTimeVoltagePair(timeValue, voltageValue);
                                        }
                                        else
                                        {
                                            //Failed to parse the voltage value.
                                            success = false;
                                            break;
                                        }
                                    }//for
                                    if (success)
                                    {
                                        //continue. The inner for loop ran fully.
                                        continue;
                                    }
                                    else
                                    {
                                        //break out of the while collection loop.
                                        break;
                                    }
                                }
                                else
                                {
                                    //Failed to parse the time value.
                                    success = false;
                                    break;
                                }
                            }
                            else
                            {
                                //Not enough fields. Break.
                                success = false;
                                break;
                            }
                        }
                        else
                        {
                            // A marker line was read; it stays in fields for ProcessStream to
                            // handle.
                            break;
                        }
                    }
                }//while
            }//if

            // Replaces, rather than appends to, any curves from an earlier block under the same
            // parent.
            if (success)
            {
                parent.ListStandardCurves = listStandardCurves;
            }
            return success;
        }//ProcessDataDefinitionLevelEntry

        /// <summary>
        /// Returns the trimmed text between the first '[' and the first ']', or null if the field
        /// is null or empty or lacks them in that order. Example: " [ Curve A ] " gives "Curve A",
        /// and "]x[" gives null.
        /// </summary>
        private static string GetFieldName(string field)
        {
            string returnString = null;

            if (!string.IsNullOrEmpty(field))
            {
                int indexStart = field.IndexOf('[');
                int indexEnd = field.IndexOf(']');
                if ((indexStart >= 0) && (indexEnd > 0) && (indexEnd > indexStart))
                {
                    returnString = field.Substring(indexStart + 1, indexEnd - indexStart - 1);
                    returnString = returnString.Trim();
                }
            }//if

            return returnString;
        }//GetFieldName

        /// <summary>
        /// Returns -1 when the preamble is absent and 0 when the number does not parse, since
        /// TryParse sets its output to 0 on failure. The preamble must begin the text, because the
        /// number is cut from just past the preamble's length, not from where Contains found it.
        /// Example: in "[Argon Group Level 3]" the first ']' is at index 20 and the preamble is 18
        /// characters, so " 3" is trimmed and parsed to 3.
        /// </summary>
        private static int GetLevelFromGroupLevelText(string groupLevelText)
        {
            int level = -1;
            if( !string.IsNullOrEmpty(groupLevelText) && groupLevelText.Contains(GroupLevelPreamble))
            {
                int indexEnd = groupLevelText.IndexOf(']');
                if (indexEnd > 0 && indexEnd < groupLevelText.Length)
                {
                    //Example: [Argon Group Level 3]
                    int.TryParse(groupLevelText.Substring(GroupLevelPreamble.Length, indexEnd - GroupLevelPreamble.Length).Trim(), out level);
                }//if
            }//if

            return level;
        }//GetLevelFromGroupLevelText

        /// <summary>
        /// Writes the parsed level to level whenever fields has a first field, even when the result
        /// is false; only levels above zero count as group lines.
        /// </summary>
        private static bool LineIsGroupLevel(string[] fields, ref int level)
        {
            bool returnBool = false;
            if ((fields != null) && (fields.Length != 0))
            {
                level = GetLevelFromGroupLevelText(fields[0]);
                if (level > 0)
                {
                    returnBool = true;
                }//if
            }//if
            return returnBool;
        }//LineIsGroupLevel

        /// <summary>
        /// Matches only when the first field equals the marker exactly, with the same case and
        /// spacing.
        /// </summary>
        private static bool LineIsDataDefinitionLevel(string[] fields)
        {
            bool returnBool = false;
            if ((fields != null) && (fields.Length != 0))
            {
                if (fields[0] == DataDefinitionLevelText)
                {
                    returnBool = true;
                }//if
            }//if

            return returnBool;
        }//LineIsDataDefinitionLevel

        #endregion Static methods
    }//CurveGroup
}//Argon.DesignCurves
