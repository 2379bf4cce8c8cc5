using System;
using System.Collections.Generic;
using System.Linq;

namespace Extreme.Statistics
{
    /// <summary>
    /// Provides options for stepwise regression methods.
    /// </summary>
    public class StepwiseOptions
    {
        #region Fields

        private StepwiseRegressionMethod method = StepwiseRegressionMethod.ForwardStepwise;
        private StepwiseCriterion criterion;
        internal List<Mathematics.Vector<double>> fixedVariables;
        /// <summary>
        /// Shared empty collection, returned when no fixed variables have been set, so the getter
        /// never returns null.
        /// </summary>
        System.Collections.ObjectModel.ReadOnlyCollection<Mathematics.Vector<double>> noFix = new System.Collections.ObjectModel.ReadOnlyCollection<Mathematics.Vector<double>>(new Mathematics.Vector<double>[0]);

        private double toEnterPValueThreshold = 0.05;
        private double toRemovePValueThreshold = 0.1;
        /// <summary>
        /// Default F thresholds for entering and removing a variable under the statistic criterion.
        /// </summary>
        private double toEnterStatisticThreshold = 3.8416;
        private double toRemoveStatisticThreshold = 2.7056;
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        public StepwiseOptions()
        {
        }
        #endregion Constructors

        #region FixedVariables
        /// <summary>
        /// Gets the variables that are forced into the model and cannot be removed.
        /// </summary>
        /// <value>
        /// A <see cref="Array"/> of <see cref="Mathematics.Vector{Double}"/> objects.
        /// </value>
        public System.Collections.ObjectModel.ReadOnlyCollection<Mathematics.Vector<double>> FixedVariables
        {
            // Wraps the live list rather than a copy, so later Add or Clear calls show through a
            // collection returned earlier.
            get { return fixedVariables == null ? noFix : new System.Collections.ObjectModel.ReadOnlyCollection<Mathematics.Vector<double>>(fixedVariables); }
        }

        /// <summary>
        /// Sets the variables that are forced into the model and cannot be removed.
        /// </summary>
        /// <param name="variables">
        /// A sequence in which the element type is
        /// <see cref="Mathematics.Vector{Double}" />.
        /// </param>
        public void SetFixedVariables(
            System.Collections.Generic.IEnumerable<Mathematics.Vector<double>> variables)
        {
            // Copies the sequence, so later changes to the caller's source do not affect these
            // options.
            this.fixedVariables = new List<Mathematics.Vector<double>>(variables);
        }

        /// <summary>
        /// Clears the fixed variables.
        /// </summary>
        public void ClearFixedVariables()
        {
            if (this.fixedVariables != null)
            {
                this.fixedVariables.Clear();
            }
        }

        /// <summary>
        /// Adds a variable to the set of fixed variables.
        /// </summary>
        /// <param name="variable">
        /// A <see cref="Mathematics.Vector{Double}" />
        /// that will always be in the model.
        /// </param>
        public void AddFixedVariable(Mathematics.Vector<double> variable)
        {
            if (this.fixedVariables == null)
            {
                this.fixedVariables = new List<Mathematics.Vector<double>>();
            }
            this.fixedVariables.Add(variable);
        }

        /// <summary>
        /// Adds variables to the set of fixed variables.
        /// </summary>
        /// <param name="variables">
        /// A <see cref="Mathematics.Vector{Double}" />
        /// that will always be in the model.
        /// </param>
        public void AddFixedVariables(params Mathematics.Vector<double>[] variables)
        {
            if (this.fixedVariables == null)
            {
                this.fixedVariables = new List<Mathematics.Vector<double>>();
            }
            this.fixedVariables.AddRange(variables);
        }
        #endregion Fixed

        #region Method
        /// <summary>
        /// Gets or sets the method of stepwise regression.
        /// </summary>
        /// <value>
        /// A <see cref="StepwiseRegressionMethod"/> value.
        /// </value>
        public StepwiseRegressionMethod Method
        {
            get { return method; }
            set { method = value; }
        }
        #endregion Method

        #region Criterion
        /// <summary>
        /// Gets or sets the criterion against which to select variables.
        /// </summary>
        /// <value>
        /// A <see cref="StepwiseCriterion"/> value.
        /// </value>
        public StepwiseCriterion Criterion
        {
            get { return criterion; }
            set { criterion = value; }
        }
        #endregion Criterion

        #region P value threshold
        /// <summary>
        /// Gets or sets the P value threshold for a variable to enter a model.
        /// </summary>
        /// <value>
        /// A <see cref="double"/> value.
        /// </value>
        public double ToEnterPValueThreshold
        {
            get { return toEnterPValueThreshold; }
            set
            {
                // Setting any p-value threshold also switches the criterion to PValue, even if the
                // value is then rejected as out of range.
                criterion = StepwiseCriterion.PValue;
                if (value < 0.0 || value > 1.0)
                    throw new ArgumentOutOfRangeException("value");

                toEnterPValueThreshold = value;
            }
        }

        /// <summary>
        /// Gets or sets the P value threshold 
        /// for a variable to be removed from a model.
        /// </summary>
        /// <value>
        /// A <see cref="double"/> value.
        /// </value>
        public double ToRemovePValueThreshold
        {
            get { return toRemovePValueThreshold; }
            set
            {
                criterion = StepwiseCriterion.PValue;
                if (value < 0.0 || value > 1.0)
                    throw new ArgumentOutOfRangeException("value");

                toRemovePValueThreshold = value;
            }
        }
        #endregion P value threshold

        #region Variable statistic threshold
        /// <summary>
        /// Gets or sets the critical statistic
        /// for a variable to enter a model.
        /// </summary>
        /// <value>
        /// The absolute critical value for variable entry, based on the entry statistic (e.g., T).
        /// </value>
        public double ToEnterStatisticThreshold
        {
            get { return toEnterStatisticThreshold; }
            set
            {
                // Unlike the p-value setters, this leaves the criterion unchanged and accepts any
                // value.
                toEnterStatisticThreshold = value;
            }
        }

        /// <summary>
        /// Gets or sets the critical statistic
        /// for a variable to be removed from a model.
        /// </summary>
        /// <value>
        /// The absolute critical value for variable removal, based on the removal statistic (e.g., T).
        /// </value>
        public double ToRemoveStatisticThreshold
        {
            get { return toRemoveStatisticThreshold; }
            set
            {
                toRemoveStatisticThreshold = value;
            }
        }
        #endregion Variable statistic threshold
        /// <summary>
        /// The entry threshold for whichever criterion is active. The stepwise loop compares
        /// p-values against it with the opposite direction from raw F values.
        /// </summary>
        internal double GetActionThreshold()
        {
            return Criterion == StepwiseCriterion.PValue
                ? ToEnterPValueThreshold
                : ToEnterStatisticThreshold;
        }

        internal double GetToleranceThreshold()
        {
            return Criterion == StepwiseCriterion.PValue
                ? ToRemovePValueThreshold
                : ToRemoveStatisticThreshold;
        }
    }
}
