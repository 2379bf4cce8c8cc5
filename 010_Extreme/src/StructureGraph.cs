using System;
using Extreme.Collections;
using Extreme.Mathematics;
using static Extreme.Properties;

namespace Extreme
{
    /// <summary>
    /// A graph stored as adjacency lists with separate start and end pointers.
    /// </summary>
    struct StructureGraph
    {
        /// <summary>
        /// Ai denotes the row ids.
        /// Ap denotes the pointers into the row ids.
        /// Aicount denotes the ends of the adjacency lists.
        /// </summary>
        readonly int[] Ap, Aicount, Ai;

        public StructureGraph(int[] Ap, int[] Aicount, int[] Ai)
        {
            this.Ap = Ap;
            this.Aicount = Aicount;
            this.Ai = Ai;
        }

        /// <summary>
        /// Creates a new instance of the StructureGraph structure with room
        /// for the specified number of adjacent vertices of each vertex.
        /// </summary>
        /// <param name="Ap">The number of adjacent vertices of each vertex.</param>
        /// <returns>a new instance of the StructureGraph structure</returns>
        public static StructureGraph FromJ(int[] Ap)
        {
            int order = Ap.Length;
            int[] nnz = new int[order + 1];
            // Prefix sums of the degrees; for degrees {2,0,3} the starts are {0,2,2} and nnz[3] =
            // 5.
            nnz[order] = BC.FromJ(Ap, nnz);
            int[] Aicount = new int[order];
            // Ends start equal to the next start, so every list is initially full to its reserved
            // size.
            System.Array.Copy(nnz, 1, Aicount, 0, order); // Aicount = nnz + 1
            int[] Ai = new int[nnz[order]];

            return new StructureGraph(nnz, Aicount, Ai);
        }


        public Array1D<int> GetAdjacentVertices(int v)
        {
            return new Array1D<int>(Ai, Ap[v]);
        }


        /// <summary>
        /// Gets the number of adjacent vertices for a given vertex v.
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public int GetDegree(int v)
        {
            return Aicount[v] - Ap[v];
        }

        public int[] Vertices { get { return Ap; } }
        public int[] VertexEnds { get { return Aicount; } }
        public int[] AdjacentVertices { get { return Ai; } }

        public void Remove(int src, int dest)
        {
            int Aisrc = Ap[src];
            // The end is shrunk before the shift so the loop moves entries up to the new end only;
            // dest must be present in the list, or the search runs past it.
            int Aisrcx = --Aicount[src];
            int tmp2 = Aisrc;
            for (; Ai[tmp2] != dest; tmp2++) ;
            for (; tmp2 < Aisrcx; tmp2++)
                Ai[tmp2] = Ai[tmp2 + 1];
        }

        /// <summary>
        /// Returns the total number of adjacent vertices of the first
        /// <paramref name="order"/> vertices.
        /// </summary>
        /// <returns></returns>
        public int CountVisited(int order)
        {
            int res = 0;
            for (int i = 0; i < order; i++)
            {
                int firstofi = Ap[i], lastofi = Aicount[i];
                res += (lastofi - firstofi);
            }
            return res;
        }

        /// <summary>
        /// Creates the transpose of the adjacency lists of the first
        /// <paramref name="n"/> vertices.
        /// </summary>
        /// <param name="order"></param>
        /// <param name="n"></param>
        /// <returns></returns>
        public StructureGraph Transpose(int order, int n)
        {
            int total = 0;
            // counts is indexed by adjacent vertex, so every entry of the first n lists must be
            // below order.
            int[] counts = new int[order];
            for (int j = 0; j < n; j++)
            {
                int start = Ap[j];
                int end = Aicount[j];
                for (int p = start; p < end; p++)
                    counts[Ai[p]]++;
                total += end - start;
            }
            int[] ti = new int[total];
            int[] tp = new int[order + 1];
            int[] tend = new int[order];
            StructureGraph result = new StructureGraph(tp, tend, ti);
            tp[0] = 0;
            for (int i = 0; i < order; i++)
            {
                // tend starts at each list's start and serves as the fill cursor; after the fill,
                // tend[i] equals tp[i + 1].
                tend[i] = tp[i];
                tp[i + 1] = tp[i] + counts[i];
            }
            // Sources are visited in ascending j, so every transposed list comes out sorted.
            for (int j = 0; j < n; j++)
            {
                int start = Ap[j];
                int end = Aicount[j];
                for (int p = start; p < end; p++)
                {
                    int i = Ai[p];
                    int target = tend[i];
                    ti[target] = j;
                    tend[i]++;
                }
            }
            return result;
        }

        /// <summary>
        /// Counts the number of entries in each row of the lower triangle
        /// of the symmetrically permuted graph.
        /// </summary>
        /// <param name="ordersize"></param>
        /// <param name="q"></param>
        /// <returns></returns>
        internal int[] GetPermutedCounts(int ordersize, Permutation q)
        {
            int[] w = new int[ordersize];
            for (int eterm = 0; eterm < ordersize; eterm++)
            {
                int j = q[eterm];
                int jserie = Ap[eterm];
                int jseriee = Aicount[eterm];
                for (int k = jserie; k < jseriee; ++k)
                {
                    int neighbor = Ai[k];
                    // Same lower-triangle filter and max/min placement as Rearrange, so the counts
                    // match exactly what it will write.
                    if (neighbor <= eterm)
                    {
                        int i = q[neighbor];
                        w[System.Math.Max(i, j)]++;
                    }
                }
            }
            return w;
        }

        /// <summary>
        /// Creates a new <see cref="StructureGraph"/> that holds the lower triangle
        /// of the symmetrically permuted graph.
        /// </summary>
        /// <param name="ordersize"></param>
        /// <param name="q"></param>
        public StructureGraph Rearrange(int ordersize, Permutation q)
        {
            int[] w = GetPermutedCounts(ordersize, q);
            StructureGraph result = new StructureGraph(new int[ordersize + 1], new int[ordersize], new int[CountVisited(ordersize)]);
            result.Ap[ordersize] = BC.FromJ(w, result.Ap);
            System.Array.Copy(result.Ap, 1, result.Aicount, 0, ordersize); // Aicount = nnz + 1
            // w turns from row counts into per-row write cursors initialised to the row starts.
            System.Array.Copy(result.Ap, w, w.Length);
            for (int eterm = 0; eterm < ordersize; eterm++)
            {
                int j = q[eterm];
                int jserie = Ap[eterm];
                int jseriee = Aicount[eterm];
                for (int k = jserie; k < jseriee; ++k)
                {
                    int neighbor = Ai[k];
                    if (neighbor <= eterm)
                    {
                        int i = q[neighbor];
                        result.Ai[w[System.Math.Max(i, j)]++] = System.Math.Min(i, j);
                    }
                }
            }

            return result;
        }
    }
}
