/*
 * Writes a data frame as delimited text to a stream writer. Write first builds one ColumnFormat
 * per column, then optionally writes a header line of row-key labels followed by column keys, then
 * one line per row with its row-key parts followed by its cell values. Every field passes through
 * WriteField, which decides whether to quote it. On each line, a variable that starts empty puts
 * the separator before every field except the first.
 */
namespace Extreme
{
    using Extreme.DataAnalysis;
    using Extreme.Mathematics;
    using System;
    using System.Globalization;
    using System.IO;

    /// <summary>
    /// Writes a data frame as delimited text, quoting a field only when it contains the separator,
    /// a comma, quote or line break.
    /// </summary>
    internal static class CsvWriter
    {
        /// <summary>
        /// The custom separator is not in this set; WriteField also quotes fields that contain it.
        /// </summary>
        private static char[] specialCharacters = new char[] { ',', '\r', '\n', '"' };
        private const string RowKeyLabel = "key";

        private static void WriteField(this StreamWriter writer, string value, string separator)
        {
            // An empty or null separator skips the Contains check. For example, with separator ";"
            // the value a;b is written as "a;b".
            if (value.IndexOfAny(specialCharacters) >= 0 || (!string.IsNullOrEmpty(separator) && value.Contains(separator)))
            {
                writer.Write('"');
                // Embedded quotes are doubled inside the surrounding quotes, so He said "hi"
                // becomes "He said ""hi""".
                writer.Write(value.Replace("\"", "\"\""));
                writer.Write('"');
            }
            else
            {
                writer.Write(value);
            }
        }

        public static void Write<TRowKey, TColumnKey>(DataFrame<TRowKey, TColumnKey> frame, StreamWriter writer, bool writeHeader = true, bool writeRowKeys = true, string[] rowKeyLabels = null, string separator = ",", CultureInfo culture = null)
        {
            // Formats are computed once per column and indexed by column position, so type
            // inspection is not repeated for every cell.
            ColumnFormat[] formats = BC.O<ColumnFormat>(frame.ColumnCount, column => ColumnFormat.Create(frame[column]));
            int depth = frame.RowIndex.Depth;
            if (writeHeader)
            {
                string str = string.Empty;
                if (writeRowKeys)
                {
                    // Default labels depend on the depth of the row index: depth 1 gives key, and
                    // depth 3 gives key1, key2 and key3.
                    if (rowKeyLabels == null)
                    {
                        rowKeyLabels = new string[frame.RowIndex.Depth];
                        if (rowKeyLabels.Length == 1)
                        {
                            rowKeyLabels[0] = RowKeyLabel;
                        }
                        else
                        {
                            for (int i2 = 0; i2 < rowKeyLabels.Length; i2++)
                            {
                                rowKeyLabels[i2] = RowKeyLabel + (i2 + 1);
                            }
                        }
                    }
                    else if (rowKeyLabels.Length != frame.RowIndex.Depth)
                    {
                        // This throws before the call has written anything, because the header is
                        // the first output.
                        throw new DimensionMismatchException("The number of row key labels does not match the arity of the row keys.");
                    }
                    foreach (string label in rowKeyLabels)
                    {
                        writer.Write(str);
                        writer.WriteField(label, separator);
                        str = separator;
                    }
                }
                // str keeps its value from the label loop, so when row keys were written the first
                // column key is preceded by the separator.
                foreach (TColumnKey key in frame.ColumnIndex)
                {
                    writer.Write(str);
                    writer.WriteField(key.ToString(), separator);
                    str = separator;
                }
                writer.WriteLine();
            }
            if (!writeRowKeys)
            {
                // Skipping the row-key parts keeps data lines aligned with a header that has no
                // label fields.
                depth = 0;
            }
            for (int j = 0; j < frame.RowCount; j++)
            {
                string str3 = string.Empty;
                for (int i3 = 0; i3 < depth; i3++)
                {
                    writer.Write(str3);
                    string keyText = frame.RowIndex[j, i3].ToString();
                    writer.WriteField(keyText, separator);
                    str3 = separator;
                }
                for (int k2 = 0; k2 < frame.ColumnCount; k2++)
                {
                    writer.Write(str3);
                    IVector vector = frame[k2];
                    string text;
                    if (vector.IsMissing(j))
                    {
                        // A missing cell is written as the column's missing-value label instead of
                        // its stored value.
                        text = formats[k2].MissingValueLabel;
                    }
                    else
                    {
                        object value = vector.GetValue(j);
                        // Formattable values use the column's format string, and culture is passed
                        // through as given, even when it is null. Other values use their plain
                        // ToString.
                        text = formats[k2].IsFormattable ? (value as IFormattable).ToString(formats[k2].FormatString, culture) : value.ToString();
                    }
                    writer.WriteField(text, separator);
                    str3 = separator;
                }
                writer.WriteLine();
            }
        }

        private struct ColumnFormat
        {
            public string MissingValueLabel;
            public bool IsFormattable;
            public string FormatString;
            private ColumnFormat(string missingValueLabel, bool isFormattable, string formatString)
            {
                this.MissingValueLabel = missingValueLabel;
                this.IsFormattable = isFormattable;
                this.FormatString = formatString;
            }

            public static CsvWriter.ColumnFormat Create(IVector vector)
            {
                // The missing-value label is always the frame-wide default, whatever the vector.
                string missingValueLabel = DataFrame.DefaultMissingValueLabel;
                // Whether a column is formattable depends only on whether its element type
                // implements IFormattable.
                bool flag = typeof(IFormattable).IsAssignableFrom(vector.ElementType);
                string format = string.Empty;
                // R is chosen when KDB.V accepts the element type, and G when KDB.Z accepts it and
                // the type is defined in KDB's assembly. Otherwise the vector's own FormatString
                // is used.
                if (KDB.V(vector.ElementType))
                {
                    format = "R";
                }
                else if (KDB.Z(vector.ElementType) && vector.ElementType.Assembly == typeof(KDB).Assembly)
                {
                    format = "G";
                }
                if (string.IsNullOrEmpty(format))
                {
                    format = vector.FormatString;
                }
                return new CsvWriter.ColumnFormat(missingValueLabel, flag, format);
            }
        }
    }
}
