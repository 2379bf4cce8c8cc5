namespace Extreme.Mathematics.LinearAlgebra.Complex
{
	/// <summary>
	/// Represents a generic matrix decomposition.
	/// </summary>
	public abstract class ComplexDecomposition : ComplexLinearTransformation
	{
		/// <summary>
		/// Only the reference is stored. Whether it is copied or shared is decided by the derived
		/// class.
		/// </summary>
		ComplexMatrix matrix;
		bool overwrite;
		bool done;
		bool isSingular;

		/// <summary>
		/// Computes the decomposition.
		/// </summary>
		public abstract void Decompose();

		/// <summary>
		/// Initializes a new instance of the <see cref="ComplexDecomposition"/> class.
		/// </summary>
		/// <param name="matrix">The matrix.</param>
		protected ComplexDecomposition(ComplexMatrix matrix)
		{
			this.matrix = matrix;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ComplexDecomposition"/> class.
		/// </summary>
		/// <param name="matrix">The matrix.</param>
		/// <param name="overwrite">If set to <b>true</b>, the operation may change the matrix.</param>
		protected ComplexDecomposition(ComplexGeneralMatrix matrix, bool overwrite)
		{
			this.overwrite = overwrite;
			this.matrix = matrix;
		}

		/// <summary>
		/// Sets the singular flag.
		/// </summary>
		protected void SetSingularFlag()
		{
			isSingular = true;
		}

		/// <summary>
		/// Gets or sets the Done flag.
		/// </summary>
		protected bool Done
		{
			get
			{
				return done;
			}
			set
			{
				done = value;
			}

		}


		/// <summary>
		/// Gets the base matrix.
		/// </summary>
		/// <value>The base matrix.</value>
		public ComplexMatrix BaseMatrix
		{
			get
			{
				return matrix;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether a method may overwrite the base matrix.
		/// </summary>
		/// <value><b>true</b> if a method may overwrite the base matrix; otherwise <b>false</b>.</value>
		public bool Overwrite
		{
			get
			{
				return overwrite;
			}
			set
			{
				// Changing the flag after factoring would misstate whether the base matrix was
				// already overwritten.
				if (done) // Cannot change value when decomposition has been done
					ThrowException.InvalidOperation();
				overwrite = value;
			}
		}

		/// <summary>
		/// Determines whether the decomposed linear transformation is singular.
		/// </summary>
		/// <returns><b>true</b> if the linear transformation is singular, otherwise <b>false</b>.</returns>
		public override bool IsSingular()
		{
			// The flag is meaningful only after factoring, so the first call triggers Decompose.
			Decompose();
			return isSingular;
		}

	}
}
