/*
 * Builds elementary reflectors and uses them to reduce the leading Z columns of a matrix so that
 * entries more than V rows below the diagonal become zero, collecting the block reflector's
 * upper-triangular factor in CB and a companion matrix in DB. DTZRZF drives the work. For each
 * column it first applies the reflectors already made, then calls DLARFG to make the next one from
 * the rest of that column, and then extends CB and DB. DLARFG rescales its input while its result
 * would fall below a safe minimum and returns the scalar factor through an out parameter. After
 * the column loop, DTZRZF calls DLACPY to seed the top V rows of DB from AB and finishes them with
 * triangular and general products.
 */
using System;
using System.Linq;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Extreme.Mathematics;
using Extreme.Mathematics.Calculus;
using Extreme.Mathematics.Optimization;
using Extreme.Mathematics.Curves;

using ArrayT = Extreme.Collections.Array1D<double[]>;

namespace A
{
    internal partial class VE<T0>
    {
        /// <summary>
        /// Generates an elementary reflector that annihilates all but the first element of a vector.
        /// </summary>
        public static void DLARFG(int O, ref T0 V, Extreme.Collections.ArraySlice<T0> Z, out T0 AB)
        {
            // The out value must be set on every path, so it starts at zero, and both early exits
            // below leave it at zero.
            AB = Extreme.Mathematics.Operations<T0>.Zero;

            Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations<T0> implementation = Extreme.Mathematics.CoreImplementations<T0>.LinearAlgebra;
            int J = 0;
            int KNT = 0;
            T0 BETA = Extreme.Mathematics.Operations<T0>.Zero;
            T0 SAFMIN = Extreme.Mathematics.Operations<T0>.Zero;
            T0 RSAFMN = Extreme.Mathematics.Operations<T0>.Zero;
            T0 XNORM = Extreme.Mathematics.Operations<T0>.Zero;
            Extreme.Collections.Array1D<T0> X = Z.AsArray1D();
            int INCX = Z.Stride;

            // An order of 0 or 1 leaves no trailing elements to eliminate, so Z is never read.
            if (O <= 1)
            {
                AB = Extreme.Mathematics.Operations<T0>.Zero;
                return;
            }

            // Only the O - 1 trailing elements enter the norm; V is handled on its own.
            XNORM = Extreme.Mathematics.CoreImplementations<T0>.LinearAlgebra.TwoNorm(O - 1, Z);

            if (Extreme.Mathematics.Operations<T0>.EqualTo(XNORM, Extreme.Mathematics.Operations<T0>.Zero))
            {
                //          H  =  I
                AB = Extreme.Mathematics.Operations<T0>.Zero;
            }
            else
            {
                //          general case
                BETA = Extreme.Mathematics.Operations<T0>.Negate(Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.GG<T0>(VE<T0>.bu(V, XNORM), V));
                SAFMIN = Extreme.Mathematics.Operations<T0>.Divide(VE<T0>.cc('S'), VE<T0>.cc('E'));
                KNT = 0;
                // While |BETA| is below SAFMIN, Z, BETA and V are multiplied by 1/SAFMIN, and KNT
                // counts the passes so the scaling of BETA can be undone at the end.
                if (Extreme.Mathematics.Operations<T0>.LessThan(Extreme.Mathematics.Operations<T0>.Abs(BETA), SAFMIN))
                {
                    //            XNORM, BETA may be inaccurate; scale X and recompute them
                    RSAFMN = Extreme.Mathematics.Operations<T0>.Divide(Extreme.Mathematics.Operations<T0>.One, SAFMIN);
                    do
                    {
                        KNT = KNT + 1;
                        implementation.MultiplyInPlace((O - 1), RSAFMN, Z);
                        BETA = Extreme.Mathematics.Operations<T0>.Multiply(BETA, RSAFMN);
                        V = Extreme.Mathematics.Operations<T0>.Multiply(V, RSAFMN);
                    } while (Extreme.Mathematics.Operations<T0>.LessThan(Extreme.Mathematics.Operations<T0>.Abs(BETA), SAFMIN));
                    //            New BETA is at most 1, at least SAFMIN
                    XNORM = Extreme.Mathematics.CoreImplementations<T0>.LinearAlgebra.TwoNorm(O - 1, Z);
                    BETA = Extreme.Mathematics.Operations<T0>.Negate(Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.GG<T0>(VE<T0>.bu(V, XNORM), V));
                }
                // For instance, with V = 3 and BETA = -5, AB = (-5 - 3) / -5 = 1.6, and Z is
                // scaled by 1 / (3 - (-5)) = 1/8.
                AB = Extreme.Mathematics.Operations<T0>.Divide(Extreme.Mathematics.Operations<T0>.Subtract(BETA, V), BETA);
                implementation.MultiplyInPlace((O - 1), Extreme.Mathematics.Operations<T0>.Divide(Extreme.Mathematics.Operations<T0>.One, Extreme.Mathematics.Operations<T0>.Subtract(V, BETA)), Z);
                // Only BETA is scaled back, once per pass; Z was divided by V - BETA, a ratio that
                // the common scale factor does not change.
                for (J = 0; J < KNT; J++)
                {
                    BETA = Extreme.Mathematics.Operations<T0>.Multiply(BETA, SAFMIN);
                }
                V = BETA;
            }
        }

        /// <summary>
        /// Copies all or part of a matrix into another matrix.
        /// </summary>
        public static void DLACPY(Extreme.Mathematics.MatrixTriangle O, int V, int Z, Extreme.Collections.Array2D<T0> AB, Extreme.Collections.Array2D<T0> BB)
        {
            int I = 0;
            int LDA = AB.LeadingDimension;
            int LDB = BB.LeadingDimension;

            // O selects the region: Upper passes rows 0..I of column I, Lower passes rows I..V-1,
            // and any other value passes all V rows; Z is the column count.
            if (O == Extreme.Mathematics.MatrixTriangle.Upper)
            {
                for (I = 0; I < Z; I++)
                {
                    var DST = BB.Column(I);
                    var SRC = AB.Column(I);
                    // With V = 3, columns 0, 1, 2 and later pass 1, 2 and 3 entries, so rows at or
                    // past V are never touched.
                    Extreme.TIB.O<T0>((System.Math.Min(I + 1, V)), SRC, DST);
                    int J1 = System.Math.Min((I + 1), V);
                }
            }
            else if (O == Extreme.Mathematics.MatrixTriangle.Lower)
            {
                for (I = 0; I < Z; I++)
                {
                    var DST = BB.Column(I);
                    var SRC = AB.Column(I);
                    // Both columns start at the diagonal; with V = 4 and I = 1, rows 1 to 3 are
                    // passed.
                    Extreme.TIB.O<T0>((V - I), SRC.From(I), DST.From(I));
                }
            }
            else
            {
                for (I = 0; I < Z; I++)
                {
                    var DST = BB.Column(I);
                    var SRC = AB.Column(I);
                    Extreme.TIB.O<T0>(V, SRC, DST);
                }
            }
        }

        /// <summary>
        /// Reduces a trapezoidal block with elementary reflectors and forms
        /// the triangular factor of the resulting block reflector.
        /// </summary>
        public static void DTZRZF(int O, int V, int Z, Extreme.Collections.Array2D<T0> AB, Extreme.Collections.Array1D<T0> BB, Extreme.Collections.Array2D<T0> CB, Extreme.Collections.Array2D<T0> DB)
        {
            Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations<T0> implementation = Extreme.Mathematics.CoreImplementations<T0>.LinearAlgebra;

            // Store the element to first be overwritten by 1
            int I = 0;
            // Holds the pivot value that DLARFG produced for the previous column, because that
            // slot holds 1 while its reflector is in use and is restored one iteration later.
            T0 ALPHA = Extreme.Mathematics.Operations<T0>.Zero;

            int LDA = AB.LeadingDimension;
            int LDC = CB.LeadingDimension;
            int LDB = DB.LeadingDimension;

            // With O of 0 or 1, AB, BB, CB and DB are all left unchanged.
            if (O <= 1)
            {
                return;
            }
            else
            {
                for (I = 0; I < Z; I++)
                {

                    if (((I + 1)) > 1)
                    {
                        // Row V+I-1 of AB still holds the previous reflector's 1 here, so the
                        // earlier reflectors' leading elements enter this product as 1.
                        implementation.MultiplyAndAddInPlace(TransposeOperation.NoTranspose, (O - V), I, Extreme.Mathematics.Operations<T0>.Negate(Extreme.Mathematics.Operations<T0>.One), DB.From((0 + V), 0), AB.Row(((V + I) - 1)), Extreme.Mathematics.Operations<T0>.One, AB.ColumnFrom((V), I));
                        // Column Z-1 of CB serves as workspace; its own values are written only in
                        // the final iteration, after this use has ended.
                        implementation.Copy(I, AB.ColumnFrom((V), I), CB.Column((Z - 1)));
                        // Together with the next steps, this applies the reflectors made so far
                        // from the left, with the unit-lower part of AB rows V.. and the upper
                        // triangle of CB, transposed.
                        implementation.TriangularMultiplyInPlace(MatrixTriangle.Lower, TransposeOperation.Transpose, MatrixDiagonal.Unit, I, AB.From((0 + V), 0), CB.Column((Z - 1)));
                        implementation.MultiplyAndAddInPlace(TransposeOperation.Transpose, (O - V - I), I, Extreme.Mathematics.Operations<T0>.One, AB.From((V + I), 0), AB.ColumnFrom((V + I), I), Extreme.Mathematics.Operations<T0>.One, CB.Column((Z - 1)));
                        implementation.TriangularMultiplyInPlace(MatrixTriangle.Upper, TransposeOperation.Transpose, MatrixDiagonal.NonUnit, I, CB, CB.Column((Z - 1)));
                        implementation.MultiplyAndAddInPlace(TransposeOperation.NoTranspose, (O - V - I), I, Extreme.Mathematics.Operations<T0>.Negate(Extreme.Mathematics.Operations<T0>.One), AB.From((V + I), 0), CB.Column((Z - 1)), Extreme.Mathematics.Operations<T0>.One, AB.ColumnFrom((V + I), I));
                        implementation.TriangularMultiplyInPlace(MatrixTriangle.Lower, TransposeOperation.NoTranspose, MatrixDiagonal.Unit, I, AB.From((0 + V), 0), CB.Column((Z - 1)));
                        implementation.MultiplyAndAddInPlace(I, Extreme.Mathematics.Operations<T0>.Negate(Extreme.Mathematics.Operations<T0>.One), CB.Column((Z - 1)), AB.ColumnFrom((0 + V), I));
                        // Restores the previous column's saved pivot now that the update no longer
                        // needs the 1.
                        AB[((V + I) - 1), (I - 1)] = ALPHA;
                    }
                    int l1p = (O - V - I);
                    // For O = 5, V = 1, I = 0, the pivot is AB[1,0] and the vector starts at row
                    // 2, covering l1p - 1 = 3 elements; when V + I + 1 = O the length is 1, so
                    // BB[I] becomes zero.
                    VE<T0>.DLARFG(l1p, ref AB.Values[AB.GetIndex(V + I,I)], AB.ColumnFrom((System.Math.Min(V + I + 2, O) - 1), I), out BB.Values[BB.GetIndex(I)]);
                    // DLARFG left BETA in the pivot; it is saved and replaced by 1 so the column
                    // serves as the full reflector vector in the products below.
                    ALPHA = AB[(V + I), I];
                    AB[(V + I), I] = Extreme.Mathematics.Operations<T0>.One;
                    // DB column I, rows V on, becomes AB's trailing columns I+1 on times the
                    // reflector vector.
                    implementation.MultiplyAndAddInPlace(TransposeOperation.NoTranspose, (O - V), (O - V - I), Extreme.Mathematics.Operations<T0>.One, AB.From((0 + V), (I + 1)), AB.ColumnFrom((V + I), I), Extreme.Mathematics.Operations<T0>.Zero, DB.ColumnFrom((0 + V), I));
                    implementation.MultiplyAndAddInPlace(TransposeOperation.Transpose, (O - V - I), I, Extreme.Mathematics.Operations<T0>.One, AB.From((V + I), 0), AB.ColumnFrom((V + I), I), Extreme.Mathematics.Operations<T0>.Zero, CB.Column((I)));
                    // Removes the share already carried by earlier DB columns, and the next line
                    // scales the result by BB[I].
                    implementation.MultiplyAndAddInPlace(TransposeOperation.NoTranspose, (O - V), I, Extreme.Mathematics.Operations<T0>.Negate(Extreme.Mathematics.Operations<T0>.One), DB.From((0 + V), 0), CB.Column((I)), Extreme.Mathematics.Operations<T0>.One, DB.ColumnFrom((0 + V), I));
                    implementation.MultiplyInPlace((O - V), BB[I], DB.ColumnFrom((0 + V), I));
                    // The new column of CB becomes -BB[I] times CB's upper triangle times those
                    // coefficients, with BB[I] on the diagonal, so CB stays upper triangular.
                    implementation.MultiplyInPlace(I, Extreme.Mathematics.Operations<T0>.Negate(BB[I]), CB.Column((I)));
                    implementation.TriangularMultiplyInPlace(MatrixTriangle.Upper, TransposeOperation.NoTranspose, MatrixDiagonal.NonUnit, I, CB, CB.Column((I)));
                    CB[I, I] = BB[I];
                }
                // Puts back the last column's saved pivot, which no later iteration would restore.
                AB[(V + Z - 1), (Z - 1)] = ALPHA;
            }

            // The top V rows of DB start as AB's rows 0..V-1, columns 1..Z, one column to the
            // right of the reflectors.
            VE<T0>.DLACPY(MatrixTriangle.Both, V, Z, AB.From(0,1), DB);
            implementation.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, TransposeOperation.NoTranspose, MatrixDiagonal.Unit, V, Z, Extreme.Mathematics.Operations<T0>.One, AB.From((0 + V), 0), DB);
            // Reflector rows below V+Z exist only when O exceeds V + Z, and their contribution
            // comes from AB columns Z+1 on.
            if (O > (V + Z))
            {
                implementation.MultiplyAndAddInPlace(TransposeOperation.NoTranspose, TransposeOperation.NoTranspose, V, Z, (O - V - Z), Extreme.Mathematics.Operations<T0>.One, AB.From(0, Z + 1), AB.From((V + Z), 0), Extreme.Mathematics.Operations<T0>.One, DB);
            }
            // Multiplying by CB on the right makes DB's top rows the product of AB's columns, the
            // reflector block and CB.
            implementation.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Upper, TransposeOperation.NoTranspose, MatrixDiagonal.NonUnit, V, Z, Extreme.Mathematics.Operations<T0>.One, CB, DB);
        }
    }
}
