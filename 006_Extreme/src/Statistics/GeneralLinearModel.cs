using System;

namespace Extreme.Statistics
{
	/// <summary>
	/// Represents a general linear model applied to a certain data set.
	/// </summary>
	/// <remarks>
	/// 	<para>This abstract class defines the core API that all general
	/// linear models share, regardless of model type and kind of
	/// algorithm used to compute the model.</para>
	/// </remarks>
	public abstract class GeneralLinearModel
	{
		/// <summary>
		/// Shared placeholder model with no variables; its Compute does nothing except set the
		/// computed flag.
		/// </summary>
		internal static readonly EmptyModel Empty = new EmptyModel();
		/// <summary>
		/// The name for the intercept parameter: "(Intercept)"
		/// </summary>
		public const string DefaultInterceptParameterName = "(Intercept)";

		private VariableCollection independentVariables;
		private VariableCollection dependentVariables;
		private ParameterCollection parameters;
		private AnovaTable anovaTable;
		private bool computed;

		/// <summary>
		/// Computes the model for the data currently in the
		/// data collection and the assigned variables.
		/// </summary>
		protected abstract void ComputeModel();

		/// <summary>
		/// Exists only so the nested EmptyModel can derive without calling the public constructors.
		/// Those constructors call License.Verify and allocate the collections and the ANOVA table.
		/// </summary>
		private GeneralLinearModel()
		{
		}

		internal static InvalidOperationException NotComputedException()
		{
			return new InvalidOperationException();
		}

		/// <summary>
		/// Initializes a new instance of <see cref="GeneralLinearModel"/> with the specified settings.
		/// </summary>
		/// <param name="maxDependentVariables">Maximum number of dependent variables per observation.</param>
		/// <param name="anovaTableRowCount">Number of rows in the ANOVA table.</param>
		protected GeneralLinearModel(int maxDependentVariables, int anovaTableRowCount)
		{
			// The license check runs before any collection is created. If it throws, no partially
			// built model exists.
			License.Verify();
			parameters = new ParameterCollection(this);
			// Independent variables have no practical limit. Dependent variables are capped by
			// maxDependentVariables, which is always 1 in the convenience constructors.
			independentVariables = new VariableCollection(this, Int32.MaxValue);
			dependentVariables = new VariableCollection(this, maxDependentVariables);
			anovaTable = new AnovaTable(anovaTableRowCount);
		}

		/// <summary>
		/// Initializes a new instance of <see cref="GeneralLinearModel"/> 
		/// with the specified dependent and independent variables.
		/// </summary>
		protected GeneralLinearModel(Variable dependentVariable, Variable[] independentVariables,
			int anovaTableRowCount)
			: this(1, anovaTableRowCount)
		{
			// Null checks run after the chained constructor, so the collections and ANOVA table
			// already exist when an argument exception is thrown.
			if (dependentVariable == null)
				ThrowException.ArgumentNull("dependentVariable");
			if (independentVariables == null)
				ThrowException.ArgumentNull("independentVariables");

			this.dependentVariables.Add(dependentVariable);
			foreach (Variable variable in independentVariables)
			{
				this.independentVariables.Add(variable);
			}
		}

		/// <summary>
		/// Initializes a new instance of <see cref="GeneralLinearModel"/> 
		/// with the specified dependent and independent variables.
		/// </summary>
		protected GeneralLinearModel(VariableCollection variables,
			string dependentVariable, string[] independentVariables,
			int anovaTableRowCount)
			: this(1, anovaTableRowCount)
		{
			if (variables == null)
				ThrowException.ArgumentNull("variables");
			if (independentVariables == null)
				ThrowException.ArgumentNull("independentVariables");
			if (dependentVariable == null)
				ThrowException.ArgumentNull("dependentVariable");

			// Each name is resolved through the indexer of the supplied collection, so whatever
			// happens on an unknown name is the indexer's behavior.
			this.dependentVariables.Add(variables[dependentVariable]);
			foreach (string variable in independentVariables)
			{
				this.independentVariables.Add(variables[variable]);
			}
		}

		/// <summary>
		/// Defines a row in the model portion of the ANOVA table.
		/// </summary>
		/// <param name="index">Index of the row.</param>
		/// <param name="caption">Caption of the row, e.g. "Model" or "Factor".</param>
		/// <param name="degreesOfFreedom">Degrees of freedom for the row.</param>
		/// <param name="sumOfSquares">Sum of squares.</param>
		protected void SetAnovaModelRow(int index,
			string caption, double degreesOfFreedom,
			double sumOfSquares)
		{
			anovaTable.SetRow(index, new AnovaModelRow(anovaTable, caption, degreesOfFreedom, sumOfSquares));
		}

		/// <summary>
		/// Defines a row in the error or total portion of the ANOVA table.
		/// </summary>
		/// <param name="rowType"><see cref="AnovaRowType.Error"/> or <see cref="AnovaRowType.Total"/>.</param>
		/// <param name="caption">Caption of the row, e.g. "Error" or "Total".</param>
		/// <param name="degreesOfFreedom">Degrees of freedom for the row.</param>
		/// <param name="sumOfSquares">Sum of squares.</param>
		protected void SetAnovaRow(AnovaRowType rowType,
			string caption, double degreesOfFreedom,
			double sumOfSquares)
		{
			anovaTable.SetRow(anovaTable.Rows.Count - (rowType == AnovaRowType.Error ? 2 : 1), new AnovaRow(anovaTable, caption, degreesOfFreedom, sumOfSquares, rowType));
		}

		/// <summary>
		/// Computes the model for the data currently in the
		/// data collection and the assigned variables.
		/// </summary>
		public void Compute()
		{
			// The flag is set only after ComputeModel returns. If ComputeModel throws, the model
			// stays in its previous computed state.
			ComputeModel();
			computed = true;
		}

		/// <summary>
		/// Resets the computation state of this model. The model is no longer considered computed.
		/// </summary>
		public void ResetComputation()
		{
			// The ANOVA contents are not cleared. Only the result properties are blocked until the
			// next Compute.
			computed = false;
		}

		/// <summary>
		/// Gets whether this model contains the specified nested model.
		/// </summary>
		/// <param name="nestedModel">A nested model of the same type as this one.</param>
		/// <returns>True if <paramref name="nestedModel"/> has the same model type, the same
		/// number of dependent variables, all dependent variables are also dependent variables
		/// of this model, and all independent variables are also independent variables of this model;
		/// otherwise, false.</returns>
		public bool Contains(GeneralLinearModel nestedModel)
		{
			// Exact runtime types must match; a derived model type never counts as nested.
			if (this.GetType() != nestedModel.GetType())
				return false;
			if (DependentVariables.Count != nestedModel.DependentVariables.Count)
				return false;
			// The count check is only a quick rejection. The loops below still test membership one
			// by one.
			if (IndependentVariables.Count < nestedModel.IndependentVariables.Count)
				return false;

			foreach (Variable variable in nestedModel.IndependentVariables)
			{
				if (!IndependentVariables.Contains(variable))
					return false;
			}

			foreach (Variable variable in nestedModel.DependentVariables)
			{
				if (!DependentVariables.Contains(variable))
					return false;
			}

			return true;
		}

		/// <summary>
		/// Gets whether the model has been computed.
		/// </summary>
		public bool Computed
		{
			get
			{
				return computed;
			}
		}

		/// <summary>
		/// Gets the list of parameter variables in the model,
		/// including the intercept parameter.
		/// </summary>
		public ParameterCollection Parameters
		{
			get
			{
				return parameters;
			}
		}

		/// <summary>
		/// Gets the collection of dependent variables.
		/// </summary>
		public VariableCollection DependentVariables
		{
			get
			{
				return dependentVariables;
			}
		}

		/// <summary>
		/// Gets the collection of independent variables.
		/// </summary>
		public VariableCollection IndependentVariables
		{
			get
			{
				return independentVariables;
			}
		}

		/// <summary>
		/// Gets the model's ANOVA table.
		/// </summary>
		public AnovaTable AnovaTable
		{
			get
			{
				// Every result property below checks the flag first. That way a stale or empty
				// ANOVA table is never read before Compute.
				if (!computed)
					throw NotComputedException();
				return anovaTable;
			}
		}

		/// <summary>
		/// Retrieves the number of degrees of freedom of the total row in the ANOVA table.
		/// </summary>
		public int DegreesOfFreedom
		{
			get
			{
				if (!computed)
					throw NotComputedException();
				// Degrees of freedom are stored as double and truncated here toward zero.
				return (int)AnovaTable.TotalRow.DegreesOfFreedom;
			}
		}

		/// <summary>
		/// Retrieves the residual sum of squares.
		/// </summary>
		public double ResidualSumOfSquares
		{
			get
			{
				if (!computed)
					throw NotComputedException();
				return AnovaTable.ErrorRow.SumOfSquares;
			}
		}

		/// <summary>
		/// Returns the standard deviation of the residual error of a linear regression.
		/// </summary>
		/// <exception cref="InvalidOperationException">The model has not been computed yet.</exception>
		public double StandardError
		{
			get
			{
				if (!computed)
					throw NotComputedException();
				// The standard error is the square root of the error mean square.
				return Math.Sqrt(AnovaTable.ErrorRow.MeanSquare);
			}
		}

		/// <summary>
		/// Provides the coefficient of determination (R-Squared).
		/// </summary>
		public double RSquared
		{
			get
			{
				if (!computed)
					throw NotComputedException();
				// If the total sum of squares is zero, the division yields NaN or infinity instead
				// of throwing.
				return 1 - AnovaTable.ErrorRow.SumOfSquares / AnovaTable.TotalRow.SumOfSquares;
			}
		}

		/// <summary>
		/// Returns the adjusted coefficient of determination (R-Squared)
		/// </summary>
		public double AdjustedRSquared
		{
			get
			{
				if (!computed)
					throw NotComputedException();
				var r2 = RSquared;
				// Example: R² = 0.9, 3 independent variables, 20 observations, 4 parameters gives
				// 0.9 − 0.1·3/16 = 0.88125. The denominator reaches zero when observations equal
				// parameters.
				return r2 - (1 - r2) * IndependentVariables.Count / (independentVariables.Observations.Count - Parameters.Count);
			}
		}

		/// <summary>
		/// Provides the F statistic of this model.
		/// </summary>
		public double FStatistic
		{
			get
			{
				if (!computed)
					throw NotComputedException();
				return AnovaTable.CompleteModelRow.FStatistic;
			}
		}

		/// <summary>
		/// Provides the P-statistic of this model. If the P value is below a certain critically
		/// low value (such as .1%, for example), then the hypothesis, that the data does not
		/// fit the specified model, is rejected.
		/// </summary>
		public double PValue
		{
			get
			{
				if (!computed)
					throw NotComputedException();
				return AnovaTable.CompleteModelRow.PValue;
			}
		}

		/// <summary>
		/// Its ComputeModel is empty, so its ANOVA table keeps whatever rows it was constructed
		/// with.
		/// </summary>
		internal class EmptyModel : GeneralLinearModel
		{
			protected override void ComputeModel()
			{
			}
		}
	}
}
