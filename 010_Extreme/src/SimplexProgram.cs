/*
 * Holds the current simplex basis. varIndex maps each basis position to a column, the inherited
 * Status marks every column as basic or at a bound, and optional steepest-edge weights are kept
 * per basis position. The constructor leaves Status empty, so InitializeStatus or CopyFrom must
 * run first. Pivot swaps a column into a basis position and updates the weights, while subclasses
 * supply factorization through the abstract members. A pivot countdown drives MinPivotsAllowed,
 * and SaveBasis and RestoreBasis keep and return to a snapshot.
 */
using System;
using System.Collections.Generic;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme
{
    internal abstract class SimplexProgram : BoundStatus
    {
        #region Protected Variables

        /// <summary>
        /// Column permutation, relates indices between (basis, factorization) <=> columns
        /// </summary>
        internal Int32[] varIndex;

        // Pricing
        private Double[] weights;

        // Extended vector of DEVEX or Steepest Edge weights.
        private DenseVector<Double> rowWeights;

        /// <summary>
        /// Holds the SolveTranspose result computed in Pivot, indexed by basis position like
        /// weights.
        /// </summary>
        private DenseVector<Double> v;

        internal YO lp;

        // Refactorization Control
        // Number of pivots before refactorization
        private Int32 maxPivots;
        // Number of pivots left before refactorization
        private Int32 pivotsLeft;
        // number of refactorizations
        private Int32 nRefact;

        /// <summary>
        /// Snapshot taken by SaveBasis and copied back by RestoreBasis.
        /// </summary>
        private Int32[] rnVarIndex;
        private KN[] tempStatus;
        #endregion

        private Boolean steepestEdge = true;

        public Boolean SteepestEdge
        {
            get { return steepestEdge; }
            set { steepestEdge = value; }
        }

        public abstract Boolean SkipWeightProjection { get; }

        public abstract Int32 Factorize();
        public abstract void SolveTranspose(Vector<Double> invB, Vector<Double> piNOrder);
        public abstract void Solve(Vector<Double> invB, Vector<Double> rowVector);
        protected abstract void ResetBasis();
        public abstract Boolean UpdateFactorization(Int32 i, Vector<Double> column);

        protected SimplexProgram(YO lp)
            : base(0)
        {
            this.lp = lp;
            // With pivotsLeft at 0 the countdown starts exhausted, so MinPivotsAllowed returns
            // true until MaxPivots is set or ResetPivotCount runs.
            this.maxPivots = Int32.MaxValue;
            this.pivotsLeft = 0;
        }

        public DenseVector<Double> RowWeights
        {
            get { return rowWeights; }
        }

        public Int32 ToVarIndex(Int32 i)
        {
            return varIndex[i];
        }

        public Int32 Basis_Size
        {
            get { return varIndex.Length; }
        }

        internal IndexedVector<Double> CreateBasicVector(Double[] zX)
        {
            return Vector.CreateIndexed(zX,
                varIndex, ArrayMutability.MutableValues);
        }

        /// <summary>
        /// Applies the same permutation to varIndex and, with steepest edge, to weights and v, so
        /// per-position data stays aligned; because weights shares storage with rowWeights,
        /// RowWeights is reordered too.
        /// </summary>
        protected void Permute(Permutation tempPermutation)
        {
            lp.EG(tempPermutation);

            // update varIndex, weights and v accordingly

            tempPermutation.ApplyInPlace(varIndex);

            if (SteepestEdge) // UpdatePricing
            {
                tempPermutation.ApplyInPlace(weights);

                tempPermutation.ApplyInPlace((IList<Double>)v);
            }
        }

        /// <summary>
        /// The weight copy depends on this object's SteepestEdge setting, v is created fresh rather
        /// than copied, and setting MaxPivots also refills the countdown.
        /// </summary>
        public virtual void CopyFrom(SimplexProgram other)
        {
            varIndex = (Int32[])other.varIndex.Clone();

            Status = (KN[])other.Status.Clone();
            MaxPivots = other.MaxPivots;

            if (SteepestEdge)
            {
                rowWeights = other.rowWeights.ToDenseVector();
                weights = rowWeights.Storage.Values;

                v = Vector.Create<Double>(weights.Length);
            }
        }

        /// <summary>
        /// Resets the partial variables (i.e. slack and/or artificial variables),
        /// including re-creation of the slack/artificial variable part and
        /// output status of variables.
        /// </summary>
        public void InitializeStatus(Int32 variableCount, Double[] lowerBounds, Double[] upperBounds)
        {
            base.Status = new KN[lowerBounds.Length];

            // The leading n - variableCount columns start nonbasic with a status from their
            // bounds: both infinite gives FreeZero, only an infinite lower bound gives
            // UpperBounded, equal bounds give FixedAtBounds, and otherwise LowerBounded.
            for (Int32 i = 0; i < lowerBounds.Length - variableCount; i++)
            {
                if (Double.IsNegativeInfinity(lowerBounds[i]))
                {
                    if (Double.IsPositiveInfinity(upperBounds[i]))
                    { base.Status[i] = KN.FreeZero; }
                    else { base.Status[i] = KN.UpperBounded; }
                } else {
                    if (lowerBounds[i] == upperBounds[i])
                    { base.Status[i] = KN.FixedAtBounds; }
                    else { base.Status[i] = KN.LowerBounded; }
                }
            }

            // The trailing variableCount columns form the starting basis in order; with 5 bounds
            // and variableCount 2, columns 0 to 2 are nonbasic and varIndex is [3, 4].
            varIndex = new Int32[variableCount];
            for (Int32 i = 0; i < variableCount; i++)
            {
                base.Status[lowerBounds.Length - variableCount + i] = KN.Basic;
                varIndex[i] = lowerBounds.Length - variableCount + i;
            }
            if (SteepestEdge)
            {
                rowWeights = Vector.Create<Double>(variableCount);
                rowWeights.SetValue(1.0);

                // weights is the storage array of rowWeights, so updates to weights show through
                // RowWeights; every position starts at 1.
                weights = rowWeights.Storage.Values;
                v = Vector.Create<Double>(weights.Length);
            }
        }

        internal void UpdateStatus(Double[] lowerBounds, Double[] upperBounds)
        {
            // Re-derives nonbasic statuses after bounds change. Equal bounds force FixedAtBounds,
            // and a fixed column that reopens becomes LowerBounded. A bound that became infinite
            // moves the status to the other bound, or to FreeZero if both are infinite. A FreeZero
            // column gains LowerBounded once its lower bound is finite, and basic columns are
            // untouched.
            for (Int32 i = 0; i < Status.Length; i++)
            {
                if (Status[i] != KN.Basic)
                {
                    if (lowerBounds[i] == upperBounds[i])
                    { Status[i] = KN.FixedAtBounds; }
                    else
                    {
                        switch (Status[i])
                        {
                            case KN.FixedAtBounds:
                                if (lowerBounds[i] < upperBounds[i])
                                { Status[i] = KN.LowerBounded; }
                                break;
                            case KN.LowerBounded:
                                if (Elementary.IsInfinite(lowerBounds[i]))
                                {
                                    if (Elementary.IsInfinite(upperBounds[i]))
                                    { Status[i] = KN.FreeZero; }
                                    else { Status[i] = KN.UpperBounded; }
                                }
                                break;
                            case KN.UpperBounded:
                                if (Elementary.IsInfinite(upperBounds[i]))
                                {
                                    if (Elementary.IsInfinite(lowerBounds[i]))
                                    { Status[i] = KN.FreeZero; }
                                    else { Status[i] = KN.LowerBounded; }
                                }
                                break;
                            case KN.FreeZero:
                                if (Elementary.IsFinite(lowerBounds[i]))
                                { Status[i] = KN.LowerBounded; }
                                break;
                        }
                    }
                }
            }
        }

        public Boolean Pivot(Int32 basicPosition, KN outputStatus,
            Int32 nColumn, SparseVector<Double> basicColumn,
            SparseVector<Double> nColumnMod)
        {
            Boolean refactorize;
            // SolveTranspose is called before UpdateFactorization, so v is computed while the
            // factorization still describes the outgoing basis.
            if (SteepestEdge)
            {
                if (!SkipWeightProjection) { SolveTranspose(nColumnMod, v); }
            }

            // The leaving column is read from varIndex before it is overwritten and takes
            // outputStatus; the entering column takes its basis position and becomes Basic.
            Int32 previousOut = varIndex[basicPosition];
            Status[previousOut] = outputStatus;

            lp.EG(KO.VarIn, previousOut);

            lp.EG(KO.VarOut, nColumn);
            varIndex[basicPosition] = nColumn;
            Status[nColumn] = KN.Basic;

            refactorize = UpdateFactorization(basicPosition, basicColumn);

            if (SteepestEdge)
            {
                // With pivot element p = basicColumn[basicPosition] and ratio = |nColumnMod|^2 /
                // p^2, each other nonzero entry a gets weight max(1e-4, w + a(a*ratio - 2v/p)).
                // Example: p = 2, |nColumnMod|^2 = 8, a = 1, v = 0.5 and w = 1 give ratio 2 and a
                // new weight of 1 + (2 - 0.5) = 2.5.
                Double out_element = basicColumn[basicPosition];
                Double ratio = nColumnMod.NormSquared() / (out_element * out_element);
                Double M2_out_element = -2.0 / out_element;

                foreach (IndexValuePair<Double> IV in basicColumn.NonzeroElements)
                {
                    Int32 index = IV.Index;
                    if (index != basicPosition)
                    {
                        Double element = IV.Value;

                        // Update weights and account for computational error by 
                        // setting new value to MAX(DEVMIN, weights[index])                    
                        weights[index] = Math.Max(1e-4, weights[index] + 
                            element * (element * ratio + M2_out_element * v[index]));
                    }
                }

                // The entering column's position takes ratio itself as its weight.
                weights[basicPosition] = ratio;
            }

            return refactorize;
        }
        public void SaveBasis()
        {
            rnVarIndex = (Int32[])varIndex.Clone();
            tempStatus = (KN[])Status.Clone();
        }

        public void RestoreBasis()
        {
            // Copies back into the existing arrays, so SaveBasis must have run with the same
            // lengths. Zeroing pivotsLeft makes MinPivotsAllowed report true until the countdown
            // is refilled, and NewBasis counts a refactorization.
            Array.Copy(rnVarIndex, varIndex, varIndex.Length);
            Array.Copy(tempStatus, Status, Status.Length);
            pivotsLeft = 0;
            NewBasis();
        }

        protected void ResetPivotCount() { pivotsLeft = maxPivots; }
        protected void CountPivot() { pivotsLeft--; }

        protected void CountPivots(Int32 pivots) { pivotsLeft -= pivots; }

        public Boolean MinPivotsAllowed()
        {
            // An exhausted countdown starts a new basis, counting a refactorization, before
            // returning true.
            if (pivotsLeft <= 0)
            {
                NewBasis(); return true;
            }
            return false;
        }

        public Int32 PivotsLeft
        {
            // Counts pivots used since the last refill: maxPivots 50 with 47 left gives 3.
            get { return maxPivots - pivotsLeft; }
        }

        public Int32 MaxPivots
        {
            get { return maxPivots; }
            set { maxPivots = value; pivotsLeft = maxPivots; }
        }

        public virtual void Prepare()
        {
        }

        public void NewBasis()
        {
            // Refactorizations counts every call here, including those from RestoreBasis and
            // MinPivotsAllowed.
            nRefact++;
            ResetBasis();
        }

        public Int32 Refactorizations
        {
            get { return nRefact; }
        }
    }
}
