using Extreme.Collections;
using Extreme.Mathematics;
using static Extreme.Properties;

namespace Extreme
{
    /// <summary>
    /// Represents the elimination tree of a sparse structure.
    /// </summary>
    class HVertLists
    {
        int[] hp;

        private Permutation Q;

        /// <summary>
        /// Initializes a new instance of the HVertLists class by computing
        /// the elimination tree of the specified graph.
        /// </summary>
        /// <param name="n">order of the tree</param>
        /// <param name="AT">the adjacency lists</param>
        public HVertLists(int n, StructureGraph AT)
        {
            int[] Ap = AT.Vertices, Ai = AT.AdjacentVertices;
            int[] Aend = AT.VertexEnds;

            hp = new int[n];
            int[] pa = new int[n];
            for (int k = 0; k < n; k++)
            {
                hp[k] = -1;
                pa[k] = -1;     // for AT =  union(triu(A), tril(A))
                int p = Ap[k];
                int pend = Aend[k];
                // Only entries with i < k affect the tree, so the adjacency lists must include the
                // upper triangle; entries with i >= k are skipped by the loop test.
                while (p < pend)
                {
                    int i = Ai[p++];
                    int nz;
                    // Path compression: each ancestor visited is repointed to k, so later walks
                    // from the same subtree jump straight to the current root instead of climbing
                    // the whole chain again.
                    for (; i < k; i = nz)
                    {
                        nz = pa[i];
                        pa[i] = k;
                        // A vertex with no ancestor yet is a root of the forest so far; k becomes
                        // its parent and the walk stops.
                        if (nz == -1)
                        {
                            hp[i] = k;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the HVertLists class by computing
        /// the elimination tree of the columns of a sparse structure.
        /// </summary>
        /// <param name="order">the number of rows</param>
        /// <param name="n">order of the tree</param>
        /// <param name="Ap">the starts of the columns</param>
        /// <param name="Aend">the ends of the columns</param>
        /// <param name="Ai">the row indices</param>
        public HVertLists(int order, int n,
            int[] Ap, int[] Aend, int[] Ai)
        {
            hp = new int[n];
            int[] hi = new int[n];
            // pa maps each row to the last column seen with an entry in it, so columns sharing a
            // row become linked; -1 means the row has not appeared yet.
            int[] pa = new int[order];
            for (int idx = 0; idx < pa.Length; ++idx)
                pa[idx] = -1;

            for (int k = 0; k < n; k++)
            {
                hp[k] = -1;
                hi[k] = -1;
                for (int p = Ap[k]; p < Aend[k]; ++p)
                {
                    int i = Ai[p];
                    int next;
                    // Climbs from the previous column touching row i towards its current root,
                    // compressing the path to k; nz < k stops at k itself once already linked.
                    for (int nz = pa[i]; nz >= 0 && nz < k; nz = next)
                    {
                        next = hi[nz];
                        hi[nz] = k;
                        if (next < 0)
                        {
                            hp[nz] = k;
                        }
                    }
                    // Recorded after the walk so the walk starts from the column that touched row
                    // i before k.
                    pa[i] = k;
                }
            }
        }

        /// <summary>
        /// Gets the parent of a node if <paramref name="x"/>
        /// corresponds to a root, -1 is returned.
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public int GetParent(int x)
        {
            return hp[x];
        }

        private Permutation ComputePostordering()
        {
            // build the lists of children of each vertex
            int n = hp.Length;
            int[] head = new int[n];
            int[] nxt = new int[n];
            for (int i = 0; i < head.Length; i++)
                head[i] = -1;
            // Scanning j downward and pushing to the front leaves each child list in ascending
            // order, so children are visited smallest first.
            for (int j = n - 1; j >= 0; j--)
            {
                int i = hp[j];
                if (i >= 0)
                {
                    nxt[j] = head[i];
                    head[i] = j;
                }
            }

            int[] res = new int[n];
            int[] stack = new int[n];
            int q = 0;
            for (int j = 0; j < hp.Length; j++)
            {
                if (hp[j] < 0) // is a root?
                {
                    stack[0] = j;
                    int top = 0;
                    // Explicit stack instead of recursion, so deep trees cannot overflow the call
                    // stack; stack depth never exceeds n.
                    while (top >= 0)      // do a dfs
                    {
                        int i = stack[top];
                        int child = head[i];
                        if (child < 0)
                        {
                            res[q++] = i;  // no more children, i is postordered
                            top--;
                        }
                        else
                        {
                            stack[++top] = child;
                            // Popping the child from the parent's list means each vertex is pushed
                            // exactly once and a parent is emitted only after all its children.
                            head[i] = nxt[child];   // remove child from list
                        }

                    }
                }
            }

            return new Permutation(res);
        }

        /// <summary>
        /// Gets the post-ordering of the graph representing the sparse structure.
        /// </summary>
        /// <returns></returns>
        public Permutation GetPostordering()
        {
            // The postordering is cached on first use; hp never changes after construction, so the
            // cached value stays valid.
            if (Q == null)
            {
                Q = ComputePostordering();
            }
            return Q;
        }

        /// <summary>
        /// Computes, for each vertex, the position in the post-ordering
        /// of its first descendant.
        /// </summary>
        /// <returns></returns>
        public int[] GetFirstDescendants()
        {
            int n = hp.Length;
            int[] first = new int[n];
            for (int i = 0; i < n; i++)
                first[i] = -1;
            Permutation p = GetPostordering();
            for (int k = 0; k < n; k++)
            {
                // Walks up from the k-th postordered vertex and stops at the first ancestor
                // already marked; since postorder visits the lowest descendant first, each vertex
                // gets the smallest postorder position in its subtree.
                for (int w = p[k]; w >= 0 && first[w] < 0; w = hp[w])
                    first[w] = k;
            }

            return first;
        }
    }
}
