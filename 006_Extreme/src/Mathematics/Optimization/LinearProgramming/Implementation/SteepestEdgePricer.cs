/*
 * Weights the leaving-row choice by per-row norms beta, taking the row with the largest squared
 * violation divided by its weight; entering selection is left to the base class. beta is created
 * as all ones on the first SelectLeavingVariable call. With a DenseUpdate updater each weight is
 * recomputed from its row of the explicit inverse; otherwise Update revises the weights after each
 * pivot, so it relies on that first call having run.
 */
using System;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.Optimization.LinearProgramming.Implementation
{
	internal class SteepestEdgePricer : Pricer
	{
		// Used by Steepest Edge pricing
		private GeneralVector beta;
		private GeneralVector tau;

		public SteepestEdgePricer(RevisedSimplexSolver solver)
			: base(solver)
		{
		}

		public override int SelectEnteringVariable(out double minReducedCost)
		{
			return base.SelectEnteringVariable(out minReducedCost);
		}

		public override int SelectLeavingVariable(out double maxViolation,
			out BasisStatus leavingStatus)
		{
			if (beta == null)
			{
				beta = new ConstantVector(solver.basisIndexes.Length, 1.0).ToGeneralVector();
				tau = new GeneralVector(solver.basisIndexes.Length);
			}

			Vector xB = solver.xB;
			IndexedVector uB = solver.uB;
			IndexedVector lB = solver.lB;

			maxViolation = 0;
			double minTotalViolation = 0;
			leavingStatus = BasisStatus.InBasis;

			int leavingVariable = -1;
			DenseUpdate denseUpdate = solver.Updater as DenseUpdate;

			for (int i = 0; i < xB.Length; i++)
			{
				double rUp = Math.Max(0, xB.GetValue(i) - uB.GetValue(i));
				double totalViolation;
				if (rUp > 0)
				{
					if (phase1 && uB.GetValue(i) != 0)
					{
						continue;
					}
					if (denseUpdate != null)
					{
						beta[i] = denseUpdate.inverse.GetRow(i).NormSquared();
					}
					// Example: rUp = 2 with beta[i] = 4 scores 1 and loses to rUp = 1.5 with
					// beta[i] = 1, which scores 2.25.
					totalViolation = (rUp * rUp) / beta[i];
					if (totalViolation > minTotalViolation)
					{
						minTotalViolation = totalViolation;
						maxViolation = rUp;
						leavingVariable = i;
						leavingStatus = BasisStatus.AtUpperBound;
						// Once an upper violation wins, the lower check for this row is skipped.
						continue;
					} 
				}
				double rLow = Math.Min(0, xB.GetValue(i) - lB.GetValue(i));
				if (rLow < 0) 
				{
					if (!phase1 || lB.GetValue(i) == 0)
					{
						if (denseUpdate != null)
						{
							beta[i] = denseUpdate.inverse.GetRow(i).NormSquared();
						}
						totalViolation = (rLow * rLow) / beta[i];
						if (totalViolation > minTotalViolation)
						{
							minTotalViolation = totalViolation;
							maxViolation = rLow;
							leavingVariable = i;
							leavingStatus = BasisStatus.AtLowerBound;
						}
					}
				} 
			}
			return leavingVariable;
		}

		public override void Update(int leavingBasisIndex, Vector dh)
		{
			DenseUpdate denseUpdate = solver.Updater as DenseUpdate;
			if (denseUpdate != null)
			{
				// Dense weights are recomputed at selection time, so nothing is kept here.
				return;
			}
			solver.Updater.Solve(dh, tau);
			// Divides by the leaving row's entry in dxB; the leaving row's weight is then replaced
			// by a²‖dh‖².
			double a = 1 / solver.dxB[leavingBasisIndex];
			double gamma = a * a * dh.NormSquared();
			for (int i = 0; i < beta.Length; i++)
			{
				beta[i] += solver.dxB[i] * (solver.dxB[i] - 2 * a * tau[i]);
			}
			beta[leavingBasisIndex] = gamma;
		}
	}
}
