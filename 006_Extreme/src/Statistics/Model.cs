using System;

namespace Extreme.Statistics
{
	/// <summary>
	/// Represents a statistical model.
	/// </summary>
	/// <remarks>
	/// This class is the base class from which all statistical models 
	/// should be derived.
	/// </remarks>
	public abstract class Model
	{
		bool computed;
		VariableCollection independentVariables;
		VariableCollection dependentVariables;

		internal class EmptyModel : Model
		{
			public EmptyModel()
				: base(0, 0)
			{
			}

			protected override void ComputeModel()
			{
			}
		}

		/// <summary>
		/// Shared instance that accepts no variables at all, since both maximums are 0.
		/// </summary>
		internal static readonly EmptyModel Empty = new EmptyModel();

		/// <summary>
		/// Initializes a new statistical model.
		/// </summary>
		/// <param name="maxDependentVariables">
		/// The maximum allowed number of dependent variables.
		/// </param>
		/// <param name="maxIndependentVariables">
		/// The maximum allowed number of independent variables.
		/// </param>
		protected Model(int maxDependentVariables, int maxIndependentVariables)
		{
			this.independentVariables = 
				new VariableCollection(this, maxIndependentVariables);
			this.dependentVariables =
				new VariableCollection(this, maxDependentVariables);
		}

		/// <summary>
		/// Performs the actual owrk for the <see cref="Compute"/> method.
		/// </summary>
		protected abstract void ComputeModel();

		internal static InvalidOperationException NotComputedException()
		{
			// Thrown by every result accessor read before Compute has finished.
			return new InvalidOperationException();
		}

		/// <summary>
		/// Computes the model.
		/// </summary>
		public void Compute()
		{
			// computed is set only after ComputeModel returns, so a failed computation leaves the
			// model marked not computed.
			ComputeModel();
			computed = true;
		}

		/// <summary>
		/// Sets the <see cref="Computed"/> property of the mode to false.
		/// </summary>
		/// <remarks>
		/// This returns the model to its original state so that it can be re-used
		/// if the variables change.
		/// </remarks>
		public void ResetComputation()
		{
			// Only the flag is cleared. Previous results stay in place but the guarded accessors
			// throw until Compute runs again.
			computed = false;
		}

		/// <summary>
		/// Gets a value indicating whether the model has been computed.
		/// </summary>
		public bool Computed
		{
			get
			{
				return computed;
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
	}
}
