/*
 * Supplies the ratio tests of a simplex method: a two-pass Harris test that picks the leaving row
 * for a primal step, and two tests that pick the entering column for a dual step. The entering
 * test is either a bound-flipping search ordered by a min-heap or a two-pass Harris variant,
 * chosen by the simplex's useBoundFlipping flag. Each test reads bounds, basic values, the pivot
 * column or row, and tolerances from the owning SimplexMethod, and column statuses from the basis.
 * The heap and candidate list are kept between calls and cleared at the start of each one.
 */
using System;
using System.Collections.Generic;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme {
  internal class HarrisRatioTest : RatioTest {
    private MinHeap<double, int> heap;
    private List<int> candidates = new List<int>();

    public HarrisRatioTest(SimplexMethod simplex) : base(simplex) {
    }

    /// <summary>
    /// Pass one finds the largest step allowed by bounds widened with absolute and relative
    /// tolerance, capped at the entering column's range. Pass two picks, among rows whose exact
    /// ratio is within that step, the one with the largest |alpha|. If no row limits the step, −1
    /// is returned.
    /// </summary>
    public override int SelectLeavingVariable(LP_BasisBase basis, int column, out INDIC status) {
      int leaving = -1;
      status = INDIC.BASIC;
      double range = simplex.upperBounds[column] - simplex.lowerBounds[column];
      // A column entering from its upper bound moves downward, so the pivot column signs are
      // reversed.
      double direction = basis.getInd(column) == INDIC.UPPER ? -1 : 1;
      double norm = simplex.basicValues.Norm();
      double maxStep = range;
      foreach (var element in simplex.pivotColumn.NonzeroElements) {
        int index = element.Index;
        double alpha = element.Value * direction;
        if (Math.Abs(alpha) < tolerance) {
          continue;
        }
        double step = alpha < 0
          ? (simplex.basicValues.GetValue(index) - simplex.basicUpperBounds.GetValue(index) - tolerance - relativeTolerance * Math.Abs(simplex.basicUpperBounds.GetValue(index))) / alpha
          : (simplex.basicValues.GetValue(index) - simplex.basicLowerBounds.GetValue(index) + tolerance + relativeTolerance * Math.Abs(simplex.basicLowerBounds.GetValue(index))) / alpha;
        // A clearly negative ratio skips the row and forces a refactor if more than 100 updates
        // have piled up.
        if (step < -norm * tolerance) {
          if (simplex.Basis.UpdatesSinceRefactorization > 100) {
            simplex.Basis.Refactor();
          }
        } else if (step <= maxStep) {
          leaving = index;
          maxStep = step;
        }
      }
      double maxPivot = 0;
      foreach (var element in simplex.pivotColumn.NonzeroElements) {
        int index = element.Index;
        double alpha = element.Value * direction;
        if (Math.Abs(alpha) < tolerance) {
          continue;
        }
        double step = alpha < 0
          ? (simplex.basicValues.GetValue(index) - simplex.basicUpperBounds.GetValue(index)) / alpha
          : (simplex.basicValues.GetValue(index) - simplex.basicLowerBounds.GetValue(index)) / alpha;
        if (step <= maxStep && Math.Abs(alpha) > maxPivot) {
          leaving = index;
          maxPivot = Math.Abs(alpha);
        }
      }
      return leaving;
    }

    /// <summary>
    /// Ratios of eligible nonbasic columns go into a min-heap. Each column taken lowers the slope
    /// by its range times |alpha|, and the last column taken before the slope turns negative
    /// enters. Example: slope 3, ranges 1 and 2 with |alpha| 2 and 1 give 1, then −1, so the second
    /// column enters.
    /// </summary>
    public int BoundFlippingRatioTest(LP_BasisBase basis, INDIC leavingStatus, double infeasibility, DenseVector<double> reducedCosts, SparseVector<double> pivotRow, out double step) {
      step = 0;
      double boundTolerance = simplex.FeasibilityTolerance;
      INDIC[] status = basis.ind;
      int entering = -1;
      double sign = leavingStatus == INDIC.UPPER ? 1 : -1;
      double slope = sign * infeasibility;
      if (heap == null) {
        heap = new MinHeap<double, int>(pivotRow.NonzeroCount);
      }
      heap.Clear();
      foreach (var element in pivotRow.NonzeroElements) {
        int index = element.Index;
        INDIC columnStatus = status[index];
        if (columnStatus == INDIC.BASIC || columnStatus == INDIC.FIXED) {
          continue;
        }
        double alpha = sign * element.Value;
        if (columnStatus == INDIC.LOWER && alpha <= 0) {
          continue;
        }
        if (columnStatus == INDIC.UPPER && alpha >= 0) {
          continue;
        }
        double ratio = alpha < 0
          ? (reducedCosts.GetValue(index) - boundTolerance) / alpha
          : (reducedCosts.GetValue(index) + boundTolerance) / alpha;
        heap.Add(ratio, index);
      }
      while (heap.Count > 0 && slope >= 0) {
        entering = heap.RemoveMin().Value;
        slope -= (simplex.upperBounds[entering] - simplex.lowerBounds[entering]) * Math.Abs(pivotRow.GetValue(entering));
      }
      // A step below 1e-14 is handed to PerturbStep.
      if (entering >= 0) {
        step = sign * reducedCosts.GetValue(entering) / pivotRow.GetValue(entering);
        if (step < 1e-14) {
          step = simplex.PerturbStep(1, entering, step);
        }
      }
      return entering;
    }

    /// <summary>
    /// Returns −2 when a nonbasic column's reduced cost has the wrong sign beyond tolerance, unless
    /// that check is switched off. It returns −1 when no column qualifies. It reads the sparse
    /// pivot row's storage directly to walk only its nonzeros.
    /// </summary>
    public override int SelectEnteringVariable(LP_BasisBase basis, INDIC leavingStatus, double infeasibility, DenseVector<double> reducedCosts, SparseVector<double> pivotRow, out double step) {
      if (simplex.useBoundFlipping) {
        return BoundFlippingRatioTest(basis, leavingStatus, infeasibility, reducedCosts, pivotRow, out step);
      }
      INDIC[] status = basis.ind;
      double pivotTolerance = simplex.PivotTolerance;
      double stepTolerance = simplex.StepTolerance;
      double boundTolerance = simplex.FeasibilityTolerance;
      int entering = -1;
      double sign = leavingStatus == INDIC.UPPER ? 1 : -1;
      double maxStep = double.PositiveInfinity;
      step = 0;
      double[] costs = reducedCosts.Storage.Values;
      candidates.Clear();
      bool skipFeasibilityCheck = simplex.SkipFeasibilityCheck;
      var storage = ((SparseVectorCore<double>)pivotRow).GetStorage();
      int start = storage.Start;
      int end = storage.End;
      int[] indices = storage.Indices;
      double[] values = storage.Values;

      for (int k = start; k < end; k++) {
        int index = indices[k];
        INDIC columnStatus = status[index];
        if (columnStatus == INDIC.BASIC || columnStatus == INDIC.FIXED) {
          continue;
        }
        if (!skipFeasibilityCheck) {
          // a dual infeasible column cannot enter
          switch (columnStatus) {
            case INDIC.FREE:
              if (Math.Abs(costs[index]) > boundTolerance) {
                return -2;
              }
              break;
            case INDIC.LOWER:
              if (costs[index] < -boundTolerance) {
                return -2;
              }
              break;
            case INDIC.UPPER:
              if (costs[index] > boundTolerance) {
                return -2;
              }
              break;
          }
        }
        double alpha = sign * values[k];
        if (Math.Abs(alpha) <= pivotTolerance) {
          continue;
        }
        double ratio;
        if (alpha > 0) {
          if (columnStatus == INDIC.UPPER) {
            continue;
          }
          ratio = (costs[index] + boundTolerance) / alpha;
        } else {
          if (columnStatus == INDIC.LOWER) {
            continue;
          }
          ratio = (costs[index] - boundTolerance) / alpha;
        }
        // The relaxed minimum ratio allows a relative slack of stepTolerance, so near-ties still
        // lower maxStep.
        if (ratio < maxStep * (1 + stepTolerance)) {
          maxStep = ratio;
        }
        candidates.Add(k);
      }

      // Pass two picks the candidate with the largest |alpha| whose exact ratio stays within the
      // relaxed bound, favouring stable pivots over the smallest ratio.
      double maxPivot = 0;
      step = double.MaxValue;
      foreach (int k in candidates) {
        int index = indices[k];
        double alpha = sign * values[k];
        if (Math.Abs(alpha) < maxPivot) {
          continue;
        }
        double ratio = costs[index] / alpha;
        if (ratio <= maxStep) {
          step = ratio;
          entering = index;
          maxPivot = Math.Abs(alpha);
        }
      }
      // A clearly negative step is adjusted by PerturbStep, and the result is then given the
      // leaving direction's sign.
      if (step < -stepTolerance) {
        step = simplex.PerturbStep(sign, entering, step);
      }
      step = step * sign;
      return entering;
    }
  }
}
