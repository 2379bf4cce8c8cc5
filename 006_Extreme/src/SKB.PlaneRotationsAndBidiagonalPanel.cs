/*
 * Applies ordered sequences of real plane rotations to a complex matrix, reduces the leading nb
 * rows and columns of a complex matrix to real bidiagonal form while filling the panels x and y,
 * and copies all or one triangle of a real matrix into a complex one. All members are static and
 * share no state; they work only on their arguments and write results in place. The two members
 * named O differ only in parameter types. In AB, each step i reads columns of x and y and the rows
 * and columns of a that earlier steps wrote, so its steps must run in increasing order.
 */
using System;

using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Generic = Extreme.Mathematics.Generic;

namespace Extreme
{
      internal partial class SKB
      {
            //----------------------------------------------------------------
            // ZLASR
            //----------------------------------------------------------------
            public static void O(MatrixOperationSide side, char pivot,
                char direction, int m, int n, Array1D<double> c, Array1D<double> s,
                Array2D<Complex<double>> a)
            {
                  // The first check that fails sets info: 1 for side, 2 for pivot, 3 for
                  // direction, 4 for m, 5 for n, 9 for the leading dimension of a; 0 means every
                  // check passed.
                  int info;
                  if (side != MatrixOperationSide.Left && side != MatrixOperationSide.Right)
                  {
                        info = 1;
                  }
                  else if (pivot != 'V' && pivot != 'T' && pivot
                      != 'B')
                  {
                        info = 2;
                  }
                  else if (direction != 'F' && direction != 'B')
                  {
                        info = 3;
                  }
                  else if (m < 0)
                  {
                        info = 4;
                  }
                  else if (n < 0)
                  {
                        info = 5;
                  }
                  else if (a.LeadingDimension < Math.Max(1, m))
                  {
                        // Math.Max(1, m) keeps the bound at least 1, so even an empty matrix with
                        // m = 0 needs a leading dimension of 1.
                        info = 9;
                  }
                  else
                  {
                        info = 0;
                  }

                  if (info != 0)
                  {
                        // After an error is reported the method returns with a unchanged; no
                        // rotation is applied.
                        ManagedLapack.ReportError("ZLASR ", info);
                        return;
                  }

                  // Quick return if possible

                  if (m == 0 || n == 0)
                  {
                        // With no rows or no columns there is nothing to rotate, and c and s are
                        // never read.
                        return;
                  }

                  // temp keeps the old value of one element of each pair, so both outputs of a
                  // rotation are computed from the values the pair had before that rotation.
                  int i, j;
                  double ctemp, stemp;
                  Complex<double> temp;
                  // On the left, each rotation mixes two rows across all n columns; all three
                  // pivot modes read c[0..m-2] and s[0..m-2], so c and s need at least m-1
                  // entries.
                  if (side == MatrixOperationSide.Left)
                  {
                        // Form  P * A
                        if (pivot == 'V')
                        {
                              // Plane rotation in the m x n matrix A; pivots are the first
                              // element of each rotation

                              if (direction == 'F')
                              {
                                    // Left rotations are given in forward order
                                    for (j = 0; j <= m - 2; ++j)
                                    {
                                          // Rotation j mixes rows j and j+1, so row j+1 leaves
                                          // this step already rotated and enters step j+1 as its
                                          // upper row.
                                          ArraySlice<Complex<double>> aRow = a.Row(j);
                                          ctemp = c[j];
                                          stemp = s[j];
                                          // A rotation with c = 1 and s = 0 leaves both rows
                                          // unchanged, so its inner loop is skipped; the test
                                          // compares exactly, so values merely close to these
                                          // still run the loop.
                                          if (ctemp != 1.0 || stemp != 0.0)
                                          {
                                                for (i = 0; i < n; ++i)
                                                {
                                                      // Worked example: with c = 0.6, s = 0.8, row j
                                                      // element 1 and row j+1 element 0, row j+1 becomes
                                                      // 0.6*0 - 0.8*1 = -0.8 and row j becomes 0.8*0 +
                                                      // 0.6*1 = 0.6.
                                                      temp = a[j + 1, i];
                                                      // Row j+1 is written first; aRow[i] is still the old
                                                      // row j value here, and the next line reads the old
                                                      // row j+1 value from temp.
                                                      a[j + 1, i] = Generic.ComplexDoubleOperations.Subtract(Generic.ComplexDoubleOperations.Multiply((Complex<double>)ctemp, temp), Generic.ComplexDoubleOperations.Multiply((Complex<double>)stemp, aRow[i]));
                                                      aRow[i] = Generic.ComplexDoubleOperations.Add(Generic.ComplexDoubleOperations.Multiply((Complex<double>)stemp, temp), Generic.ComplexDoubleOperations.Multiply((Complex<double>)ctemp, aRow[i]));
                                                }
                                          }
                                    }
                              }
                              else if (direction == 'B')
                              {
                                    // Left rotations are given in backward order
                                    for (j = m - 2; j >= 0; --j)
                                    {
                                          // Same pair formula as the forward case, but the
                                          // rotations run from j = m-2 down to 0; since
                                          // neighbouring rotations share a row, the result differs
                                          // from forward order.
                                          ArraySlice<Complex<double>> aRow = a.Row(j);
                                          ctemp = c[j];
                                          stemp = s[j];
                                          if (ctemp != 1.0 || stemp != 0.0)
                                          {
                                                for (i = 0; i < n; ++i)
                                                {
                                                      temp = a[j + 1, i];
                                                      a[j + 1, i] = Generic.ComplexDoubleOperations.Subtract(Generic.ComplexDoubleOperations.Multiply((Complex<double>)ctemp, temp), Generic.ComplexDoubleOperations.Multiply((Complex<double>)stemp, aRow[i]));
                                                      aRow[i] = Generic.ComplexDoubleOperations.Add(Generic.ComplexDoubleOperations.Multiply((Complex<double>)stemp, temp), Generic.ComplexDoubleOperations.Multiply((Complex<double>)ctemp, aRow[i]));
                                                }
                                          }
                                    }
                              }
                        }
                        else if (pivot == 'T')
                        {
                              // Plane rotation by the m x m matrix P1, where P1 is formed
                              // from c(1)*s(1),...,c(m-1)*s(m-1) on the diagonal

                              if (direction == 'F')
                              {
                                    //     Top-down pivot, and left rotations are given in
                                    //     forward order
                                    for (j = 1; j < m; ++j)
                                    {
                                          // Every rotation j pairs row j with row 0 and reads
                                          // c[j-1], s[j-1]; row 0 collects every rotation in turn.
                                          // For m = 3, step 1 uses c[0] on rows 1 and 0, step 2
                                          // uses c[1] on rows 2 and 0.
                                          ArraySlice<Complex<double>> aRow = a.Row(j);
                                          ctemp = c[j - 1];
                                          stemp = s[j - 1];
                                          if (ctemp != 1.0 || stemp != 0.0)
                                          {
                                                for (i = 0; i < n; ++i)
                                                {
                                                      // temp holds the old row j element; a[0, i] is read
                                                      // unchanged on the next line and overwritten only
                                                      // after row j is written.
                                                      temp = aRow[i];
                                                      aRow[i] = Generic.ComplexDoubleOperations.Subtract(Generic.ComplexDoubleOperations.Multiply((Complex<double>)ctemp, temp), Generic.ComplexDoubleOperations.Multiply((Complex<double>)stemp, a[0, i]));
                                                      a[0, i] = Generic.ComplexDoubleOperations.Add(Generic.ComplexDoubleOperations.Multiply((Complex<double>)stemp, temp), Generic.ComplexDoubleOperations.Multiply((Complex<double>)ctemp, a[0, i]));
                                                }
                                          }
                                    }
                              }
                              else if (direction == 'B')
                              {
                                    // Top-down pivot, and left rotations are given in
                                    // backward order
                                    for (j = m - 1; j >= 1; --j)
                                    {
                                          // Runs j from m-1 down to 1, so row 0 takes the last
                                          // rotation first.
                                          ArraySlice<Complex<double>> aRow = a.Row(j);
                                          ctemp = c[j - 1];
                                          stemp = s[j - 1];
                                          if (ctemp != 1.0 || stemp != 0.0)
                                          {
                                                for (i = 0; i < n; ++i)
                                                {
                                                      temp = aRow[i];
                                                      aRow[i] = Generic.ComplexDoubleOperations.Subtract(Generic.ComplexDoubleOperations.Multiply((Complex<double>)ctemp, temp), Generic.ComplexDoubleOperations.Multiply((Complex<double>)stemp, a[0, i]));
                                                      a[0, i] = Generic.ComplexDoubleOperations.Add(Generic.ComplexDoubleOperations.Multiply((Complex<double>)stemp, temp), Generic.ComplexDoubleOperations.Multiply((Complex<double>)ctemp, a[0, i]));
                                                }
                                          }
                                    }
                              }
                        }
                        else if (pivot == 'B')
                        {
                              // Plane rotation by the m x m matrix P1, where P1 is formed
                              // from c(1)*s(1),...,c(m-1)*s(m-1) on the offdiagonal
                              if (direction == 'F')
                              {
                                    // Bottom-up pivot, and left rotations are given in
                                    // forward order
                                    for (j = 0; j <= m - 2; ++j)
                                    {
                                          // Every rotation j pairs row j with the last row m-1 and
                                          // reads c[j], s[j]; j stops at m-2, so the last row is
                                          // never paired with itself.
                                          ArraySlice<Complex<double>> aRow = a.Row(j);
                                          ctemp = c[j];
                                          stemp = s[j];
                                          if (ctemp != 1.0 || stemp != 0.0)
                                          {
                                                for (i = 0; i < n; ++i)
                                                {
                                                      // Signs differ from the other modes: row j becomes
                                                      // s*last + c*row j and the last row becomes c*last -
                                                      // s*row j. With c = 0, s = 1, row j takes the old
                                                      // last row and the last row becomes the old row j
                                                      // negated.
                                                      temp = aRow[i];
                                                      aRow[i] = Generic.ComplexDoubleOperations.Add(Generic.ComplexDoubleOperations.Multiply((Complex<double>)stemp, a[m - 1, i]), Generic.ComplexDoubleOperations.Multiply((Complex<double>)ctemp, temp));
                                                      a[m - 1, i] = Generic.ComplexDoubleOperations.Subtract(Generic.ComplexDoubleOperations.Multiply((Complex<double>)ctemp, a[m - 1, i]), Generic.ComplexDoubleOperations.Multiply((Complex<double>)stemp, temp));
                                                }
                                          }
                                    }
                              }
                              else if (direction == 'B')
                              {
                                    //     Bottom-up pivot, and left rotations are given in
                                    //     backward order

                                    for (j = m - 2; j >= 0; --j)
                                    {
                                          // Same formula as the forward case, with rotations taken
                                          // from j = m-2 down to 0.
                                          ArraySlice<Complex<double>> aRow = a.Row(j);
                                          ctemp = c[j];
                                          stemp = s[j];
                                          if (ctemp != 1.0 || stemp != 0.0)
                                          {
                                                for (i = 0; i < n; ++i)
                                                {
                                                      temp = aRow[i];
                                                      aRow[i] = Generic.ComplexDoubleOperations.Add(Generic.ComplexDoubleOperations.Multiply((Complex<double>)stemp, a[m - 1, i]), Generic.ComplexDoubleOperations.Multiply((Complex<double>)ctemp, temp));
                                                      a[m - 1, i] = Generic.ComplexDoubleOperations.Subtract(Generic.ComplexDoubleOperations.Multiply((Complex<double>)ctemp, a[m - 1, i]), Generic.ComplexDoubleOperations.Multiply((Complex<double>)stemp, temp));
                                                }
                                          }
                                    }
                              }
                        }
                  }
                  else if (side == MatrixOperationSide.Right)
                  {
                        // The right side mirrors the left on columns: each rotation mixes two
                        // columns across all m rows, and c and s need at least n-1 entries.
                        if (pivot == 'V')
                        {
                              // Plane rotation in the m x n matrix A; pivots are the first
                              // element of each rotation
                              if (direction == 'F')
                              {
                                    // Forward sequence of plane rotations
                                    for (j = 0; j <= n - 2; ++j)
                                    {
                                          // Rotation j mixes columns j and j+1; in forward order
                                          // column j+1 leaves this step rotated and enters step
                                          // j+1 as its left column.
                                          Array1D<Complex<double>> aCol = a.Column(j);
                                          ctemp = c[j];
                                          stemp = s[j];
                                          if (ctemp != 1.0 || stemp != 0.0)
                                          {
                                                for (i = 0; i < m; ++i)
                                                {
                                                      // temp keeps the old column j+1 element. With c = 0,
                                                      // s = 1 and elements x in column j, y in column j+1,
                                                      // column j+1 becomes -x and column j becomes y.
                                                      temp = a[i, j + 1];
                                                      a[i, j + 1] = Generic.ComplexDoubleOperations.Subtract(Generic.ComplexDoubleOperations.Multiply((Complex<double>)ctemp, temp), Generic.ComplexDoubleOperations.Multiply((Complex<double>)stemp, aCol[i]));
                                                      aCol[i] = Generic.ComplexDoubleOperations.Add(Generic.ComplexDoubleOperations.Multiply((Complex<double>)stemp, temp), Generic.ComplexDoubleOperations.Multiply((Complex<double>)ctemp, aCol[i]));
                                                }
                                          }
                                    }
                              }
                              else if (direction == 'B')
                              {
                                    //     Backward sequence of plane rotations
                                    for (j = n - 2; j >= 0; --j)
                                    {
                                          // Same pair formula, with rotations run from column n-2
                                          // down to 0.
                                          Array1D<Complex<double>> aCol = a.Column(j);
                                          ctemp = c[j];
                                          stemp = s[j];
                                          if (ctemp != 1.0 || stemp != 0.0)
                                          {
                                                for (i = 0; i < m; ++i)
                                                {
                                                      temp = a[i, j + 1];
                                                      a[i, j + 1] = Generic.ComplexDoubleOperations.Subtract(Generic.ComplexDoubleOperations.Multiply((Complex<double>)ctemp, temp), Generic.ComplexDoubleOperations.Multiply((Complex<double>)stemp, aCol[i]));
                                                      aCol[i] = Generic.ComplexDoubleOperations.Add(Generic.ComplexDoubleOperations.Multiply((Complex<double>)stemp, temp), Generic.ComplexDoubleOperations.Multiply((Complex<double>)ctemp, aCol[i]));
                                                }
                                          }
                                    }
                              }
                        }
                        else if (pivot == 'T')
                        {
                              // Plane rotation by the n x n matrix P1. Each plane rotation
                              // has as first and second columns of P1 the rotation
                              // coefficients
                              // c[1]*s[1],...,c[n-1]*s[n-1] on the diagonal

                              if (direction == 'F')
                              {
                                    // Top-down pivot and forward sequence of rotations
                                    for (j = 1; j < n; ++j)
                                    {
                                          // Every rotation j pairs column j with column 0 and
                                          // reads c[j-1], s[j-1]; column 0 collects all of them.
                                          Array1D<Complex<double>> aCol = a.Column(j);
                                          ctemp = c[j - 1];
                                          stemp = s[j - 1];
                                          if (ctemp != 1.0 || stemp != 0.0)
                                          {
                                                for (i = 0; i < m; ++i)
                                                {
                                                      // a[i, 0] is read unchanged on the next line and
                                                      // overwritten only after column j is written from
                                                      // it.
                                                      temp = aCol[i];
                                                      aCol[i] = Generic.ComplexDoubleOperations.Subtract(Generic.ComplexDoubleOperations.Multiply((Complex<double>)ctemp, temp), Generic.ComplexDoubleOperations.Multiply((Complex<double>)stemp, a[i, 0]));
                                                      a[i, 0] = Generic.ComplexDoubleOperations.Add(Generic.ComplexDoubleOperations.Multiply((Complex<double>)stemp, temp), Generic.ComplexDoubleOperations.Multiply((Complex<double>)ctemp, a[i, 0]));
                                                }
                                          }
                                    }
                              }
                              else if (direction == 'B')
                              {
                                    // Top-down pivot and backward sequence of rotations
                                    for (j = n - 1; j >= 1; --j)
                                    {
                                          // Runs j from n-1 down to 1, so column 0 takes the last
                                          // rotation first.
                                          Array1D<Complex<double>> aCol = a.Column(j);
                                          ctemp = c[j - 1];
                                          stemp = s[j - 1];
                                          if (ctemp != 1.0 || stemp != 0.0)
                                          {
                                                for (i = 0; i < m; ++i)
                                                {
                                                      temp = aCol[i];
                                                      aCol[i] = Generic.ComplexDoubleOperations.Subtract(Generic.ComplexDoubleOperations.Multiply((Complex<double>)ctemp, temp), Generic.ComplexDoubleOperations.Multiply((Complex<double>)stemp, a[i, 0]));
                                                      a[i, 0] = Generic.ComplexDoubleOperations.Add(Generic.ComplexDoubleOperations.Multiply((Complex<double>)stemp, temp), Generic.ComplexDoubleOperations.Multiply((Complex<double>)ctemp, a[i, 0]));
                                                }
                                          }
                                    }
                              }
                        }
                        else if (pivot == 'B')
                        {
                              //     Plane rotation by the n x n matrix P1. Each plane rotation
                              //     has as first and second columns of P1 the rotation
                              //     coefficients
                              //     c[1]*s[1],...,c[n-1]*s[n-1] on the diagonal
                              if (direction == 'F')
                              {
                                    // Bottom-up pivot and forward sequence of rotations

                                    for (j = 0; j <= n - 2; ++j)
                                    {
                                          // Every rotation j pairs column j with the last column
                                          // n-1 and reads c[j], s[j]; j stops at n-2, so the last
                                          // column is never paired with itself.
                                          Array1D<Complex<double>> aCol = a.Column(j);
                                          ctemp = c[j];
                                          stemp = s[j];
                                          if (ctemp != 1.0 || stemp != 0.0)
                                          {
                                                for (i = 0; i < m; ++i)
                                                {
                                                      // Column j becomes s*last + c*column j and the last
                                                      // column becomes c*last - s*column j, using temp for
                                                      // the old column j element.
                                                      temp = aCol[i];
                                                      aCol[i] = Generic.ComplexDoubleOperations.Add(Generic.ComplexDoubleOperations.Multiply((Complex<double>)stemp, a[i, n - 1]), Generic.ComplexDoubleOperations.Multiply((Complex<double>)ctemp, temp));
                                                      a[i, n - 1] = Generic.ComplexDoubleOperations.Subtract(Generic.ComplexDoubleOperations.Multiply((Complex<double>)ctemp, a[i, n - 1]), Generic.ComplexDoubleOperations.Multiply((Complex<double>)stemp, temp));
                                                }
                                          }
                                    }
                              }
                              else if (direction == 'B')
                              {
                                    // Bottom-up pivot and backward sequence of rotations
                                    for (j = n - 2; j >= 0; --j)
                                    {
                                          // Same formula as the forward case, with rotations taken
                                          // from j = n-2 down to 0.
                                          Array1D<Complex<double>> aCol = a.Column(j);
                                          ctemp = c[j];
                                          stemp = s[j];
                                          if (ctemp != 1.0 || stemp != 0.0)
                                          {
                                                for (i = 0; i < m; ++i)
                                                {
                                                      temp = aCol[i];
                                                      aCol[i] = Generic.ComplexDoubleOperations.Add(Generic.ComplexDoubleOperations.Multiply((Complex<double>)stemp, a[i, n - 1]), Generic.ComplexDoubleOperations.Multiply((Complex<double>)ctemp, temp));
                                                      a[i, n - 1] = Generic.ComplexDoubleOperations.Subtract(Generic.ComplexDoubleOperations.Multiply((Complex<double>)ctemp, a[i, n - 1]), Generic.ComplexDoubleOperations.Multiply((Complex<double>)stemp, temp));
                                                }
                                          }
                                    }
                              }
                        }
                  }
            }

            //----------------------------------------------------------------
            // ZLABRD
            //----------------------------------------------------------------
            public static void AB(int m, int n, int nb,
                Array2D<Complex<double>> a, Array1D<double> d, Array1D<double> e, Array1D<Complex<double>> tauq, Array1D<Complex<double>> taup,
                Array2D<Complex<double>> x, Array2D<Complex<double>> y)
            {
                  // Every matrix-vector product and scaling below goes through this
                  // implementation. In each product, a factor of -one with a keep factor of one
                  // subtracts from the target, and a keep factor of zero overwrites it.
                  LinearAlgebraOperations<double> dci = CoreImplementations<double>.LinearAlgebra;
                  Complex<double> zero = Complex<double>.Zero;
                  Complex<double> one = Complex<double>.One;
                  int i;
                  Complex<double> temp = Complex<double>.Zero;

                  // Quick return if possible
                  if (m <= 0 || n <= 0)
                  {
                        // With an empty matrix nothing is read or written: d, e, tauq, taup, x and
                        // y keep their contents.
                        return;
                  }
                  // For m >= n each step handles column i first and then row i, leaving d on the
                  // diagonal and e above it. The other branch handles row i first and puts e below
                  // the diagonal. Each step touches row i and column i, so nb is expected to be at
                  // most min(m, n).
                  if (m >= n)
                  {
                        // Reduce to upper bidiagonal form
                        for (i = 0; i < nb; ++i)
                        {
                              // Update A(i:m,i)
                              ftz(i, y.Row(i));
                              // Subtracts the effect of the i earlier steps from column i, rows i
                              // to m-1: rows i.. of the first i columns of a, times row i of y. At
                              // i = 0 the inner size is 0 and the column is unchanged.
                              dci.MultiplyAndAddInPlace(TransposeOperation.None, m - i, i, -one, a.From(i, 0), y.Row(i), one, (ArraySlice<Complex<double>>)a.ColumnFrom(i, i));
                              // ftz runs on row i of y once before and once after the product, so
                              // the row is passed through it on both sides of its use.
                              ftz(i, y.Row(i));
                              // Second correction to the same column part: rows i.. of x's first i
                              // columns, times the first i entries of column i of a (the part
                              // above the diagonal).
                              dci.MultiplyAndAddInPlace(TransposeOperation.None, m - i, i, -one, x.From(i, 0), (ArraySlice<Complex<double>>)a.Column(i), one, (ArraySlice<Complex<double>>)a.ColumnFrom(i, i));
                              // Generate reflection Q(i) to annihilate A(i+1:m,i)
                              temp = a[i, i];
                              // Z receives length m-i, the diagonal value by ref in temp, the
                              // column part below it, and the storage slot of tauq[i]. Math.Min
                              // keeps the start row inside the matrix: for m = 3 and i = 2 it
                              // starts at row 2 instead of 3, and with length 1 there is no tail.
                              Z(m - i, ref temp, (ArraySlice<Complex<double>>)a.ColumnFrom(Math.Min(i + 2, m) - 1, i), out tauq.Values[tauq.GetIndex(i)]);
                              // The real part of the value Z leaves in temp is the only place the
                              // diagonal entry survives, because a[i, i] may be overwritten next.
                              d[i] = temp.Re;
                              // At the last column (i = n-1) no row step runs, so e[i], taup[i]
                              // and column i of x and y are not written at that step.
                              if (i + 1 < n)
                              {
                                    // a[i, i] is set to one so that column i, rows i.., can serve
                                    // as the vector in the products below; the method leaves the
                                    // one there and the diagonal value stays only in d[i].
                                    a[i, i] = one;
                                    // Compute Y(i+1:n,i)
                                    dci.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, m - i, n - i - 1, one, a.From(i, i + 1), (ArraySlice<Complex<double>>)a.ColumnFrom(i, i), zero, (ArraySlice<Complex<double>>)y.ColumnFrom(i + 1, i));
                                    // The first i entries of y's column i serve as scratch: this
                                    // product fills them, and the next line subtracts y rows i+1..
                                    // times that scratch.
                                    dci.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, m - i, i, one, a.From(i, 0), (ArraySlice<Complex<double>>)a.ColumnFrom(i, i), zero, (ArraySlice<Complex<double>>)y.Column(i));
                                    dci.MultiplyAndAddInPlace(TransposeOperation.None, n - i - 1, i, -one, y.From(i + 1, 0), (ArraySlice<Complex<double>>)y.Column(i), one, (ArraySlice<Complex<double>>)y.ColumnFrom(i + 1, i));
                                    // The scratch is overwritten with x's conjugate transpose
                                    // times the column vector, and the next line subtracts the top
                                    // i rows of a's trailing columns (conjugate transposed) times
                                    // it. After this, the scratch entries hold that second result.
                                    dci.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, m - i, i, one, x.From(i, 0), (ArraySlice<Complex<double>>)a.ColumnFrom(i, i), zero, (ArraySlice<Complex<double>>)y.Column(i));
                                    dci.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, i, n - i - 1, -one, a.From(0, i + 1), (ArraySlice<Complex<double>>)y.Column(i), one, (ArraySlice<Complex<double>>)y.ColumnFrom(i + 1, i));
                                    dci.MultiplyInPlace(n - i - 1, tauq[i], (ArraySlice<Complex<double>>)y.ColumnFrom(i + 1, i));
                                    // Update A(i,i+1:n)
                                    ftz(n - i - 1, a.RowFrom(i, i + 1));
                                    ftz(i + 1, a.Row(i));
                                    dci.MultiplyAndAddInPlace(TransposeOperation.None, n - i - 1, i + 1, -one, y.From(i + 1, 0), a.Row(i), one, a.RowFrom(i, i + 1));
                                    ftz(i + 1, a.Row(i));
                                    // Subtracts the top i rows of a's trailing columns (conjugate
                                    // transposed) times row i of x, again with ftz called on that
                                    // row before and after.
                                    ftz(i, x.Row(i));
                                    dci.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, i, n - i - 1, -one, a.From(0, i + 1), x.Row(i), one, a.RowFrom(i, i + 1));
                                    ftz(i, x.Row(i));
                                    // Generate reflection P(i) to annihilate A(i,i+2:n)
                                    temp = a[i, i + 1];
                                    // Z runs over row i from column i+1 with length n-i-1. For n =
                                    // 4 and i = 2, Math.Min(5, 4) - 1 = 3 starts the tail at
                                    // column 3 rather than 4, which would lie past the end.
                                    Z(n - i - 1, ref temp, a.RowFrom(i, Math.Min(i + 3, n) - 1), out taup.Values[taup.GetIndex(i)]);
                                    // The superdiagonal value is kept only in e[i], because a[i,
                                    // i+1] is set to one next for use as the row vector.
                                    e[i] = temp.Re;
                                    a[i, i + 1] = one;
                                    // Compute X(i+1:m,i)
                                    dci.MultiplyAndAddInPlace(TransposeOperation.None, m - i - 1, n - i - 1, one, a.From(i + 1, i + 1), a.RowFrom(i, i + 1), zero, (ArraySlice<Complex<double>>)x.ColumnFrom(i + 1, i));
                                    // The first i+1 entries of x's column i serve as scratch: y's
                                    // conjugate transpose times the row vector, then subtracted
                                    // through a's first i+1 columns on the next line.
                                    dci.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, n - i - 1, i + 1, one, y.From(i + 1, 0), a.RowFrom(i, i + 1), zero, (ArraySlice<Complex<double>>)x.Column(i));
                                    dci.MultiplyAndAddInPlace(TransposeOperation.None, m - i - 1, i + 1, -one, a.From(i + 1, 0), (ArraySlice<Complex<double>>)x.Column(i), one, (ArraySlice<Complex<double>>)x.ColumnFrom(i + 1, i));
                                    // The first i entries of the scratch are overwritten with the
                                    // top rows of a's trailing columns times the row vector, and
                                    // the next line subtracts x's earlier columns times them.
                                    dci.MultiplyAndAddInPlace(TransposeOperation.None, i, n - i - 1, one, a.From(0, i + 1), a.RowFrom(i, i + 1), zero, (ArraySlice<Complex<double>>)x.Column(i));
                                    dci.MultiplyAndAddInPlace(TransposeOperation.None, m - i - 1, i, -one, x.From(i + 1, 0), (ArraySlice<Complex<double>>)x.Column(i), one, (ArraySlice<Complex<double>>)x.ColumnFrom(i + 1, i));
                                    dci.MultiplyInPlace(m - i - 1, taup[i], (ArraySlice<Complex<double>>)x.ColumnFrom(i + 1, i));
                                    // Pairs with the ftz call on the same row slice at the start
                                    // of the row update.
                                    ftz(n - i - 1, a.RowFrom(i, i + 1));
                              }
                        }
                        // The upper case ends here; the block below runs only when m < n.
                        return;
                  }
                  {
                        // Reduce to lower bidiagonal form
                        for (i = 0; i < nb; ++i)
                        {
                              // Update A(i,i:n)
                              ftz(n - i, a.RowFrom(i, i));
                              // Subtracts y rows i.. times the first i entries of row i from the
                              // row part starting at the diagonal; at i = 0 the inner size is 0
                              // and nothing changes.
                              ftz(i, a.Row(i));
                              dci.MultiplyAndAddInPlace(TransposeOperation.None, n - i, i, -one, y.From(i, 0), a.Row(i), one, a.RowFrom(i, i));
                              ftz(i, a.Row(i));
                              // Subtracts the top i rows of a from column i on (conjugate
                              // transposed) times row i of x, with ftz on that row before and
                              // after.
                              ftz(i, x.Row(i));
                              dci.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, i, n - i, -one, a.From(0, i), x.Row(i), one, a.RowFrom(i, i));
                              ftz(i, x.Row(i));
                              // Generate reflection P(i) to annihilate A(i,i+1:n)
                              temp = a[i, i];
                              // Z runs over row i from the diagonal with length n-i; Math.Min
                              // keeps the tail start inside the row when i = n-1.
                              Z(n - i, ref temp, a.RowFrom(i, Math.Min(i + 2, n) - 1), out taup.Values[taup.GetIndex(i)]);
                              // The diagonal value survives only in d[i] once a[i, i] is set to
                              // one.
                              d[i] = temp.Re;
                              // At the last row of a wide matrix (i = m-1) there is no column
                              // step, so e[i], tauq[i] and column i of x and y are left unwritten;
                              // the else branch only repeats the ftz call on the row.
                              if (i + 1 < m)
                              {
                                    // Row i from the diagonal now starts with one and serves as
                                    // the vector for the x products.
                                    a[i, i] = one;
                                    // Compute X(i+1:m,i)
                                    dci.MultiplyAndAddInPlace(TransposeOperation.None, m - i - 1, n - i, one, a.From(i + 1, i), a.RowFrom(i, i), zero, (ArraySlice<Complex<double>>)x.ColumnFrom(i + 1, i));
                                    // The first i entries of x's column i serve as scratch: filled
                                    // from y here, and used by the next line's subtraction through
                                    // a's first i columns.
                                    dci.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, n - i, i, one, y.From(i, 0), a.RowFrom(i, i), zero, (ArraySlice<Complex<double>>)x.Column(i));
                                    dci.MultiplyAndAddInPlace(TransposeOperation.None, m - i - 1, i, -one, a.From(i + 1, 0), (ArraySlice<Complex<double>>)x.Column(i), one, (ArraySlice<Complex<double>>)x.ColumnFrom(i + 1, i));
                                    // The scratch is overwritten with the top i rows of a from
                                    // column i on, times the row vector, and the next line
                                    // subtracts x's earlier columns times it.
                                    dci.MultiplyAndAddInPlace(TransposeOperation.None, i, n - i, one, a.From(0, i), a.RowFrom(i, i), zero, (ArraySlice<Complex<double>>)x.Column(i));
                                    dci.MultiplyAndAddInPlace(TransposeOperation.None, m - i - 1, i, -one, x.From(i + 1, 0), (ArraySlice<Complex<double>>)x.Column(i), one, (ArraySlice<Complex<double>>)x.ColumnFrom(i + 1, i));
                                    dci.MultiplyInPlace(m - i - 1, taup[i], (ArraySlice<Complex<double>>)x.ColumnFrom(i + 1, i));
                                    // Pairs with the ftz call on the same row slice at the start
                                    // of this step.
                                    ftz(n - i, a.RowFrom(i, i));
                                    // Update A(i+1:m,i)
                                    ftz(i, y.Row(i));
                                    // Updates column i below the diagonal by subtracting a's first
                                    // i columns times row i of y.
                                    dci.MultiplyAndAddInPlace(TransposeOperation.None, m - i - 1, i, -one, a.From(i + 1, 0), y.Row(i), one, (ArraySlice<Complex<double>>)a.ColumnFrom(i + 1, i));
                                    ftz(i, y.Row(i));
                                    dci.MultiplyAndAddInPlace(TransposeOperation.None, m - i - 1, i + 1, -one, x.From(i + 1, 0), (ArraySlice<Complex<double>>)a.Column(i), one, (ArraySlice<Complex<double>>)a.ColumnFrom(i + 1, i));
                                    // Generate reflection Q(i) to annihilate A(i+2:m,i)
                                    temp = a[i + 1, i];
                                    // Z runs over column i from row i+1 with length m-i-1. For m =
                                    // 4 and i = 2, Math.Min(5, 4) - 1 = 3 keeps the tail start at
                                    // the last row.
                                    Z(m - i - 1, ref temp, (ArraySlice<Complex<double>>)a.ColumnFrom(Math.Min(i + 3, m) - 1, i), out tauq.Values[tauq.GetIndex(i)]);
                                    // The subdiagonal value is kept only in e[i], because a[i+1,
                                    // i] becomes one for the y products.
                                    e[i] = temp.Re;
                                    a[i + 1, i] = one;
                                    // Compute Y(i+1:n,i)
                                    dci.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, m - i - 1, n - i - 1, one, a.From(i + 1, i + 1), (ArraySlice<Complex<double>>)a.ColumnFrom(i + 1, i), zero, (ArraySlice<Complex<double>>)y.ColumnFrom(i + 1, i));
                                    // The first i entries of y's column i serve as scratch for the
                                    // next line's subtraction, then are overwritten with i+1
                                    // entries from x before the product over a's top i+1 rows.
                                    dci.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, m - i - 1, i, one, a.From(i + 1, 0), (ArraySlice<Complex<double>>)a.ColumnFrom(i + 1, i), zero, (ArraySlice<Complex<double>>)y.Column(i));
                                    dci.MultiplyAndAddInPlace(TransposeOperation.None, n - i - 1, i, -one, y.From(i + 1, 0), (ArraySlice<Complex<double>>)y.Column(i), one, (ArraySlice<Complex<double>>)y.ColumnFrom(i + 1, i));
                                    dci.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, m - i - 1, i + 1, one, x.From(i + 1, 0), (ArraySlice<Complex<double>>)a.ColumnFrom(i + 1, i), zero, (ArraySlice<Complex<double>>)y.Column(i));
                                    dci.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, i + 1, n - i - 1, -one, a.From(0, i + 1), (ArraySlice<Complex<double>>)y.Column(i), one, (ArraySlice<Complex<double>>)y.ColumnFrom(i + 1, i));
                                    dci.MultiplyInPlace(n - i - 1, tauq[i], (ArraySlice<Complex<double>>)y.ColumnFrom(i + 1, i));
                              }
                              else
                              {
                                    // Keeps the ftz call on row i paired with the one at the start
                                    // of this step when no column step runs.
                                    ftz(n - i, a.RowFrom(i, i));
                              }
                        }
                  }
            }

            //----------------------------------------------------------------
            // ZLACP2
            //----------------------------------------------------------------
            public static void O(MatrixTriangle uplo, int m, int n, Array2D<double> a, Array2D<Complex<double>> b)
            {
                  // Copies selected entries of the real a into the complex b column by column;
                  // entries of b outside the selected part are never written.
                  int i, j;

                  // For Upper, column j copies rows 0 to min(j, m-1).
                  if (uplo == MatrixTriangle.Upper)
                  {
                        // Copy the upper triangular or trapezoidal part of A into B.
                        for (j = 0; j < n; ++j)
                        {
                              Array1D<Complex<double>> bCol = b.Column(j);
                              Array1D<double> aCol = a.Column(j);
                              // With m = 3, column 0 copies row 0 only and column 4 copies rows 0
                              // to 2, because Math.Min(5, 3) = 3.
                              for (i = 0; i < Math.Min(j + 1, m); ++i)
                              {
                                    // Each copied entry becomes a complex value built from the
                                    // real entry alone.
                                    bCol[i] = new Complex<double>(aCol[i]);
                              }
                        }
                  }
                  else if (uplo == MatrixTriangle.Lower)
                  {
                        //     Copy the lower triangular or trapezoidal part of A into B.
                        for (j = 0; j < n; ++j)
                        {
                              // For Lower, column j copies rows j to m-1, so with n > m every
                              // column j >= m copies nothing.
                              Array1D<Complex<double>> bCol = b.Column(j);
                              Array1D<double> aCol = a.Column(j);
                              for (i = j; i < m; ++i)
                              {
                                    bCol[i] = new Complex<double>(aCol[i]);
                              }
                        }
                  }
                  else
                  {
                        // Copy the leading m-by-n submatrix of A into B.
                        for (j = 0; j < n; ++j)
                        {
                              // Any uplo value other than Upper or Lower copies the full m-by-n
                              // block.
                              Array1D<Complex<double>> bCol = b.Column(j);
                              Array1D<double> aCol = a.Column(j);
                              for (i = 0; i < m; ++i)
                              {
                                    bCol[i] = new Complex<double>(aCol[i]);
                              }
                        }
                  }
            }
      }
}
