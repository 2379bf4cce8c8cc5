using System;
using System.IO;
using System.Globalization;

namespace Extreme.Mathematics.LinearAlgebra.IO
{
    /// <summary>
    /// Writes a matrix to a delimited text file.
    /// </summary>
    /// <remarks>
    /// <para>The <strong>DelimitedTextMatrixWriter</strong> class writes a matrix to a delimited text file in which
    /// fields containing delimiters are enclosed by a field delimiter, the columns are separated by a column delimiter, and
    /// the rows are separated by a row delimiter. All delimiters are regular text strings.</para>
    /// <para>The element format for individual elements can be specified in
    /// the <strong>Format</strong> property. The format is specified in terms of the formatting rules that apply
    /// to the <see cref="Double.ToString(string,IFormatProvider)"/>. The format provider specified in
    /// the <strong>FormatProvider</strong> property is used to convert to the text format.</para>
    /// </remarks>
    public class DelimitedTextMatrixWriter : MatrixWriter
    {
        /// <summary>
        /// A field is wrapped only when a field delimiter is set and the text contains a delimiter.
        /// Any field delimiter inside is doubled, so with a quote as field delimiter, a"b is
        /// written as "a""b".
        /// </summary>
        private void WriteField(TextWriter writer, string data)
        {
            if (fieldDelimiter != string.Empty)
                if (data.Contains(fieldDelimiter) || data.Contains(columnDelimiter) || data.Contains(rowDelimiter))
                {
                    writer.Write(fieldDelimiter);
                    writer.Write(data.Replace(fieldDelimiter, fieldDelimiter + fieldDelimiter));
                    writer.Write(fieldDelimiter);
                    return;
                }

            writer.Write(data);
        }

        string fieldDelimiter = string.Empty;
        string columnDelimiter = "\t";
        string rowDelimiter = Environment.NewLine;

        /// <summary>
        /// Initializes a new instance of the DelimitedTextMatrixWriter class using the specified
        /// <paramref name="writer"/> as the underlying text writer.
        /// </summary>
        /// <param name="writer">The document to which to write the matrix.</param>
        public DelimitedTextMatrixWriter(TextWriter writer)
            : base(writer)
        {
        }
        /// <summary>
        /// Initializes a new instance of the DelimitedTextMatrixWriter class using the specified
        /// path as the underlying stream.
        /// </summary>
        /// <param name="path">The path to the document to which to write the matrix.</param>
        /// <remarks>
        /// <para>The underlying document is assumed to be a text document encoded in UTF8.</para>
        /// </remarks>
        public DelimitedTextMatrixWriter(string path)
            : base(path)
        {
        }
        /// <summary>
        /// Initializes a new instance of the DelimitedTextMatrixWriter class using the specified
        /// stream as the underlying stream.
        /// </summary>
        /// <param name="stream">The stream to which to write the matrix.</param>
        /// <remarks>
        /// <para>The underlying stream is assumed to be a text stream encoded in UTF8.</para>
        /// </remarks>
        public DelimitedTextMatrixWriter(Stream stream)
            : base(stream)
        {
        }
        /// <summary>
        /// Initializes a new instance of the DelimitedTextMatrixWriter class using the specified
        /// <paramref name="writer"/> as the underlying text writer, and delimiters and element format
        /// as specified.
        /// </summary>
        /// <param name="writer">The document to which to write the matrix.</param>
        /// <param name="columnHeaders">The column headers, if any.</param>
        /// <param name="fieldDelimiter">The string that encloses fields containing delimiters in the matrix file.</param>
        /// <param name="columnDelimiter">The string that separates the columns in the matrix file.</param>
        /// <param name="rowDelimiter">The string that separates the rows in the matrix file.</param>
        /// <param name="format">A format string that describes the individual elements in the matrix file.</param>
        /// <param name="formatProvider">The format provider to use.</param>
        public DelimitedTextMatrixWriter(
            TextWriter writer, string[] columnHeaders, string fieldDelimiter, string columnDelimiter,
            string rowDelimiter, string format, IFormatProvider formatProvider)
            : base(writer)
        {
            this.columnHeaders = columnHeaders;

            this.fieldDelimiter = fieldDelimiter;
            this.columnDelimiter = columnDelimiter;
            this.rowDelimiter = rowDelimiter;

            // A null provider falls back to the current culture. A null format is kept as given
            // and is not replaced by G14; only the Format setter substitutes that default.
            this.formatProvider = formatProvider ?? (this.formatProvider = CultureInfo.CurrentCulture);
            formatString = format;
        }

        IFormatProvider formatProvider;
        string formatString;
        string[] columnHeaders;
        const string defaultFormatString = "G14";

        /// <summary>
        /// Gets or sets the format provider used for converting the matrices to
        /// text format.
        /// </summary>
        /// <value>
        /// An <see cref="IFormatProvider"/>.
        /// </value>
        public IFormatProvider FormatProvider
        {
            get { return formatProvider; }
            set
            {
                if (value == null) formatProvider = CultureInfo.CurrentCulture;
                else formatProvider = value;
            }
        }
        /// <summary>
        /// Gets or sets the format used for converting the elements to text format.
        /// </summary>
        /// <value>
        /// A string defining the format. Setting it to <strong>null</strong> selects "G14".
        /// </value>
        public string Format
        {
            get { return formatString; }
            set
            {
                if (value == null) formatString = defaultFormatString;
                else formatString = value;
            }
        }
        /// <summary>
        /// Gets or sets a string that separates columns in the matrix file.
        /// </summary>
        /// <value>A string.</value>
        public string ColumnDelimiter
        {
            get { return columnDelimiter; }
            set { columnDelimiter = value; }
        }
        /// <summary>
        /// Gets or sets a string that encloses fields containing delimiters in the matrix file.
        /// </summary>
        /// <value>A string.</value>
        public string FieldDelimiter
        {
            get { return fieldDelimiter; }
            set { fieldDelimiter = value; }
        }
        /// <summary>
        /// Gets or sets a string that separates rows in the matrix file.
        /// </summary>
        /// <value>A string.</value>
        public string RowDelimiter
        {
            get { return rowDelimiter; }
            set { rowDelimiter = value; }
        }

        /// <summary>
        /// Writes a real matrix to the underlying text stream.
        /// </summary>
        /// <param name="matrix">The matrix to write.</param>
        public override void WriteMatrix(Matrix matrix)
        {
            TextWriter writer = Writer;

            // Headers are written as one row, using the same column and row delimiters as the
            // data. Their count is not checked against the column count.
            if (columnHeaders != null)
            {
                string headerDelimiter = string.Empty;
                foreach (string header in columnHeaders)
                {
                    writer.Write(headerDelimiter);
                    WriteField(writer, header);
                    headerDelimiter = columnDelimiter;
                }
                writer.Write(rowDelimiter);
            }

            foreach (Vector row in matrix.Rows)
            {
                string delimiter = string.Empty;
                foreach (double d in row)
                {
                    writer.Write(delimiter);
                    WriteField(writer, d.ToString(formatString, formatProvider));
                    delimiter = columnDelimiter;
                }

                writer.Write(rowDelimiter);
            }
        }
        /// <summary>
        /// Writes a complex matrix to the underlying text stream.
        /// </summary>
        /// <param name="matrix">The matrix to write.</param>
        public override void WriteComplexMatrix(ComplexMatrix matrix)
        {
            TextWriter writer = Writer;

            if (columnHeaders != null)
            {
                string headerDelimiter = string.Empty;
                foreach (string header in columnHeaders)
                {
                    writer.Write(headerDelimiter);
                    WriteField(writer, header);
                    headerDelimiter = columnDelimiter;
                }
                writer.Write(rowDelimiter);
            }

            foreach (ComplexVector row in matrix.Rows)
            {
                string delimiter = string.Empty;
                foreach (DoubleComplex number in row)
                {
                    writer.Write(delimiter);
                    // Each complex value is written as one field, so a delimiter inside its text
                    // makes it quoted whenever a field delimiter is set.
                    WriteField(writer, number.ToString(formatString, formatProvider));
                    delimiter = columnDelimiter;
                }

                writer.Write(rowDelimiter);
            }
        }
    }
}
