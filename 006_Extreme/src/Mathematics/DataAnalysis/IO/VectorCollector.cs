/*
 * Turns one column of text cells, held in a list of buffered two-dimensional string blocks, into a
 * typed vector. Create scans the column once, counts how many cells parse as integers,
 * floating-point numbers and date-times, and picks a collector subclass for the fitting type. The
 * caller then feeds every cell through Parse and finally calls GetVector. Each collector appends
 * one element per cell, stores its type's missing value for cells it cannot parse, and flags the
 * vector as having missing values when any were stored.
 */
using Extreme.Collections;
using Extreme.DataAnalysis;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Extreme.Mathematics.DataAnalysis.IO
{
    abstract class VectorCollector
    {
        public abstract IVector GetVector();

        /// <summary>
        /// Walks the blocks in order, reading at most bufferLength rows from each and stopping
        /// after elementCount cells in total; with bufferLength 100 and elementCount 250 it reads
        /// 100, 100 and 50 rows from three blocks.
        /// </summary>
        public void Parse(List<Array2D<string>> buffer, int bufferLength,
            int columnIndex, int elementCount, CultureInfo culture)
        {
            foreach (Array2D<string> array in buffer)
            {
                // Each block is read as holding bufferLength rows; the shrinking elementCount
                // limits the last, partly filled block.
                int m = Math.Min(elementCount, bufferLength);

                for (int i = 0; i < m; i++)
                {
                    Parse(array[i, columnIndex], culture);
                }

                elementCount -= m;
            }
        }

        public abstract void Parse(string s, CultureInfo culture);

        /// <summary>
        /// Fraction of nonzero entries below which integer and double columns are stored sparse.
        /// </summary>
        static double sparseThreshold = 0.2;

        /// <summary>
        /// Uses the same block traversal as Parse, so the type is chosen from exactly the cells
        /// that are later parsed.
        /// </summary>
        public static VectorCollector Create(List<Array2D<string>> buffer,
            int bufferLength, int columnIndex, int elementCount, bool generalize)
        {
            int intCount = 0, floatCount = 0, dateTimeCount = 0;
            int number;
            double d;
            DateTime dt;

            foreach (Array2D<string> array in buffer)
            {
                int m = Math.Min(elementCount, bufferLength);

                for (int i = 0; i < m; i++)
                {
                    string s = array[i, columnIndex];
                    if (Int32.TryParse(s, out number))
                        intCount++;
                    if (Double.TryParse(s, out d))
                        floatCount++;
                    if (DateTime.TryParse(s, out dt))
                        dateTimeCount++;
                }

                elementCount -= m;
            }

            // If the number of successful integer conversions equals the number of
            // successful floating-point conversions, either all or no values are
            // whole numbers.
            if (floatCount > 0)
            {
                // Integer wins when every cell that parses as a number also parses as an integer;
                // with cells 1, 2 and 3.5 the counts are 2 and 3, so a floating-point collector is
                // chosen. Cells that parse as neither, such as text, do not affect this choice and
                // later become missing values.
                if (intCount >= floatCount)
                    return new IntegerCollector();
                else
                    return (generalize ? new DoubleCollector() : new DecimalCollector());
            }

            // Date-times are only considered when no cell parses as a number.
            if (dateTimeCount > 0)
                return new DateTimeCollector();

            // Otherwise make text column
            return new StringCollector();
        }

        class IntegerCollector : VectorCollector
        {
            /// <summary>
            /// missingCount counts zeros, which drive the sparse decision; missingValueCount counts
            /// unparseable cells.
            /// </summary>
            int missingValueCount = 0, missingCount = 0;
            List<int> elements = new List<int>();
            int missingValue = ElementType<int>.MissingValue;

            public IntegerCollector()
            {
            }

            public override void Parse(string s, CultureInfo culture)
            {
                int number;
                if (Int32.TryParse(s, NumberStyles.Integer, culture, out number))
                {
                    if (number == missingValue)
                        throw new NotImplementedException();
                    if (number == 0)
                        missingCount++;
                    elements.Add(number);
                }
                else
                {
                    // Unparseable cells still take a slot, so element positions stay aligned with
                    // row positions.
                    elements.Add(missingValue);
                    missingValueCount++;
                }
            }

            public override IVector GetVector()
            {
                Vector<int> v = Vector.Create<int>(elements.ToArray(), true, ArrayMutability.Immutable);
                // Sparse when more than 80 percent of the elements are zero: with 10 elements, 9
                // zeros gives 9 > 8 and a sparse vector, while 8 zeros stays dense.
                if (missingCount > (1 - sparseThreshold) * elements.Count)
                    v = v.ToSparseVector();
                if (missingValueCount > 0)
                    v.Attributes |= ArrayAttributes.HasMissingValues;
                return v;
            }
        }

        class DateTimeCollector : VectorCollector
        {
            int missingValueCount = 0;
            List<DateTime> elements = new List<DateTime>();
            DateTime missingValue = ElementType<DateTime>.MissingValue;
            /// <summary>
            /// Cleared by the first value with a nonzero time of day and never set again.
            /// </summary>
            bool isDate = true; // Keep track of whether we can treat the column as whole dates

            public DateTimeCollector()
            {
            }

            public override void Parse(string s, CultureInfo culture)
            {
                DateTime dt;
                if (DateTime.TryParse(s, culture, DateTimeStyles.None, out dt))
                {
                    if (dt == missingValue)
                        throw new NotImplementedException();
                    elements.Add(dt);
                    if (isDate && dt.TimeOfDay.Ticks > 0)
                        isDate = false;
                }
                else
                {
                    elements.Add(missingValue);
                    missingValueCount++;
                }
            }

            public override IVector GetVector()
            {
                DenseVector<DateTime> v = Vector.Create<DateTime>(elements.ToArray(), true, ArrayMutability.Immutable);
                if (missingValueCount > 0)
                    v.Attributes |= ArrayAttributes.HasMissingValues;
                // Whole-date columns display with the current culture's short date pattern, others
                // with the sortable date-time pattern so times are kept.
                if (isDate)
                    v.FormatString = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
                else
                    v.FormatString = CultureInfo.CurrentCulture.DateTimeFormat.SortableDateTimePattern;
                return v;
            }
        }

        class StringCollector : VectorCollector
        {
            int missingValueCount = 0;
            List<string> elements = new List<string>();
            string missingValue = ElementType<string>.MissingValue;

            public StringCollector()
            {
            }

            public override void Parse(string s, CultureInfo culture)
            {
                // Null or empty cells are the only missing values in a text column; any other text
                // is kept as it is.
                if (String.IsNullOrEmpty(s))
                {
                    elements.Add(missingValue);
                    missingValueCount++;
                }
                else
                {
                    elements.Add(s);
                }
            }

            public override IVector GetVector()
            {
                DenseVector<string> v = Vector.Create<string>(elements.ToArray(), true, ArrayMutability.Immutable);
                if (missingValueCount > 0)
                    v.Attributes |= ArrayAttributes.HasMissingValues;
                return v;
            }
        }

        class DoubleCollector : VectorCollector
        {
            int missingCount = 0, missingValueCount = 0;
            List<double> elements;
            double missingValue = ElementType<double>.MissingValue;

            public DoubleCollector()
            {
                elements = new List<double>();
            }

            public override void Parse(string s, CultureInfo culture)
            {
                double number;
                if (Double.TryParse(s, NumberStyles.Float, culture, out number))
                {
                    // A parsed value equal to the missing value is counted as missing but still
                    // stored; zeros separately feed the sparse check in GetVector.
                    if (number.Equals(missingValue))
                        missingValueCount++;
                    if (number == 0)
                        missingCount++;
                    elements.Add(number);
                }
                else
                {
                    elements.Add(missingValue);
                    missingValueCount++;
                }
            }

            public override IVector GetVector()
            {
                Vector<double> v = Vector.Create<double>(elements.ToArray(), true, ArrayMutability.Immutable);
                // Same 80 percent zero rule as the integer collector.
                if (missingCount > (1 - sparseThreshold) * elements.Count)
                    v = v.ToSparseVector();
                if (missingValueCount > 0)
                    v.Attributes |= ArrayAttributes.HasMissingValues;
                return v;
            }
        }

        class DecimalCollector : VectorCollector
        {
            int missingValueCount = 0;
            List<decimal> elements;
            decimal missingValue = ElementType<decimal>.MissingValue;

            public DecimalCollector()
            {
                elements = new List<decimal>();
            }

            public override void Parse(string s, CultureInfo culture)
            {
                decimal number;
                if (decimal.TryParse(s, NumberStyles.Float, culture, out number))
                {
                    if (number.Equals(missingValue))
                    {
                        throw new NotImplementedException();
                    }
                    elements.Add(number);
                }
                else
                {
                    elements.Add(missingValue);
                    missingValueCount++;
                }
            }

            public override IVector GetVector()
            {
                // Decimal columns are always returned dense, whatever their share of zeros.
                DenseVector<decimal> v = Vector.Create<decimal>(elements.ToArray(), true, ArrayMutability.Immutable);
                if (missingValueCount > 0)
                    v.Attributes |= ArrayAttributes.HasMissingValues;
                return v;
            }
        }
    }
}
