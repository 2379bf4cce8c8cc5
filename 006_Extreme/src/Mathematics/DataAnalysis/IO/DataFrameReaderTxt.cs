/*
 * Splits tab- or space-delimited lines into fields for DataFrameReader. It uses the same
 * line-and-cursor protocol as the CSV reader but has no quoting. Delimiters default to tab and
 * space. When isSpaceSeparated is set, delimiters at the start of a field are skipped, so a run of
 * them acts as one separator.
 */
using Extreme.Collections;
using Extreme.DataAnalysis;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Extreme.Mathematics.DataAnalysis.IO
{
    class DataFrameReaderTxt : DataFrameReader
    {
        string line;
        int charPos;
        bool isSpaceSeparated;
        char[] delimiters;

        static char[] defaultDelimiters = new char[] { '\t', ' ' };

        #region Constructor

        public DataFrameReaderTxt(CultureInfo culture, char[] delimiters,
            bool isSpaceSeparated) : base(culture)
        {
            this.delimiters = delimiters ?? defaultDelimiters;
            this.isSpaceSeparated = isSpaceSeparated;
        }

        #endregion

        #region DataFrameReader implementation

        protected override List<string> ParseHeader()
        {
            List<string> fields = new List<string>(10);
            while (charPos < line.Length)
            {
                fields.Add(ParseField());
                if (!FieldDelimiterFound())
                    break;
            }
            return fields;
        }

        protected override string ParseField()
        {
            string s = string.Empty;

            if (charPos == line.Length)
                return s;

            int k = line.IndexOfAny(delimiters, charPos);
            // With isSpaceSeparated, "a   b" yields a and b. Without it the cursor stops at each
            // space, and the fields are a, empty, empty and b.
            while (isSpaceSeparated && k == charPos)
            {
                charPos++;  // Skip space
                k = line.IndexOfAny(delimiters, charPos);
            }

            // If no delimiter is left, the field runs to the end of the line.
            if (k < 0)
                k = line.Length;

            s = line.Substring(charPos, k - charPos);
            charPos = k;

            return s;
        }

        protected override bool ReadLine()
        {
            line = Reader.ReadLine();
            charPos = 0;
            return !String.IsNullOrEmpty(line);
        }

        protected override bool FieldDelimiterFound()
        {
            if (charPos == line.Length)
                return false;   // Field delimiter is line-break, not FieldDelimiter

            // Any of the delimiter characters is consumed as the separator; any other character
            // raises FormatException.
            if (delimiters.Contains(line[charPos++]))
                return true;

            throw new FormatException("Column delimiter expected.");
        }

        #endregion
    }
}
