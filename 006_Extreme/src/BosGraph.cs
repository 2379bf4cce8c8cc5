/*
 * Pairs a Bos adjacency with one weight per child slot, where Weights[j] belongs to Child[j], and
 * renumbers both together.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.Algorithms;

namespace Extreme
{
	internal struct BosGraph<T>
	{
		public readonly Bos AL;
		public readonly T[] Weights;

		public BosGraph(Bos adjacencyList, T[] weights)
		{
			AL = adjacencyList;
			Weights = weights;
		}

		/// <summary>
		/// Passes a child-array view starting at i's first slot, i's child count, and the whole
		/// weight array.
		/// </summary>
		public BosGraphZ<T> ChildGraph(int i)
		{
			var fc = AL.First[i];
			var edgeCount = AL.ChildCount(i);
			return new BosGraphZ<T>(edgeCount, new Array1D<int>(AL.Child, fc), Weights);
		}

		/// <summary>
		/// Follows the same steps as Bos.Permuted and keeps only edges with vj &lt;= i. Each weight
		/// moves with its edge to slot newj, so it stays paired with Child after renumbering.
		/// </summary>
		public BosGraph<T> Permute(int vertexCount, Permutation vertexPermutation)
		{
			var elp = AL.PermuteEdges(vertexCount, vertexPermutation);
			var elpArray = new int[vertexCount + 1];
			var eArray = new int[vertexCount];
			var edgeCount = AL.EdgeCount(vertexCount);
			var childArray = new int[edgeCount];
			var eAdj = new Bos(elpArray, eArray, childArray);

			var elnw = new T[eAdj.Child.Length];

			eAdj.First[vertexCount] = MatrixHelper.Sum(elp, eAdj.First);
			Array.Copy(eAdj.First, 1, eAdj.Last, 0, vertexCount);

			// From here elp holds the row starts and advances as each row's write cursor.
			Array.Copy(eAdj.First, elp, elp.Length);

			for (int i = 0; i < vertexCount; i++)
			{
				int pi = vertexPermutation[i];
				var start = AL.First[i];
				var end = AL.Last[i];
				for (int j = start; j < end; j++)
				{
					int vj = AL.Child[j];
					if (vj <= i)
					{
						int pvj = vertexPermutation[vj];
						var newj = elp[Math.Max(pvj, pi)]++;
						eAdj.Child[newj] = Math.Min(pvj, pi);
						elnw[newj] = Weights[j];
					}
				}
			}

			return new BosGraph<T>(eAdj, elnw);
		}

	}
}
