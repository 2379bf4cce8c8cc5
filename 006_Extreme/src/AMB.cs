/*
 * Computes a sparse Cholesky factor L of a symmetric positive definite matrix held in compressed
 * columns, in two phases run by TryDecompose. AnalyzeStructure builds the elimination tree of the
 * pattern permuted by Permutation and uses ComputeColumnCounts to preallocate each column of L.
 * FactorNumerically then fills that storage one row at a time, taking from ComputeReach the
 * earlier columns each row touches. The elimination tree, the factor and a per-thread mark array
 * are the state the phases share, so the analysis has to run first.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{
  // Choleski factorization for symmetric positive definite matrices
  internal sealed class AMB<A> : CholeskyDecomposition<A>
  {
    public AMB(SparseCompressedColumnMatrix<A> matrix, bool overwrite) : base(matrix, overwrite)
    {
      this.workspace = new ThreadLocal<Tuple<int[], bool[]>>();
      CF.O(matrix, "matrix");
    }

    /// <summary>
    /// Runs once: later calls return true at once. Permutation is set before AnalyzeStructure,
    /// which reads its inverse. Done is set whatever FactorNumerically returns, so only the first
    /// call can report failure.
    /// </summary>
    public override bool TryDecompose()
    {
      if (this.Done)
      {
        return true;
      }
      SparseCompressedColumnMatrix<A> sparseCompressedColumnMatrix = this.BaseMatrix as SparseCompressedColumnMatrix<A>;
      this.oneNorm = sparseCompressedColumnMatrix.OneNorm();
      base.Permutation = sparseCompressedColumnMatrix.ftn();
      this.AnalyzeStructure();
      bool success = this.FactorNumerically();
      base.Done = true;
      return success;
    }

    /// <summary>
    /// Counts the entries of each column of L, diagonal included, without forming L. Columns are
    /// visited in postorder, and each counts once per lower row whose row subtree it begins.
    /// Overlaps are subtracted where two paths meet, and subtree totals are summed into parents at
    /// the end.
    /// </summary>
    private int[] ComputeColumnCounts(int size, int count, SparseStructure pattern, EliminationTree tree)
    {
      int[] counts = new int[count];
      int[] ancestors = new int[count];
      for (int i = 0; i < count; i++)
      {
        ancestors[i] = i;
      }
      int[] maxFirst = new int[count];
      int[] previousLeaf = new int[count];
      for (int j = 0; j < ancestors.Length; j++)
      {
        maxFirst[j] = -1;
        previousLeaf[j] = -1;
      }
      Permutation postorder = tree.GetPostorder();
      int[] firstDescendant = new int[count];
      for (int k = 0; k < count; k++)
      {
        firstDescendant[k] = -1;
      }
      // firstDescendant gets the postorder position of the first node in each subtree, and only
      // those first nodes start at count 1. Example: the chain 0→1→2 in postorder 0,1,2 sets all
      // three to 0 and counts[0] = 1.
      for (int l = 0; l < count; l++)
      {
        int node = postorder[l];
        if (firstDescendant[node] < 0)
        {
          counts[node] = 1;
          do
          {
            firstDescendant[node] = l;
            node = tree.Parent(node);
          }
          while (node >= 0 && firstDescendant[node] < 0);
        }
      }
      int[] columnStarts = pattern.ColumnStarts;
      int[] columnEnds = pattern.ColumnEnds;
      int[] rowIndices = pattern.RowIndices;
      for (int position = 0; position < count; position++)
      {
        int column = postorder[position];
        int first = firstDescendant[column];
        int index = columnStarts[column];
        int end = columnEnds[column];
        while (index < end)
        {
          int row = rowIndices[index];
          if (row > column && first > maxFirst[row])
          {
            maxFirst[row] = first;
            counts[column]++;
            int lastLeaf = WE.Z<int>(previousLeaf, row, column);
            if (lastLeaf >= 0)
            {
              // The root found through ancestors is where this leaf's path meets the row's
              // previous one, so the entry counted twice is removed there.
              int root = lastLeaf;
              while (root != ancestors[root])
              {
                root = ancestors[root];
              }
              counts[root]--;
              for (int node = lastLeaf; node != root; node = WE.Z<int>(ancestors, node, root))
              {
              }
            }
          }
          index++;
        }
        int parent = tree.Parent(column);
        if (parent >= 0)
        {
          counts[parent]--;
          ancestors[column] = parent;
        }
      }
      // Ascending order relies on each parent index exceeding its children's, so a node's total is
      // complete before it is added upward.
      for (int node = 0; node < count; node++)
      {
        int parent = tree.Parent(node);
        if (parent >= 0)
        {
          counts[parent] += counts[node];
        }
      }
      return counts;
    }

    private void AnalyzeStructure()
    {
      SparseCompressedColumnMatrix<A> sparseCompressedColumnMatrix = this.BaseMatrix as SparseCompressedColumnMatrix<A>;
      int columnCount = this.BaseMatrix.ColumnCount;
      SparseStructure upperPattern = sparseCompressedColumnMatrix.SparsityPattern;
      SparseStructure lowerPattern;
      if (sparseCompressedColumnMatrix.MatrixTriangle == MatrixTriangle.Upper)
      {
        lowerPattern = upperPattern.ftt(columnCount, columnCount);
      }
      else
      {
        lowerPattern = upperPattern;
        upperPattern = lowerPattern.ftt(columnCount, columnCount);
      }
      SparseStructure permutedPattern = upperPattern.ftu(columnCount, base.Permutation.GetInverse());
      this.eliminationTree = new EliminationTree(columnCount, permutedPattern);
      int[] counts = this.ComputeColumnCounts(columnCount, columnCount, permutedPattern.ftt(columnCount, columnCount), this.eliminationTree);
      SparseStructure factorPattern = SparseStructure.O(counts);
      this.LowerTriangularFactor = (this.factor = new SparseCompressedColumnMatrix<A>(columnCount, columnCount, factorPattern, Extreme.Mathematics.MatrixStructure.LowerTriangular, MatrixTriangle.Lower, MatrixDiagonal.NonUnitDiagonal));
    }

    /// <summary>
    /// Marking column first stops every upward walk there, and only entries at or above the
    /// diagonal start a walk. Each walk's new nodes are reversed in place, so reading reach from
    /// its end gives each node after its descendants: a walk 2→5→7 is stored as 7,5,2 and read as
    /// 2,5,7. Marks are cleared at the end so the per-thread array can be reused.
    /// </summary>
    private void ComputeReach(int size, int column, NJB<A> values, List<int> reach)
    {
      int length = size;
      reach.Clear();
      if (!this.workspace.IsValueCreated)
      {
        this.workspace.Value = new Tuple<int[], bool[]>(new int[length], new bool[length]);
      }
      bool[] marked = this.workspace.Value.Item2;
      int start = values.Z;
      int end = values.AB;
      marked[column] = true;
      for (int i = start; i < end; i++)
      {
        int node = values.O[i];
        if (node <= column)
        {
          int count = reach.Count;
          while (!marked[node])
          {
            marked[node] = true;
            reach.Add(node);
            node = this.eliminationTree.Parent(node);
          }
          int last = reach.Count;
          while (count < --last)
          {
            int swap = reach[last];
            reach[last] = reach[count];
            reach[count++] = swap;
          }
        }
      }
      for (int j = 0; j < reach.Count; j++)
      {
        marked[reach[j]] = false;
      }
      marked[column] = false;
    }

    /// <summary>
    /// Row i of L is formed from column i of the permuted matrix. Row i is the first row to write
    /// into column i, so each column's diagonal sits at its start and later rows follow through
    /// nextPosition. The slots must match the precomputed counts exactly.
    /// </summary>
    private bool FactorNumerically()
    {
      GJB<A> permuted = (this.BaseMatrix as SparseCompressedColumnMatrix<A>).RG();
      permuted = permuted.O(this.BaseMatrix.ColumnCount, base.Permutation.GetInverse());
      GJB<A> factorData = this.factor.RG();
      int[] columnStarts = factorData.aze.ColumnStarts;
      int[] rowIndices = factorData.aze.RowIndices;
      A[] values = factorData.azf;
      int columnCount = this.BaseMatrix.ColumnCount;
      A[] work = new A[columnCount];
      int[] nextPosition = (int[])columnStarts.Clone();
      List<int> reach = new List<int>();
      for (int i = 0; i < columnCount; i++)
      {
        NJB<A> column = permuted.O(i);
        this.ComputeReach(columnCount, i, column, reach);
        column.ScatterTo(work);
        A diagonal = WE.Z<A>(work, i, Operations<A>.Zero);
        int j = reach.Count - 1;
        while (j >= 0)
        {
          int node = reach[j];
          int index = columnStarts[node];
          int position = nextPosition[node]++;
          // value is the reduced entry for node divided by that column's diagonal, which is its
          // first stored entry. index then moves past the diagonal, and the loop updates work with
          // the entries already placed in column node.
          A value = Operations<A>.Divide(WE.Z<A>(work, node, Operations<A>.Zero), values[index++]);
          while (index < position)
          {
            work[rowIndices[index]] = Operations<A>.Subtract(work[rowIndices[index]], Operations<A>.Multiply(value, values[index]));
            index++;
          }
          rowIndices[position] = i;
          values[position] = Operations<A>.Conjugate(value);
          diagonal = Operations<A>.Subtract(diagonal, Operations<A>.ConjugateMultiply(value, value));
          j--;
        }
        // A nonpositive pivot means the matrix is not positive definite, and L is left partly
        // filled.
        if (Operations<A>.Sign(diagonal) <= 0)
        {
          return false;
        }
        int diagonalPosition = nextPosition[i]++;
        rowIndices[diagonalPosition] = i;
        values[diagonalPosition] = Operations<A>.Sqrt(diagonal);
      }
      return true;
    }

    private A oneNorm;
    private SparseCompressedColumnMatrix<A> factor;
    private EliminationTree eliminationTree;
    private ThreadLocal<Tuple<int[], bool[]>> workspace;
  }
}
