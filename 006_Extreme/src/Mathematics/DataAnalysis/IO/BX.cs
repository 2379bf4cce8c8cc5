/*
 * Writes a data frame as delimited text: an optional header row of row-key labels and column keys,
 * then one line per row with its row-key cells followed by one cell per column. Formatting for
 * each column is worked out once, as a ColumnSpecification, before any row is written. Every cell
 * goes through WriteCell, so delimiters, quotes and line breaks inside a value stay within one
 * field.
 */
using Extreme.DataAnalysis;
using Extreme.Mathematics;
using System;
using System.Globalization;
using System.IO;

namespace Extreme.Mathematics.DataAnalysis.IO
{
    internal static class BX
    {
        private const string defaultKeyLabel = "key";
        /// <summary>
        /// Characters that force quoting whatever field delimiter is chosen.
        /// </summary>
        private static char[] csvNeedsQuote = new char[] { ',', '\r', '\n', '"' };

        /// <summary>
        /// Quotes a value containing a comma, quote or line break and doubles its quotes, as CSV
        /// expects; a value containing a different fieldDelimiter is quoted too.
        /// </summary>
        private static void WriteCell(this StreamWriter writer, string value, string fieldDelimiter)
        {
            // For example, say "hi" is written as "say ""hi""" and a,b as "a,b"; a value with none
            // of these characters is written unchanged.
            if (value.IndexOfAny(csvNeedsQuote) >= 0 || (!string.IsNullOrEmpty(fieldDelimiter) && value.Contains(fieldDelimiter)))
            {
                writer.Write('\"');
                writer.Write(value.Replace("\"", "\"\""));
                writer.Write('\"');
            }
            else
                writer.Write(value);
        }

        /// <summary>
        /// Formatting settings for one column, computed once so the per-cell loop does not inspect
        /// the element type again.
        /// </summary>
        private struct ColumnSpecification
        {
            public string MissingValueLabel;
            public bool IsFormattable;
            public string FormatString;

            ColumnSpecification(string missingValueLabel, bool isFormattable, string formatString)
            {
                MissingValueLabel = missingValueLabel;
                IsFormattable = isFormattable;
                FormatString = formatString;
            }

            /// <summary>
            /// Floating-point columns use round-trip "R" formatting so reading back gives the same
            /// value; other numeric types use "G".
            /// </summary>
            public static ColumnSpecification Create(IVector v)
            {
                string mvl = DataFrame.DefaultMissingValueLabel;
                // Only IFormattable element types get the format string and culture applied; other
                // values fall back to plain ToString in WriteCsv.
                bool isf = typeof(IFormattable).IsAssignableFrom(v.ElementType);
                string fs = string.Empty;

                if (TypeUtility.IsExtremeFloatingPoint(v.ElementType))
                    fs = "R";
                else if (TypeUtility.IsExtremeNumericType(v.ElementType))
                    fs = "G";
                // Types that are neither floating-point nor numeric, such as dates or strings,
                // keep the format string the vector itself carries.
                if (string.IsNullOrEmpty(fs))
                    fs = v.FormatString;

                return new ColumnSpecification(mvl, isf, fs);
            }
        }

        // DataFrame WriteCsv(...)
        static public void WriteCsv<A, T1>(DataFrame<A, T1> thisObject, StreamWriter writer,
            bool hasHeader = true, bool isKeyedFrame = true,
            string[] rowKeyLabels = null, string fieldDelimiter = ",", CultureInfo culture = null)
        {
            var columns = ArrayHelper.Create<ColumnSpecification>(thisObject.ColumnCount, (i) => {
                return ColumnSpecification.Create(thisObject[i]);
                });
            // Depth is the number of key levels per row, so a two-level index gives two key cells
            // on each line.
            int rowKeyCount = thisObject.RowIndex.Depth;

            if (hasHeader)
            {
                string nextDelimiter = string.Empty;

                if (isKeyedFrame)
                {
                    if (rowKeyLabels == null)
                    {
                        // Default labels: a single-level key is labelled key, deeper keys key1,
                        // key2 and so on, so depth 3 yields key1, key2, key3.
                        rowKeyLabels = new string[thisObject.RowIndex.Depth];
                        if (rowKeyLabels.Length == 1)
                            rowKeyLabels[0] = defaultKeyLabel;
                        else
                            for (int i = 0; i < rowKeyLabels.Length; i++)
                                rowKeyLabels[i] = defaultKeyLabel + (i + 1).ToString();
                    }
                    else if (rowKeyLabels.Length != thisObject.RowIndex.Depth)
                    {
                        // Supplied labels must match the key depth, otherwise the header and the
                        // data rows would have different cell counts.
                        throw new DimensionMismatchException(
                            "The number of row key labels does not match the arity of the row keys.");
                    }

                    foreach (string k in rowKeyLabels)
                    {
                        // nextDelimiter starts empty so the first cell has no leading delimiter;
                        // after each cell it becomes the field delimiter.
                        writer.Write(nextDelimiter);
                        writer.WriteCell(k, fieldDelimiter);
                        nextDelimiter = fieldDelimiter;
                    }
                }

                foreach (T1 col in thisObject.ColumnIndex)
                {
                    writer.Write(nextDelimiter);
                    writer.WriteCell(col.ToString(), fieldDelimiter);
                    nextDelimiter = fieldDelimiter;
                }

                writer.WriteLine();
            }

            // An unkeyed frame drops row keys from data rows as well as from the header, so each
            // line has exactly ColumnCount cells.
            if (!isKeyedFrame)
                rowKeyCount = 0;

            for (int i = 0; i < thisObject.RowCount; i++)
            {
                string nextDelimiter = string.Empty;

                // Row keys first
                for (int j = 0; j < rowKeyCount; j++)
                {
                    writer.Write(nextDelimiter);
                    string value = thisObject.RowIndex[j, i].ToString();
                    writer.WriteCell(value, fieldDelimiter);
                    nextDelimiter = fieldDelimiter;
                }

                // Column values
                for (int j = 0; j < thisObject.ColumnCount; j++)
                {
                    writer.Write(nextDelimiter);
                    IVector v = thisObject[j];

                    string value;
                    if (v.IsMissing(i))
                    {
                        // Missing cells are written as the default missing value label rather than
                        // as the stored placeholder value.
                        value = columns[j].MissingValueLabel;
                    }
                    else
                    {
                        var objvalue = v.GetValue(i);
                        // With the round-trip "R" format and the given culture, floating-point
                        // values read back to the same number.
                        value = columns[j].IsFormattable ? (objvalue as IFormattable).ToString(columns[j].FormatString, culture) :
                            objvalue.ToString();
                    }
                    writer.WriteCell(value, fieldDelimiter);
                    nextDelimiter = fieldDelimiter;
                }

                writer.WriteLine();
            }
        }

    }
}
