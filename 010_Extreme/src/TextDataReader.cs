/*
 * Reads delimited text into a data frame with a numbered row index and string column keys.
 * Subclasses parse lines and fields through NextLine, ReadField, ReadFields and SkipDelimiter, and
 * ReadDataFrame drives them. Up to maxRows rows are buffered as strings, and each column's type is
 * chosen from that sample. All later lines are parsed straight into the chosen column builders, so
 * maxRows limits the sample used to pick types, not the number of rows read.
 */
namespace Extreme
{
    using Extreme.Collections;
    using Extreme.DataAnalysis;
    using Extreme.Mathematics;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;

    internal abstract class TextDataReader
    {
        private readonly CultureInfo culture;
        private StreamReader source;
        private int maxRows = DefaultBatchSize;
        private const int DefaultBatchSize = 100;
        private const int MaxBatchSize = 0x400;

        /// <summary>
        /// A null culture falls back to the current culture.
        /// </summary>
        protected TextDataReader(CultureInfo culture)
        {
            this.culture = culture;
            if (culture == null)
            {
                this.culture = CultureInfo.CurrentCulture;
            }
        }

        public DataFrame<long, string> ReadDataFrame(string path, bool hasHeader, int skipLines, bool useDouble, int maxRows)
        {
            CC.O(path, "path");
            if (!System.IO.File.Exists(path))
            {
                throw new FileNotFoundException(null, path);
            }
            using (StreamReader reader = System.IO.File.OpenText(path))
            {
                return this.ReadDataFrame(reader, hasHeader, skipLines, useDouble, maxRows);
            }
        }

        public DataFrame<long, string> ReadDataFrame(StreamReader reader, bool hasHeader, int skipLines, bool useDouble, int maxRows)
        {
            CC.O(reader, "stream");
            this.source = reader;
            this.maxRows = maxRows;
            // Runs skipLines + 1 times. The first skipLines lines are discarded, and the last call
            // leaves the header, or the first data line, loaded. A blank line or the end of input
            // here raises "No data.".
            for (int i = 0; i <= skipLines; i++)
            {
                if (!this.NextLine())
                {
                    throw new FormatException("No data.");
                }
            }
            // The field count of this line fixes the column count for every row.
            List<string> header = this.ReadFields();
            int count = header.Count;
            // Sample rows are buffered in batches of at most 1024, so maxRows 5000 gives batches
            // of 1024, 1024, 1024, 1024 and 904. A nonpositive maxRows buffers the whole input in
            // batches of 100.
            int batchSize = Math.Min(maxRows, MaxBatchSize);
            if (maxRows <= 0)
            {
                batchSize = DefaultBatchSize;
                maxRows = 0x7fffffff;
            }
            List<Array2D<string>> fileData = new List<Array2D<string>>();
            int remaining = maxRows;
            bool headerIsData = !hasHeader;
            int rowCount = 0;
            while (remaining > 0)
            {
                int size = Math.Min(remaining, batchSize);
                Array2D<string> item = new Array2D<string>(size, count);
                fileData.Add(item);
                int row = 0;
                if (headerIsData)
                {
                    for (int k = 0; k < count; k++)
                    {
                        item[0, k] = header[k];
                    }
                    row = 1;
                    headerIsData = false;
                }
                while ((row < size) && this.NextLine())
                {
                    for (int column = 0; column < count; column++)
                    {
                        // A row must supply every column. Extra fields after the last column are
                        // ignored, and a trailing empty field is accepted.
                        item[row, column] = this.ReadField();
                        if (!this.SkipDelimiter() && ((column + 1) != count))
                        {
                            throw new FormatException("Not enough fields.");
                        }
                    }
                    row++;
                }
                rowCount += row;
                // A batch that is not filled means the input ended. If the input ends exactly at a
                // batch boundary, one more batch is allocated and stays empty, adding no rows.
                if (row < size)
                {
                    remaining = 0;
                }
                else
                {
                    remaining -= size;
                }
            }
            // Types come only from the buffered sample. If those rows are all integers and a later
            // line holds 2.5, that cell is stored as missing in an integer column.
            ColumnBuilder[] builders = new ColumnBuilder[count];
            for (int j = 0; j < count; j++)
            {
                builders[j] = ColumnBuilder.Create(fileData, batchSize, j, rowCount, useDouble);
                builders[j].AddRange(fileData, batchSize, j, rowCount, this.culture);
            }
            while (this.NextLine())
            {
                rowCount++;
                for (int m = 0; m < count; m++)
                {
                    builders[m].Add(this.ReadField(), this.culture);
                    if (!this.SkipDelimiter() && ((m + 1) != count))
                    {
                        throw new FormatException("Not enough fields.");
                    }
                }
            }
            // Without a header the columns are named Column 1 through Column n.
            Index<string> columnIndex = hasHeader ? new RCB<string>(header.ToArray(), false) : new RCB<string>(Enumerable.ToArray<string>(Enumerable.Select<int, string>(Enumerable.Range(1, count), (int number) => "Column " + number)), false);
            Index<long> rowIndex = new NCB(rowCount);
            return new DataFrame<long, string>(BC.O<IVector>(count, index => builders[index].ToVector()), rowIndex, columnIndex);
        }

        protected abstract System.Collections.Generic.List<string> ReadFields();
        protected abstract string ReadField();
        public CultureInfo Culture
        {
            get
            {
                return this.culture;
            }
        }

        protected StreamReader Reader
        {
            get
            {
                return this.source;
            }
        }

        protected abstract bool NextLine();
        protected abstract bool SkipDelimiter();
    }
}
