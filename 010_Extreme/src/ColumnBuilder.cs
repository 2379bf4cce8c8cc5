/*
 * Infers a column's type from a sample of text cells and collects the cells into a typed vector.
 * Create scans the buffered batches and picks one of five private builders. AddRange then replays
 * the same buffered cells through Add, and callers may keep calling Add for further cells before
 * calling ToVector at the end. Each builder keeps its values in a list, stores the type's
 * missing-value marker for text that fails to parse, and counts missing entries so ToVector can
 * flag the vector. The integer and double builders also count zeros to decide on sparse storage.
 */
namespace Extreme
{
    using Extreme.Collections;
    using Extreme.Mathematics;
    using Extreme.Mathematics.LinearAlgebra;
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    internal abstract class ColumnBuilder
    {
        /// <summary>
        /// Fraction of nonzero entries below which the integer and double builders return a sparse
        /// vector. The test is zeroCount &gt; 0.8 * count, so with 100 values, 81 zeros give a
        /// sparse vector and 80 give a dense one.
        /// </summary>
        private static double sparseFraction = 0.2;

        protected ColumnBuilder()
        {
        }

        public abstract IVector ToVector();
        /// <summary>
        /// Walks the cells in the same way Create counts them. Each batch gives at most batchSize
        /// rows, and rowCount shrinks as it goes. With batchSize 100 and rowCount 250, the batches
        /// give 100, 100 and 50 rows, and any later batch gives none.
        /// </summary>
        public void AddRange(List<Array2D<string>> batches, int batchSize, int column, int rowCount, CultureInfo culture)
        {
            foreach (Array2D<string> batch in batches)
            {
                int count = Math.Min(rowCount, batchSize);
                for (int i = 0; i < count; i++)
                {
                    this.Add(batch[i, column], culture);
                }
                rowCount -= count;
            }
        }

        /// <summary>
        /// Counts how many sampled cells of the column parse as int, as double and as DateTime. One
        /// cell can add to several counts, and text that parses as nothing, such as an empty cell,
        /// adds to none.
        /// </summary>
        public static ColumnBuilder Create(List<Array2D<string>> batches, int batchSize, int column, int rowCount, bool useDouble)
        {
            int intCount = 0;
            int doubleCount = 0;
            int dateCount = 0;
            foreach (Array2D<string> batch in batches)
            {
                int count = Math.Min(rowCount, batchSize);
                for (int i = 0; i < count; i++)
                {
                    int intValue;
                    double doubleValue;
                    DateTime dateValue;
                    string s = batch[i, column];
                    if (int.TryParse(s, out intValue))
                    {
                        intCount++;
                    }
                    if (double.TryParse(s, out doubleValue))
                    {
                        doubleCount++;
                    }
                    if (DateTime.TryParse(s, out dateValue))
                    {
                        dateCount++;
                    }
                }
                rowCount -= count;
            }
            // Numbers win over dates: one numeric cell makes the column numeric. Only a column
            // with no numeric cell and at least one date becomes a DateTime column, and anything
            // else stays as strings.
            if (doubleCount > 0)
            {
                // With the default styles, any text that parses as int also parses as double, so
                // this holds only when every numeric cell is an integer. For cells "1", "2.5" and
                // "x" the counts are 1 and 2, so the column becomes double or decimal, depending
                // on useDouble.
                if (intCount >= doubleCount)
                {
                    return new Int32Column();
                }
                if (useDouble)
                {
                    return new DoubleColumn();
                }
                return new DecimalColumn();
            }
            if (dateCount > 0)
            {
                return new DateTimeColumn();
            }
            return new StringColumn();
        }

        public abstract void Add(string value, CultureInfo culture);

        /// <summary>
        /// Integer builder. Text that fails to parse is stored as the int missing marker and
        /// counted, and a parsed number equal to that marker is counted as missing too.
        /// </summary>
        private class Int32Column : ColumnBuilder
        {
            private List<int> values = new List<int>();
            private int missingValue = ElementType<int>.MissingValue;
            private int missingCount;
            private int zeroCount;

            public Int32Column()
            {
            }

            public override IVector ToVector()
            {
                Vector<int> vector = Vector.Create<int>(this.values.ToArray(), true, ArrayMutability.Immutable);
                if (this.zeroCount > (1.0 - ColumnBuilder.sparseFraction) * this.values.Count)
                {
                    vector = vector.ToSparseVector();
                }
                // The flag is set after any sparse conversion, so it lands on the vector that is
                // returned.
                if (this.missingCount > 0)
                {
                    vector.Attributes |= ArrayAttributes.HasMissingValues;
                }
                return vector;
            }

            public override void Add(string value, CultureInfo culture)
            {
                int number;
                // NumberStyles.Integer allows only a sign and surrounding white space, so text
                // such as "2.0" is stored as missing.
                if (int.TryParse(value, NumberStyles.Integer, culture, out number))
                {
                    if (number == this.missingValue)
                    {
                        this.missingCount++;
                    }
                    if (number == 0)
                    {
                        this.zeroCount++;
                    }
                    this.values.Add(number);
                }
                else
                {
                    this.values.Add(this.missingValue);
                    this.missingCount++;
                }
            }
        }

        /// <summary>
        /// DateTime builder. datesOnly starts true and turns false for good once any parsed value
        /// has a nonzero time of day.
        /// </summary>
        private class DateTimeColumn : ColumnBuilder
        {
            private List<DateTime> values = new List<DateTime>();
            private DateTime missingValue = ElementType<DateTime>.MissingValue;
            private int missingCount;
            private bool datesOnly = true;

            public DateTimeColumn()
            {
            }

            public override IVector ToVector()
            {
                DenseVector<DateTime> vector = Vector.Create<DateTime>(this.values.ToArray(), true, ArrayMutability.Immutable);
                if (this.missingCount > 0)
                {
                    vector.Attributes |= ArrayAttributes.HasMissingValues;
                }
                // Pure dates get the short date pattern, and any time part switches the whole
                // column to the sortable pattern. Both patterns come from the current culture, not
                // from the culture passed to Add.
                if (this.datesOnly)
                {
                    vector.FormatString = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
                    return vector;
                }
                vector.FormatString = CultureInfo.CurrentCulture.DateTimeFormat.SortableDateTimePattern;
                return vector;
            }

            public override void Add(string value, CultureInfo culture)
            {
                DateTime time;
                if (DateTime.TryParse(value, culture, DateTimeStyles.None, out time))
                {
                    if (time == this.missingValue)
                    {
                        this.missingCount++;
                    }
                    this.values.Add(time);
                    if (this.datesOnly && (time.TimeOfDay.Ticks > 0L))
                    {
                        this.datesOnly = false;
                    }
                }
                else
                {
                    this.values.Add(this.missingValue);
                    this.missingCount++;
                }
            }
        }

        /// <summary>
        /// Text builder: null and empty cells become the string missing marker, while text made
        /// only of white space is kept as it is.
        /// </summary>
        private class StringColumn : ColumnBuilder
        {
            private List<string> values = new List<string>();
            private string missingValue = ElementType<string>.MissingValue;
            private int missingCount;

            public StringColumn()
            {
            }

            public override IVector ToVector()
            {
                DenseVector<string> vector = Vector.Create<string>(this.values.ToArray(), true, ArrayMutability.Immutable);
                if (this.missingCount > 0)
                {
                    vector.Attributes |= ArrayAttributes.HasMissingValues;
                }
                return vector;
            }

            public override void Add(string value, CultureInfo culture)
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.values.Add(this.missingValue);
                    this.missingCount++;
                }
                else
                {
                    this.values.Add(value);
                }
            }
        }

        /// <summary>
        /// Double builder. Like the integer builder it counts zeros and missing entries, and
        /// ToVector makes the vector sparse past the same threshold.
        /// </summary>
        private class DoubleColumn : ColumnBuilder
        {
            private List<double> values = new List<double>();
            private double missingValue = ElementType<double>.MissingValue;
            private int missingCount;
            private int zeroCount;

            public DoubleColumn()
            {
            }

            public override IVector ToVector()
            {
                Vector<double> vector = Vector.Create<double>(this.values.ToArray(), true, ArrayMutability.Immutable);
                if (this.zeroCount > (1.0 - ColumnBuilder.sparseFraction) * this.values.Count)
                {
                    vector = vector.ToSparseVector();
                }
                if (this.missingCount > 0)
                {
                    vector.Attributes |= ArrayAttributes.HasMissingValues;
                }
                return vector;
            }

            public override void Add(string value, CultureInfo culture)
            {
                double number;
                // NumberStyles.Float accepts a sign, a decimal point, an exponent and surrounding
                // white space, but not group separators. So "1,000", in a culture whose group
                // separator is the comma, is stored as missing.
                if (double.TryParse(value, NumberStyles.Float, culture, out number))
                {
                    // Equals is used rather than ==, because for double Equals treats NaN as equal
                    // to NaN, so this check also holds if the marker is NaN.
                    if (number.Equals(this.missingValue))
                    {
                        this.missingCount++;
                    }
                    if (number == 0.0)
                    {
                        this.zeroCount++;
                    }
                    this.values.Add(number);
                }
                else
                {
                    this.values.Add(this.missingValue);
                    this.missingCount++;
                }
            }
        }

        /// <summary>
        /// Decimal builder, chosen when useDouble is false. It counts missing entries but not
        /// zeros, so its vector is always dense.
        /// </summary>
        private class DecimalColumn : ColumnBuilder
        {
            private List<decimal> values = new List<decimal>();
            private decimal missingValue = ElementType<decimal>.MissingValue;
            private int missingCount;

            public DecimalColumn()
            {
            }

            public override IVector ToVector()
            {
                DenseVector<decimal> vector = Vector.Create<decimal>(this.values.ToArray(), true, ArrayMutability.Immutable);
                if (this.missingCount > 0)
                {
                    vector.Attributes |= ArrayAttributes.HasMissingValues;
                }
                return vector;
            }

            public override void Add(string value, CultureInfo culture)
            {
                decimal number;
                if (decimal.TryParse(value, NumberStyles.Float, culture, out number))
                {
                    if (number.Equals(this.missingValue))
                    {
                        this.missingCount++;
                    }
                    this.values.Add(number);
                }
                else
                {
                    this.values.Add(this.missingValue);
                    this.missingCount++;
                }
            }
        }
    }
}
