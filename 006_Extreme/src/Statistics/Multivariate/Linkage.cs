/*
 * Carries out the merge steps of agglomerative clustering over a similarity matrix that it edits
 * in place. Create picks a subclass from a LinkageMethod, and the base constructor starts every
 * index as its own cluster of size one. A caller alternates FindPair, which returns the unmerged
 * pair with the smallest Similarity, and Merge, which retires otherNode and rewrites the entries
 * of mergeNode. Subclasses change the result by overriding Similarity, UpdateSimilarity or
 * OnMerge.
 */
using System;

namespace Extreme.Statistics.Multivariate
{

  abstract partial class Linkage
  {
    #region Nested classes

    sealed class AverageBetweenGroupsLinkage : Linkage
    {
      public AverageBetweenGroupsLinkage(SimilarityMatrix s)
        : base(s)
      {
      }

      protected override double Similarity(int cluster1, int cluster2)
      {
        // Divides the entry by the product of the two cluster sizes. For example, sizes 2 and 3
        // with an entry of 12 give 12 / 6 = 2.
        return SimilarityMatrix[cluster1, cluster2]
          / (Count(cluster1) * Count(cluster2));
      }
    }

    sealed class AverageWithinGroupsLinkage : Linkage
    {
      /// <summary>
      /// Per-index sum of the entries absorbed into that cluster by earlier merges. It starts at
      /// zero, so a singleton adds nothing.
      /// </summary>
      private double[] SUM;

      public AverageWithinGroupsLinkage(SimilarityMatrix s)
        : base(s)
      {
        SUM = new double[s.Size];
      }

      protected override void OnMerge(int mergeNode, int otherNode)
      {
        base.OnMerge(mergeNode, otherNode);
        // Folds both sums and the entry between the two clusters into mergeNode. This must read
        // SimilarityMatrix before Merge rewrites the entries of mergeNode.
        SUM[mergeNode] = SUM[mergeNode] + SUM[otherNode]
          + SimilarityMatrix[mergeNode, otherNode];
      }
      protected override double Similarity(int cluster1, int cluster2)
      {
        int n1 = Count(cluster1);
        int n2 = Count(cluster2);
        // Example: for two singletons with entry 4, both SUM values are 0 and n1 = n2 = 1, giving
        // 2 * 4 / (2 * 1) = 4.
        return 2 * (SUM[cluster1] + SUM[cluster2]
          + SimilarityMatrix[cluster1, cluster2])
          / ((n1 + n2)*(n1 + n2 -1));
      }

    }

    sealed class SingleLinkage : Linkage
    {
      public SingleLinkage(SimilarityMatrix s)
        : base(s)
      {
      }

      protected override double UpdateSimilarity(
        int cluster, int mergeNode, int otherNode)
      {
        // The new entry toward cluster is the smaller of the two old entries.
        return Math.Min(SimilarityMatrix[mergeNode, cluster],
          SimilarityMatrix[otherNode, cluster]);
      }
    }

    sealed class CompleteLinkage : Linkage
    {
      public CompleteLinkage(SimilarityMatrix s)
        : base(s)
      {
      }

      protected override double UpdateSimilarity(
        int cluster, int mergeNode, int otherNode)
      {
        // The new entry toward cluster is the larger of the two old entries.
        return Math.Max(SimilarityMatrix[mergeNode, cluster],
          SimilarityMatrix[otherNode, cluster]);
      }
    }

    sealed class CentroidLinkage : Linkage
    {
      public CentroidLinkage(SimilarityMatrix s)
        : base(s)
      {
      }

      protected override double UpdateSimilarity(
        int cluster, int mergeNode, int otherNode)
      {
        // Weights by cluster size. For example, otherNode of size 1 and mergeNode of size 3 give f
        // = 0.25, so the result is 0.25*s[o,k] + 0.75*s[m,k] - 0.1875*s[m,o].
        double f = (double)Count(otherNode) / (Count(otherNode) + Count(mergeNode));
        SimilarityMatrix s = SimilarityMatrix;
        return f * s[otherNode, cluster] + (1-f) * s[mergeNode, cluster]
          - f * (1-f) * s[mergeNode, otherNode];
      }
    }

    sealed class MedianLinkage : Linkage
    {
      public MedianLinkage(SimilarityMatrix s)
        : base(s)
      {
      }

      protected override double UpdateSimilarity(
        int cluster, int mergeNode, int otherNode)
      {
        SimilarityMatrix s = SimilarityMatrix;
        // Uses fixed weights of 0.5 and 0.25, whatever the cluster sizes.
        return 0.5 * (s[otherNode, cluster] + s[mergeNode, cluster])
          - 0.25*s[mergeNode, otherNode];
      }
    }

    sealed class McQuittyLinkage : Linkage
    {
      public McQuittyLinkage(SimilarityMatrix s)
        : base(s)
      {
      }

      protected override double UpdateSimilarity(
        int cluster, int mergeNode, int otherNode)
      {
        SimilarityMatrix s = SimilarityMatrix;
        return 0.5 * (s[otherNode, cluster] + s[mergeNode, cluster]);
      }
    }

    sealed class WardLinkage : Linkage
    {
      public WardLinkage(SimilarityMatrix s)
        : base(s)
      {
      }

      protected override double UpdateSimilarity(
        int cluster, int mergeNode, int otherNode)
      {
        int no = Count(otherNode);
        int nm = Count(mergeNode);
        SimilarityMatrix s = SimilarityMatrix;
        int nk = Count(cluster);
        // Example with all three sizes equal to 1: (2*s[k,o] + 2*s[k,m] - s[o,m]) / 3.
        return ((nk + no) * s[cluster, otherNode] + (nk + nm) * s[cluster, mergeNode]
          - nk * s[otherNode, mergeNode]) / (no + nm + nk);
      }
    }
    #endregion

    internal static Linkage Create(LinkageMethod method, SimilarityMatrix similarityMatrix)
    {
      switch (method)
      {
        case LinkageMethod.Average:
          return new AverageWithinGroupsLinkage(similarityMatrix);
        case LinkageMethod.Centroid:
          return new CentroidLinkage(similarityMatrix);
        case LinkageMethod.Complete:
          return new CompleteLinkage(similarityMatrix);
        case LinkageMethod.McQuitty:
          return new McQuittyLinkage(similarityMatrix);
        case LinkageMethod.Median:
          return new MedianLinkage(similarityMatrix);
        case LinkageMethod.Single:
          return new SingleLinkage(similarityMatrix);
        case LinkageMethod.Ward:
          return new WardLinkage(similarityMatrix);
        default:
          // Any method value not listed in this switch throws here.
          throw new ArgumentOutOfRangeException("method");
      }
    }

    protected Linkage(SimilarityMatrix similarityMatrix)
    {
      s = similarityMatrix;
      clusters = new int[s.Size];
      counts = new int[s.Size];
      merged = new bool[s.Size];
      for (int i = 0; i < clusters.Length; i++)
      {
        clusters[i] = i;
        counts[i] = 1;
      }
    }
    int[] clusters;
    int[] counts;
    bool[] merged;
    SimilarityMatrix s;

    protected bool IsMerged(int cluster)
    {
      return merged[cluster];
    }

    protected int Count(int cluster)
    {
      return counts[cluster];
    }

    protected SimilarityMatrix SimilarityMatrix
    {
      get { return s; }
    }

    protected virtual void OnMerge(int mergeNode, int otherNode)
    {
    }

    protected virtual double UpdateSimilarity(
      int cluster, int mergeNode, int otherNode)
    {
      // The default update adds the two old entries toward cluster.
      return s[mergeNode, cluster] + s[otherNode, cluster];
    }

    public void Merge(int mergeNode, int otherNode)
    {
      // otherNode drops out of every later FindPair and Merge loop, and mergeNode goes on to stand
      // for the union. clusters records which index was joined into mergeNode.
      merged[otherNode] = true;
      clusters[mergeNode] = otherNode;
      OnMerge(mergeNode, otherNode);
      for (int i = 0; i < s.Size; i++)
      {
        if (!IsMerged(i) && i != mergeNode)
        {
          // Merged indices and mergeNode itself are skipped, so only entries between mergeNode and
          // live clusters are rewritten.
          s[i, mergeNode] = UpdateSimilarity(i, mergeNode, otherNode);
        }
      }
      // The sizes are added only after the updates, so UpdateSimilarity and OnMerge see the sizes
      // from before the merge.
      counts[mergeNode] += counts[otherNode];
    }

    protected virtual double Similarity(int cluster1, int cluster2)
    {
      return s[cluster1, cluster2];
    }

    public void FindPair(out int mergeNode, out int otherNode)
    {
      mergeNode = otherNode = -1;
      // Starting at positive infinity makes the first live pair win. The strict comparison keeps
      // the earliest pair on ties. If fewer than two indices are unmerged, both outputs stay -1.
      double maxValue = Double.PositiveInfinity;

      double val;
      for (int i = 0; i < s.Size; i++)
      {
        if (!merged[i])
        {
          // Starting j at i + 1 checks each unordered pair once, so mergeNode is always the
          // smaller index.
          for (int j = i + 1; j < s.Size; j++)
          {
            if (!merged[j])
            {
              val = Similarity(i, j);
              if (val < maxValue)
              {
                mergeNode = i;
                otherNode = j;
                maxValue = val;
              }
            }
          }
        }
      }
    }
  }
}
