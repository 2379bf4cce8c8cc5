/*
 * Splits comma-style lines into fields for DataFrameReader. All methods share the current line and
 * a cursor, charPos. ParseField reads one field starting at the cursor and leaves the cursor on
 * the following delimiter or at line end, and FieldDelimiterFound then consumes that delimiter. A
 * field that starts with a double quote may contain delimiters, doubled quotes and line breaks,
 * and it pulls more lines from the reader as needed. With one delimiter the search uses IndexOf on
 * a char; with several it uses IndexOfAny.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Extreme.Mathematics.DataAnalysis.IO
{
    class DataFrameReaderCsv : DataFrameReader
    {
        string line;
        int charPos;
        char[] delimiters;
        bool isSingleDelimiter;
        char delimiter;

        #region Constructor

        public DataFrameReaderCsv(CultureInfo culture, char[] delimiters = null) : base(culture)
        {
            // The list separator is only used when no delimiters are passed. A separator longer
            // than one character cannot serve as a char delimiter, hence the
            // NotSupportedException.
            string listSeparator = Culture.TextInfo.ListSeparator;
            if (delimiters == null)
            {
                if (listSeparator.Length == 1)
                    delimiters = new char[] { listSeparator[0] };
                else
                    throw new NotSupportedException();
            }
            this.delimiters = delimiters;
            // The single-delimiter path uses only the first entry, and an empty array fails here.
            this.isSingleDelimiter = delimiters.Length == 1;
            this.delimiter = delimiters[0];
        }

        #endregion

        #region DataFrameReader implementation

        protected override List<string> ParseHeader()
        {
            List<string> fields = new List<string>(10);
            // A trailing delimiter adds no empty field. For a,b, the cursor reaches line end after
            // consuming the second comma, and the loop stops with two fields.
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
            if (!isSingleDelimiter)
                return ParseFieldMultipleDelimiters();

            string s = string.Empty;

            // At line end an empty field is returned, which covers data lines that end with a
            // delimiter before all k fields are read.
            if (charPos == line.Length)
                return s;

            // A quote opens a quoted field only when it is the field's first character; quotes
            // elsewhere are kept as ordinary text.
            if (line[charPos] == '"')
            {
                charPos++;
                while (true)
                {
                    int k = line.IndexOf('"', charPos);
                    if (k < 0)
                    {
                        // The quoted field continues on the next line
                        s = string.Concat(s, line.Substring(charPos), Environment.NewLine);
                        // The rest of the line and a newline are added, and the next raw line is
                        // read straight from Reader. An empty line inside quotes is therefore
                        // kept, rather than ending the input as ReadLine would.
                        line = Reader.ReadLine();
                        if (line == null)
                            throw new FormatException("Unexpected end of file in quoted field.");
                        charPos = 0;
                    }
                    else if (k + 1 < line.Length && line[k + 1] == '"')
                    {
                        // Escaped quote
                        s += line.Substring(charPos, k - charPos + 1);
                        // Tracing "a""b",c: the quote at index 2 is followed by another, so a" is
                        // taken and the cursor jumps to 4. The quote at 5 then closes the field as
                        // a"b, leaving the cursor on the comma at 6.
                        charPos = k + 2;
                    }
                    else
                    {
                        s += line.Substring(charPos, k - charPos);
                        // The cursor stops right after the closing quote, so any text before the
                        // next delimiter makes FieldDelimiterFound throw, as in "ab"x,c.
                        charPos = k + 1;
                        break;
                    }
                }
            }
            else
            {
                int k = line.IndexOf(delimiter, charPos);
                if (k < 0)
                {
                    s = line.Substring(charPos);
                    charPos = line.Length;
                }
                else
                {
                    s = line.Substring(charPos, k - charPos);
                    // The cursor is left on the delimiter for FieldDelimiterFound to consume.
                    charPos = k;
                }
            }

            return s;
        }

        private string ParseFieldMultipleDelimiters()
        {
            string s = string.Empty;

            if (charPos == line.Length)
                return s;

            if (line[charPos] == '"')
            {
                charPos++;
                while (true)
                {
                    int k = line.IndexOf('"', charPos);
                    if (k < 0)
                    {
                        // The quoted field continues on the next line
                        s = string.Concat(s, line.Substring(charPos), Environment.NewLine);
                        line = Reader.ReadLine();
                        if (line == null)
                            throw new FormatException("Unexpected end of file in quoted field.");
                        charPos = 0;
                    }
                    else if (k + 1 < line.Length && line[k + 1] == '"')
                    {
                        // Escaped quote
                        s += line.Substring(charPos, k - charPos + 1);
                        charPos = k + 2;
                    }
                    else
                    {
                        s += line.Substring(charPos, k - charPos);
                        charPos = k + 1;
                        break;
                    }
                }
            }
            else
            {
                // Works like the single-delimiter path, except that the field ends at the first
                // character from the delimiter set.
                int k = line.IndexOfAny(delimiters, charPos);
                if (k < 0)
                {
                    s = line.Substring(charPos);
                    charPos = line.Length;
                }
                else
                {
                    s = line.Substring(charPos, k - charPos);
                    charPos = k;
                }
            }

            return s;
        }

        protected override bool ReadLine()
        {
            line = Reader.ReadLine();
            charPos = 0;
            // End of input and an empty line both return false, so an empty line ends the data
            // just as the end of the stream does.
            return !String.IsNullOrEmpty(line);
        }

        protected override bool FieldDelimiterFound()
        {
            if (charPos == line.Length)
                return false;   // Field delimiter is line-break, not FieldDelimiter

            // The character is consumed even when it turns out not to be a delimiter, just before
            // the exception.
            char c = line[charPos++];
            if (isSingleDelimiter && c == delimiter)
                return true;
            if (delimiters.Contains(c))
                return true;

            string message;
            if (isSingleDelimiter)
            {
                message = string.Format("'{0}' expected.", delimiter);
            }
            else
            {
                // With delimiters ';' and '|', the message reads: One of ';', '|' expected.
                message = "One of ";
                string separator = string.Empty;
                foreach (char d in delimiters)
                {
                    message = message + separator + string.Format("'{0}'", d);
                    separator = ", ";
                }
                message += " expected.";
            }
            throw new FormatException(message);
        }

        #endregion
    }
}
