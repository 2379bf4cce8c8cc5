/*
 * Scales the rows and columns of the constraint matrix afk before solving and reverses the scaling
 * afterwards. O gathers the smallest and largest nonzero magnitude of every row and column and
 * picks which side to scale first. It applies that side's maxima, rounded to powers of two, then
 * recomputes the other side's maxima on the result and applies those. Column factors also adjust
 * the objective and the bounds, and row factors divide afj and afi. V multiplies the factors back
 * in reverse order and converts afo and AB, so O must run before V.
 */
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Optimization.LinearProgramming;
using System;

namespace Extreme
{
    internal class WN : ZN
    {
        /// <summary>
        /// Factors set by O and read by V. They stay null for a model with no rows or columns, and
        /// V then does nothing.
        /// </summary>
        private Vector<double> rowScale;
        private Vector<double> columnScale;
        /// <summary>
        /// Records the order O used, so that V can undo it in reverse.
        /// </summary>
        private bool scaleColumnsFirst;
        private double objectiveScale = 1.0;

        public WN(LO xmodel)
            : base(xmodel)
        {
        }

        /// <summary>
        /// Keeps only the sign and exponent, which gives the power of two at or below |x|. It
        /// doubles that when the top mantissa bit shows a mantissa of at least 1.5, so 5 becomes 4,
        /// 6 becomes 8 and 3 becomes 4. A power-of-two factor changes only the exponent of each
        /// entry it scales.
        /// </summary>
        private static double RoundToPowerOfTwo(double x)
        {
            long bits = BitConverter.DoubleToInt64Bits(x);
            if ((bits & 0x0008000000000000L) != 0)
            {
                return 2.0 * BitConverter.Int64BitsToDouble(bits & unchecked((long)0xFFF0000000000000UL));
            }
            return BitConverter.Int64BitsToDouble(bits & unchecked((long)0xFFF0000000000000UL));
        }

        public override ZN O()
        {
            int nRows = aej.V;
            int nColumns = aej.Z;
            // An empty model is left unscaled.
            if (nRows == 0 || nColumns == 0)
            {
                return this;
            }
            DenseVector<double> rowMins = Vector.Create<double>(nRows);
            Vector<double> colMins = rowMins.SetValue(double.MaxValue);
            DenseVector<double> rowMaxs = Vector.Create<double>(nRows);
            DenseVector<double> colMins2 = Vector.Create<double>(nColumns);
            Vector<double> colMaxs = colMins2.SetValue(double.MaxValue);
            DenseVector<double> colMaxs2 = Vector.Create<double>(nColumns);
            // Zero entries are skipped, so they cannot pull a minimum down to zero.
            foreach (RowColumnValueTriplet<double> rv in aej.afk.NonzeroElements)
            {
                double temp = Math.Abs(rv.Value);
                if (temp == 0.0)
                {
                    continue;
                }
                if (temp < colMins2.GetValue(rv.Column))
                {
                    colMins2.SetValue(temp, rv.Column);
                }
                if (temp > colMaxs2.GetValue(rv.Column))
                {
                    colMaxs2.SetValue(temp, rv.Column);
                }
                if (temp < rowMins[rv.Row])
                {
                    rowMins[rv.Row] = temp;
                }
                if (temp > rowMaxs[rv.Row])
                {
                    rowMaxs[rv.Row] = temp;
                }
            }
            scaleColumnsFirst = true;
            // maxRatio ends as the smallest max/min ratio over the nonempty columns. A column with
            // no nonzeros gets factor 1 and is left out of the ratio.
            double maxRatio = double.PositiveInfinity;
            for (int index2 = 0; index2 < nColumns; index2++)
            {
                if (colMaxs2.GetValue(index2) == 0.0)
                {
                    colMaxs2.SetValue(1.0, index2);
                    continue;
                }
                double ratio2 = colMaxs2.GetValue(index2) / colMins2.GetValue(index2);
                if (ratio2 < maxRatio)
                {
                    maxRatio = ratio2;
                }
            }
            // If any row's ratio falls below that smallest column ratio, rows are scaled first.
            // For example, column ratios 8 and 4 with one row ratio of 2 choose rows first.
            for (int index = 0; index < nRows; index++)
            {
                // A row with no nonzeros gets factor 1, which leaves it unscaled.
                if (rowMaxs.GetValue(index) == 0.0)
                {
                    rowMaxs.SetValue(1.0, index);
                }
                double ratio = rowMaxs.GetValue(index) / rowMins.GetValue(index);
                if (ratio < maxRatio)
                {
                    scaleColumnsFirst = false;
                }
            }
            // Both sets of maxima are rounded, but only the side scaled first keeps its rounded
            // factors. The other side is recomputed below.
            for (int j = 0; j < nColumns; j++)
            {
                colMaxs2.SetValue(RoundToPowerOfTwo(colMaxs2.GetValue(j)), j);
            }
            for (int i = 0; i < nRows; i++)
            {
                rowMaxs.SetValue(RoundToPowerOfTwo(rowMaxs.GetValue(i)), i);
            }
            DenseVector<double> lb = Vector.Create<double>(nColumns, aej.aff, true, ArrayMutability.MutableStructure);
            DenseVector<double> ub = Vector.Create<double>(nColumns, aej.afg, true, ArrayMutability.MutableStructure);
            DenseVector<double> obj = Vector.Create<double>(nColumns, aej.afe, true, ArrayMutability.MutableStructure);
            // Columns first: after the columns are scaled, row maxima are gathered again on the
            // scaled matrix and used as the row factors.
            if (scaleColumnsFirst)
            {
                colMins.SetValue(double.PositiveInfinity);
                Vector<double> features = rowMaxs.SetValue(0.0);
                aej.afk.UnscaleColumnsInPlace(colMaxs2);
                foreach (RowColumnValueTriplet<double> rv2 in aej.afk.NonzeroElements)
                {
                    double temp2 = Math.Abs(rv2.Value);
                    if (temp2 != 0.0)
                    {
                        if (temp2 < colMins[rv2.Row])
                        {
                            colMins[rv2.Row] = temp2;
                        }
                        if (temp2 > rowMaxs[rv2.Row])
                        {
                            rowMaxs[rv2.Row] = temp2;
                        }
                    }
                }
                // Dividing an objective coefficient by the column factor c and multiplying its
                // bounds by c matches the change of variable x' = c x. With c = 4, an upper bound
                // of 2 becomes 8.
                Vector<double> con = Vector.Create<double>(nColumns, aej.afe, true, ArrayMutability.MutableStructure).ElementwiseDivideInPlace(colMaxs2);
                lb.ElementwiseMultiplyInPlace(colMaxs2);
                ub.ElementwiseMultiplyInPlace(colMaxs2);
                for (int n = 0; n < nRows; n++)
                {
                    if (features[n] == 0.0)
                    {
                        features[n] = 1.0;
                    }
                }
                aej.afk.UnscaleRowsInPlace(features);
                // afj and afi are divided by the same row factors as the matrix rows, so each
                // constraint stays equivalent.
                aej.afj.ElementwiseDivideInPlace(features);
                aej.afi.ElementwiseDivideInPlace(features);
            }
            else
            {
                // Rows first: rows are scaled by their rounded maxima, then column maxima are
                // gathered on the row-scaled matrix and used as the column factors.
                Vector<double> features2 = colMins2.SetValue(double.PositiveInfinity);
                Vector<double> colMaxs3 = colMaxs2.SetValue(0.0);
                aej.afk.UnscaleRowsInPlace(rowMaxs);
                foreach (RowColumnValueTriplet<double> rv3 in aej.afk.NonzeroElements)
                {
                    double temp3 = Math.Abs(rv3.Value);
                    if (temp3 != 0.0)
                    {
                        if (temp3 < colMins2.GetValue(rv3.Column))
                        {
                            colMins2.SetValue(temp3, rv3.Column);
                        }
                        if (temp3 > colMaxs2.GetValue(rv3.Column))
                        {
                            colMaxs2.SetValue(temp3, rv3.Column);
                        }
                    }
                }
                aej.afj.ElementwiseDivideInPlace(rowMaxs);
                aej.afi.ElementwiseDivideInPlace(rowMaxs);
                for (int m = 0; m < nColumns; m++)
                {
                    // A column left with no nonzeros gets factor 1.
                    if (colMaxs2.GetValue(m) == 0.0)
                    {
                        colMaxs2.SetValue(1.0, m);
                    }
                }
                aej.afk.UnscaleColumnsInPlace(colMaxs2);
                obj.ElementwiseDivideInPlace(colMaxs2);
                lb.ElementwiseMultiplyInPlace(colMaxs2);
                ub.ElementwiseMultiplyInPlace(colMaxs2);
            }
            // These are the factors actually applied, and V needs them to reverse the scaling.
            rowScale = rowMaxs;
            columnScale = colMaxs2;
            objectiveScale = RoundToPowerOfTwo(Vector.AbsoluteMax(obj));
            return this;
        }

        public override void V()
        {
            int nRows = aej.V;
            int nColumns = aej.Z;
            if (nRows != 0 && nColumns != 0)
            {
                DenseVector<double> obj = Vector.Create<double>(nColumns, aej.afe, true, ArrayMutability.MutableStructure);
                DenseVector<double> lb = Vector.Create<double>(nColumns, aej.aff, true, ArrayMutability.MutableStructure);
                DenseVector<double> ub = Vector.Create<double>(nColumns, aej.afg, true, ArrayMutability.MutableStructure);
                // Scaling went columns then rows, so rows are restored first and columns last. The
                // other branch restores them in the opposite order.
                if (scaleColumnsFirst)
                {
                    aej.afk.ScaleRowsInPlace(rowScale);
                    aej.afj.ElementwiseMultiplyInPlace(rowScale);
                    aej.afi.ElementwiseMultiplyInPlace(rowScale);
                    // Entries nColumns through nColumns + nRows - 1 of afo are per-row values and
                    // are multiplied back by the row factors. AB is divided by the row factors.
                    aej.afo.GetSlice(nColumns, nColumns + nRows - 1).ElementwiseMultiplyInPlace(rowScale);
                    aej.AB.ElementwiseDivideInPlace(rowScale);
                    aej.afk.ScaleColumnsInPlace(columnScale);
                    obj.ElementwiseMultiplyInPlace(columnScale);
                    lb.ElementwiseDivideInPlace(columnScale);
                    ub.ElementwiseDivideInPlace(columnScale);
                    // The first nColumns entries of afo are per-column values. With factor 4, a
                    // scaled value of 8 is divided back to 2.
                    aej.afo.GetSlice(0, nColumns - 1).ElementwiseDivideInPlace(columnScale);
                }
                else
                {
                    aej.afk.ScaleColumnsInPlace(columnScale);
                    obj.ElementwiseMultiplyInPlace(columnScale);
                    lb.ElementwiseDivideInPlace(columnScale);
                    ub.ElementwiseDivideInPlace(columnScale);
                    aej.afo.GetSlice(0, nColumns - 1).ElementwiseDivideInPlace(columnScale);
                    aej.afk.ScaleRowsInPlace(rowScale);
                    aej.afj.ElementwiseMultiplyInPlace(rowScale);
                    aej.afi.ElementwiseMultiplyInPlace(rowScale);
                    aej.afo.GetSlice(nColumns, nColumns + nRows - 1).ElementwiseMultiplyInPlace(rowScale);
                    aej.AB.ElementwiseDivideInPlace(rowScale);
                }
            }
        }
    }
}
