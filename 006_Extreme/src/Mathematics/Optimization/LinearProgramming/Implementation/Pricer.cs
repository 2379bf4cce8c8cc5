/*
 * Picks the entering and leaving variables for the simplex solver it is built with, reading the
 * solver's status, reduced-cost, basic-value and bound vectors directly. Update does nothing here,
 * so this pricer keeps no state between iterations.
 */
using System;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.Optimization.LinearProgramming.Implementation
{
	internal class Pricer
	{
		internal RevisedSimplexSolver solver;
		private double tolerance;
		internal bool phase1;

		public Pricer(RevisedSimplexSolver solver)
		{
			this.solver = solver;
			tolerance = 1.4901161193847656e-08;
		}

		public double Tolerance
		{
			get
			{
				return tolerance;
			}
			set
			{
				if (value < 0)
				{
					ThrowException.ArgumentOutOfRange("value");
				}
				tolerance = value;
			}
		}

		public virtual int SelectEnteringVariable(out double minReducedCost)
		{
			int enteringVariable = -1;
			// Any finite reduced cost replaces this start value; if no variable is eligible the
			// method returns -1 and leaves minReducedCost at MaxValue.
			minReducedCost = Double.MaxValue;
			for (int j = solver.status.Length, i = 0; i < j; i++)
			{
				if (solver.status[i] != BasisStatus.InBasis && 
					solver.status[i] != BasisStatus.Fixed)
				{
					double reducedCost = solver.d.GetValue(i);
					if (solver.status[i] == BasisStatus.AtLowerBound)
					{
						if (reducedCost < minReducedCost)
						{
							enteringVariable = i;
							minReducedCost = reducedCost;
						}
					}
					else if (solver.status[i] == BasisStatus.AtUpperBound)
					{
						// At the upper bound the sign is flipped, so d = 3 scores -3 and beats a
						// lower-bound variable with d = -1.
						if (-reducedCost < minReducedCost)
						{
							enteringVariable = i;
							minReducedCost = -reducedCost;
						}
					}
				}
			}
			return enteringVariable;
		}

		public virtual int SelectLeavingVariable(out double maxViolation,
			out BasisStatus leavingStatus)
		{
			Vector xB = solver.xB;
			IndexedVector uB = solver.uB;
			IndexedVector lB = solver.lB;

			maxViolation = 0;
			leavingStatus = BasisStatus.InBasis;

			int leavingVariable = -1;

			for (int i = 0; i < xB.Length; i++)
			{
				double rUp = Math.Max(0, xB.GetValue(i) - uB.GetValue(i));
				// maxViolation is signed, positive for upper and negative for lower violations, so
				// magnitudes are compared; e.g. xB = 5, uB = 3 gives rUp = 2, beating an earlier
				// lower violation of -1.5.
				if (rUp > Math.Abs(maxViolation))
				{
					// In phase 1 only rows whose violated bound is zero qualify.
					if (!phase1 || uB.GetValue(i) == 0)
					{
						maxViolation = rUp;
						leavingVariable = i;
						leavingStatus = BasisStatus.AtUpperBound;
					}
				}
				else
				{
					double rLow = Math.Min(0, xB.GetValue(i) - lB.GetValue(i));
					if (rLow < -Math.Abs(maxViolation))
					{
						if (!phase1 || lB.GetValue(i) == 0)
						{
							maxViolation = rLow;
							leavingVariable = i;
							leavingStatus = BasisStatus.AtLowerBound;
						}
					}
				}
			}
			return leavingVariable;
		}

		public virtual void Update(int leavingBasisIndex, Vector dh)
		{
		}
	}
}
