/*
 * Stores a graph in compressed rows: the neighbours of vertex v occupy edgeToVertices from
 * First[v] up to, but not including, Last[v]. FromLengths lays out rows of given sizes.
 * TransposedOf reverses every edge. Permuted renumbers the vertices, using PermuteEdges to size
 * the new rows before filling them. RemoveEdge can lower a row's end below the next row's start,
 * so Last is kept separate from the start offsets.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;

namespace Extreme
{
	internal struct Bos
	{
		/// <summary>
		/// Row start offsets; when built here it has vertexCount + 1 entries, the last one being
		/// the total slot count.
		/// </summary>
		private readonly int[] vertexToEdges;
		/// <summary>
		/// Exclusive row ends. Each starts equal to the next row's start; RemoveEdge lowers it, and
		/// slots between an end and the next start are then unused.
		/// </summary>
		private readonly int[] vertexEnds;
		private readonly int[] edgeToVertices;

		public Bos(
			int[] vertexToEdges,
			int[] vertexEnds,
			int[] edgeToVertices)
		{
			this.vertexToEdges = vertexToEdges;
			this.vertexEnds = vertexEnds;
			this.edgeToVertices = edgeToVertices;
		}

		public static Bos FromLengths(int[] lengths)
		{
			int vertexCount = lengths.Length;
			var vertexToEdges = new int[vertexCount + 1];
			// The value returned by MatrixHelper.Sum is stored as the final offset, and that value
			// sizes the child array below.
			vertexToEdges[vertexCount] = MatrixHelper.Sum(lengths, vertexToEdges);
			var vertexEnds = new int[vertexCount];
			// Each end is set to the following row's start, so every row begins full-length. The
			// child array is left zeroed for the caller to fill.
			Array.Copy(vertexToEdges, 1, vertexEnds, 0, vertexCount);
			var edgeToVertices = new int[vertexToEdges[vertexCount]];
			return new Bos(vertexToEdges, vertexEnds, edgeToVertices);
		}
		public Array1D<int> ChildrenOf(int v)
		{
			return new Array1D<int>(edgeToVertices, vertexToEdges[v]);
		}

		public int ChildCount(int v)
		{
			return vertexEnds[v] - vertexToEdges[v];
		}

		public int[] First => vertexToEdges;

		public int[] Last => vertexEnds;

		public int[] Child => edgeToVertices;

		/// <summary>
		/// Deletes end from start's row by shifting the later entries left over it, so the row
		/// shrinks by one and keeps its order. The search assumes end is present in the row.
		/// </summary>
		public void RemoveEdge(int start, int end)
		{
			var fc = this.vertexToEdges[start];
			var nc = --this.vertexEnds[start];
			var j = nc;
			var k = fc;
			while (edgeToVertices[k] != end)
			{
				k++;
			}

			for (; k < j; k++)
			{
				edgeToVertices[k] = edgeToVertices[k + 1];
			}
		}

		/// <summary>
		/// Counts only the live slots of the first vertexCount rows, so removed edges are excluded,
		/// unlike the child array's length.
		/// </summary>
		public int EdgeCount(int vertexCount)
		{
			int edgeCount = 0;
			for (int i = 0; i < vertexCount; i++)
			{
				var fc = vertexToEdges[i];
				var fe = vertexEnds[i];
				edgeCount += fe - fc;
			}
			return edgeCount;
		}

		/// <summary>
		/// Counting sort: tally the edges entering each target, turn the tallies into row offsets,
		/// then place each source in its target's row.
		/// </summary>
		public Bos TransposedOf(int targetCount, int vertexCount)
		{
			var counts = new int[targetCount];
			int ecnt = 0;
			for (int v = 0; v < vertexCount; v++)
			{
				var first = vertexToEdges[v];
				var end = vertexEnds[v];
				ecnt += end - first;
				for (int j = first; j < end; j++)
				{
					var i = edgeToVertices[j];
					counts[i]++;
				}
			}
			var childs = new int[ecnt];

			var firsts = new int[targetCount + 1];

			var lasts = new int[targetCount];

			var result = new Bos(firsts, lasts, childs);

			firsts[0] = 0;
			for (int v = 0; v < targetCount; v++)
			{
				// lasts starts at each row's start and acts as the fill cursor, reaching the row
				// end after the fill loop. Example: edges 0→1, 0→2 and 1→2 with three targets give
				// counts [0,1,2], firsts [0,0,1,3] and row 2 = [0,1].
				lasts[v] = firsts[v];
				firsts[v + 1] = firsts[v] + counts[v];
			}

			for (int v = 0; v < vertexCount; v++)
			{
				var first = vertexToEdges[v];
				var end = vertexEnds[v];
				for (int j = first; j < end; j++)
				{
					var i = edgeToVertices[j];
					var t = lasts[i];
					// Sources are visited in increasing order, so every transposed row comes out
					// sorted.
					childs[t] = v;
					lasts[i]++;
				}
			}

			return result;
		}

		/// <summary>
		/// Counts only edges with vj &lt;= i, taking each symmetric pair once. Each edge goes to
		/// the row of the larger permuted index, so result[r] is that row's length.
		/// </summary>
		internal int[] PermuteEdges(int vertexCount, Permutation vertexPermutation)
		{
			int[] result = new int[vertexCount];
			for (int i = 0; i < vertexCount; i++)
			{
				int pi = vertexPermutation[i];
				var start = vertexToEdges[i];
				var end = vertexEnds[i];
				for (int j = start; j < end; j++)
				{
					int vj = edgeToVertices[j];
					if (vj <= i)
					{
						int pvj = vertexPermutation[vj];
						result[Math.Max(pvj, pi)]++;
					}
				}
			}
			return result;
		}

		public Bos Permuted(int vertexCount, Permutation vertexPermutation)
		{
			var elp = PermuteEdges(vertexCount, vertexPermutation);
			var elpArray = new int[vertexCount + 1];
			var eArray = new int[vertexCount];
			var childArray = new int[EdgeCount(vertexCount)];
			var result = new Bos(elpArray, eArray, childArray);

			result.vertexToEdges[vertexCount] = MatrixHelper.Sum(elp, result.vertexToEdges);
			Array.Copy(result.vertexToEdges, 1, result.vertexEnds, 0, vertexCount);

			// Once the offsets exist, elp is overwritten with the row starts and serves as each
			// row's write cursor.
			Array.Copy(result.vertexToEdges, elp, elp.Length);

			for (int i = 0; i < vertexCount; i++)
			{
				int pi = vertexPermutation[i];
				var start = vertexToEdges[i];
				var end = vertexEnds[i];
				for (int j = start; j < end; j++)
				{
					int vj = edgeToVertices[j];
					if (vj <= i)
					{
						int pvj = vertexPermutation[vj];
						// Stores the smaller permuted endpoint in the row of the larger one,
						// giving one lower-triangle entry per kept edge.
						result.edgeToVertices[
							elp[Math.Max(pvj, pi)]++
							] = Math.Min(pvj, pi);
					}
				}
			}

			return result;
		}

	}
}
