using System;

namespace Extreme.Statistics
{
	/// <summary>
	/// Represents a regression model.
	/// </summary>
	/// <remarks>
	/// <para>
	/// A regression model is a statistical model that describes the
	/// effect of an independent variable or set of independent variables
	/// on a dependent variable.
	/// </para>
	/// <para>
	/// This class is the base class from which all univariate regression models
	/// should be derived. These are regression models with a single dependent variable.
	/// </para>
	/// </remarks>
	public abstract class UnivariateModel : Model
	{
		/// <summary>
		/// The default name for the intercept.
		/// </summary>
		public const string DefaultInterceptParameterName = "(Intercept)";

		ParameterCollection parameters;
		AnovaTable anovaTable;

		/// <summary>
		/// Initializes a new statistical model.
		/// </summary>
		/// <param name="anovaTableRowCount">
		/// The number of rows in how the model's ANOVA table is organized.
		/// </param>
		protected UnivariateModel(int anovaTableRowCount)
			: base(1, Int32.MaxValue)
		{
			// The base call limits this model to one dependent variable and sets no practical
			// limit on independent variables.
			License.Verify();
			this.parameters = new ParameterCollection(this);
			this.anovaTable = new AnovaTable(anovaTableRowCount);
		}

		/// <summary>
		/// Initializes a new statistical model.
		/// </summary>
		/// <param name="dependentVariable">
		/// The variable containing the dependent variable.
		/// </param>
		/// <param name="independentVariables">
		/// The variables containing the independent variables.
		/// </param>
		/// <param name="anovaTableRowCount">
		/// The number of rows in how the model's ANOVA table is organized.
		/// </param>
		protected UnivariateModel(
			Variable dependentVariable, Variable[] independentVariables, int anovaTableRowCount)
			: this(anovaTableRowCount)
		{
			if (dependentVariable == null)
			{
				ThrowException.ArgumentNull("dependentVariable");
			}
			if (independentVariables == null)
			{
				ThrowException.ArgumentNull("independentVariables");
			}
			DependentVariables.Add(dependentVariable);
			foreach (var v in independentVariables)
			{
				IndependentVariables.Add(v);
			}
		}

		/// <summary>
		/// Initializes a new statistical model that uses the specified variables in 
		/// the indicated VariableCollection object.
		/// </summary>
		/// <param name="variables">
		/// The <see cref="VariableCollection"/> containing the variables used
		/// by the model.
		/// </param>
		/// <param name="dependentVariable">
		/// The variable containing the dependent variable.
		/// </param>
		/// <param name="independentVariables">
		/// The variables containing the independent variables.
		/// </param>
		/// <param name="anovaTableRowCount">
		/// The number of rows in how the model's ANOVA table is organized.
		/// </param>
		protected UnivariateModel(
			VariableCollection variables, string dependentVariable, string[] independentVariables,
			int anovaTableRowCount)
			: this(anovaTableRowCount)
		{
			if (variables == null)
			{
				ThrowException.ArgumentNull("variables");
			}
			if (independentVariables == null)
			{
				ThrowException.ArgumentNull("independentVariables");
			}
			if (dependentVariable == null)
			{
				ThrowException.ArgumentNull("dependentVariable");
			}
			// An unknown name fails inside the collection indexer, before any independent variable
			// is added.
			DependentVariables.Add(variables[dependentVariable]);
			foreach (var v in independentVariables)
			{
				IndependentVariables.Add(variables[v]);
			}
		}

		/// <summary>
		/// Sets a row in the ANOVA table.
		/// </summary>
		/// <param name="index">The index of the row to set.</param>
		/// <param name="caption">The caption that identifies the row.</param>
		/// <param name="degreesOfFreedom">The degrees of freedom.</param>
		/// <param name="sumOfSquares">The sum of squares.</param>
		protected void SetAnovaModelRow(int index, string caption, double degreesOfFreedom,
			double sumOfSquares)
		{
			anovaTable.SetRow(index, new AnovaModelRow(anovaTable, caption,
				degreesOfFreedom, sumOfSquares));
		}

		/// <summary>
		/// Sets a row in the ANOVA table.
		/// </summary>
		/// <param name="rowType">The type of the row.</param>
		/// <param name="caption">The caption that identifies the row.</param>
		/// <param name="degreesOfFreedom">The degrees of freedom.</param>
		/// <param name="sumOfSquares">The sum of squares.</param>
		protected void SetAnovaRow(AnovaRowType rowType, string caption, double degreesOfFreedom,
			double sumOfSquares)
		{
			// The error row is the second to last row and the total row is the last row.
			anovaTable.SetRow(anovaTable.Rows.Count - (rowType == AnovaRowType.Error ? 2 : 1), new AnovaRow(anovaTable, caption,
				degreesOfFreedom, sumOfSquares, rowType));
		}

		/// <summary>
		/// Determines whether the specified <see cref="UnivariateModel"/>
		/// is nested within this model.
		/// </summary>
		/// <param name="nestedModel">
		/// A <see cref="UnivariateModel"/> object that might be nested
		/// within this model.
		/// </param>
		/// <returns>true if <paramref name="nestedModel"/> is a nested model;
		/// otherwise, false.</returns>
		public bool Contains(UnivariateModel nestedModel)
		{
			// Nesting is tested only between models of the same concrete type. Any model of that
			// type contains itself.
			if (GetType() != nestedModel.GetType()) return false;

			if (DependentVariables.Count != nestedModel.DependentVariables.Count)
			{
				return false;
			}
			// A model with fewer independent variables cannot contain one with more, so this
			// returns early before the membership scan.
			if (IndependentVariables.Count < nestedModel.IndependentVariables.Count)
			{
				return false;
			}
			bool containsAll = true;
			foreach (var v in nestedModel.IndependentVariables)
			{
				if (!IndependentVariables.Contains(v))
				{
					containsAll = false;
					break;
				}
			}
			if (containsAll)
			{
				foreach (var v in nestedModel.DependentVariables)
				{
					if (!DependentVariables.Contains(v))
					{
						containsAll = false;
						break;
					}
				}
			}
			return containsAll;
		}

		/// <summary>
		/// Gets the collection of model parameters.
		/// </summary>
		public ParameterCollection Parameters
		{
			get
			{
				return parameters;
			}
		}

		/// <summary>
		/// Gets the model ANOVA table.
		/// </summary>
		/// <exception cref="System.InvalidOperationException">
		/// The <see cref="Statistics.Model.Computed"/> property is not true.
		/// </exception>
		public AnovaTable AnovaTable
		{
			get
			{
				if (!this.Computed)
				{
					throw NotComputedException();
				}
				return anovaTable;
			}
		}

		/// <summary>
		/// Gets the number of degrees of freedom.
		/// </summary>
		/// <exception cref="System.InvalidOperationException">
		/// The <see cref="Statistics.Model.Computed"/> property is not true.
		/// </exception>
		public int DegreesOfFreedom
		{
			get 
			{
				if (!this.Computed)
				{
					throw NotComputedException();
				}
				// The total row stores a double, which is truncated to int here.
				return (int)this.AnovaTable.TotalRow.DegreesOfFreedom;
			}
		}

		/// <summary>
		/// Gets the residual sum of squares.
		/// </summary>
		/// <exception cref="System.InvalidOperationException">
		/// The <see cref="Statistics.Model.Computed"/> property is not true.
		/// </exception>
		public double ResidualSumOfSquares
		{
			get
			{
				if (!this.Computed)
				{
					throw NotComputedException();
				}
				return this.AnovaTable.ErrorRow.SumOfSquares;
			}
		}

		/// <summary>
		/// Gets the standard error.
		/// </summary>
		/// <exception cref="System.InvalidOperationException">
		/// The <see cref="Statistics.Model.Computed"/> property is not true.
		/// </exception>
		public double StandardError
		{
			get
			{
				if (!this.Computed)
				{
					throw NotComputedException();
				}
				// Standard error is the square root of the error mean square; a mean square of 4
				// gives 2.
				return Math.Sqrt(this.AnovaTable.ErrorRow.MeanSquare);
			}
		}

		/// <summary>
		/// Gets the coefficient of determination.
		/// </summary>
		/// <exception cref="System.InvalidOperationException">
		/// The <see cref="Statistics.Model.Computed"/> property is not true.
		/// </exception>
		public double RSquared
		{
			get 
			{
				if (!this.Computed)
				{
					throw NotComputedException();
				}
				// R squared = 1 - SSE / SST. With SSE 20 and SST 100 it is 0.8; a zero total sum
				// of squares gives an infinite or NaN result.
				return 1 - this.AnovaTable.ErrorRow.SumOfSquares / this.AnovaTable.TotalRow.SumOfSquares;
			}
		}

		/// <summary>
		/// Gets the coefficient of determination adjusted for the number of degrees
		/// of freedom.
		/// </summary>
		/// <exception cref="System.InvalidOperationException">
		/// The <see cref="Statistics.Model.Computed"/> property is not true.
		/// </exception>
		public double AdjustedRSquared
		{
			get
			{
				if (!this.Computed)
				{
					throw NotComputedException();
				}
				double rSq = RSquared;
				// With R squared 0.8, 2 variables, 23 observations and 3 parameters, the result is
				// 0.8 - 0.2 * 2 / 20 = 0.78.
				return rSq - (1 - rSq) * IndependentVariables.Count 
					/ (IndependentVariables.Observations.Count - Parameters.Count);
			}
		}
		/// <summary>
		/// Gets the F-statistic.
		/// </summary>
		/// <exception cref="System.InvalidOperationException">
		/// The <see cref="Statistics.Model.Computed"/> property is not true.
		/// </exception>
		public double FStatistic
		{
			get 
			{
				if (!this.Computed)
				{
					throw NotComputedException();
				}
				return this.AnovaTable.CompleteModelRow.FStatistic;
			}
		}

		/// <summary>
		/// Gets the probability of an F-statistic equal or higher to the one calculated.
		/// </summary>
		/// <exception cref="System.InvalidOperationException">
		/// The <see cref="Statistics.Model.Computed"/> property is not true.
		/// </exception>
		public double PValue
		{
			get 
			{
				if (!this.Computed)
				{
					throw NotComputedException();
				}
				return this.AnovaTable.CompleteModelRow.PValue;
			}
		}
	}
}
