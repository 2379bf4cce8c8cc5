/*
 * Computes summary values over inclusive index ranges of a Variable, and builds a new Variable
 * holding one summarized observation per range marked off by cut points. Each nested subclass
 * implements the range form of Apply. It first checks the bounds, returning the variable's missing
 * value for out-of-range or reversed ranges, then picks the first, last or nth observation,
 * counts, sums, averages, takes a sample variance, standard deviation or weighted mean, or finds a
 * maximum or minimum. The cut-point form of Apply chooses the output kind from variableType, or
 * from the input's runtime type when that field is Variable. It then calls the range form once per
 * consecutive pair of cut points through ApplyNumerical, ApplyCategorical or ApplyDateTime.
 * Ready-made instances are exposed as static readonly fields, and WeightedAverage and Nth build
 * parameterized ones.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Extreme.Mathematics;

namespace Extreme.Statistics
{
    /// <summary>
    /// Represents the base class of the aggregate functions, which are
    /// able to compute a new variable out of an existing variable by
    /// merging observations together.
    /// </summary>
    [Serializable]
    public abstract class Aggregator
    {
        /// <summary>
        /// Kind of Variable that the cut-point Apply builds as output, set once in the constructor;
        /// typeof(Variable) means the output follows the runtime type of whatever input is passed.
        /// </summary>
        private Type variableType;

        /// <summary>
        /// Applies the aggregation to the given range in the variable.
        /// </summary>
        /// <param name="variable">The variable. In most cases, it is required that the
        /// type of the variable is compatible with the variable type of the aggregator,
        /// otherwise an exception is thrown.</param>
        /// <param name="startIndex">The start index.</param>
        /// <param name="endIndex">The end index.</param>
        /// <returns></returns>
        /// <remarks>
        /// If the parameters are out of range, then the result will be
        /// the <i>missing value</i> indicator of the variable (in most cases
        /// this will be <see cref="Double.NaN"/>). Note that the parameters
        /// are <i>inclusive</i> on both ends, and thus the result when
        /// <paramref name="startIndex"/> equals <paramref name="endIndex"/> will
        /// be the value of the observation in that element.
        /// </remarks>
        public abstract object Apply(Variable variable, int startIndex, int endIndex);

        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        /// <param name="variableType"></param>
        protected Aggregator(Type variableType)
        {
            // A null type is reported before any type test runs, so the IsSubclassOf call below
            // never sees null.
            if (variableType == null)
            {
                ThrowException.ArgumentNull("variableType");
            }
            // IsSubclassOf is false for the type itself, so the equality test is what admits
            // typeof(Variable); any type outside the Variable hierarchy is rejected with
            // InvalidCastException.
            if (!variableType.IsSubclassOf(typeof(Variable)) &&
                variableType != typeof(Variable))
            {
                throw new InvalidCastException();
            }
            this.variableType = variableType;
        }

        /// <summary>
        /// Subclasses that call no constructor, such as FirstAggregator, LastAggregator and
        /// MaximumAggregator, end up here and so dispatch on the input's runtime type.
        /// </summary>
        protected Aggregator() : this(typeof(Variable))
        {
        }

        #region Aggregator subclasses

        /// <summary>
        /// Returns the observation at offset n from the start of the range, for example startIndex
        /// 2, endIndex 5 and n 1 give the value at index 3.
        /// </summary>
        private class NthAggregator : Aggregator
        {
            /// <summary>
            /// Offset counted from startIndex; the Nth factory rejects negative values, and 0 gives
            /// the same result as FirstAggregator.
            /// </summary>
            int n;

            /// <summary>
            /// Typed as Variable so that the cut-point Apply keeps the input's own variable kind.
            /// </summary>
            public NthAggregator(int n)
                : base(typeof(Variable))
            {
                this.n = n;
            }

            public override object Apply(Variable variable, int startIndex, int endIndex)
            {
                if (variable == null)
                {
                    ThrowException.ArgumentNull("variable");
                }

                // Make sure we're within bounds
                if (startIndex < 0 || startIndex >= variable.Length)
                {
                    return variable.MissingValue;
                }
                if (endIndex < 0 || endIndex >= variable.Length)
                {
                    return variable.MissingValue;
                }
                if (endIndex < startIndex)
                {
                    return variable.MissingValue;
                }

                // The offset must land inside the range: startIndex 2, endIndex 4 and n 3 give 5 >
                // 4, so the missing value is returned instead of reading past endIndex.
                if (startIndex + n > endIndex)
                {
                    return variable.MissingValue;
                }

                return variable.GetValue(startIndex + n);
            }
        }

        /// <summary>
        /// Returns the observation at startIndex; with no constructor of its own it takes the
        /// parameterless base constructor, so its output follows the input's type.
        /// </summary>
        private class FirstAggregator : Aggregator
        {
            public override object Apply(Variable variable, int startIndex, int endIndex)
            {
                if (variable == null)
                {
                    ThrowException.ArgumentNull("variable");
                }

                // Make sure we're within bounds
                if (startIndex < 0 || startIndex >= variable.Length)
                {
                    return variable.MissingValue;
                }
                if (endIndex < 0 || endIndex >= variable.Length)
                {
                    return variable.MissingValue;
                }
                // A reversed range yields the missing value even though startIndex itself would be
                // readable.
                if (endIndex < startIndex)
                {
                    return variable.MissingValue;
                }
                return variable.GetValue(startIndex);
            }
        }

        /// <summary>
        /// Returns the observation at endIndex, after the same three bounds checks as
        /// FirstAggregator.
        /// </summary>
        private class LastAggregator : Aggregator
        {
            public override object Apply(Variable variable, int startIndex, int endIndex)
            {
                if (variable == null)
                {
                    ThrowException.ArgumentNull("variable");
                }

                // Make sure we're within bounds
                if (startIndex < 0 || startIndex >= variable.Length)
                {
                    return variable.MissingValue;
                }
                if (endIndex < 0 || endIndex >= variable.Length)
                {
                    return variable.MissingValue;
                }
                if (endIndex < startIndex)
                {
                    return variable.MissingValue;
                }
                return variable.GetValue(endIndex);
            }
        }

        /// <summary>
        /// Returns the number of observations in the range as an int; typed as NumericalVariable,
        /// so the cut-point Apply stores counts as doubles whatever the input kind.
        /// </summary>
        private class CountAggregator : Aggregator
        {
            public CountAggregator()
                : base(typeof(NumericalVariable))
            {
            }

            public override object Apply(Variable variable, int startIndex, int endIndex)
            {
                if (variable == null)
                {
                    ThrowException.ArgumentNull("variable");
                }

                // Make sure we're within bounds
                if (startIndex < 0 || startIndex >= variable.Length)
                {
                    return variable.MissingValue;
                }
                if (endIndex < 0 || endIndex >= variable.Length)
                {
                    return variable.MissingValue;
                }
                // There is no separate reversed-range check: endIndex = startIndex - 1, which is
                // the range produced by two equal cut points, gives 0 here and is returned as a
                // count of zero, while anything more reversed is negative and yields the missing
                // value.
                int result = endIndex - startIndex + 1;
                if (result < 0)
                {
                    return variable.MissingValue;
                }
                return result;
            }
        }

        /// <summary>
        /// Adds up the observations of a numerical variable over the inclusive range and returns
        /// the total as a double.
        /// </summary>
        private class SumAggregator : Aggregator
        {
            public SumAggregator()
                : base(typeof(NumericalVariable))
            {
            }

            public override object Apply(Variable variable, int startIndex, int endIndex)
            {
                if (variable == null)
                {
                    ThrowException.ArgumentNull("variable");
                }

                // Make sure we're within bounds
                if (startIndex < 0 || startIndex >= variable.Length)
                {
                    return variable.MissingValue;
                }
                if (endIndex < 0 || endIndex >= variable.Length)
                {
                    return variable.MissingValue;
                }
                if (endIndex < startIndex)
                {
                    return variable.MissingValue;
                }

                // Non-numerical inputs pass the bounds checks but get the missing value here,
                // since only NumericalVariable exposes the double indexer used below.
                NumericalVariable v = variable as NumericalVariable;
                if (v == null)
                {
                    return variable.MissingValue;
                }

                // Example: values 1, 2, 3 over indexes 0 to 2 give 6.
                double sum = 0;
                for (int i = startIndex; i <= endIndex; i++)
                {
                    sum += v[i];
                }

                return sum;
            }
        }

        /// <summary>
        /// Arithmetic mean of a numerical variable over the inclusive range.
        /// </summary>
        private class AverageAggregator : Aggregator
        {
            public AverageAggregator()
                : base(typeof(NumericalVariable))
            {
            }

            public override object Apply(Variable variable, int startIndex, int endIndex)
            {
                if (variable == null)
                {
                    ThrowException.ArgumentNull("variable");
                }

                // Make sure we're within bounds
                if (startIndex < 0 || startIndex >= variable.Length)
                {
                    return variable.MissingValue;
                }
                if (endIndex < 0 || endIndex >= variable.Length)
                {
                    return variable.MissingValue;
                }
                if (endIndex < startIndex)
                {
                    return variable.MissingValue;
                }

                NumericalVariable v = variable as NumericalVariable;
                if (v == null)
                {
                    return variable.MissingValue;
                }

                double sum = 0;
                for (int i = startIndex; i <= endIndex; i++)
                {
                    sum += v[i];
                }

                // The bounds checks guarantee the divisor is at least 1; values 1, 2, 3 give 6 / 3
                // = 2.
                return sum / (endIndex - startIndex + 1);
            }
        }

        /// <summary>
        /// Sample standard deviation, the square root of the same quantity VarianceAggregator
        /// returns.
        /// </summary>
        private class StandardDeviationAggregator : Aggregator
        {
            public StandardDeviationAggregator()
                : base(typeof(NumericalVariable))
            {
            }

            public override object Apply(Variable variable, int startIndex, int endIndex)
            {
                if (variable == null)
                {
                    ThrowException.ArgumentNull("variable");
                }

                // Make sure we're within bounds
                if (startIndex < 0 || startIndex >= variable.Length)
                {
                    return variable.MissingValue;
                }
                if (endIndex < 0 || endIndex >= variable.Length)
                {
                    return variable.MissingValue;
                }
                if (endIndex < startIndex)
                {
                    return variable.MissingValue;
                }

                NumericalVariable v = variable as NumericalVariable;
                if (v == null)
                {
                    return variable.MissingValue;
                }

                // Sum and sum of squares are gathered in one pass, so the mean is never computed
                // separately.
                double sum = 0, sumOfSquares = 0;

                for (int i = startIndex; i <= endIndex; i++)
                {
                    double x = v[i];
                    sum += x;
                    sumOfSquares += x * x;
                }
                int n = endIndex - startIndex + 1;

                // With a single observation n - 1 is zero, so the divisor here is zero.
                return Math.Sqrt((sumOfSquares - (sum * sum / n)) / (n - 1));
            }
        }

        /// <summary>
        /// Sample variance with divisor n - 1 over the inclusive range of a numerical variable.
        /// </summary>
        private class VarianceAggregator : Aggregator
        {
            public VarianceAggregator()
                : base(typeof(NumericalVariable))
            {
            }

            public override object Apply(Variable variable, int startIndex, int endIndex)
            {
                if (variable == null)
                {
                    ThrowException.ArgumentNull("variable");
                }

                // Make sure we're within bounds
                if (startIndex < 0 || startIndex >= variable.Length)
                {
                    return variable.MissingValue;
                }
                if (endIndex < 0 || endIndex >= variable.Length)
                {
                    return variable.MissingValue;
                }
                if (endIndex < startIndex)
                {
                    return variable.MissingValue;
                }

                NumericalVariable v = variable as NumericalVariable;
                if (v == null)
                {
                    return variable.MissingValue;
                }

                double sum = 0, sumOfSquares = 0;

                for (int i = startIndex; i <= endIndex; i++)
                {
                    double x = v[i];
                    sum += x;
                    sumOfSquares += x * x;
                }
                int n = endIndex - startIndex + 1;

                // Computational form of the variance: values 1, 2, 3 give sum 6 and sum of squares
                // 14, so (14 - 36 / 3) / 2 = 1.
                return (sumOfSquares - (sum * sum / n)) / (n - 1);
            }
        }

        /// <summary>
        /// Mean of the range in which each observation is scaled by the weight at the same index in
        /// a separate numerical variable.
        /// </summary>
        private class WeightedAverageAggregator : Aggregator
        {
            /// <summary>
            /// Read at the same indexes as the aggregated variable, so it must be at least as long
            /// as the highest endIndex used.
            /// </summary>
            private NumericalVariable weights;

            public WeightedAverageAggregator(NumericalVariable weights)
                : base(typeof(NumericalVariable))
            {
                if (weights == null)
                {
                    ThrowException.ArgumentNull("weights");
                }

                this.weights = weights;
            }

            public override object Apply(Variable variable, int startIndex, int endIndex)
            {
                if (variable == null)
                {
                    ThrowException.ArgumentNull("variable");
                }

                // Make sure we're within bounds
                if (startIndex < 0 || startIndex >= variable.Length)
                {
                    return variable.MissingValue;
                }
                if (endIndex < 0 || endIndex >= variable.Length)
                {
                    return variable.MissingValue;
                }
                if (endIndex < startIndex)
                {
                    return variable.MissingValue;
                }
                // This test runs only after the variable's own bounds checks pass, and a weights
                // variable too short for the range is reported as an out-of-range endIndex rather
                // than as a missing value.
                if (weights.Length <= endIndex)
                {
                    ThrowException.ArgumentOutOfRange("endIndex");
                }

                NumericalVariable v = variable as NumericalVariable;
                if (v == null)
                {
                    return variable.MissingValue;
                }

                // Example: values 2 and 4 with weights 1 and 3 give sum 2 + 12 = 14 and
                // sumOfWeights 4, so the result is 3.5.
                double sum = 0, sumOfWeights = 0;
                for (int i = startIndex; i <= endIndex; i++)
                {
                    double w = weights[i];
                    sum += w * v[i];
                    sumOfWeights += w;
                }

                return sum / sumOfWeights;
            }
        }

        /// <summary>
        /// Largest observation in the range for numerical, ordered categorical or date/time
        /// variables; no constructor of its own, so the output kind follows the input.
        /// </summary>
        private class MaximumAggregator : Aggregator
        {
            public override object Apply(Variable variable, int startIndex, int endIndex)
            {
                if (variable == null)
                {
                    ThrowException.ArgumentNull("variable");
                }

                // Make sure we're within bounds
                if (startIndex < 0 || startIndex >= variable.Length)
                {
                    return variable.MissingValue;
                }
                if (endIndex < 0 || endIndex >= variable.Length)
                {
                    return variable.MissingValue;
                }
                if (endIndex < startIndex)
                {
                    return variable.MissingValue;
                }

                NumericalVariable nv;
                CategoricalVariable cv;
                DateTimeVariable dv;

                // Comparisons with NaN are false, so a NaN after the first element is never
                // chosen, while a NaN at startIndex stays the result.
                if ((nv = variable as NumericalVariable) != null)
                {
                    // Numerical variable
                    double maximum = nv[startIndex];
                    for (int i = startIndex + 1; i <= endIndex; i++)
                    {
                        double value = nv[i];
                        if (value > maximum)
                        {
                            maximum = value;
                        }
                    }
                    return maximum;
                }
                // Categorical values are compared only when the scale is ordered, using the
                // scale's own comparer; an unordered categorical variable falls through to the
                // remaining checks.
                if ((cv = variable as CategoricalVariable) != null &&
                    cv.Scale.IsOrdered)
                {
                    IComparer comparer = cv.Scale.GetComparer();
                    object maximum = cv.GetValue(startIndex);
                    for (int i = startIndex + 1; i <= endIndex; i++)
                    {
                        object value = cv.GetValue(i);
                        if (comparer.Compare(value, maximum) > 0)
                        {
                            maximum = value;
                        }
                    }
                    return maximum;
                }
                // Strict > keeps the earliest of equal maxima; the same holds for the other
                // branches.
                if ((dv = variable as DateTimeVariable) != null)
                {
                    DateTime maximum = dv[startIndex];
                    for (int i = startIndex + 1; i <= endIndex; i++)
                    {
                        DateTime value = dv[i];
                        if (dv[i] > maximum)
                        {
                            maximum = value;
                        }
                    }
                    return maximum;
                }
                // Reached for any other variable kind and for categorical variables with an
                // unordered scale.
                return variable.MissingValue;
            }
        }

        /// <summary>
        /// Mirror image of MaximumAggregator, keeping the smallest observation; its explicit
        /// constructor sets the same Variable type that the default one would.
        /// </summary>
        private class MinimumAggregator : Aggregator
        {
            public MinimumAggregator()
                : base(typeof(Variable))
            {
            }

            public override object Apply(Variable variable, int startIndex, int endIndex)
            {
                if (variable == null)
                {
                    ThrowException.ArgumentNull("variable");
                }

                // Make sure we're within bounds
                if (startIndex < 0 || startIndex >= variable.Length)
                {
                    return variable.MissingValue;
                }
                if (endIndex < 0 || endIndex >= variable.Length)
                {
                    return variable.MissingValue;
                }
                if (endIndex < startIndex)
                {
                    return variable.MissingValue;
                }

                NumericalVariable nv;
                CategoricalVariable cv;
                DateTimeVariable dv;

                // Strict < keeps the earliest of equal minima, and a NaN at startIndex is never
                // replaced.
                if ((nv = variable as NumericalVariable) != null)
                {
                    // Numerical variable
                    double minimum = nv[startIndex];
                    for (int i = startIndex + 1; i <= endIndex; i++)
                    {
                        double value = nv[i];
                        if (value < minimum)
                        {
                            minimum = value;
                        }
                    }
                    return minimum;
                }
                if ((cv = variable as CategoricalVariable) != null &&
                    cv.Scale.IsOrdered)
                {
                    IComparer comparer = cv.Scale.GetComparer();
                    object minimum = cv.GetValue(startIndex);
                    for (int i = startIndex + 1; i <= endIndex; i++)
                    {
                        object value = cv.GetValue(i);
                        if (comparer.Compare(value, minimum) < 0)
                        {
                            minimum = value;
                        }
                    }
                    return minimum;
                }
                if ((dv = variable as DateTimeVariable) != null)
                {
                    DateTime minimum = dv[startIndex];
                    for (int i = startIndex + 1; i <= endIndex; i++)
                    {
                        DateTime value = dv[i];
                        if (dv[i] < minimum)
                        {
                            minimum = value;
                        }
                    }
                    return minimum;
                }
                return variable.MissingValue;
            }
        }

        #endregion

        /// <summary>
        /// Builds one DateTime observation per consecutive pair of cut points; each range result is
        /// unboxed as DateTime, so the range form must return a DateTime.
        /// </summary>
        private DateTimeVariable ApplyDateTime(Variable variable, int[] indexes)
        {
            // Example: indexes {0, 3, 5} give two ranges, 0 to 2 and 3 to 4, so two observations;
            // the last cut point is exclusive and may equal the variable's length.
            DateTime[] data = new DateTime[indexes.Length - 1];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = (DateTime)Apply(variable, indexes[i],
                    indexes[i + 1] - 1);
            }

            return new DateTimeVariable(variable.Name, data);
        }

        private NumericalVariable ApplyNumerical(Variable variable, int[] indexes)
        {
            double[] data = new double[indexes.Length - 1];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = Convert.ToDouble(Apply(variable, indexes[i],
                    indexes[i + 1] - 1));
            }

            return new NumericalVariable(variable.Name, data);
        }

        /// <summary>
        /// Reuses the input's Scale so that each output code refers to the same categories as the
        /// input, and unboxes each range result as an int code.
        /// </summary>
        private CategoricalVariable ApplyCategorical(Variable variable, int[] indexes)
        {
            CategoricalVariable cv = variable as CategoricalVariable;

            int[] data = new int[indexes.Length - 1];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = (int)Apply(variable, indexes[i],
                    indexes[i + 1] - 1);
            }
            return new CategoricalVariable(variable.Name, cv.Scale, data);
        }

        /// <summary>
        /// Applies the aggregation to the given variable, using the given cut points.
        /// </summary>
        /// <param name="variable"></param>
        /// <param name="indexes"></param>
        /// <returns></returns>
        /// <remarks>
        /// <para>The number of indexes in <paramref name="indexes"/> must be one larger
        /// than the number of output values that are needed. The indexes are cuts in the
        /// original variable, that determine ranges. For index <paramref name="i"/>,
        /// the range starts at <c><paramref name="indexes"/>[i]</c> and ends at
        /// <c><paramref name="indexes"/>[i + 1] - 1</c>.</para>
        /// </remarks>
        public Variable Apply(Variable variable, int[] indexes)
        {
            // Both arguments are checked before the type dispatch, since variable.GetType() below
            // needs a non-null variable.
            if (variable == null)
            {
                ThrowException.ArgumentNull("variable");
            }

            if (indexes == null)
            {
                ThrowException.ArgumentNull("indexes");
            }

            // Use the variable type given by the aggregate function, or if it's the
            // base Variable type, apply to whatever the given variable is.
            Type type = variableType == typeof(Variable) ? variable.GetType() : variableType;

            // Dispatch is by exact type: Sum always takes this branch, while First given a
            // DateTimeVariable goes to ApplyDateTime; a subclass of one of these three types under
            // a Variable-typed aggregator matches none of them.
            if (type == typeof(NumericalVariable))
            {
                return ApplyNumerical(variable, indexes);
            }
            if (type == typeof(CategoricalVariable))
            {
                return ApplyCategorical(variable, indexes);
            }
            if (type == typeof(DateTimeVariable))
            {
                return ApplyDateTime(variable, indexes);
            }
            // No supported output kind matched; the return below is reached only if the helper
            // returns.
            ThrowException.InvalidOperation();
            return null;
        }

        #region Public static summary functions

        /// <summary>
        /// Shared single instances; their only state is the variableType set at construction, so
        /// one object serves every caller.
        /// </summary>
        public static readonly
            Aggregator First = new FirstAggregator();

        public static readonly
            Aggregator Last = new LastAggregator();

        /// <summary>
        /// Produces counts stored as doubles in a NumericalVariable when used through the cut-point
        /// Apply.
        /// </summary>
        public static readonly
            Aggregator Count = new CountAggregator();

        public static readonly
            Aggregator Sum = new SumAggregator();
        public static readonly
            Aggregator Average = new AverageAggregator();
        public static readonly
            Aggregator StandardDeviation = new StandardDeviationAggregator();
        public static readonly
            Aggregator Variance = new VarianceAggregator();
        public static readonly
            Aggregator Maximum = new MaximumAggregator();

        public static readonly
            Aggregator Minimum = new MinimumAggregator();


        /// <summary>
        /// Gets a <see cref="Aggregator"/> for a weighted average.
        /// </summary>
        /// <param name="weights"></param>
        /// <returns></returns>
        public static Aggregator WeightedAverage(NumericalVariable weights)
        {
            // Checked here as well, so a null argument is reported before the nested constructor
            // runs.
            if (weights == null)
            {
                ThrowException.ArgumentNull("weights");
            }
            return new WeightedAverageAggregator(weights);
        }

        /// <summary>
        /// Builds a new NthAggregator for each call; n 0 behaves like First, and negative offsets
        /// are rejected.
        /// </summary>
        public static Aggregator Nth(int n)
        {
            if (n < 0)
            {
                ThrowException.ArgumentOutOfRange("n");
            }
            return new NthAggregator(n);
        }
        #endregion
    }
}
