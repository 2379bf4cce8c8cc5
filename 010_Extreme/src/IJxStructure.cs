using System;
using Extreme.Collections;
using Extreme.Mathematics;

namespace Extreme
{
    /// <summary>
    /// A structure which stores the symbolic information of a sparse matrix stored in
    /// a IJx format.
    /// </summary>
    struct IJxStructure<T>
    {
        /// <summary>
        /// The graph holding the indices of the entries.
        /// </summary>
        public readonly StructureGraph Graph;

        /// <summary>
        /// The values of the entries.
        /// </summary>
        public readonly T[] Ax;

        public IJxStructure(StructureGraph Graph, T[] Ax)
        {
            this.Graph = Graph;
            this.Ax = Ax;
        }

        /// <summary>
        /// Returns the entries in the row k.
        /// </summary>
        /// <param name="k"></param>
        /// <returns></returns>
        public HW<T> ElementsInRow(int k)
        {
            int start = Graph.Vertices[k];
            int end = Graph.VertexEnds[k];
            int count = end - start;
            return new HW<T>(count, new Array1D<int>(Graph.AdjacentVertices, start), Ax);
        }

        /// <summary>
        /// Creates a new structure that holds the lower triangle of the
        /// symmetrically permuted structure, together with its values.
        /// </summary>
        /// <param name="order"></param>
        /// <param name="q"></param>
        /// <returns></returns>
        public IJxStructure<T> Rearrange(int order, Permutation q)
        {
            // Sizes each row of the permuted lower triangle, so the row starts can be laid out
            // before any entry is placed.
            int[] counts = Graph.GetPermutedCounts(order, q);
            int[] starts = new int[order + 1];
            int[] ends = new int[order];
            StructureGraph graph = new StructureGraph(starts, ends, new int[Graph.CountVisited(order)]);
            T[] values = new T[graph.AdjacentVertices.Length];
            // Converts the counts to starts; the returned total is stored as the extra final
            // entry.
            graph.Vertices[order] = BC.FromJ(counts, graph.Vertices);
            // Each row's end is the next row's start, so the ranges are sized to be completely
            // full after the fill.
            System.Array.Copy(graph.Vertices, 1, graph.VertexEnds, 0, order);
            // counts is reused as the running insertion cursor for each row, starting at the row
            // start.
            System.Array.Copy(graph.Vertices, counts, counts.Length);
            for (int k = 0; k < order; k++)
            {
                int j = q[k];
                int start = Graph.Vertices[k];
                int end = Graph.VertexEnds[k];
                for (int p = start; p < end; p++)
                {
                    int neighbor = Graph.AdjacentVertices[p];
                    // Only the lower triangle of the source (neighbor <= k) is taken, so each
                    // symmetric pair is stored once; after permutation it goes to row max(i, j)
                    // with column min(i, j).
                    if (neighbor <= k)
                    {
                        int i = q[neighbor];
                        int target = counts[System.Math.Max(i, j)]++;
                        graph.AdjacentVertices[target] = System.Math.Min(i, j);
                        // The value moves with its index, so values keeps the same positions as
                        // graph.AdjacentVertices.
                        values[target] = Ax[p];
                    }
                }
            }
            return new IJxStructure<T>(graph, values);
        }
    }
}
