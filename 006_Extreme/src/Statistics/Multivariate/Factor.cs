using System;
using Extreme.Mathematics;

namespace Extreme.Statistics.Multivariate
{
	/// <summary>
	/// Represents a factor.
	/// </summary>
	public class Factor
	{
		/// <summary>
		/// Set rotated to true to read loadings from the rotated matrix instead of the unrotated
		/// one.
		/// </summary>
		internal Factor(FactorAnalysis factorAnalysis, int index, bool rotated)
		{
			this.factorAnalysis = factorAnalysis;
			this.index = index;
			this.rotated = rotated;
		}
        
        /// <summary>
        /// Gets the index of this factor.
        /// </summary>
        /// <value>
        /// A value between 0 and <i>n</i> - 1, where <i>n</i> is the number of factors.
        /// </value>
		public int Index
		{
			get { return index; }
		}
        
        /// <summary>
        /// Converts this <see cref="Factor"/> to a <see cref="String"/>.
        /// </summary>
        /// <returns>A <see cref="String"/> describing this factor.</returns>
		public override string ToString()
		{
			// The displayed label is 1-based while Index is 0-based, so index 0 prints "Factor 1".
			return "Factor " + (index + 1);
		}
        
         /// <summary>
        /// Gets the sum of squared loadings of the principal components associated with this factor.
        /// </summary>
		public double VarianceExplained
		{
			// This and the next two properties read the principal component results at the same
			// index, so factor i matches component i.
			get { return factorAnalysis.principalComponentAnalysis.VariancesOfComponents[index]; }
		}
        
  
		/// <summary>
		/// Gets the proportion of the total variance explained by this factor.
		/// </summary>
		public double ProportionOfVariance
		{
			get { return factorAnalysis.principalComponentAnalysis.ProportionsOfVariances[index]; }
		}
        		
		/// <summary>
		/// Gets the cumulative proportion of the total variance explained by all
		/// factors up to and including this factor.
		/// </summary>
		public double CumulativeProportionOfVariance
		{
			get { return factorAnalysis.principalComponentAnalysis.CumulativeProportionsOfVariance[index]; }
		}
        
        /// <summary>
        /// Gets the eigenvalue of the principal component.
        /// </summary>
		public double Eigenvalue
		{
			get { return factorAnalysis.Eigenvalues[index]; }
		}

        /// <summary>
        /// Gets the difference between the eigenvalue of this factor and
        /// the eigenvalue for the next factor.
        /// </summary>
        /// <value>
        /// The difference between the eigenvalue of this factor and the eigenvalue
        /// for the next factor if one exists; otherwise, NaN.
        /// </value>
		public double EigenvalueDifference
		{
			get
			{
				int i = index + 1;
				// The last factor has no successor and returns NaN instead of indexing past the
				// end.
				if (i == factorAnalysis.Eigenvalues.Length)
                    return Double.NaN;
				
				double eigenvalue = factorAnalysis.Eigenvalues[index];
				double nextEigenvalue = factorAnalysis.Eigenvalues[i];
				
				// A positive value means this eigenvalue is larger than the next one.
				return eigenvalue - nextEigenvalue;
			}
		}
        
        /// <summary>
        /// Gets the vector of factor loadings of this factor.
        /// </summary>
        /// <value>
        /// The vector of loading of each variable on this factor.
        /// </value>
		public Vector<double> Loadings
		{
			get
			{
				// The column is copied on first access and cached, so later changes to the factor
				// analysis matrices are not reflected here.
				if (loadings == null)
				{
					// rotated is fixed at construction, so one instance always returns either
					// rotated or unrotated loadings, never both.
					if (!rotated)
						loadings = factorAnalysis.LoadingsMatrix.GetColumn(index);
                    else
						loadings = factorAnalysis.RotatedLoadingsMatrix.GetColumn(index);
				}
				return loadings;
			}
		}
        
        /// <summary>
        /// Gets the vector of structure coefficients of this factor.
        /// </summary>
        /// <value>
        /// The column of the structure matrix that corresponds to this factor.
        /// </value>
		public Vector<double> Structure
		{
			get
			{
				// Cached the same way as the loadings; the rotated flag is ignored here.
				if (structure == null)
					structure = factorAnalysis.StructureMatrix.GetColumn(index);
				
				return structure;
			}
		}
        
		Vector<double> loadings;
		Vector<double> structure;
		int index;
		FactorAnalysis factorAnalysis;
		bool rotated;
	}
}
