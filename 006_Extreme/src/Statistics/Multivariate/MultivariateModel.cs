using System;
using System.Data;
using System.Globalization;
using Extreme.Mathematics;

namespace Extreme.Statistics.Multivariate {

    /// <summary>
    /// Serves as the base class from which multivariate statistical models
    /// are derived.
    /// </summary>
    public abstract class MultivariateModel : Model {
        /// <summary>
        /// Creates a new multivariate model based on a collection of variables.
        /// </summary>
        /// <param name="data">A collection of variables from which
        /// the dependent and independent variables are retrieved.</param>
        /// <param name="dependentVariableNames">The names of the dependent variables.</param>
        /// <param name="independentVariableNames">The names of the independent variables.</param>
        /// 
        protected MultivariateModel(VariableCollection data,
          string[] dependentVariableNames, string[] independentVariableNames)
          : base(Int32.MaxValue, Int32.MaxValue) {
            // Null data throws, but null name arrays are allowed and simply leave that variable
            // list empty.
            if (data == null) {
                ThrowException.ArgumentNull("data");
            }
            if (dependentVariableNames != null) {
                foreach (string name in dependentVariableNames) {
                    // Each name is looked up in the collection in array order, so the order of the
                    // dependent variables follows the order of the names.
                    this.DependentVariables.Add(data[name]);
                }
            }
            if (independentVariableNames != null) {
                foreach (string name in independentVariableNames) {
                    // A duplicate name is not filtered out here, so the same variable can be added
                    // twice.
                    this.IndependentVariables.Add(data[name]);
                }
            }
        }

        /// <summary>
        /// Creates a new multivariate model based on a data table, specifying the
        /// dependent and independent variables.
        /// </summary>
        /// <param name="data">The data table containing the data on
        /// which the model is based.</param>
        /// <param name="dependentVariableNames">The names of the dependent
        /// variables.</param>
        /// <param name="independentVariableNames">The names of the independent
        /// variables.</param>
        /// 
        protected MultivariateModel(DataTable data, 
          string[] dependentVariableNames, string[] independentVariableNames)
          : base(Int32.MaxValue, Int32.MaxValue) {
            if (data == null) {
                ThrowException.ArgumentNull("data");
            }
            if (dependentVariableNames != null) {
                foreach (string name in dependentVariableNames) {
                    // Every listed column is wrapped in a new NumericalVariable, so two models
                    // built from one table do not share variable objects.
                    this.DependentVariables.Add(new NumericalVariable(data.Columns[name]));
                }
            }
            if (independentVariableNames != null) {
                foreach (string name in independentVariableNames) {
                    this.IndependentVariables.Add(new NumericalVariable(data.Columns[name]));
                }
            }
        }

        /// <summary>
        /// Creates a multivariate model from the two specified 
        /// matrices.
        /// </summary>
        /// <param name="dependentData">The matrix whose columns contain values on 
        /// the dependent variables. No names are assigned to the variables.</param>
        /// <param name="independentData">The matrix whose columns contain values on 
        /// the independent variables. No names are assigned to the variables.</param>
        /// 
        protected MultivariateModel(Matrix dependentData, Matrix independentData)
          : base(Int32.MaxValue, Int32.MaxValue) {
            // A null matrix leaves that side of the model with no variables, and no names are read
            // from the matrix.
            if (dependentData != null) {
                // Generated names are one-based: the first column becomes Y1 and the third becomes
                // Y3.
                int i = 1;
                foreach (Vector column in dependentData.Columns) {
                    this.DependentVariables.Add(
                      new NumericalVariable(
                      String.Format(CultureInfo.CurrentCulture, "Y{0}", i),
                      column));
                    i++;
                }
            }
            if (independentData != null) {
                // The counter restarts for the independent side, so the names X1, X2, ... can sit
                // next to Y1, Y2, ... without clashing.
                int i = 1;
                foreach (Vector column in independentData.Columns) {
                    this.IndependentVariables.Add(
                      new NumericalVariable(
                      String.Format(CultureInfo.CurrentCulture, "X{0}", i),
                      column));
                    i++;
                }
            }
        }

        /// <summary>
        /// Creates a new multivariate model using the given independent
        /// and dependent variables.
        /// </summary>
        /// <param name="dependentVariables">An array containing the
        /// dependent variables.</param>
        /// <param name="independentVariables">An array containing the
        /// independent variables.</param>
        /// 
        protected MultivariateModel(NumericalVariable[] dependentVariables, NumericalVariable[] independentVariables)
          : base(Int32.MaxValue, Int32.MaxValue) {
            // The arrays are added as given, with no null or duplicate check on their elements.
            if (dependentVariables != null) {
                this.DependentVariables.AddRange(dependentVariables);
            }
            if (independentVariables != null) {
                this.IndependentVariables.AddRange(independentVariables);
            }
        }
    }
}
