/*
 * Reads delimited text into a DataFrame keyed by long row numbers and string column names.
 * Subclasses do the tokenizing through the Reader that Read sets: ReadLine loads the next line,
 * ParseHeader and ParseField read fields from it, and FieldDelimiterFound consumes the separator
 * after a field. Read skips leading lines and takes the column count from the first line it keeps.
 * It then stores a sample of rows in string blocks, lets VectorCollector pick each column's type
 * from that sample, replays the sample into the collectors, and parses the remaining lines
 * straight into them.
 */
using Extreme.Collections;
using Extreme.DataAnalysis;
using Extreme.Mathematics;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Extreme.Mathematics.DataAnalysis.IO
{
    abstract class DataFrameReader
    {
        private const int initialBufferLength = 100;
        private const int maxBufferLength = 1024;
        private readonly CultureInfo culture;
        private StreamReader reader;

        #region Abstract methods

        protected abstract List<string> ParseHeader();
        protected abstract string ParseField();
        protected abstract bool ReadLine();
        protected abstract bool FieldDelimiterFound();

        #endregion

        private int maxRows = initialBufferLength;

        #region Constructor

        protected DataFrameReader(CultureInfo culture)
        {
            // A null culture falls back to the current culture, which then governs number and date
            // parsing in the collectors.
            if (culture == null)
                culture = CultureInfo.CurrentCulture;
            this.culture = culture;
        }

        #endregion

        public CultureInfo Culture
        {
            get { return culture; }
        }

        protected StreamReader Reader
        {
            get { return reader; }
        }

        #region Public methods

        public DataFrame<long, string> Read(string path, bool hasHeader, int skipRows, bool generalize,
            int bufferSize)
        {
            // The file is opened with File.OpenText and closed once parsing ends, because by then
            // every value has been parsed into the collectors.
            Utility.Verify(path, "path");

            if (!File.Exists(path))
                throw new FileNotFoundException(null, path);

            using (StreamReader sr = File.OpenText(path))
            {
                return this.Read(sr, hasHeader, skipRows, generalize, bufferSize);
            }
        }

        public DataFrame<long, string> Read(StreamReader stream, bool hasHeader, int skipRows,
            bool generalize, int bufferSize)
        {
            Utility.Verify(stream, "stream");

            this.reader = stream;
            this.maxRows = bufferSize;
            int skipped = 0;

            // The loop runs skipRows + 1 times. With skipRows 2, the third line becomes the
            // current one and is read as the header or the first data row. Running out of lines
            // first raises "No data.".
            while (skipped++ <= skipRows)
            {
                if (!ReadLine())
                    throw new FormatException("No data.");
            }

            // Parse the header to determine the number of columns
            List<string> columnNames = ParseHeader();
            // Every later line must supply this many fields.
            int k = columnNames.Count;

            // Allocate a line buffer
            int bufferLength = Math.Min(bufferSize, maxBufferLength);

            // A non-positive bufferSize means the whole input is sampled, in blocks of 100 rows
            // with no limit on sample size. Otherwise blocks are capped at 1024 rows, so a
            // bufferSize of 2500 gives blocks of 1024, 1024 and 452.
            if (bufferSize <= 0)
            {
                bufferLength = initialBufferLength;
                bufferSize = Int32.MaxValue;
            }

            List<Array2D<string>> lineBuffer = new List<Array2D<string>>();

            // First, read buffer of data to obtain initial parsing sample
            int n = bufferSize;
            // Without a header, the first parsed line is data and goes into row 0 of the first
            // block.
            bool isHeader = !hasHeader;
            int lineCount = 0;
            int i, j;

            while (n > 0)
            {
                int bufferedLines = Math.Min(n, bufferLength);
                Array2D<string> buffer = new Array2D<string>(bufferedLines, k);
                lineBuffer.Add(buffer);

                i = 0;

                if (isHeader)
                {
                    for (j = 0; j < k; j++)
                    {
                        buffer[0, j] = columnNames[j];
                    }

                    i = 1;
                    isHeader = false;
                }

                while (i < bufferedLines)
                {
                    if (!ReadLine())
                    {
                        // i counts the filled rows of this block, header row included, so
                        // lineCount stays correct even though the block was sized larger.
                        lineCount += i;   // The number of lines to read, not the array size
                        n = 0;
                        break;
                    }

                    for (j = 0; j < k; j++)
                    {
                        buffer[i, j] = ParseField();
                        // Only the last field may end without a delimiter. The check after the
                        // last field never throws, so any text beyond the k-th field is left
                        // unread.
                        if (!FieldDelimiterFound() && j + 1 != k)
                            throw new FormatException("Not enough fields.");
                    }

                    i++;
                }

                if (n > 0)
                {
                    // A full block is counted here; a partial block was already counted when the
                    // input ended.
                    lineCount += bufferedLines;
                    n -= bufferedLines;
                }
            }

            // Create vector collectors from initial analysis of first portion
            VectorCollector[] vectorCollectors = new VectorCollector[k];

            for (j = 0; j < k; j++)
            {
                // Both calls get bufferLength and lineCount so they can tell how many rows of the
                // final block are valid.
                vectorCollectors[j] = VectorCollector.Create(lineBuffer, bufferLength, j, lineCount,
                    generalize);
                vectorCollectors[j].Parse(lineBuffer, bufferLength, j, lineCount, this.culture);
            }

            // Then read remaining data
            while (ReadLine())
            {
                lineCount++;
                for (j = 0; j < k; j++)
                {
                    vectorCollectors[j].Parse(ParseField(), this.culture);
                    if (!FieldDelimiterFound() && j + 1 != k)
                        throw new FormatException("Not enough fields.");
                }
            }

            // Convert columns to vectors and create data frame container
            Index<string> columnIndex = hasHeader ?
                new ArrayIndex<string>(columnNames.ToArray(), false) :
                new ArrayIndex<string>(Enumerable.Range(1, k).Select(c => "Column " + c).ToArray(), false);
            Index<long> rowIndex = new RangeIndex(lineCount);
            DataFrame<long, string> df = new DataFrame<long, string>(
                ArrayHelper.Create<IVector>(vectorCollectors.Length, (c) =>
                {
                    return vectorCollectors[c].GetVector();
                }),
                rowIndex,
                columnIndex);

            return df;
        }

        #endregion
    }
}
