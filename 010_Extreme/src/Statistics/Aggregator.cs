/*
 * Reduces inclusive index ranges of a Variable to single values and builds grouped result
 * variables from them. The abstract range Apply handles one group. Nested subclasses implement it
 * and are exposed as static singletons, or through the WeightedAverage and Nth factories. The
 * public Apply(variable, indexes) treats the indexes array as group boundaries and calls the range
 * Apply once per group. It then wraps the results in a new variable with the input's name, whose
 * type is either the input's own type or a type fixed when the aggregator was built. Bad or
 * reversed bounds in most overrides yield the variable's MissingValue rather than an exception,
 * while a null variable always throws.
 */
using System;

namespace Extreme.Statistics {
    /// <summary>
    /// This is the base class of a hierarchy that allows us to aggregate alaises
    /// of partial functions applied over subsets of a variable.
    /// </summary>
    [Serializable]
    public abstract class Aggregator {
        /// <summary>
        /// Aggregates the first element in the set.
        /// Treats empty set as <c>NaN</c>.
        /// </summary>
        public static readonly Aggregator First = new FirstAggregator();

        /// <summary>
        /// Aggregates the last element in the set.
        /// Treats empty set as <c>NaN</c>.
        /// </summary>
        public static readonly Aggregator Last = new LastAggregator();

        /// <summary>
        /// Counts the number of elements in the set.
        /// Counts the empty set as <c>NaN</c>.
        /// </summary>
        public static readonly Aggregator Count = new CountAggregator();

        /// <summary>
        /// Computes the sum of the elements in the set.
        /// Returns <c>NaN</c> for empty sets.
        /// </summary>
        public static readonly Aggregator Sum = new SumAggregator();

        /// <summary>
        /// Computes the arithmetic mean of the elements in the set.
        /// Returns <c>NaN</c> for empty sets.
        /// </summary>
        public static readonly Aggregator Average = new AverageAggregator();

        /// <summary>
        /// Computes the standard deviation of the elements in the set.
        /// Returns <c>NaN</c> for empty sets or sets with less than two elements.
        /// </summary>
        public static readonly Aggregator StandardDeviation = new StandardDeviationAggregator();

        /// <summary>
        /// Computes the variance of the elements in the set.
        /// Returns <c>NaN</c> for empty sets or sets with less than two elements.
        /// </summary>
        public static readonly Aggregator Variance = new VarianceAggregator();

        /// <summary>
        /// Finds the element in the set that has the maximum value.
        /// Returns <c>NaN</c> for empty sets.
        /// </summary>
        public static readonly Aggregator Maximum = new MaximumAggregator();

        /// <summary>
        /// Finds the element in the set that has the minimum value.
        /// Returns <c>NaN</c> for empty sets.
        /// </summary>
        public static readonly Aggregator Minimum = new MinimumAggregator();

        /// <summary>
        /// Returns an aggregator that computes the weighted average of the set
        /// of values, with weights taken from the specified variable.
        /// </summary>
        public static Aggregator WeightedAverage(NumericalVariable weights) {
            // Null is rejected here so the caller gets the error before an aggregator exists; the
            // nested constructor repeats the same check.
            if (ReferenceEquals(weights, null)) {
                throw new ArgumentNullException("weights");
            }
            return new WeightedAverageAggregator(weights);
        }

        /// <summary>
        /// Returns an aggregator that aggregates the <c>n</c>-th element of each
        /// group.
        /// </summary>
        public static Aggregator Nth(int n) {
            // n is a zero-based offset from the start of each group, so Nth(0) picks the same
            // element as First; NthAggregator itself does not re-check the sign.
            if (n < 0) {
                throw new ArgumentOutOfRangeException("n");
            }
            return new NthAggregator(n);
        }

        /// <summary>
        /// The Variable subclass that grouped results are built as; typeof(Variable) itself acts as
        /// a marker meaning "same type as the aggregated variable".
        /// </summary>
        Type variableType;

        /// <summary>
        /// Creates a new aggregator that produces variables of the specified type.
        /// </summary>
        protected Aggregator(Type variableType) {
            if (ReferenceEquals(variableType, null)) {
                throw new ArgumentNullException("variableType");
            }
            // Only Variable or one of its subclasses is accepted, anything else raises
            // InvalidCastException, so the type dispatch in Apply only ever sees variable types.
            if (!variableType.IsSubclassOf(typeof(Variable))
                && variableType != typeof(Variable)) {
                throw new InvalidCastException();
            }
            this.variableType = variableType;
        }

        /// <summary>
        /// Creates a new aggregator that produces variables of the same type
        /// as the aggregated variable.
        /// </summary>
        protected Aggregator()
            : this(typeof(Variable)) {
        }

        /// <summary>
        /// Aggregates the specified variable over the selected range.
        /// </summary>
        public abstract object Apply(Variable variable,
            int startIndex, int endIndex);

        #region "Apply" methods

        /// <summary>
        /// Each consecutive pair of boundaries delimits one group, from indexes[i] to indexes[i +
        /// 1] - 1 inclusive; for indexes {0, 3, 5} the groups are [0..2] and [3..4] and the result
        /// has two entries.
        /// </summary>
        DateTimeVariable ApplyDateTime(Variable variable, int[] indexes) {
            // One fewer result than boundaries, so a single-element boundary array produces an
            // empty result variable.
            var times = new DateTime[indexes.Length - 1];
            for (var i = 0; i < times.Length; i++) {
                times[i] = (DateTime)Apply(variable, indexes[i],
                    indexes[i + 1] - 1);
            }
            return new DateTimeVariable(variable.Name, times);
        }

        NumericalVariable ApplyNumerical(Variable variable, int[] indexes) {
            var data = new double[indexes.Length - 1];
            for (var i = 0; i < data.Length; i++) {
                data[i] = Convert.ToDouble(
                    Apply(variable, indexes[i],
                    indexes[i + 1] - 1));
            }
            return new NumericalVariable(variable.Name, data);
        }

        CategoricalVariable ApplyCategorical(Variable variable, int[] indexes) {
            // The input's Scale is carried onto the result so the integer category codes returned
            // per group keep their meaning.
            var cat = variable as CategoricalVariable;
            var data = new int[indexes.Length - 1];
            for (var i = 0; i < data.Length; i++) {
                // The per-group result must unbox as int, which matches codes read from a
                // categorical variable by First, Last, Nth, Maximum and Minimum.
                data[i] = (int)Apply(variable, indexes[i],
                    indexes[i + 1] - 1);
            }
            return new CategoricalVariable(variable.Name, cat.Scale, data);
        }

        /// <summary>
        /// Aggregates the specified variable over the selected indexes.
        /// </summary>
        public Variable Apply(Variable variable, int[] indexes) {
            if (ReferenceEquals(variable, null)) {
                throw new ArgumentNullException("variable");
            }
            if (ReferenceEquals(indexes, null)) {
                throw new ArgumentNullException("indexes");
            }
            // Chooses the output type: Count fixes NumericalVariable, so counting a
            // CategoricalVariable still yields numbers, while First keeps the marker type and so
            // returns the same kind of variable it was given.
            var type = variableType == typeof(Variable)
                ? variable.GetType() : variableType;
            if (type == typeof(NumericalVariable)) {
                return ApplyNumerical(variable, indexes);
            }
            if (type == typeof(CategoricalVariable)) {
                return ApplyCategorical(variable, indexes);
            }
            if (type == typeof(DateTimeVariable)) {
                return ApplyDateTime(variable, indexes);
            }
            Debug.ThrowUnhandledCase();
            return null;
        }
        #endregion

        /// <summary>
        /// Picks the element at startIndex + n within each group; the result type follows the input
        /// because the base is given typeof(Variable).
        /// </summary>
        class NthAggregator : Aggregator {
            int n;
            public NthAggregator(int n)
                : base(typeof(Variable)) {
                this.n = n;
            }

            /// <inheritdoc />
            public override object Apply(Variable variable,
                int startIndex, int endIndex) {
                if (ReferenceEquals(variable, null)) {
                    throw new ArgumentNullException("variable");
                }
                // Both bounds must be valid positions in the variable and ordered; otherwise the
                // group yields the variable's missing value instead of throwing, and the other
                // aggregators repeat this pattern.
                if (startIndex < 0 || startIndex >= variable.Length) {
                    return variable.MissingValue;
                }
                if (endIndex < 0 || endIndex >= variable.Length) {
                    return variable.MissingValue;
                }
                if (endIndex < startIndex) {
                    return variable.MissingValue;
                }
                // The group must hold at least n + 1 elements; for the group [4..6], n = 2 reads
                // index 6, while n = 3 would need index 7 and returns the missing value.
                if (startIndex + n > endIndex) {
                    return variable.MissingValue;
                }
                return variable.GetValue(startIndex + n);
            }
        }

        /// <summary>
        /// Uses the parameterless base constructor, so the output variable has the same type as the
        /// input.
        /// </summary>
        class FirstAggregator : Aggregator {
            public FirstAggregator() {
            }

            /// <inheritdoc />
            public override object Apply(Variable variable,
                int startIndex, int endIndex) {

                if (ReferenceEquals(variable, null)) {
                    throw new ArgumentNullException("variable");
                }
                if (startIndex < 0 || startIndex >= variable.Length) {
                    return variable.MissingValue;
                }
                if (endIndex < 0 || endIndex >= variable.Length) {
                    return variable.MissingValue;
                }
                if (endIndex < startIndex) {
                    return variable.MissingValue;
                }
                // Returns the raw stored value at the group's start, without any type-specific
                // conversion.
                return variable.GetValue(startIndex);
            }
        }

        /// <summary>
        /// Mirror of FirstAggregator that reads the group's end index instead of its start.
        /// </summary>
        class LastAggregator : Aggregator {
            public LastAggregator() {
            }

            /// <inheritdoc />
            public override object Apply(Variable variable,
                int startIndex, int endIndex) {

                if (ReferenceEquals(variable, null)) {
                    throw new ArgumentNullException("variable");
                }
                if (startIndex < 0 || startIndex >= variable.Length) {
                    return variable.MissingValue;
                }
                if (endIndex < 0 || endIndex >= variable.Length) {
                    return variable.MissingValue;
                }
                if (endIndex < startIndex) {
                    return variable.MissingValue;
                }
                return variable.GetValue(endIndex);
            }
        }

        /// <summary>
        /// Counts positions in the range rather than inspecting values, so every element between
        /// the bounds is counted whatever it holds; results are always numerical.
        /// </summary>
        class CountAggregator : Aggregator {
            public CountAggregator()
                : base(typeof(NumericalVariable)) {
            }
            /// <inheritdoc />
            public override object Apply(Variable variable,
                int startIndex, int endIndex) {

                if (ReferenceEquals(variable, null)) {
                    throw new ArgumentNullException("variable");
                }
                if (startIndex < 0 || startIndex >= variable.Length) {
                    return variable.MissingValue;
                }
                if (endIndex < 0 || endIndex >= variable.Length) {
                    return variable.MissingValue;
                }
                // Reversed bounds are not rejected separately: start 5 and end 4 give 0, which is
                // returned as a count, while start 5 and end 3 give -1 and yield the missing
                // value.
                int overallCount = endIndex - startIndex + 1;
                if (overallCount < 0) {
                    return variable.MissingValue;
                } else {
                    return overallCount;
                }
            }
        }

        /// <summary>
        /// Produces a numerical result only for numerical input; any other variable type yields the
        /// missing value for each group.
        /// </summary>
        class SumAggregator : Aggregator {
            /// <inheritdoc />
            public SumAggregator()
                : base(typeof(NumericalVariable)) {
            }
            /// <inheritdoc />
            public override object Apply(Variable variable,
                int startIndex, int endIndex) {

                if (ReferenceEquals(variable, null)) {
                    throw new ArgumentNullException("variable");
                }
                if (startIndex < 0 || startIndex >= variable.Length) {
                    return variable.MissingValue;
                }
                if (endIndex < 0 || endIndex >= variable.Length) {
                    return variable.MissingValue;
                }
                if (endIndex < startIndex) {
                    return variable.MissingValue;
                }
                var numVar = variable as NumericalVariable;
                if (ReferenceEquals(numVar, null)) {
                    return variable.MissingValue;
                }
                // A plain running total with no skipping, so a NaN anywhere in the range makes the
                // sum NaN by IEEE arithmetic.
                var sum = 0.0;
                for (var i = startIndex; i <= endIndex; i++) {
                    sum += numVar[i];
                }
                return sum;
            }
        }

        class AverageAggregator : Aggregator {
            /// <inheritdoc />
            public AverageAggregator()
                : base(typeof(NumericalVariable)) {
            }
            /// <inheritdoc />
            public override object Apply(Variable variable, int startIndex, int endIndex) {
                if (ReferenceEquals(variable, null)) {
                    throw new ArgumentNullException("variable");
                }
                if (startIndex < 0 || startIndex >= variable.Length) {
                    return variable.MissingValue;
                }
                if (endIndex < 0 || endIndex >= variable.Length) {
                    return variable.MissingValue;
                }
                if (endIndex < startIndex) {
                    return variable.MissingValue;
                }
                var numVar = variable as NumericalVariable;
                if (ReferenceEquals(numVar, null)) {
                    return variable.MissingValue;
                }
                var sum = 0.0;
                for (var i = startIndex; i <= endIndex; i++) {
                    sum += numVar[i];
                }
                // The earlier checks guarantee endIndex >= startIndex, so the divisor is at least
                // 1; for values 2, 4, 9 the result is 15 / 3 = 5.
                return sum / (endIndex - startIndex + 1);
            }
        }

        /// <summary>
        /// Computes the sample standard deviation in one pass from the running sum and sum of
        /// squares.
        /// </summary>
        class StandardDeviationAggregator : Aggregator {
            /// <inheritdoc />
            public StandardDeviationAggregator()
                : base(typeof(NumericalVariable)) {
            }
            /// <inheritdoc />
            public override object Apply(Variable variable, int startIndex, int endIndex) {
                if (ReferenceEquals(variable, null)) {
                    throw new ArgumentNullException("variable");
                }
                if (startIndex < 0 || startIndex >= variable.Length) {
                    return variable.MissingValue;
                }
                if (endIndex < 0 || endIndex >= variable.Length) {
                    return variable.MissingValue;
                }
                if (endIndex < startIndex) {
                    return variable.MissingValue;
                }
                var numVar = variable as NumericalVariable;
                if (ReferenceEquals(numVar, null)) {
                    return variable.MissingValue;
                }
                var sum = 0.0;
                var sumSqr = 0.0;
                for (var i = startIndex; i <= endIndex; i++) {
                    var x = numVar[i];
                    sum += x;
                    sumSqr += x * x;
                }
                int n = endIndex - startIndex + 1;
                // Sample formula with divisor n - 1: for values 1, 2, 3 the sum is 6, the sum of
                // squares 14, and (14 - 36 / 3) / 2 = 1, giving 1. A single-element group gives 0
                // / 0, which is NaN in double arithmetic.
                return Math.Sqrt((sumSqr - sum * sum / n) / (n - 1));
            }
        }

        /// <summary>
        /// Same one-pass computation as StandardDeviationAggregator, returned without the square
        /// root.
        /// </summary>
        class VarianceAggregator : Aggregator {
            /// <inheritdoc />
            public VarianceAggregator() : base(typeof(NumericalVariable)) { }
            /// <inheritdoc />
            public override object Apply(Variable variable, int startIndex, int endIndex) {
                if (ReferenceEquals(variable, null)) {
                    throw new ArgumentNullException("variable");
                }
                if (startIndex < 0 || startIndex >= variable.Length) {
                    return variable.MissingValue;
                }
                if (endIndex < 0 || endIndex >= variable.Length) {
                    return variable.MissingValue;
                }
                if (endIndex < startIndex) {
                    return variable.MissingValue;
                }
                var numVar = variable as NumericalVariable;
                if (ReferenceEquals(numVar, null)) {
                    return variable.MissingValue;
                }
                var sum = 0.0;
                var sumSqr = 0.0;
                for (var i = startIndex; i <= endIndex; i++) {
                    var x = numVar[i];
                    sum += x;
                    sumSqr += x * x;
                }
                int n = endIndex - startIndex + 1;
                // For values 1, 2, 3 this is (14 - 12) / 2 = 1. With n = 1 the division is by zero
                // and yields NaN.
                return (sumSqr - sum * sum / n) / (n - 1);
            }
        }

        /// <summary>
        /// Holds a weights variable that is indexed by the same positions as the aggregated
        /// variable, so both must be aligned row for row.
        /// </summary>
        class WeightedAverageAggregator : Aggregator {
            NumericalVariable weights;
            public WeightedAverageAggregator(NumericalVariable weights)
                : base(typeof(NumericalVariable)) {
                if (ReferenceEquals(weights, null)) {
                    throw new ArgumentNullException("weights");
                }
                this.weights = weights;
            }

            /// <inheritdoc />
            public override object Apply(Variable variable,
                int startIndex, int endIndex) {
                if (ReferenceEquals(variable, null)) {
                    throw new ArgumentNullException("variable");
                }
                if (startIndex < 0 || startIndex >= variable.Length) {
                    return variable.MissingValue;
                }
                if (endIndex < 0 || endIndex >= variable.Length) {
                    return variable.MissingValue;
                }
                if (endIndex < startIndex) {
                    return variable.MissingValue;
                }
                // Unlike the bound checks above, a weights variable that is too short raises an
                // exception instead of returning the missing value.
                if (weights.Length < endIndex) {
                    throw new ArgumentOutOfRangeException("endIndex");
                }
                var numericalVariable = variable as NumericalVariable;
                if (ReferenceEquals(numericalVariable, null)) {
                    return variable.MissingValue;
                }
                var weight = 0.0;
                var sum = 0.0;
                for (var i = startIndex; i <= endIndex; i++) {
                    var currentWeight = this.weights[i];
                    sum += currentWeight * numericalVariable[i];
                    weight += currentWeight;
                }
                // For values 10, 20 with weights 1, 3 this is (10 + 60) / 4 = 17.5. Weights
                // summing to zero give NaN or an infinity under IEEE division rather than an
                // exception.
                return sum / weight;
            }
        }

        /// <summary>
        /// Dispatches on the runtime variable type: numerical values compare as doubles, ordered
        /// categorical values through the scale's comparer, and date-times directly. Any other case
        /// yields the missing value, and the output keeps the input's type.
        /// </summary>
        class MaximumAggregator : Aggregator {
            /// <inheritdoc />
            public MaximumAggregator()
                : base() {
            }
            /// <inheritdoc />
            public override object Apply(Variable variable, int startIndex, int endIndex) {
                if (ReferenceEquals(variable, null)) {
                    throw new ArgumentNullException("variable");
                }
                if (startIndex < 0 || startIndex >= variable.Length) {
                    return variable.MissingValue;
                }
                if (endIndex < 0 || endIndex >= variable.Length) {
                    return variable.MissingValue;
                }
                if (endIndex < startIndex) {
                    return variable.MissingValue;
                }

                var numVar = variable as NumericalVariable;
                if (!ReferenceEquals(numVar, null)) {
                    // Seeding with the first element makes a one-element group return that
                    // element. Comparisons with NaN are false, so a NaN later in the range never
                    // replaces max, while a NaN at startIndex stays the result.
                    double max = numVar[startIndex];
                    for (int i = startIndex + 1; i <= endIndex; i++) {
                        double d = numVar[i];
                        if (d > max) max = d;
                    }
                    return max;
                }

                var catVar = variable as CategoricalVariable;
                // Unordered scales have no meaningful maximum, so they skip this branch and fall
                // through to the later checks.
                if (!ReferenceEquals(catVar, null)
                    && catVar.Scale.IsOrdered == true) {
                    // Values are compared as the objects returned by GetValue; with a strict
                    // greater-than test, ties keep the earliest value.
                    var comparer = catVar.Scale.GetComparer();
                    object max = catVar.GetValue(startIndex);
                    for (int i = startIndex + 1; i <= endIndex; i++) {
                        object d = catVar.GetValue(i);
                        if (comparer.Compare(d, max) > 0) max = d;
                    }
                    return max;
                }

                var datVar = variable as DateTimeVariable;
                if (!ReferenceEquals(datVar, null)) {
                    // DateTime values compare chronologically; ties keep the earliest occurrence.
                    var max = datVar[startIndex];
                    for (int i = startIndex + 1; i <= endIndex; i++) {
                        DateTime d = datVar[i];
                        if (datVar[i] > max) max = d;
                    }
                    return max;
                }
                return variable.MissingValue;
            }
        }

        /// <summary>
        /// Mirror of MaximumAggregator using less-than comparisons, with the same type dispatch,
        /// NaN behaviour and tie rule.
        /// </summary>
        class MinimumAggregator : Aggregator {
            /// <inheritdoc />
            public MinimumAggregator()
                : base() {
            }
            /// <inheritdoc />
            public override object Apply(Variable variable, int startIndex, int endIndex) {
                if (ReferenceEquals(variable, null)) {
                    throw new ArgumentNullException("variable");
                }
                if (startIndex < 0 || startIndex >= variable.Length) {
                    return variable.MissingValue;
                }
                if (endIndex < 0 || endIndex >= variable.Length) {
                    return variable.MissingValue;
                }
                if (endIndex < startIndex) {
                    return variable.MissingValue;
                }

                var numVar = variable as NumericalVariable;
                if (!ReferenceEquals(numVar, null)) {
                    double min = numVar[startIndex];
                    for (int i = startIndex + 1; i <= endIndex; i++) {
                        double d = numVar[i];
                        if (d < min) min = d;
                    }
                    return min;
                }

                var catVar = variable as CategoricalVariable;
                if (!ReferenceEquals(catVar, null)
                    && catVar.Scale.IsOrdered == true) {
                    // The scale's comparer defines order for ordered categories; unordered scales
                    // never reach this point.
                    var comparer = catVar.Scale.GetComparer();
                    object min = catVar.GetValue(startIndex);
                    for (int i = startIndex + 1; i <= endIndex; i++) {
                        object d = catVar.GetValue(i);
                        if (comparer.Compare(d, min) < 0) min = d;
                    }
                    return min;
                }

                var datVar = variable as DateTimeVariable;
                if (!ReferenceEquals(datVar, null)) {
                    var min = datVar[startIndex];
                    for (int i = startIndex + 1; i <= endIndex; i++) {
                        DateTime d = datVar[i];
                        if (datVar[i] < min) min = d;
                    }
                    return min;
                }
                return variable.MissingValue;
            }
        }
    }
}
