/*
 * Builds, one column at a time, the vectors left in the leading l columns of a below row k, the
 * scalars tau, the upper triangular block t and the block w; the second overload applies a product
 * of the form I - V T V^H, built from v and t, to c from the left or the right. In the first
 * overload, each pass of the loop brings column i of a up to date with every earlier column's
 * contribution. It reads the earlier columns of w and t, calls Z on the part at and below row k+i,
 * and then extends w and t by one column. The three arrays must therefore stay consistent from one
 * iteration to the next. In the second overload, storeV, direct and side choose which corner of v
 * is unit triangular and which rows or columns of c receive the update; k columns of work carry
 * the intermediate products.
 */
namespace Extreme
{
  using System;
  using Extreme.Collections;
  using Extreme.Mathematics;
  using Extreme.Mathematics.LinearAlgebra;
  using Extreme.Mathematics.LinearAlgebra.Implementation;
  
  internal partial class FUB
  {
    /// <summary>
    /// Rows k through n-1 of a are the active rows. tau[i], column i of t and column i of w are
    /// written once per processed column i &lt; l. The top k rows of w are filled in after the
    /// loop.
    /// </summary>
    public static void O(int n, int k, int l, Extreme.Collections.Array2D<Extreme.Mathematics.Complex<System.Single>> a, Extreme.Collections.Array1D<Extreme.Mathematics.Complex<System.Single>> tau, Extreme.Collections.Array2D<Extreme.Mathematics.Complex<System.Single>> t, Extreme.Collections.Array2D<Extreme.Mathematics.Complex<System.Single>> w)
    {
      Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations<System.Single> ops = Extreme.Mathematics.CoreImplementations<System.Single>.LinearAlgebra;
      Extreme.Mathematics.Complex<System.Single> zero = Extreme.Mathematics.Complex<System.Single>.Zero;
      Extreme.Mathematics.Complex<System.Single> one = Extreme.Mathematics.Complex<System.Single>.One;
      int i = 0;
      Extreme.Mathematics.Complex<System.Single> ei = Extreme.Mathematics.Complex<System.Single>.Zero;
      
      // With n <= 1 nothing is read or written, including tau, t and w.
      if (n <= 1)
      {
        return;
      }
      
      i = 0;
      
      while (i < l)
      {
        // Column 0 has no earlier columns to account for, so this update starts at the second
        // pass. At that point w and t hold i finished columns.
        if (i + 1 > 1)
        {
          // row is the row holding the previous column's unit entry; a[row, i-1] was set to one on
          // the previous pass.
          int row = k + i - 1;
          
          // gf is applied to the first i entries of that row before the product and again after
          // it. The row therefore has the same form before and after this update.
          gf(i, a.Row(row));
          // Subtracts w(k.., 0..i-1) times that row from column i, rows k to n-1. This uses the
          // one still stored at a[row, i-1] as the last vector's leading entry.
          ops.MultiplyAndAddInPlace(TransposeOperation.None, n - k, i, -one, w.From(k, 0), a.Row(row), one, a.ColumnFrom(k, i));
          gf(i, a.Row(row));
          ops.Copy(i, a.ColumnFrom(k, i), t.Column(l - 1));
          // Scratch := (unit lower block of a at rows k..k+i-1)^H times the top i entries of
          // column i. Diagonal entries of that block are not read, so the ones and saved values
          // there do not matter.
          ops.TriangularMultiplyInPlace(MatrixTriangle.Lower, TransposeOperation.ConjugateTranspose, MatrixDiagonal.UnitDiagonal, i, a.From(k, 0), t.Column(l - 1));
          // Adds the conjugate-transposed product of the rows below the triangular block with the
          // matching part of column i, completing V^H b in the scratch column.
          ops.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, n - k - i, i, one, a.From(k + i, 0), a.ColumnFrom(k + i, i), one, t.Column(l - 1));
          // Multiplies the scratch by the conjugate transpose of the i-by-i upper triangle of t
          // built so far.
          ops.TriangularMultiplyInPlace(MatrixTriangle.Upper, TransposeOperation.ConjugateTranspose, MatrixDiagonal.NonUnitDiagonal, i, t, t.Column(l - 1));
          // Lower part of column i -= V2 times scratch. The top part is handled next, because the
          // triangular block must first be applied to the scratch.
          ops.MultiplyAndAddInPlace(TransposeOperation.None, n - k - i, i, -one, a.From(k + i, 0), t.Column(l - 1), one, a.ColumnFrom(k + i, i));
          ops.TriangularMultiplyInPlace(MatrixTriangle.Lower, TransposeOperation.None, MatrixDiagonal.UnitDiagonal, i, a.From(k, 0), t.Column(l - 1));
          ops.MultiplyAndAddInPlace(i, -one, t.Column(l - 1), a.ColumnFrom(k, i));
          a[k + i - 1, i - 1] = ei;
        }
        
        // length is n-k-i: the entry at row k+i plus every row below it in column i.
        int length = n - k - i;
        // alpha is a ref into a's storage, so Z writes its result straight into a[k+i, i].
        ref Extreme.Mathematics.Complex<System.Single> alpha = ref a.Values[a.GetIndex(k + i, i)];
        Extreme.Mathematics.Complex<System.Single> tauValue;
        
        // The second vector starts at row min(k+i+2, n)-1. For n=6, k=1, i=0 that is row 2, just
        // below alpha. For i=4, length is 1 and min(7,6)-1 = 5 = k+i, so the start stays inside
        // the array while no entries follow alpha.
        Z(length, ref alpha, a.ColumnFrom(System.Math.Min(k + i + 2, n) - 1, i), out tauValue);
        tau[i] = tauValue;
        // ei keeps what Z left at a[k+i, i]. The one written next lets column i act as a vector
        // with unit leading entry in the products below.
        ei = a[k + i, i];
        a[k + i, i] = one;
        // w(k.., i) := a(k.., i+1..) times the vector in column i from row k+i; the zero beta
        // discards w's old contents.
        ops.MultiplyAndAddInPlace(TransposeOperation.None, n - k, n - k - i, one, a.From(k, i + 1), a.ColumnFrom(k + i, i), zero, w.ColumnFrom(k, i));
        // Column i of t is scratch here: it receives V^H times the new vector, using the i earlier
        // columns.
        ops.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, n - k - i, i, one, a.From(k + i, 0), a.ColumnFrom(k + i, i), zero, t.Column(i));
        ops.MultiplyAndAddInPlace(TransposeOperation.None, n - k, i, -one, w.From(k, 0), t.Column(i), one, w.ColumnFrom(k, i));
        ops.MultiplyInPlace(n - k, tau[i], w.ColumnFrom(k, i));
        ops.MultiplyInPlace(i, -tau[i], t.Column(i));
        ops.TriangularMultiplyInPlace(MatrixTriangle.Upper, TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, i, t, t.Column(i));
        t[i, i] = tau[i];
        i++;
        continue;
      }
      
      // The last column's saved value is restored here because no later pass does it.
      a[k + l - 1, l - 1] = ei;
      O(Extreme.Mathematics.MatrixTriangle.UpperAndLower, k, l, a.From(0, 1), w);
      // Right-multiplies the top k-by-l block of w by the unit lower block of a at row k, column
      // 0.
      ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, TransposeOperation.None, MatrixDiagonal.UnitDiagonal, k, l, one, a.From(k, 0), w);
      // Rows below k+l exist only when n > k+l; otherwise the triangular block already covers
      // every active row.
      if (n > k + l)
      {
        // Adds a(0..k-1, l+1..) times a(k+l.., 0..l-1) to the k-by-l block.
        ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, k, l, n - k - l, one, a.From(0, l + 1), a.From(k + l, 0), one, w);
      }
      // Finally multiplies the block by the upper triangular t on the right.
      ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Upper, TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, k, l, one, t, w);
    }
    
    /// <summary>
    /// m and n are c's dimensions and k the number of columns in t and work. direct 'F' puts v's
    /// unit triangle at the top and makes t upper triangular; any other value uses the bottom and a
    /// lower t. storeV 'C' treats v column-wise and 'R' row-wise; any other storeV leaves c
    /// unchanged.
    /// </summary>
    public static void O(Extreme.Mathematics.MatrixOperationSide side, Extreme.Mathematics.TransposeOperation trans, char direct, char storeV, int m, int n, int k, Extreme.Collections.Array2D<Extreme.Mathematics.Complex<System.Single>> v, Extreme.Collections.Array2D<Extreme.Mathematics.Complex<System.Single>> t, Extreme.Collections.Array2D<Extreme.Mathematics.Complex<System.Single>> c, Extreme.Collections.Array2D<Extreme.Mathematics.Complex<System.Single>> work)
    {
      Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations<System.Single> ops = Extreme.Mathematics.CoreImplementations<System.Single>.LinearAlgebra;
      Extreme.Mathematics.Complex<System.Single> one = Extreme.Mathematics.Complex<System.Single>.One;
      
      int i = 0;
      int j = 0;
      
      // An empty c returns at once; k = 0 is not special-cased.
      if (m <= 0 || n <= 0)
      {
        return;
      }
      
      // transT is the opposite of trans. The left-side branches lay rows of c out as columns of
      // work, so t is applied in the flipped orientation there. The right-side branches use trans
      // directly.
      TransposeOperation transT;
      if (trans == TransposeOperation.None)
      {
        transT = TransposeOperation.ConjugateTranspose;
      }
      else
      {
        transT = TransposeOperation.None;
      }
      
      if (storeV == 'C')
      {
        if (direct == 'F')
        {
          if (side == MatrixOperationSide.Left)
          {
            j = 0;
            
            while (j < k)
            {
              // work(:, j) receives row j of c, then gf is applied to it; rows 0..k-1 face the
              // unit triangle of v.
              ops.Copy(n, c.Row(j), work.Column(j));
              gf(n, work.Column(j));
              j++;
              continue;
            }
            
            // work := work times the unit lower triangle of v; the right-multiplication keeps work
            // n-by-k.
            ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, TransposeOperation.None, MatrixDiagonal.UnitDiagonal, n, k, one, v, work);
            
            if (m > k)
            {
              // Adds the conjugate transpose of c's remaining m-k rows times v's rows below the
              // triangle.
              ops.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, TransposeOperation.None, n, k, m - k, one, c.From(k, 0), v.From(k, 0), one, work);
            }
            
            ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Upper, transT, MatrixDiagonal.NonUnitDiagonal, n, k, one, t, work);
            
            if (m > k)
            {
              // Updates c's rows below k in place: c(k..) -= v(k..) work^H.
              ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.ConjugateTranspose, m - k, n, k, -one, v.From(k, 0), work, one, c.From(k, 0));
            }
            
            ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, TransposeOperation.ConjugateTranspose, MatrixDiagonal.UnitDiagonal, n, k, one, v, work);
            
            j = 0;
            
            while (j < k)
            {
              ArraySlice<Extreme.Mathematics.Complex<System.Single>> cRow = c.Row(j);
              Array1D<Extreme.Mathematics.Complex<System.Single>> workColumn = work.Column(j);
              i = 0;
              while (i < n)
              {
                cRow[i] -= Extreme.Mathematics.Complex<System.Single>.Conjugate(workColumn[i]);
                i++;
              }
              
              j++;
              continue;
            }
            return;
          }
          else if (side == MatrixOperationSide.Right)
          {
            j = 0;
            while (j < k)
            {
              // For the right side no gf step is needed: work holds columns 0..k-1 of c directly.
              ops.Copy(m, c.Column(j), work.Column(j));
              j++;
              continue;
            }
            
            ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, TransposeOperation.None, MatrixDiagonal.UnitDiagonal, m, k, one, v, work);
            
            if (n > k)
            {
              ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, m, k, n - k, one, c.From(0, k), v.From(k, 0), one, work);
            }
            
            ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Upper, trans, MatrixDiagonal.NonUnitDiagonal, m, k, one, t, work);

            if (n > k)
            {
              ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.ConjugateTranspose, m, n - k, k, -one, work, v.From(k, 0), one, c.From(0, k));
            }
            
            ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, TransposeOperation.ConjugateTranspose, MatrixDiagonal.UnitDiagonal, m, k, one, v, work);

            j = 0;
            while (j < k)
            {
              Array1D<Extreme.Mathematics.Complex<System.Single>> cColumn = c.Column(j);
              Array1D<Extreme.Mathematics.Complex<System.Single>> workColumn = work.Column(j);
              i = 0;
              while (i < m)
              {
                // Subtracts work column-by-column from c's first k columns; no conjugation is
                // needed in this orientation.
                cColumn[i] -= workColumn[i];
                i++;
              }
              
              j++;
              continue;
            }
            return;
          }
          else
          {
            return;
          }
        }
        else
        {
          if (side == MatrixOperationSide.Left)
          {
            j = 0;
            while (j < k)
            {
              // Backward ordering: the last k rows of c, m-k+j, pair with v's unit upper triangle
              // starting at row m-k.
              ops.Copy(n, c.Row(m - k + j), work.Column(j));
              gf(n, work.Column(j));
              j++;
              continue;
            }
            
            ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Upper, TransposeOperation.None, MatrixDiagonal.UnitDiagonal, n, k, one, v.From(m - k, 0), work);
            
            if (m > k)
            {
              // Here the rectangular part of v is its top m-k rows, so c and v are used from row
              // 0.
              ops.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, TransposeOperation.None, n, k, m - k, one, c, v, one, work);
            }
            
            // Backward order makes t lower triangular.
            ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, transT, MatrixDiagonal.NonUnitDiagonal, n, k, one, t, work);
            
            if (m > k)
            {
              ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.ConjugateTranspose, m - k, n, k, -one, v, work, one, c);
            }
            
            ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Upper, TransposeOperation.ConjugateTranspose, MatrixDiagonal.UnitDiagonal, n, k, one, v.From(m - k, 0), work);
            
            j = 0;
            while (j < k)
            {
              Array1D<Extreme.Mathematics.Complex<System.Single>> workColumn = work.Column(j);
              i = 0;
              while (i < n)
              {
                c[m - k + j, i] -= Extreme.Mathematics.Complex<System.Single>.Conjugate(workColumn[i]);
                i++;
              }
              
              j++;
              continue;
            }
          }
          else if (side == MatrixOperationSide.Right)
          {
            j = 0;
            while (j < k)
            {
              // The last k columns of c, n-k+j, correspond to the triangle at v row n-k.
              ops.Copy(m, c.Column(n - k + j), work.Column(j));
              j++;
              continue;
            }
            
            ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Upper, TransposeOperation.None, MatrixDiagonal.UnitDiagonal, m, k, one, v.From(n - k, 0), work);
            
            if (n > k)
            {
              ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, m, k, n - k, one, c, v, one, work);
            }
            
            ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, trans, MatrixDiagonal.NonUnitDiagonal, m, k, one, t, work);
            
            if (n > k)
            {
              ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.ConjugateTranspose, m, n - k, k, -one, work, v, one, c);
            }
            
            ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Upper, TransposeOperation.ConjugateTranspose, MatrixDiagonal.UnitDiagonal, m, k, one, v.From(n - k, 0), work);
            
            j = 0;
            while (j < k)
            {
              Array1D<Extreme.Mathematics.Complex<System.Single>> workColumn = work.Column(j);
              i = 0;
              while (i < m)
              {
                // Subtracts into the trailing k columns of c.
                c[i, n - k + j] -= workColumn[i];
                i++;
              }
              
              j++;
              continue;
            }
            return;
          }
          else
          {
            return;
          }
        }
      }
      else if (storeV == 'R')
      {
        if (direct == 'F')
        {
          if (side == MatrixOperationSide.Left)
          {
            j = 0;
            while (j < k)
            {
              ops.Copy(n, c.Row(j), work.Column(j));
              gf(n, work.Column(j));
              j++;
              continue;
            }
            
            // Row-wise storage: v is k-by-m, so its leading k-by-k block is used as an upper
            // triangle with the opposite transpose compared with the column-wise case.
            ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Upper, TransposeOperation.ConjugateTranspose, MatrixDiagonal.UnitDiagonal, n, k, one, v, work);
            
            if (m > k)
            {
              // Both operands are conjugate-transposed because v's trailing part v(0, k..) is
              // stored with reflectors along rows.
              ops.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, TransposeOperation.ConjugateTranspose, n, k, m - k, one, c.From(k, 0), v.From(0, k), one, work);
            }
            
            ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Upper, transT, MatrixDiagonal.NonUnitDiagonal, n, k, one, t, work);

            if (m > k)
            {
              ops.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, TransposeOperation.ConjugateTranspose, m - k, n, k, -one, v.From(0, k), work, one, c.From(k, 0));
            }
            
            ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Upper, TransposeOperation.None, MatrixDiagonal.UnitDiagonal, n, k, one, v, work);
            
            j = 0;
            while (j < k)
            {
              ArraySlice<Extreme.Mathematics.Complex<System.Single>> cRow = c.Row(j);
              Array1D<Extreme.Mathematics.Complex<System.Single>> workColumn = work.Column(j);
              i = 0;
              while (i < n)
              {
                cRow[i] -= Extreme.Mathematics.Complex<System.Single>.Conjugate(workColumn[i]);
                i++;
              }
              
              j++;
              continue;
            }
          }
          else if (side == MatrixOperationSide.Right)
          {
            j = 0;
            while (j < k)
            {
              ops.Copy(m, c.Column(j), work.Column(j));
              j++;
              continue;
            }
            
            // Right side with rows of v: work := c's first k columns times the conjugate transpose
            // of v's upper unit block.
            ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Upper, TransposeOperation.ConjugateTranspose, MatrixDiagonal.UnitDiagonal, m, k, one, v, work);

            if (n > k)
            {
              ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.ConjugateTranspose, m, k, n - k, one, c.From(0, k), v.From(0, k), one, work);
            }
            
            ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Upper, trans, MatrixDiagonal.NonUnitDiagonal, m, k, one, t, work);

            if (n > k)
            {
              // c(0.., k..) -= work times v(0, k..) taken as stored.
              ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, m, n - k, k, -one, work, v.From(0, k), one, c.From(0, k));
            }
            
            ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Upper, TransposeOperation.None, MatrixDiagonal.UnitDiagonal, m, k, one, v, work);

            j = 0;
            while (j < k)
            {
              Array1D<Extreme.Mathematics.Complex<System.Single>> cColumn = c.Column(j);
              Array1D<Extreme.Mathematics.Complex<System.Single>> workColumn = work.Column(j);
              i = 0;
              while (i < m)
              {
                cColumn[i] -= workColumn[i];
                i++;
              }
              
              j++;
              continue;
            }
            return;
          }
        }
        else
        {
          if (side == MatrixOperationSide.Left)
          {
            j = 0;
            while (j < k)
            {
              ops.Copy(n, c.Row(m - k + j), work.Column(j));
              gf(n, work.Column(j));
              j++;
              continue;
            }
            
            // Backward, row-wise: the triangle is v's last k columns, starting at column m-k, used
            // as lower unit triangular.
            ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, TransposeOperation.ConjugateTranspose, MatrixDiagonal.UnitDiagonal, n, k, one, v.From(0, m - k), work);
            
            if (m > k)
            {
              ops.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, TransposeOperation.ConjugateTranspose, n, k, m - k, one, c, v, one, work);
            }
            
            ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, transT, MatrixDiagonal.NonUnitDiagonal, n, k, one, t, work);
            
            if (m > k)
            {
              // c's first m-k rows -= v^H work^H, with v's leading m-k columns.
              ops.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, TransposeOperation.ConjugateTranspose, m - k, n, k, -one, v, work, one, c);
            }
            
            ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, TransposeOperation.None, MatrixDiagonal.UnitDiagonal, n, k, one, v.From(0, m - k), work);
            
            j = 0;
            while (j < k)
            {
              Array1D<Extreme.Mathematics.Complex<System.Single>> workColumn = work.Column(j);
              i = 0;
              while (i < n)
              {
                // Rows m-k..m-1 of c receive the conjugated subtraction.
                c[m - k + j, i] -= Extreme.Mathematics.Complex<System.Single>.Conjugate(workColumn[i]);
                i++;
              }
              
              j++;
              continue;
            }
          }
          else if (side.Equals(MatrixOperationSide.Right))
          {
            j = 0;
            while (j < k)
            {
              ops.Copy(m, c.Column(n - k + j), work.Column(j));
              j++;
              continue;
            }
            
            // Right side, backward, row-wise: the triangle starts at v column n-k.
            ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, TransposeOperation.ConjugateTranspose, MatrixDiagonal.UnitDiagonal, m, k, one, v.From(0, n - k), work);

            if (n > k)
            {
              ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.ConjugateTranspose, m, k, n - k, one, c, v, one, work);
            }
            
            ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, trans, MatrixDiagonal.NonUnitDiagonal, m, k, one, t, work);

            if (n > k)
            {
              ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, m, n - k, k, -one, work, v, one, c);
            }
            
            ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, TransposeOperation.None, MatrixDiagonal.UnitDiagonal, m, k, one, v.From(0, n - k), work);
            
            j = 0;
            while (j < k)
            {
              Array1D<Extreme.Mathematics.Complex<System.Single>> workColumn = work.Column(j);
              i = 0;
              while (i < m)
              {
                // Subtracts into the last k columns of c.
                c[i, n - k + j] -= workColumn[i];
                i++;
              }
              
              j++;
              continue;
            }
          }
        }
      }
      
      // Every branch ends with c updated in place; the contents of work are left as scratch.
      return;
    }
  }
}
