using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{

  /// <summary>
  /// Holds routines for computing SVD.
  /// </summary>
  internal partial class SKB
  {

    /// <summary>
    /// Merges recursively the singular values of an upper bidiagonal matrix.
    /// </summary>
    public static void Z(int a, int b, Array1D<double> c, Array1D<double> e, Array2D<double> f, Array2D<double> i, int k, Array1D<int> l, Array1D<double> m, out int n)
    {

      n = 0;

      int node;
      int nodeOffset;
      int ic;
      int idxq;
      int idxqc;
      int levelOffset;
      int inode;
      int itemp;
      int iwk;
      int j;
      int lf;
      int ll;
      int lvl;
      int columns;
      int ncc;
      int nd;
      int ndiml;
      int ndimr;
      int nl;
      int nlf;
      int nlp1;
      int nlvl;
      int nr;
      int nrf;
      int nrp1;
      int sqrei;
      double alpha;
      double beta;
      int ldu = f.LeadingDimension;
      int ldvt = i.LeadingDimension;

      // Test the input parameters.
      n = 0;
      if (a < 0)
        n = -1;
      else if (b < 0 || b > 1)
        n = -2;
      // A square matrix has a + 0 columns; b equal to 1 adds one extra column.
      columns = a + b;
      if (ldu < a)
        n = -6;
      else if (ldvt < columns)
        n = -8;
      else if (k < 3)
        n = -9;

      if (n != 0)
      {
        ManagedLapack.ReportError("DLASD0", -n);
        return;
      }

      // If the input matrix is too small, call SKB.O directly.
      if (a <= k)
      {
        O(MatrixTriangle.Upper, b, a, columns, a, 0, c, e, i, f, f, m, out n);
        return;
      }

      // Set up the computation tree.
      inode = 0;
      // l is split into segments: node centres, left sizes, right sizes, the sort permutation,
      // then integer workspace. This is why l must hold about 4a entries.
      ndiml = inode + a;
      ndimr = ndiml + a;
      idxq = ndimr + a + 1;
      iwk = idxq + a - 1;
      O(a, out nlvl, out nd, l.From(inode), l.From(ndiml), l.From(ndimr), k);

      // For the nodes on bottom level of the tree, sovle their subproblems by
      // SKB.O.
      ncc = 0;
      // The leaves are the last half of the nodes, numbered (nd + 1) / 2 to nd.
      for (node = (nd + 1) / 2; node <= nd; node++)
      {
        nodeOffset = node - 1;
        ic = l[inode + nodeOffset] - 1;        // mst position of first row
        nl = l[ndiml + nodeOffset];            // number of rows in the first block
        nlp1 = nl + 1;                         // number of columns in the first block
        nr = l[ndimr + nodeOffset];            // number of rows in the second block
        nrp1 = nr + 1;                         // number of columns in the second block
        nlf = ic - nl;                         // root position of the first block
        nrf = ic + 1;                          // root position of the second block
        sqrei = 1;
        O(MatrixTriangle.Upper, sqrei, nl, nlp1, nl, ncc, c.From(nlf), e.From(nlf), i.From(nlf, nlf), f.From(nlf, nlf), f.From(nlf, nlf), m, out n);
        if (n != 0)
          return;
        itemp = idxq + nlf + -1;
        for (j = 0; j < nl; j++)
          l[itemp + j] = j + 1;
        // Only the rightmost leaf takes the caller's b; every other right block carries a joining
        // column.
        if (node == nd)
          sqrei = b;
        else
          sqrei = 1;
        nrp1 = nr + sqrei;
        O(MatrixTriangle.Upper, sqrei, nr, nrp1, nr, ncc, c.From(nrf), e.From(nrf), i.From(nrf, nrf), f.From(nrf, nrf), f.From(nrf, nrf), m, out n);
        if (n != 0)
          return;
        itemp = idxq + ic + 1;
        for (j = 0; j < nr; j++)
          l[itemp + j - 1] = j + 1;
      } // for (int node = ...)

      // Successively merge two pairs of singular values at each level.
      for (lvl = nlvl; lvl >= 1; lvl--)
      {
        if (lvl == 1)
        {
          lf = 1;
          ll = 1;
        }
        else
        {
          // Level lvl holds the nodes 2^(lvl-1) to 2^lvl - 1; for example, level 3 covers nodes 4
          // to 7.
          lf = (int)Elementary.Pow(2.0, lvl - 1);
          ll = 2 * lf - 1;
        }

        for (node = lf; node <= ll; node++)
        {
          levelOffset = node - 1;
          ic = l[inode + levelOffset] - 1;
          nl = l[ndiml + levelOffset];
          nr = l[ndimr + levelOffset];
          nlf = ic - nl;
          // Only the rightmost node of a level can be square, and only when the whole matrix is.
          if (b == 0 && node == ll)
            sqrei = b;
          else
            sqrei = 1;
          idxqc = idxq + nlf - 1;
          alpha = c[ic];
          beta = e[ic];
          BB(nl, nr, sqrei, c.From(nlf), ref alpha, ref beta, f.From(nlf, nlf), i.From(nlf, nlf), l.From(idxqc), l.From(iwk), m, out n);
          if (n != 0)
            return;
        } // for (int node = lf; ...)
      } // for (int lvl = nlvl; ...)
    }



    /// <summary>
    /// Merges two sets of singular values into a single sorted set and
    /// deflates the problem where possible.
    /// </summary>
    public static void O(int a, int b, int c, int e, out int f, Array1D<double> i, Array1D<double> k, Array1D<double> l, Array1D<double> m, Array1D<double> n, Array1D<double> p, Array1D<double> q, double r, double s, Array1D<double> t, Array1D<int> u, Array1D<int> v, Array1D<int> w, Array1D<int> x, out int y, Array2D<int> z, int ab, Array2D<double> @as, int by, out double ca, out double cb, out int cn)
    {

      // The out parameters get values up front so that every early return on a parameter error
      // leaves them defined.
      f = 0;
      y = 0;
      ca = 0.0;
      cb = 0.0;
      cn = 0;

      var linalg = CoreImplementations<double>.LinearAlgebra;

      // Test the input parameters.
      int row;
      int index;
      int idxj;
      int idxjp;
      int j;
      int jp;
      int jprev = 0;
      int k2;
      int mLast;
      int nLast;
      int nlp1;
      int nlp2;

      double eps;
      double hlftol;
      double tau;
      double tol;
      double z1;

      cn = 0;
      nLast = b + c;
      mLast = nLast + e;
      if (a < 0 || a > 1)
        cn = -1;
      else if (b < 1)
        cn = -2;
      else if (c < 1)
        cn = -3;
      else if (e < 0 || e > 1)
        cn = -4;
      else if (ab < nLast + 1)
        cn = -22;
      else if (by < nLast + 1)
        cn = -24;

      if (cn != 0)
      {
        ManagedLapack.ReportError("DLASD7", -cn);
        return;
      }

      nlp1 = b;
      nlp2 = b + 2;
      if (a == 1)
        y = 0;
      // Position b holds the row of the left vector that belongs to the joining element; it is
      // pulled out as z1 before the shift below overwrites that slot.
      z1 = r * p[nlp1];
      p[nlp1] = 0.0;
      tau = m[nlp1];
      // Shifts the left block up by one to free index 0, scaling its vector entries by r. The
      // permutation in w is raised by one to match, so it stays 1-based against the shifted
      // layout.
      for (row = b - 1; row >= 0; row--)
      {
        k[row + 1] = r * p[row];
        p[row] = 0.0;
        m[row + 1] = m[row];
        i[row + 1] = i[row];
        w[row + 1] = w[row] + 1;
      } // for (int row = ...)

      m[0] = tau;
      // The right block is scaled by s instead; rows past nLast only exist when e is 1.
      for (row = nlp2 - 1; row <= mLast; row++)
      {
        k[row] = s * m[row];
        m[row] = 0.0;
      }
      for (row = nlp2 - 1; row <= nLast; row++)
        w[row] = w[row] + nlp1 + 1;

      eps = O("Epsilon");

      // Sort the singular values into increasing order.
      for (row = 1; row <= nLast; row++)
      {
        // This gathers through w, which is 1-based, hence the -1. After this the left and right
        // halves are each sorted, so O can merge them into the single order u.
        t[row] = i[w[row] - 1];
        l[row] = k[w[row] - 1];
        n[row] = m[w[row] - 1];
        q[row] = p[w[row] - 1];
      }
      O(b, c, t.From(1), 1, 1, u.From(1));
      for (row = 1; row <= nLast; row++)
      {
        index = u[row];
        i[row] = t[index];
        k[row] = l[index];
        m[row] = n[index];
        p[row] = q[index];
      }

      // Calculate the allowable deflation tolerance.
      tol = Math.Max(Math.Abs(r), Math.Abs(s));
      // The tolerance is relative to the largest value after sorting (i[nLast]) or to |r| and |s|.
      // For example, a largest value of 2 with r and s below 2 gives 128 * eps.
      tol = 64.0 * eps * Math.Max(Math.Abs(i[nLast]), tol);

      // From here on, f represents the number of non-deflated elements.
      f = 1;
      k2 = nLast + 1;
      bool allDeflated = false;
      // Leading entries whose z part is negligible are deflated from the back of v, with k2
      // counting down from nLast + 1. Non-deflated entries later fill v from the front, so the two
      // groups never overlap.
      for (j = 1; j <= nLast; j++)
      {
        if (Math.Abs(k[j]) <= tol)
        {
          k2--;
          v[k2] = j + 1; // offset by 1 due to original
          // If every entry is negligible, no jprev exists and the pairing loop below must be
          // skipped.
          if (j == nLast)
          {
            allDeflated = true;
            break;
          }
        }
        else
        {
          jprev = j;
          break;
        }
      }

      if (!allDeflated)
      {
        for (j = jprev + 1; j <= nLast; j++)
        {
          if (Math.Abs(k[j]) <= tol)
          {
            k2--;
            v[k2] = j + 1;
          }
          else
          {
            // Two values within tol of each other: a rotation folds their z entries into one so
            // that k[jprev] becomes zero and jprev can be deflated. The pair (ca, cb) is returned
            // through the out parameters.
            if (Math.Abs(i[j] - i[jprev]) <= tol)
            {
              cb = k[jprev];
              ca = k[j];
              tau = SKB.Z(ca, cb);
              k[j] = tau;
              k[jprev] = 0.0;
              ca /= tau;
              cb = -(cb / tau);
              if (a == 1)
              {
                y++;
                idxjp = w[u[jprev]];
                idxj = w[u[j]];
                // Indices inside the left block were shifted by one at the start; this undoes that
                // shift so the recorded rotation refers to the unshifted columns.
                if (idxjp <= nlp1 + 1)
                  idxjp--;
                if (idxj <= nlp1 + 1)
                  idxj--;
                // Each recorded rotation takes one row of z and @as. y counts them, so both arrays
                // need at least as many rows as there are such pairs.
                z[y - 1, 1] = idxjp;
                z[y - 1, 0] = idxj;
                @as[y - 1, 1] = ca;
                @as[y - 1, 0] = cb;
              }
              linalg.Rotate(1, m.From(jprev), m.From(j), ca, cb);
              linalg.Rotate(1, p.From(jprev), p.From(j), ca, cb);
              k2--;
              v[k2] = jprev + 1;
              jprev = j;
            }
            else
            {
              f++;
              l[f - 1] = k[jprev];
              t[f - 1] = i[jprev];
              v[f - 1] = jprev + 1;
              jprev = j;
            }
          }
        }

        // The last pending jprev is never compared against a later value, so it always counts as
        // non-deflated.
        f++;
        l[f - 1] = k[jprev];
        t[f - 1] = i[jprev];
        v[f - 1] = jprev + 1;
      }

      // v now lists the non-deflated entries first and the deflated ones after, and this applies
      // that order to values and vectors.
      for (j = 1; j <= nLast; j++)
      {
        jp = v[j] - 1;
        t[j] = i[jp];
        n[j] = m[jp];
        q[j] = p[jp];
      }

      if (a == 1)
      {
        for (j = 1; j <= nLast; j++)
        {
          jp = v[j] - 1;
          x[j] = w[u[jp]];
          if (x[j] <= nlp1 + 1)
            x[j]--;
        }
      }

      // Copy the deflated singular values back into i.
      linalg.Copy(nLast - f + 1, t.From(f), i.From(f));

      // Make sure the first sorted value is not too small.
      t[0] = 0.0;
      hlftol = tol / 2.0;
      // Keeps the smallest pole at least half the tolerance away from zero.
      if (Math.Abs(t[1]) <= hlftol)
        t[1] = hlftol;

      // Determine the first element of k and apply the matching rotation.
      if (mLast > nLast)
      {
        // With an extra column (e is 1), z1 and the last z entry are combined into k[0], and the
        // rotation is applied to the vectors. A combined value at or below tol is replaced by tol
        // and no rotation is applied.
        k[0] = SKB.Z(z1, k[mLast]);
        if (k[0] <= tol)
        {
          ca = 1.0;
          cb = 0.0;
          k[0] = tol;
        }
        else
        {
          ca = z1 / k[0];
          cb = -(k[mLast] / k[0]);
        }
        linalg.Rotate(1, m.From(mLast), m.From(0), ca, cb);
        linalg.Rotate(1, p.From(mLast), p.From(0), ca, cb);
      }
      else if (Math.Abs(z1) <= tol)
      {
        k[0] = tol;
      }
      else
      {
        k[0] = z1;
      }

      // Only f - 1 z entries are copied back; entries from f on stay as deflated.
      linalg.Copy(f - 1, l.From(1), k.From(1));
      linalg.Copy(nLast, n.From(1), m.From(1));
      linalg.Copy(nLast, q.From(1), p.From(1));
    }

    /// <summary>
    /// Solves the secular equation of the merged problem and updates the
    /// singular vectors.
    /// </summary>
    public static void Z(int a, int b, Array1D<double> c, Array1D<double> e, Array1D<double> f, Array1D<double> i, Array1D<double> k, Array2D<double> l, Array1D<double> m, Array1D<double> n, out int p)
    {

      p = 0;

      var linalg = CoreImplementations<double>.LinearAlgebra;

      // Test the input parameters.
      int row;
      int iwk1;
      int iwk2;
      int iwk2i;
      int iwk3;
      int iwk3i;
      int col;

      double diflj;
      double difrj = 0.0;
      double dj;
      double dsigj;
      double dsigjp = 0.0;
      double rho;
      double temp;

      int lddifr = l.LeadingDimension;
      p = 0;

      if (a < 0 || a > 1)
        p = -1;
      else if (b < 1)
        p = -2;
      else if (lddifr < b)
        p = -9;
      if (p != 0)
      {
        ManagedLapack.ReportError("DLASD8", -p);
        return;
      }

      // Quick return if possible.
      if (b == 1)
      {
        // Solve the problem when b = 1.
        c[0] = Math.Abs(e[0]);
        // With a single value the secular equation is trivial: the result is |e[0]| and the vector
        // is the unit vector.
        k[0] = c[0];
        if (a == 1)
        {
          k[1] = 1.0;
          l[0, 1] = 1.0;
        }

        return;
      }

      // Modify the values of m so that their differences can be computed
      // with high relative accuracy.
      for (row = 0; row < b; row++)
        m[row] = SKB.O(m[row], m[row]) - m[row];

      iwk1 = 0;
      iwk2 = iwk1 + b;
      iwk3 = iwk2 + b;
      iwk2i = iwk2;
      iwk3i = iwk3;

      // Normalize the z vector.
      rho = linalg.TwoNorm(b, e);
      // e is scaled to unit norm, and rho is squared because the secular equation uses the squared
      // norm.
      SKB.O('G', 0, 0, rho, 1.0, b, 1, e.AsArray2DFrom(0, b), out p);
      rho *= rho;

      // Initialize the third workspace segment.
      SKB.O(MatrixTriangle.Both, b, 1, 1.0, 1.0, n.AsArray2DFrom(iwk3, b));

      // Compute the updated singular values and the arrays k and l.
      for (col = 0; col < b; col++)
      {
        // Each col yields one root. Position iwk2 of n receives the root's distances, and the
        // product accumulated at iwk3 later gives the updated z.
        SKB.O(b, col + 1, m, e, n.From(iwk1), rho, out c.Values[c.GetIndex(col)], n.From(iwk2), out p);
        if (p != 0)
        {
          return;
        }
        n[iwk3i + col] *= n[col] * n[iwk2i + col];
        k[col] = -(n[col]);
        l[col, 0] = -(n[col + 1]);
        for (row = 0; row < col; row++)
          n[iwk3i + row] = n[iwk3i + row] * n[row] * n[iwk2i + row] / (m[row] - m[col]) / (m[row] + m[col]);
        for (row = col + 1; row < b; row++)
          n[iwk3i + row] = n[iwk3i + row] * n[row] * n[iwk2i + row] / (m[row] - m[col]) / (m[row] + m[col]);
      } // for (int col = 0; ...)


      // Compute updated z.
      for (row = 0; row < b; row++)
        e[row] = Fortran.Sign(Math.Sqrt(Math.Abs(n[iwk3i + row])), e[row]);

      for (col = 0; col < b; col++)
      {
        diflj = k[col];
        dj = c[col];
        dsigj = -m[col];
        // difrj and dsigjp exist only while a next pole exists; for the last col the loop that
        // would use them is empty.
        if (col + 1 < b)
        {
          difrj = -l[col, 0];
          dsigjp = -m[col + 1];
        }
        n[col] = -(e[col] / diflj / (m[col] + dj));
        for (row = 0; row < col; row++)
          n[row] = e[row] / (SKB.O(m[row], dsigj) - diflj) / (m[row] + dj);
        for (row = col + 1; row < b; row++)
          n[row] = e[row] / (SKB.O(m[row], dsigjp) + difrj) / (m[row] + dj);
        temp = linalg.TwoNorm(b, n);
        // Each singular vector column is normalized by temp before its projections are taken. temp
        // is stored as well when a is 1, so the vectors can be rebuilt later.
        n[iwk2i + col] = linalg.DotProduct(b, n, f) / temp;
        n[iwk3i + col] = linalg.DotProduct(b, n, i) / temp;
        if (a == 1)
          l[col, 1] = temp;
      } // for (int col = 0; ...)

      // Copy back the two singular vectors.
      linalg.Copy(b, n.From(iwk2), f);
      linalg.Copy(b, n.From(iwk3), i);

      return;
    }

    /// <summary>
    /// Merges two sets of singular values of an upper bidiagonal matrix and
    /// computes the singular values of the combined matrix.
    /// </summary>
    public static void O(int a, int b, int c, int e, Array1D<double> f, Array1D<double> i, Array1D<double> k, ref double l, ref double m, Array1D<int> n, Array1D<int> p, out int q, Array2D<int> r, int s, Array2D<double> t, int u, Array2D<double> v, Array1D<double> w, Array1D<double> x, Array1D<double> y, out int z, out double ab, out double @as, Array1D<double> by, Array1D<int> ca, out int cb)
    {

      q = 0;
      z = 0;
      ab = 0.0;
      @as = 0.0;
      cb = 0;

      var linalg = CoreImplementations<double>.LinearAlgebra;

      int row;
      int idx;
      int idxp;
      int isigma;
      int ivfw;
      int ivlw;
      int iw;
      int columns;
      int rows;
      int n2;

      double orgnrm;

      // Test the input parameters.
      cb = 0;
      rows = b + c + 1;
      columns = rows + e;
      if (a < 0 || a > 1)
        cb = -1;
      else if (b < 1)
        cb = -2;
      else if (c < 1)
        cb = -3;
      else if (e < 0 || e > 1)
        cb = -4;
      else if (s < rows)
        cb = -14;
      else if (u < rows)
        cb = -16;
      if (cb != 0)
      {
        ManagedLapack.ReportError("DLASD6", -cb);
        return;
      }

      // Set up the workspace offsets.
      isigma = 0;
      iw = isigma + rows;
      ivfw = iw + columns;
      ivlw = ivfw + columns;
      idx = 0;
      idxp = idx + rows + 1 + rows - 1;

      // Scale the problem.
      orgnrm = Math.Max(Math.Abs(l), Math.Abs(m));
      // The middle slot is cleared because the joining element travels separately in l and m.
      // orgnrm is the largest magnitude over the values, l and m.
      f[b] = 0.0;
      for (row = 0; row < rows; row++)
      {
        if (Math.Abs(f[row]) > orgnrm)
          orgnrm = Math.Abs(f[row]);
      }
      // Scales values and joining elements by 1 / orgnrm; line 622 multiplies by orgnrm again, so
      // the two calls must stay paired.
      SKB.O('G', 0, 0, orgnrm, 1.0, rows, 1, f.AsArray2DFrom(0, rows), out cb);
      l /= orgnrm;
      m /= orgnrm;

      // Sort and deflate the singular values.
      SKB.O(a, b, c, e, out z, f, y, by.From(iw), i, by.From(ivfw), k, by.From(ivlw), l, m, by.From(isigma), ca.From(idx), ca.From(idxp), n, p, out q, r, s, t, u, out ab, out @as, out cb);

      // Solve the secular equation and update the singular vectors.
      SKB.Z(a, z, f, y, i, k, w, x.AsArray2DFrom(0, u), by.From(isigma), by.From(iw), out cb);
      if (cb != 0)
        return;

      // Save the poles when the singular vectors are wanted.
      if (a == 1)
      {
        // With a equal to 1 the z poles and the shifted values are saved in v so the vectors can
        // be reconstructed later.
        linalg.Copy(z, f, v.Column(0));
        linalg.Copy(z, by.From(isigma), v.Column(1));
      }

      // Undo the scaling.
      SKB.O('G', 0, 0, 1.0, orgnrm, rows, 1, f.AsArray2DFrom(0, rows), out cb);

      // Merge the two sets of singular values into one sorted list.
      n2 = rows - z;
      // The first z values and the n2 deflated ones form two sorted runs; n receives the merged
      // order.
      SKB.O(z, n2, f, 1, -1, n);
    }

    /// <summary>
    /// Merges recursively the singular values of the middle part of an
    /// upper bidiagonal matrix.
    /// </summary>
    public static void O(int a, int b, int c, int e, Array1D<double> f, Array1D<double> i, Array2D<double> k, Array2D<double> l, Array1D<int> m, Array2D<double> n, Array2D<double> p, Array2D<double> q, Array2D<double> r, Array1D<int> s, Array2D<int> t, int u, Array2D<int> v, Array2D<double> w, Array1D<double> x, Array1D<double> y, Array1D<double> z, Array1D<int> ab, out int @as)
    {

      @as = 0;

      var linalg = CoreImplementations<double>.LinearAlgebra;

      int node;
      int nodeOffset;
      int ic;
      int idxq;
      int idxqi;
      int levelOffset;
      int inode;
      int itemp;
      int iwk;
      int j;
      int lf;
      int ll;
      int lvl;
      int lvl2;
      int columns;
      int ncc;
      int nd;
      int ndiml;
      int ndimr;
      int nl;
      int nlf;
      int nlLast;
      int nlvl;
      int nr;
      int nrf;
      int nrLast;
      int nru;
      int nwork1;
      int nwork2;
      int smlszp;
      int sqrei;
      int vf;
      int vfi;
      int vl;
      int vli;

      double alpha;
      double beta;

      int ldu = k.LeadingDimension;

      // Test the input parameters.
      @as = 0;
      if (a < 0 || a > 1)
        @as = -1;
      else if (b < 3)
        @as = -2;
      else if (c < 0)
        @as = -3;
      else if (e < 0 || e > 1)
        @as = -4;
      else if (ldu < c + e)
        @as = -8;
      else if (u < c)
        @as = -17;
      if (@as != 0)
      {
        ManagedLapack.ReportError("DLASDA", -@as);
        return;
      }

      // Construct the computation tree.
      columns = c + e;
      // Small problems skip the tree. a selects whether the vectors in k and l are built.
      if (c <= b)
      {
        if (a == 0)
          SKB.O(MatrixTriangle.Upper, e, c, 0, 0, 0, f, i, l, k, k, z, out @as);
        else
          SKB.O(MatrixTriangle.Upper, e, c, columns, c, 0, f, i, l, k, k, z, out @as);
        return;
      }

      inode = 0;
      ndiml = inode + c;
      ndimr = ndiml + c;
      idxq = ndimr + c + 1;
      iwk = idxq + c - 1;
      SKB.O(c, out nlvl, out nd, ab.From(inode), ab.From(ndiml), ab.From(ndimr), b);

      // The following loop stores in W the information needed at all levels of
      // the recursive calculation. This can possibly improve cache reuse.
      ncc = 0;
      nru = 0;
      smlszp = b + 1;
      vf = 1;
      vl = vf + columns;
      // z holds the first-row vectors from vf, the last-row vectors from vl, and then two scratch
      // areas. The first scratch area is a square block of side smlszp.
      nwork1 = vl + columns - 1;
      nwork2 = nwork1 + smlszp * smlszp;

      // Find the singular values and singular vectors of the matrix at the
      // level ll.
      for (node = (nd + 1) / 2; node <= nd; node++)
      {
        nodeOffset = node - 1;
        ic = ab[inode + nodeOffset] - 1;
        nl = ab[ndiml + nodeOffset];
        nlLast = nl;
        nr = ab[ndimr + nodeOffset];
        nlf = ic - nl;
        nrf = ic + 1;
        // The permutation index starts one slot lower than its use, because each store below
        // writes at idxqi + j + 1.
        idxqi = idxq + nlf + -2;
        vfi = vf + nlf - 1;
        vli = vl + nlf - 1;
        sqrei = 1;
        if (a == 0)
        {
          SKB.O(MatrixTriangle.Both, nlLast + 1, nlLast + 1, 0.0, 1.0, z.AsArray2DFrom(nwork1, smlszp));
          SKB.O(MatrixTriangle.Upper, sqrei, nl, nlLast + 1, nru, ncc, f.From(nlf), i.From(nlf), z.AsArray2DFrom(nwork1, smlszp), z.AsArray2DFrom(nwork2, nl), z.AsArray2DFrom(nwork2, nl), z.From(nwork2), out @as);
          itemp = nwork1 + nl * smlszp;
          linalg.Copy(nlLast + 1, z.From(nwork1), z.From(vfi));
          linalg.Copy(nlLast + 1, z.From(itemp), z.From(vli));
        }
        else
        {
          SKB.O(MatrixTriangle.Both, nl, nl, 0.0, 1.0, k.From(nlf, 0));
          SKB.O(MatrixTriangle.Both, nlLast + 1, nlLast + 1, 0.0, 1.0, l.From(nlf, 0));
          SKB.O(MatrixTriangle.Upper, sqrei, nl, nlLast + 1, nl, ncc, f.From(nlf), i.From(nlf), l.From(nlf, 0), k.From(nlf, 0), k.From(nlf, 0), z.From(nwork1), out @as);
          linalg.Copy(nlLast + 1, l.ColumnFrom(nlf, 0), z.From(vfi));
          linalg.Copy(nlLast + 1, l.ColumnFrom(nlf, nlLast), z.From(vli));
        }
        if (@as != 0)
          return;
        for (j = 0; j < nl; j++)
          ab[idxqi + j + 1] = j + 1;
        if (node == nd && e == 0)
          sqrei = 0;
        else
          sqrei = 1;
        idxqi = idxqi + nlLast + 1;
        vfi = vfi + nlLast + 1;
        vli = vli + nlLast + 1;
        // A right block with sqrei 0 is square, so its vector has nr entries instead of nr + 1.
        nrLast = nr + sqrei - 1;
        if (a == 0)
        {
          SKB.O(MatrixTriangle.Both, nrLast + 1, nrLast + 1, 0.0, 1.0, z.AsArray2DFrom(nwork1, smlszp));
          SKB.O(MatrixTriangle.Upper, sqrei, nr, nrLast + 1, nru, ncc, f.From(nrf), i.From(nrf), z.AsArray2DFrom(nwork1, smlszp), z.AsArray2DFrom(nwork2, nr), z.AsArray2DFrom(nwork2, nr), z.From(nwork2), out @as);
          itemp = nwork1 + nrLast * smlszp;
          linalg.Copy(nrLast + 1, z.From(nwork1), z.From(vfi));
          linalg.Copy(nrLast + 1, z.From(itemp), z.From(vli));
        }
        else
        {
          SKB.O(MatrixTriangle.Both, nr, nr, 0.0, 1.0, k.From(nrf, 0));
          SKB.O(MatrixTriangle.Both, nrLast + 1, nrLast + 1, 0.0, 1.0, l.From(nrf, 0));
          SKB.O(MatrixTriangle.Upper, sqrei, nr, nrLast + 1, nr, ncc, f.From(nrf), i.From(nrf), l.From(nrf, 0), k.From(nrf, 0), k.From(nrf, 0), z.From(nwork1), out @as);
          linalg.Copy(nrLast + 1, l.ColumnFrom(nrf, 0), z.From(vfi));
          linalg.Copy(nrLast + 1, l.ColumnFrom(nrf, nrLast), z.From(vli));
        }
        if (@as != 0)
          return;
        for (j = 0; j < nr; j++)
          ab[idxqi + j + 1] = j + 1;
      } // for (int node = (nd + 1) / 2; ...)

      // Successively merge singular values and singular vectors at each level.
      j = (int)Elementary.Pow(2.0, nlvl) - 1;
      for (lvl = nlvl - 1; lvl >= 0; lvl--)
      {

        var permColumn = v.Column(lvl);
        var diflColumn = n.Column(lvl);
        var zColumn = q.Column(lvl);

        // Solve the subparts of the present level.
        lvl2 = (lvl + 1) * 2 - 2;
        if (lvl + 1 == 1)
        {
          lf = 1;
          ll = 1;
        }
        else
        {
          lf = (int)Elementary.Pow(2.0, lvl);
          ll = 2 * lf - 1;
        }
        for (node = lf; node <= ll; node++)
        {
          levelOffset = node - 1;
          ic = ab[inode + levelOffset] - 1;
          nl = ab[ndiml + levelOffset];
          nr = ab[ndimr + levelOffset];
          nlf = ic - nl;
          nrf = ic + 1;
          if (node == ll)
            sqrei = e;
          else
            sqrei = 1;
          vfi = vf + nlf - 1;
          vli = vl + nlf - 1;
          idxqi = idxq + nlf - 1;
          alpha = f[ic];
          beta = i[ic];
          if (a == 0)
          {
            SKB.O(a, nl, nr, sqrei, f.From(nlf), z.From(vfi), z.From(vli), ref alpha, ref beta, ab.From(idxqi), v.AsArray1D(), out s.Values[s.GetIndex(0)], t, u, w, ldu, r, n.AsArray1D(), p.AsArray1D(), q.AsArray1D(), out m.Values[m.GetIndex(0)], out x.Values[x.GetIndex(0)], out y.Values[y.GetIndex(0)], z.From(nwork1), ab.From(iwk), out @as);
          }
          else
          {
            j--;
            SKB.O(a, nl, nr, sqrei, f.From(nlf), z.From(vfi), z.From(vli), ref alpha, ref beta, ab.From(idxqi), permColumn.From(nlf), out s.Values[s.GetIndex(j)], t.From(nlf, lvl2), u, w.From(nlf, lvl2), ldu, r.From(nlf, lvl2), diflColumn.From(nlf), p.ColumnFrom(nlf, lvl2), zColumn.From(nlf), out m.Values[m.GetIndex(j)], out x.Values[x.GetIndex(j)], out y.Values[y.GetIndex(j)], z.From(nwork1), ab.From(iwk), out @as);
          }
          if (@as != 0)
            return;
        } // for (int node = lf; ...)
      } // for (int lvl = nlvl - 1; ...)

      return;
    }


  } // class SKB

} // namespace Extreme
