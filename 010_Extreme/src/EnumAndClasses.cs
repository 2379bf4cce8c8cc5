/*
 * Keeps simplex bookkeeping: LP_COL holds a bound status per column, and LP_BasisBase adds the
 * basis itself. colperm maps each constraint row to its basic column, beta holds steepest-edge
 * weights, and a countdown decides when to refactor. Derived classes supply the factorization
 * through Ftran, Btran, setd and addCol. Setup runs first; Pivot then swaps a column in per step,
 * updating status, weights and the SimplexMethod, and RefactorIfNeeded refactors once the
 * countdown reaches zero.
 */
using System;
using System.Collections.Generic;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme {
  #region LP_COL

  internal abstract class LP_COL {
    internal INDIC[] ind;
    public LP_COL(int numberOfVariables) {
      this.ind = new INDIC[numberOfVariables];
    }
    public INDIC getInd(int col) {
      return ind[col];
    }
    /// <summary>
    /// LOWER becomes UPPER and every other status, including BASIC, FREE and FIXED, becomes LOWER.
    /// </summary>
    internal void changeInd(IList<int> l) {
      foreach (var item in l) {
        if (ind[item] == INDIC.LOWER) { ind[item] = INDIC.UPPER; } else { ind[item] = INDIC.LOWER; }
      }
    }
    /// <summary>
    /// Only swaps LOWER and UPPER; other statuses stay as they are.
    /// </summary>
    internal void changeInd(int col) {
      switch (ind[col]) {
        case INDIC.LOWER:
          ind[col] = INDIC.UPPER;
          break;
        case INDIC.UPPER:
          ind[col] = INDIC.LOWER;
          break;
        default:
          break;
      }
    }
  }
  #endregion

  internal abstract class LP_BasisBase : LP_COL {

    #region Variables

    /// <summary>
    /// colperm[row] is the column index basic in that row.
    /// </summary>
    internal int[] colperm;
    double[] beta_s;
    DenseVector<double> beta;
    DenseVector<double> sratio;
    internal SimplexMethod simmet;
    /// <summary>
    /// ao_count counts down the updates left before a refactorization; ao_row is the frequency it
    /// resets to.
    /// </summary>
    int ao_count;
    int ao_row;
    int refactorCount;
    int[] colaopos;
    INDIC[] ao_col;
    bool useSteepestEdge = true;
    #endregion //Variables

    public abstract bool isBasic { get; }
    public abstract int AddVariable();
    public abstract void Ftran(Vector<double> rhs, Vector<double> result);
    public abstract void Btran(Vector<double> rhs, Vector<double> result);
    protected abstract void setd();
    public abstract bool addCol(int r, int mc, Vector<double> T);

    protected LP_BasisBase(SimplexMethod simmet)
      : base(0) {
      this.simmet = simmet;
      // Both start at int.MaxValue, so the countdown cannot reach zero in practice until a
      // frequency is set.
      this.ao_row = int.MaxValue;
      this.ao_count = this.ao_row;
    }

    #region Properties

    public bool UseSteepestEdge {
      get { return useSteepestEdge; }
      set { useSteepestEdge = value; }
    }

    public DenseVector<double> Beta {
      get { return beta; }
    }

    /// <summary>
    /// Gets the basis variable at the specified constraint index.
    /// </summary>
    /// <param name="constraint">A constraint index from 0 to Count, where Count is the number of constraints.</param>
    public int this[int constraint] {
      get { return colperm[constraint]; }
    }

    public int Count {
      get { return colperm.Length; }
    }

    public int UpdatesSinceRefactorization {
      // With frequency 50 and 47 updates left, this gives 3.
      get { return ao_row - ao_count; }
    }

    public int RefactorizationFrequency {
      get { return ao_row; }
      // Setting the frequency also restarts the countdown.
      set {
        ao_row = value;
        ao_count = ao_row;
      }
    }

    public int RefactorizationCount {
      get { return refactorCount; }
    }

    #endregion //Properties

    #region LP_Basis-Methods

    internal IndexedVector<double> GetBasicValues(double[] values) {
      // The index list is colperm, so entry k refers to the value of the column basic in row k.
      return Vector.CreateIndexed<double>(values, colperm, ArrayMutability.MutableValues);
    }

    /// <summary>
    /// Weights and ratios are permuted with colperm so they stay aligned with their rows.
    /// </summary>
    protected void Permute(Permutation permutation) {
      simmet.Permute(permutation);
      permutation.ApplyInPlace<int>(colperm);
      if (useSteepestEdge) {
        permutation.ApplyInPlace<double>(beta_s);
        permutation.ApplyInPlace<double>((IList<double>)sratio);
      }
    }

    /// <summary>
    /// Weights are copied only when this instance uses steepest edge, and sratio restarts as zeros.
    /// </summary>
    public virtual void CopyFrom(LP_BasisBase other) {
      colperm = (int[])other.colperm.Clone();
      ind = (INDIC[])other.ind.Clone();
      RefactorizationFrequency = other.RefactorizationFrequency;
      if (useSteepestEdge) {
        beta = other.beta.ToDenseVector();
        beta_s = beta.Storage.Values;
        sratio = Vector.Create<double>(beta_s.Length);
      }
    }

    /// <summary>
    /// The last count of the n columns become basic; for n = 5 and count = 2, colperm is [3, 4].
    /// Other columns get FREE, UPPER, FIXED or LOWER from their bounds, and weights start at 1.
    /// </summary>
    public void Setup(int count, double[] lowerBounds, double[] upperBounds) {
      int n = lowerBounds.Length;
      ind = new INDIC[n];
      for (int i = 0; i < n - count; i++) {
        if (double.IsNegativeInfinity(lowerBounds[i])) {
          ind[i] = double.IsPositiveInfinity(upperBounds[i]) ? INDIC.FREE : INDIC.UPPER;
        } else if (lowerBounds[i] == upperBounds[i]) {
          ind[i] = INDIC.FIXED;
        } else {
          ind[i] = INDIC.LOWER;
        }
      }
      colperm = new int[count];
      for (int i = 0; i < count; i++) {
        ind[n - count + i] = INDIC.BASIC;
        colperm[i] = n - count + i;
      }
      if (useSteepestEdge) {
        beta = Vector.Create<double>(count);
        beta.SetValue(1);
        beta_s = beta.Storage.Values;
        sratio = Vector.Create<double>(beta_s.Length);
      }
    }

    /// <summary>
    /// Basic columns are left alone. Equal bounds mean FIXED; a FIXED column with a range becomes
    /// LOWER and is checked again by the LOWER case for an infinite lower bound.
    /// </summary>
    internal void UpdateBounds(double[] lowerBounds, double[] upperBounds) {
      for (int i = 0; i < ind.Length; i++) {
        if (ind[i] == INDIC.BASIC) {
          continue;
        }
        if (lowerBounds[i] == upperBounds[i]) {
          ind[i] = INDIC.FIXED;
          continue;
        }
        switch (ind[i]) {
          case INDIC.FIXED:
            if (lowerBounds[i] < upperBounds[i]) {
              ind[i] = INDIC.LOWER;
              goto case INDIC.LOWER;
            }
            break;
          case INDIC.LOWER:
            if (Elementary.IsInfinite(lowerBounds[i])) {
              ind[i] = Elementary.IsInfinite(upperBounds[i]) ? INDIC.FREE : INDIC.UPPER;
            }
            break;
          case INDIC.UPPER:
            if (Elementary.IsInfinite(upperBounds[i])) {
              ind[i] = Elementary.IsInfinite(lowerBounds[i]) ? INDIC.FREE : INDIC.LOWER;
            }
            break;
          case INDIC.FREE:
            if (Elementary.IsFinite(lowerBounds[i])) {
              ind[i] = INDIC.LOWER;
            }
            break;
        }
      }
    }

    /// <summary>
    /// sratio is computed before the basis changes. The leaving column takes leavingStatus, and the
    /// SimplexMethod hears of the leaving column before the entering one.
    /// </summary>
    public virtual bool Pivot(int row, INDIC leavingStatus, int entering, SparseVector<double> column, SparseVector<double> pivotRow) {
      if (useSteepestEdge && !isBasic) {
        Ftran(pivotRow, sratio);
      }
      int leaving = colperm[row];
      ind[leaving] = leavingStatus;
      simmet.OnBasisChange(BasisChange.Leaving, leaving);
      simmet.OnBasisChange(BasisChange.Entering, entering);
      colperm[row] = entering;
      ind[entering] = INDIC.BASIC;
      bool result = addCol(row, entering, column);
      if (useSteepestEdge) {
        double pivot = column[row];
        // Pivot-row weight is |pivotRow|²/pivot²; norm² 8 and pivot 2 give 2. Other rows are
        // updated with a floor of 0.0001 that keeps each weight positive.
        double weight = pivotRow.NormSquared() / (pivot * pivot);
        double factor = -2 / pivot;
        foreach (var element in column.NonzeroElements) {
          int index = element.Index;
          if (index != row) {
            beta_s[index] = Math.Max(0.0001, beta_s[index] + element.Value * (element.Value * weight + factor * sratio[index]));
          }
        }
        beta_s[row] = weight;
      }
      return result;
    }

    public void SaveBasis() {
      colaopos = (int[])colperm.Clone();
      ao_col = (INDIC[])ind.Clone();
    }

    /// <summary>
    /// Needs a prior SaveBasis. Zeroing the countdown before Refactor marks the restored basis as
    /// due for refactorization.
    /// </summary>
    public void RestoreBasis() {
      Array.Copy(colaopos, colperm, colperm.Length);
      Array.Copy(ao_col, ind, ind.Length);
      ao_count = 0;
      Refactor();
    }

    protected void ResetUpdateCount() {
      ao_count = ao_row;
    }

    protected void CountUpdate() {
      ao_count--;
    }

    protected void CountUpdates(int count) {
      ao_count -= count;
    }

    public bool RefactorIfNeeded() {
      // True only when the countdown has reached or passed zero, in which case the refactorization
      // has already run.
      if (ao_count <= 0) {
        Refactor();
        return true;
      }
      return false;
    }

    public virtual void Prepare() {
    }

    /// <summary>
    /// Counts the refactorization and delegates the factorization to the derived setd.
    /// </summary>
    public void Refactor() {
      refactorCount++;
      setd();
    }

    #endregion
  }
}
