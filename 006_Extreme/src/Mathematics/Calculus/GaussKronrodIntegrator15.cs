namespace Extreme.Mathematics.Calculus
{
	/// <summary>
	/// Represents a Gauss-Kronrod integrator that uses 15 integration points.
	/// </summary>
	public sealed class GaussKronrodIntegrator15 : GaussKronrodIntegrator
	{
		/// <summary>
		/// Nodes are on [-1,1], sorted in descending order and ending with the centre 0. Odd
		/// indexes are the 7-point Gauss nodes; each nonzero node is used with its mirror.
		/// </summary>
		static double[] xKronrod = { 
				   .99145537112081263920685,
				   .94910791234275852452618,
				   .86486442335976907278971,
				   .74153118559939445701100,
				   .58608723546769113028762,
				   .40584515137739716690660,
				   .20778495500789846760068,
				   .00000000000000000000000
		  };
		/// <summary>
		/// Weights of the 7-point Gauss rule for the nodes at xKronrod[1], [3] and [5], followed by
		/// the centre weight.
		/// </summary>
		static double[] wGauss = {
				  .12948496616886969327061,
				  .27970539148927666790147,
				  .38183005050511894495036,
				  .41795918367346938775510
		  };
		/// <summary>
		/// One Kronrod weight per entry of xKronrod, in the same order, so the last entry is the
		/// centre weight.
		/// </summary>
		static double[] wKronrod = {
				   .02293532201052922496373,
				   .06309209262997855329073,
				   .10479001032225018383987,
				   .14065325971552591874519,
				   .16900472663926790282658,
				   .19035057806478540991326,
				   .20443294007529889241416,
				   .20948214108472782801299
		  };

		/// <summary>
		/// Gets the number of integration points.
		/// </summary>
		public override int Order
		{
			get
			{
				// This must match the array lengths: Integrate derives gaussN = 8 from it and
				// reads eight Kronrod entries.
				return 15;
			}
		}

		/// <summary>
		/// Returns the vector with Kronrod points.
		/// </summary>
		protected override double[] GetKronrodPoints()
		{
			return xKronrod;
		}

		/// <summary>
		/// Returns the vector with Gauss weights.
		/// </summary>
		protected override double[] GetGaussWeights()
		{
			return wGauss;
		}

		/// <summary>
		/// Returns the vector with Kronrod weights.
		/// </summary>
		protected override double[] GetKronrodWeights()
		{
			return wKronrod;
		}
	}
}
