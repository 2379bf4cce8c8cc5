using System;
using System.Collections.Generic;
using Extreme.Mathematics;
using System.Collections.ObjectModel;

namespace Extreme.Statistics
{
    /// <summary>
    /// Contains options for performing stepwise regression.
    /// </summary>
    /// <threadsafety static="true" instance="false"/>
    public class StepwiseOptions
    {
        private StepwiseCriterion criterion;
        /// <summary>
        /// Stays null until a fixed variable is first set or added; every reader must treat null
        /// the same as an empty list.
        /// </summary>
        internal List<Vector<double>> fixedVariables;
        private StepwiseRegressionMethod method = StepwiseRegressionMethod.ForwardStepwise;
        /// <summary>
        /// Shared empty result returned while no fixed variables exist, so reading FixedVariables
        /// never allocates a list just to report that there are none.
        /// </summary>
        private ReadOnlyCollection<Vector<double>> emptyFixedVariables =
            new ReadOnlyCollection<Vector<double>>(new Vector<double>[0]);

        // Settings for the p-value criterion
        private double pToEnter = 0.05;
        /// <summary>
        /// Removal uses a looser p-value than entry (0.1 against 0.05), so a variable that just
        /// entered is not removed straight away.
        /// </summary>
        private double pToRemove = 0.1;

        // Settings for the statistic criterion
        private double tToEnter = 3.8416; // 3.8416 is t2 quantile: 0.95 df: 1
        /// <summary>
        /// Removal uses a lower bar than entry (2.7056 against 3.8416), so a variable just admitted
        /// is not dropped again at once.
        /// </summary>
        private double tToRemove = 2.7056; // 2.7056 is t2 quantile: 0.90 df: 1

        /// <summary>
        /// Gets a read-only collection of variables that are always in the model.
        /// </summary>
        /// <value>A collection containing the fixed variables.</value>
        /// <remarks>
        /// <para>Use the <see cref="M:AddFixedVariable"/> methods to add additional variables
        /// to this collection, or the <see cref="M:ClearFixedVariables"/> method to clear
        /// all variables from this collection.</para>
        /// </remarks>
        public ReadOnlyCollection<Vector<double>> FixedVariables
        {
            get
            {
                // Before any add or set, the shared empty collection is returned in place of a
                // null.
                if (fixedVariables == null)
                {
                    return emptyFixedVariables;
                }
                // The wrapper is built over the live list, so later adds or clears will show
                // through a collection obtained earlier.
                return new ReadOnlyCollection<Vector<double>>(fixedVariables);
            }
        }

        /// <summary>
        /// Specifies a list of variables that are always in the model.
        /// </summary>
        public void SetFixedVariables(IEnumerable<Vector<double>> variables)
        {
            // Replaces any earlier fixed variables rather than adding to them; a null argument
            // makes the List constructor throw.
            fixedVariables = new List<Vector<double>>(variables);
        }

        /// <summary>
        /// Clears all fixed variables from the options.
        /// </summary>
        public void ClearFixedVariables()
        {
            // With no list yet there is nothing to clear, and no list is created here.
            if (fixedVariables != null)
            {
                fixedVariables.Clear();
            }
        }

        /// <summary>
        /// Adds a fixed variable to the options.
        /// </summary>
        /// <param name="variable">The variable to add.</param>
        public void AddFixedVariable(Vector<double> variable)
        {
            if (fixedVariables == null)
            {
                // The list is created lazily on the first add.
                fixedVariables = new List<Vector<double>>();
            }
            // Duplicates and null vectors are stored as given; nothing here checks them.
            fixedVariables.Add(variable);
        }

        /// <summary>
        /// Adds one or more fixed variables to the options.
        /// </summary>
        /// <param name="variables">The variable to add.</param>
        public void AddFixedVariables(params Vector<double>[] variables)
        {
            if (fixedVariables == null)
            {
                fixedVariables = new List<Vector<double>>();
            }
            // Each element is appended in order; a null array makes AddRange throw.
            fixedVariables.AddRange(variables);
        }

        /// <summary>
        /// Gets or sets the stepwise regression method.
        /// </summary>
        /// <value>
        /// One of the <see cref="StepwiseRegressionMethod"/> values that specifies
        /// which stepwise regression variant to use. The default is
        /// <see cref="StepwiseRegressionMethod.ForwardStepwise"/>.
        /// </value>
        /// <remarks>
        /// <para>This property allows you to specify which method to use for
        /// stepwise regression:</para>
        /// <para>
        /// <list type="table">
        ///     <listheader>
        ///         <term>Method</term>
        ///         <description>Approach</description>
        ///     </listheader>
        ///     <item>
        ///         <term>Forward selection</term>
        ///         <description>In each step, adds the most significant variable to the model
        ///         that is not currently in the model.</description>
        ///     </item>
        ///     <item>
        ///         <term>Backward selection</term>
        ///         <description>In each step, removes the least significant variable from
        ///         the model that is currently in the model.</description>
        ///     </item>
        ///     <item>
        ///         <term>Forward stepwise selection</term>
        ///         <description>Combines forward and backward selection: in each step, adds
        ///         the most significant variable to the model that is not currently in the model,
        ///         then removes the least significant variable from the model currently in the model.</description>
        ///     </item>
        /// </list>
        /// </para>
        /// </remarks>
        public StepwiseRegressionMethod Method
        {
            get { return method; }
            set { method = value; }
        }

        /// <summary>
        /// Gets or sets the stepwise selection criterion.
        /// </summary>
        /// <value>One of the <see cref="StepwiseCriterion"/> values that specifies
        /// which criterion to use for selecting variables.</value>
        /// <remarks>
        /// <para>The threshold values depend on the selection criterion:</para>
        /// <para>
        /// <list type="table">
        ///     <listheader>
        ///         <term>Criterion</term>
        ///         <description>Threshold Properties</description>
        ///     </listheader>
        ///     <item>
        ///         <term><see cref="StepwiseCriterion.PValue"/></term>
        ///         <description><see cref="P:ToEnterPValueThreshold"/>
        ///             <see cref="P:ToRemovePValueThreshold"/></description>
        ///     </item>
        ///     <item>
        ///         <term><see cref="StepwiseCriterion.Statistic"/></term>
        ///         <description><see cref="P:ToEnterStatisticThreshold"/>
        ///             <see cref="P:ToRemoveStatisticThreshold"/></description>
        ///     </item>
        /// </list>
        /// </para>
        /// </remarks>
        public StepwiseCriterion Criterion
        {
            get { return criterion; }
            set { criterion = value; }
        }

        /// <summary>
        /// Gets or sets the threshold p-value for including variables in the model.
        /// </summary>
        /// <value>A probability value specifying the highest p-value of a variable
        /// that may be included in the model. Must be between 0 and 1; the default is
        /// 0.05.</value>
        public double ToEnterPValueThreshold
        {
            get { return pToEnter; }
            set
            {
                // Setting either p-value threshold also switches the criterion to PValue. That
                // switch happens before the range check, so an out-of-range value still changes
                // the criterion even though the threshold keeps its old value.
                criterion = StepwiseCriterion.PValue;
                // The bounds are inclusive, so 0 and 1 are both accepted.
                if (value < 0.0 || value > 1.0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                pToEnter = value;
            }
        }

        /// <summary>
        /// Gets or sets the threshold p-value for removing variables from the model.
        /// </summary>
        /// <value>A probability value specifying the highest p-value of a variable
        /// required to remain in the model. Must be between 0 and 1; the default is
        /// 0.1.</value>
        public double ToRemovePValueThreshold
        {
            get { return pToRemove; }
            set
            {
                // Changes the criterion before validating, exactly as the entry threshold does.
                criterion = StepwiseCriterion.PValue;
                if (value < 0.0 || value > 1.0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                pToRemove = value;
            }
        }

        /// <summary>
        /// Gets or sets the threshold statistic value for including variables in the model.
        /// </summary>
        /// <value>A value specifying the lowest value of the
        /// statistic that a variable must have to be included in the model.
        /// For normal models, the test statistic is the t-value, while for some other model
        /// types (such as logistic regression), the z-score is used. The default is 3.8416,
        /// the square of the t- or z-value often quoted as a threshold.</value>
        /// <remarks>
        /// <para>The statistics used for comparing a variable to the threshold value are the
        /// t-statistics for normal models, and z-scores for logistic regression models.</para>
        /// </remarks>
        public double ToEnterStatisticThreshold
        {
            get { return tToEnter; }
            set
            {
                // Unlike the p-value setters, this accepts any value and leaves Criterion as it
                // is.
                tToEnter = value;
            }
        }

        /// <summary>
        /// Gets or sets the threshold statistic value for removing variables from the model.
        /// </summary>
        /// <value>A value specifying the lowest value of the
        /// statistic that a variable must have to remain in the model.
        /// The test statistics are t- and z-scores.
        /// </value>
        public double ToRemoveStatisticThreshold
        {
            get { return tToRemove; }
            set
            {
                // Accepts any value and leaves Criterion unchanged.
                tToRemove = value;
            }
        }

        /// <summary>
        /// The threshold the selection step compares against. A p-value enters when it is at or
        /// below this value, while a statistic must reach at least this value.
        /// </summary>
        internal double EnterThreshold
        {
            get
            {
                // Any criterion other than PValue falls through to the statistic threshold.
                if (Criterion == StepwiseCriterion.PValue)
                {
                    return ToEnterPValueThreshold;
                }
                else
                {
                    return ToEnterStatisticThreshold;
                }
            }
        }

        /// <summary>
        /// Chooses between the two removal thresholds by the current Criterion, just as
        /// EnterThreshold chooses for entry.
        /// </summary>
        internal double RemoveThreshold
        {
            get
            {
                if (Criterion == StepwiseCriterion.PValue)
                {
                    return ToRemovePValueThreshold;
                }
                else
                {
                    return ToRemoveStatisticThreshold;
                }
            }
        }
    }
}
