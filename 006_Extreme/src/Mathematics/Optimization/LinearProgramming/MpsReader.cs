/*
 * Reads a linear program from MPS text one line at a time. A line whose first character is not a
 * space switches the current section. Each data line is then handed, by section, to LinearProgram
 * calls that set the objective row and add constraints, coefficients, right-hand sides, bounds and
 * ranges. Fields are cut from fixed zero-based character positions by the GetField helpers rather
 * than split on whitespace. A missing or unparsable numeric field comes back as NaN. Reading ends
 * at ENDATA or at the end of the stream. BOUNDS and RANGES lines look up variables and constraints
 * by name in the program being built.
 */
#region Using directives

using System;
using System.IO;
using System.Globalization;

#endregion

namespace Extreme.Mathematics.Optimization.LinearProgramming
{
    /// <summary>
    /// Implements a reader for MPS-formatted files.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This class is a simple reader for files in the standard MPS
    /// format (i.e. the format is in accordance with the IBM MPSX
    /// implementation of the format). The reader does not support
    /// integer directives or bound types LI, UI, BV and SC.
    /// </para>
    /// </remarks>
    public static class MpsReader
    {
        /// <summary>
        /// Reads a linear program from a file in MPS format.
        /// </summary>
        /// <param name="path">The path to the MPS file.</param>
        /// <returns>The linear program described by the MPS file.</returns>
        public static LinearProgram Read(string path)
        {
            if (path == null) ThrowException.ArgumentNull("path");

            LinearProgram program = null;
            // The using block closes the file whether parsing returns normally or throws a
            // FormatException or NotSupportedException.
            using (StreamReader reader = new StreamReader(path))
            {
                program = Read(reader);
            }

            return program;
        }

        /// <summary>
        /// Reads a linear program from an MPS file stream.
        /// </summary>
        /// <param name="reader">The stream reader for the MPS file.</param>
        /// <returns>The linear program described by the MPS file.</returns>
        public static LinearProgram Read(StreamReader reader)
        {
            if (reader == null) ThrowException.ArgumentNull("reader");

            // The section stays Unknown until the first header. A data line seen before any header
            // matches no case of the switch below and is silently ignored.
            MpsSection section = MpsSection.Unknown;
            LinearProgram program = new LinearProgram();

            int lineNumber = 0;
            // The loop ends at end of stream or at ENDATA. A file without ENDATA still yields
            // whatever was read.
            while (!reader.EndOfStream)
            {
                string line = reader.ReadLine();
                lineNumber++;

                // Skip comments
                if (line.Length == 0 || line[0] == '*')
                {
                    // Empty lines are skipped as well, which also keeps the line[0] tests below
                    // from indexing an empty string.
                    continue;
                }

                // New section indicated by contents in column one
                if (line[0] != ' ')
                {
                    // Keywords are matched as prefixes, so trailing text after a keyword is
                    // accepted. Any other character in column one, including a tab, makes the line
                    // a header, and an unrecognized one throws below.
                    if (line.StartsWith("NAME"))
                    {
                        section = MpsSection.Name;
                        // For "NAME  TESTLP", the text from index 6 on is "TESTLP". A bare "NAME"
                        // line leaves the program name unset.
                        if (line.Length > 6) program.Name = line.Substring(6).Trim();
                    }
                    else if (line.StartsWith("ROWS"))
                    {
                        section = MpsSection.Rows;
                    }
                    else if (line.StartsWith("COLUMNS"))
                    {
                        section = MpsSection.Columns;
                    }
                    else if (line.StartsWith("RHS"))
                    {
                        section = MpsSection.Rhs;
                    }
                    else if (line.StartsWith("BOUNDS"))
                    {
                        section = MpsSection.Bounds;
                    }
                    else if (line.StartsWith("RANGES"))
                    {
                        section = MpsSection.Ranges;
                    }
                    else if (line.StartsWith("ENDATA"))
                    {
                        // Lines after ENDATA are never read, even if the stream continues.
                        break;
                    }
                    else
                    {
                        throw new FormatException(Resources.GetString("lpMpsBadLine"));
                    }

                    // Header lines carry no data of their own, apart from the NAME text.
                    continue;
                }


                // We have a data line, so treat depending on section
                switch (section)
                {
                    case MpsSection.Name:
                        // NAME takes no data lines, so any indented line before the next header is
                        // rejected.
                        throw new FormatException("Extra line under NAME line in MPS file.");

                    case MpsSection.Rows:
                        // Field 1 holds the row type and field 2 the row name. N names the
                        // objective row. L, E and G add a constraint whose right-hand side starts
                        // at 0.0; an RHS line can later supply a value by row name.
                        string fieldValue = GetField1(line);
                        string rowName = GetField2Name(line);
                        switch (fieldValue)
                        {
                            case "N":
                                program.SetObjectiveRowName(rowName);
                                break;

                            case "L":
                                program.AddConstraint(rowName,
                                    LinearProgramConstraintType.LessThanOrEqualConstraint,
                                    0.0);
                                break;

                            case "E":
                                program.AddConstraint(rowName,
                                    LinearProgramConstraintType.EqualConstraint,
                                    0.0);
                                break;

                            case "G":
                                program.AddConstraint(rowName,
                                    LinearProgramConstraintType.GreaterThanOrEqualConstraint,
                                    0.0);
                                break;

                            default:
                                // The message is formatted with the line number and the
                                // unrecognized type text.
                                throw new FormatException(
                                    String.Format(System.Globalization.CultureInfo.CurrentCulture,
                                        Resources.GetString("lpMpsBadRowIndicator"),
                                        lineNumber, fieldValue));
                        }

                        break;

                    case MpsSection.Columns:
                        // Field 2 is the column name, fields 3 and 4 give the first row and
                        // coefficient, and fields 5 and 6 an optional second pair.
                        string columnName = GetField2Name(line);
                        string rowName1 = GetField3Name(line);
                        double value1 = GetField4Value(line);
                        program.AddCoefficient(columnName, rowName1, value1);
                        // A null name arises only for lines of 39 characters or fewer. A longer
                        // line with blanks in field 5 yields an empty name, so its second pair is
                        // still passed on.
                        string rowName2 = GetField5Name(line);
                        double value2 = GetField6Value(line);

                        // Row name and value two are optional
                        if (rowName2 == null) break;

                        program.AddCoefficient(columnName, rowName2, value2);

                        break;

                    case MpsSection.Rhs:
                        // Field 2, the RHS vector name, is not read, so values from every RHS
                        // vector are applied to their rows. A missing row name or a NaN value is
                        // rejected.
                        rowName1 = GetField3Name(line);
                        value1 = GetField4Value(line);
                        if (rowName1 == null || Double.IsNaN(value1))
                        {
                            throw FormatException("lpMpsBadRightHandSide", lineNumber);
                        }

                        program.SetRightHandSide(rowName1, value1);

                        rowName2 = GetField5Name(line);
                        value2 = GetField6Value(line);
                        
                        // Row name and value two are optional
                        if (rowName2 == null) break;
                        if (Double.IsNaN(value2))
                        {
                            throw FormatException("lpMpsBadRightHandSide", lineNumber);
                        }

                        program.SetRightHandSide(rowName2, value2);
                        
                        break;

                    case MpsSection.Bounds:
                        // Field 2, the bound set name, is not read. Field 3 names the variable and
                        // field 4 gives the bound value.
                        string columnName3 = GetField3Name(line);
                        double value3 = GetField4Value(line);
                        LinearProgramVariable variable = program.Variables[columnName3];
                        string fieldValue3 = GetField1(line);
                        // UP sets only the upper bound and LO only the lower. FX sets both to the
                        // value, and PL leaves both unchanged. FR makes the variable free in both
                        // directions, and MI sets the lower bound to -∞ and the upper to 0. BV, UI
                        // and LI throw NotSupportedException, and any other type throws
                        // FormatException.
                        if (fieldValue3 == "UP")
                        {
                            variable.UpperBound = value3;
                        }
                        else if (fieldValue3 == "LO")
                        {
                            variable.LowerBound = value3;
                        }
                        else if (fieldValue3 == "FX")
                        {
                            variable.LowerBound = value3;
                            variable.UpperBound = value3;
                        }
                        else if (fieldValue3 == "PL")
                        {
                        }
                        else if (fieldValue3 == "BV")
                        {
                            throw new NotSupportedException(
                                Resources.GetString("lpNoIP"));
                        }
                        else if (fieldValue3 == "UI")
                        {
                            throw new NotSupportedException(
                                Resources.GetString("lpNoIP"));
                        }
                        else if (fieldValue3 == "LI")
                        {
                            throw new NotSupportedException(
                                Resources.GetString("lpNoIP"));
                        }
                        else if (fieldValue3 == "FR")
                        {
                            variable.LowerBound = Double.NegativeInfinity;
                            variable.UpperBound = Double.PositiveInfinity;
                        }
                        else if (fieldValue3 == "MI")
                        {
                            variable.LowerBound = Double.NegativeInfinity;
                            variable.UpperBound = 0.0;
                        }
                        else
                        {
                            throw new FormatException(
                                String.Format(Resources.GetString("lpMpsBadBoundIndicator"),
                                lineNumber, fieldValue3));
                        }

                        break;

                    case MpsSection.Ranges:
                        // Field 3 names the constraint whose range is set through SetRange. The
                        // second pair in fields 5 and 6 is optional, as in RHS.
                        rowName1 = GetField3Name(line);
                        value1 = GetField4Value(line);
                        if (rowName1 == null || Double.IsNaN(value1))
                        {
                            throw FormatException("lpMpsBadRange", lineNumber);
                        }

                        program.Constraints[rowName1].SetRange(value1);

                        rowName2 = GetField5Name(line);
                        value2 = GetField6Value(line);

                        // Row name and value two are optional
                        if (rowName2 == null) break;
                        if (Double.IsNaN(value2))
                        {
                            throw FormatException("lpMpsBadRange", lineNumber);
                        }

                        program.Constraints[rowName2].SetRange(value2);

                        break;
                }
            }

            return program;
        }

        /// <summary>
        /// Builds, but does not throw, the exception. The resource text identified by id is
        /// formatted with the line number as its single argument.
        /// </summary>
        private static FormatException FormatException(string id, int lineNumber)
        {
            return new FormatException(String.Format(
                CultureInfo.CurrentCulture, Resources.GetString(id), lineNumber));
        }

        /// <summary>
        /// Returns the index of the first character at or after startIndex that is neither a space
        /// nor a tab, or -1 if there is none.
        /// </summary>
        private static int SkipWhitespace(string input, int startIndex)
        {
            for (int i = startIndex; i < input.Length; i++)
            {
                if (input[i] != ' ' && input[i] != '\t')
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Takes zero-based indexes 1 and 2. For a 3-character line it reads only index 1, since
        /// the length is Math.Min(3, 4) - 2 = 1.
        /// </summary>
        private static string GetField1(string line)
        {
            if (line.Length <= 2) return null;
            
            return line.Substring(1, Math.Min(line.Length, 4) - 2).Trim();
        }

        /// <summary>
        /// Zero-based indexes 4 to 11, trimmed; shorter lines give only what is present.
        /// </summary>
        private static string GetField2Name(string line)
        {
            if (line.Length <= 4) return null;

            return line.Substring(4, Math.Min(line.Length, 12) - 4).Trim();
        }

        /// <summary>
        /// Zero-based indexes 14 to 21, trimmed. A line of 14 characters or fewer gives null.
        /// </summary>
        private static string GetField3Name(string line)
        {
            if (line.Length <= 14) return null;

            return line.Substring(14, Math.Min(line.Length, 22) - 14).Trim();
        }

        /// <summary>
        /// Zero-based indexes 24 to 35. Thousands separators and exponent notation are accepted.
        /// </summary>
        private static double GetField4Value(string line)
        {
            if (line.Length <= 24) return Double.NaN;
            
            double result;
            // Parsing uses the invariant culture; unparsable or missing text becomes NaN, which
            // callers treat as absent or invalid.
            if (Double.TryParse(line.Substring(24, Math.Min(line.Length, 36) - 24),
                NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result))
            {
                return result;
            }

            return Double.NaN;
        }

        /// <summary>
        /// Zero-based indexes 39 to 46, trimmed.
        /// </summary>
        private static string GetField5Name(string line)
        {
            if (line.Length <= 39) return null;
            return line.Substring(39, Math.Min(line.Length, 47) - 39).Trim();
        }

        /// <summary>
        /// Zero-based indexes 49 to 60, parsed the same way as field 4. Missing or unparsable text
        /// gives NaN.
        /// </summary>
        private static double GetField6Value(string line)
        {
            if (line.Length <= 49) return Double.NaN;

            double result;
            if (Double.TryParse(line.Substring(49, Math.Min(line.Length, 61) - 49),
                NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result))
            {
                return result;
            }

            return Double.NaN;
        }

        /// <summary>
        /// Unknown is only the state before the first header. ENDATA needs no member because it
        /// ends the loop.
        /// </summary>
        private enum MpsSection
        {
            Unknown,
            Name,
            Rows,
            Columns,
            Rhs,
            Bounds,
            Ranges
        }
    }
}
