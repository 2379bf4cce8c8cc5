namespace Extreme {
	/// <summary>
	/// Contains sums of powers.
	/// </summary>
	internal class PowerSums {
		/// <summary>
		/// All fields start at zero, including m_minVal; nothing in this class updates them from
		/// data.
		/// </summary>
		private double m_lowerGeometricSum;
		private double m_upperGeometricSum;
		private double m_multiBaseLogarithmicSum;
		private double m_logarithmicSum;
		private double m_reciprocSum;
		private double m_minVal;

		/// <summary>
		/// Gets or sets the sum of logarithms in base <i>b</i>.
		/// </summary>
		/// <value>The sum of logarithms in base <i>b</i>.</value>
		public double LogarithmicSum {
			// Backed by m_multiBaseLogarithmicSum; the natural-log sum is kept separately in
			// m_logarithmicSum behind LogXSum.
			get { return m_multiBaseLogarithmicSum; }
			set { m_multiBaseLogarithmicSum = value; }
		}
		/// <summary>
		/// Gets or sets the sum of logarithms in base <i>e</i> (the natural numbers).
		/// </summary>
		/// <value>The sum of logarithms in base <i>e</i>.</value>
		public double LogXSum {
			get { return m_logarithmicSum; }
			set { m_logarithmicSum = value; }
		}
		/// <summary>
		/// Gets or sets the sum of numbers raised to the power <i>reciprocBase</i>.
		/// </summary>
		/// <value>The sum of reciprocs.</value>
		public double ReciprocSum {
			get { return m_reciprocSum; }
			set { m_reciprocSum = value; }
		}
		/// <summary>
		/// Gets or sets the minimum.
		/// </summary>
		/// <value>The minimum.</value>
		public double MinVal {
			get { return m_minVal; }
			set { m_minVal = value; }
		}
		/// <summary>
		/// Gets or sets the geometric mean sum of the negative numbers.
		/// </summary>
		/// <value>The geometric mean sum of the negative numbers.</value>
		public double LowerGeometricSum {
			get { return m_lowerGeometricSum; }
			// Only this assembly or derived types can set the geometric sums, while the other sums
			// are publicly settable.
			protected internal set { m_lowerGeometricSum = value; }
		}
		/// <summary>
		/// Gets or sets the geometric mean sum of the positive numbers.
		/// </summary>
		/// <value>The geometric mean sum of the positive numbers.</value>
		public double UpperGeometricSum {
			get { return m_upperGeometricSum; }
			protected internal set { m_upperGeometricSum = value; }
		}
	}
}
