using Extreme.Mathematics;

namespace Extreme {
    /// <summary>
    /// Represents the elimination tree of a sparse matrix.
    /// </summary>
    internal class EliminationTree {
        private int[] _parent;
        private Permutation _postorder;

        /// <summary>
        /// Initializes a new instance of the <see cref="EliminationTree"/> class for a symmetric
        /// matrix whose upper triangle is stored by columns.
        /// </summary>
        /// 
        /// <param name="size">The number of columns of the matrix.</param>
        /// <param name="structure">The nonzero structure of the matrix.</param>
        public EliminationTree(int size, SparseStructure structure) {
            // Uses only entries with row < column, so the upper triangle by columns is all that is
            // read; entries on or below the diagonal are skipped by the while test.
            int[] columnStarts = structure.ColumnStarts;
            int[] columnEnds = structure.ColumnEnds;
            int[] rowIndices = structure.RowIndices;
            _parent = new int[size];
            // Path-compressed shortcut toward the current root of each node's subtree; -1 means
            // the node has not yet been reached from a later column.
            int[] ancestor = new int[size];
            for (int column = 0; column < size; column++) {
                _parent[column] = -1;
                ancestor[column] = -1;
                for (int index = columnStarts[column]; index < columnEnds[column]; index++) {
                    int row = rowIndices[index];
                    // Walks from row up toward column, pointing every visited node's ancestor at
                    // column so later walks skip the path just taken.
                    while (row < column) {
                        int next = ancestor[row];
                        ancestor[row] = column;
                        // A node with no ancestor so far is a root of the partial tree, and column
                        // becomes its parent.
                        if (next < 0) {
                            _parent[row] = column;
                            break;
                        }
                        row = next;
                    }
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EliminationTree"/> class for the
        /// product of the transpose of a matrix with the matrix itself.
        /// </summary>
        /// 
        /// <param name="rowCount">The number of rows of the matrix.</param>
        /// <param name="columnCount">The number of columns of the matrix.</param>
        /// <param name="columnStarts">The start index of each column in <paramref name="rowIndices"/>.</param>
        /// <param name="columnEnds">The end index of each column in <paramref name="rowIndices"/>.</param>
        /// <param name="rowIndices">The row indices of the nonzero elements.</param>
        public EliminationTree(int rowCount, int columnCount, int[] columnStarts, int[] columnEnds, int[] rowIndices) {
            _parent = new int[columnCount];
            int[] ancestor = new int[columnCount];
            // Holds, for each row, the last column seen with a nonzero in that row; -1 until the
            // row first appears.
            int[] previous = new int[rowCount];
            for (int i = 0; i < previous.Length; i++) {
                previous[i] = -1;
            }
            for (int column = 0; column < columnCount; column++) {
                _parent[column] = -1;
                ancestor[column] = -1;
                for (int index = columnStarts[column]; index < columnEnds[column]; index++) {
                    int row = rowIndices[index];
                    // Columns sharing a row are coupled in the product of the transpose with the
                    // matrix, so the last column with this row acts as the off-diagonal entry.
                    int node = previous[row];
                    // The node < column test stops the walk when the same column has this row
                    // listed twice.
                    while (node >= 0 && node < column) {
                        int next = ancestor[node];
                        ancestor[node] = column;
                        if (next < 0) {
                            // Unlike the symmetric constructor, the loop continues after setting a
                            // parent; next is then -1, so the walk ends on the following test.
                            _parent[node] = column;
                        }
                        node = next;
                    }
                    previous[row] = column;
                }
            }
        }

        /// <summary>
        /// Gets the parent of a node, or -1 if the node is a root.
        /// </summary>
        /// 
        /// <param name="node">The index of the node.</param>
        /// <returns>The index of the parent node.</returns>
        public int Parent(int node) {
            return _parent[node];
        }

        private Permutation ComputePostorder() {
            int n = _parent.Length;
            int[] firstChild = new int[n];
            int[] nextSibling = new int[n];
            for (int i = 0; i < firstChild.Length; i++) {
                firstChild[i] = -1;
            }
            // Runs backward so each parent's child list ends up in increasing node order, which
            // fixes the postorder among siblings.
            for (int node = n - 1; node >= 0; node--) {
                int parent = _parent[node];
                if (parent >= 0) {
                    nextSibling[node] = firstChild[parent];
                    firstChild[parent] = node;
                }
            }
            int[] order = new int[n];
            int[] stack = new int[n];
            int count = 0;
            for (int root = 0; root < _parent.Length; root++) {
                if (_parent[root] >= 0) {
                    continue;
                }
                // Iterative depth-first search with an explicit stack; stack depth never exceeds n
                // because each node is pushed once.
                stack[0] = root;
                int top = 0;
                while (top >= 0) {
                    int node = stack[top];
                    int child = firstChild[node];
                    if (child < 0) {
                        // A node is emitted only when all its children are done, giving postorder;
                        // for parent = {2, 2, -1} the order is 0, 1, 2.
                        order[count++] = node;
                        top--;
                    } else {
                        stack[++top] = child;
                        // Consumes firstChild as it goes, so the lists are spent after one
                        // traversal; they are local and rebuilt on each call.
                        firstChild[node] = nextSibling[child];
                    }
                }
            }
            return new Permutation(order);
        }

        /// <summary>
        /// Gets the postorder of the tree.
        /// </summary>
        /// 
        /// <returns>A <see cref="Permutation"/> that lists the nodes in postorder.</returns>
        public Permutation GetPostorder() {
            // Cached after the first call; the tree is fixed after construction, so the result
            // stays valid.
            if (_postorder == null) {
                _postorder = ComputePostorder();
            }
            return _postorder;
        }

        /// <summary>
        /// Gets, for each node, the postorder position of its first descendant.
        /// </summary>
        /// 
        /// <returns>An array that contains the postorder position of the first descendant of each node.</returns>
        public int[] GetFirstDescendants() {
            int n = _parent.Length;
            int[] firstDescendants = new int[n];
            for (int i = 0; i < n; i++) {
                firstDescendants[i] = -1;
            }
            Permutation postorder = GetPostorder();
            for (int position = 0; position < n; position++) {
                int node = postorder[position];
                // Climbs from each node until it reaches one already set; postorder visits the
                // leftmost leaf of a subtree first, so the first position written is the smallest.
                while (node >= 0 && firstDescendants[node] < 0) {
                    firstDescendants[node] = position;
                    node = _parent[node];
                }
            }
            return firstDescendants;
        }
    }
}
