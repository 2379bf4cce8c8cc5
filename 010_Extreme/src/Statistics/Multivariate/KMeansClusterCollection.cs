using System.Collections.ObjectModel;

using Extreme.Statistics.Multivariate;

namespace Extreme.Statistics.Multivariate {
  /// <summary>
  /// Represents a read-only collection of <see cref="KMeansCluster" /> observations.
  /// </summary>
  public class KMeansClusterCollection : ReadOnlyCollection<KMeansCluster> {
    private CategoricalVariable membership;
    private NumericalVariable centerDistances;
    KMeansClusterAnalysis parent;

    /// <summary>
    /// The parent supplies membership and distanceMembers, which are read lazily on the first
    /// request.
    /// </summary>
    internal KMeansClusterCollection(KMeansClusterAnalysis parent,
      KMeansCluster[] list)
      : base(list) {
      this.parent = parent;
    }

    /// <summary>
    /// Gets the cluster memberships of the observations to which the analysis was applied.
    /// </summary>
    /// <returns>A variable consisting of category values equal to the cluster
    /// names by which the observations were classified.</returns>
    public CategoricalVariable GetMemberships() {
      // The result is built on first use and cached; two threads calling at the same time may each
      // build one.
      if (object.ReferenceEquals(membership, null)) {
        var scale = new CategoricalScale(this);
        this.membership = new CategoricalVariable(scale, parent.membership);
      }
      return membership;
    }
    /// <summary>
    /// Gets the distances of the observations to the centers of their clusters.
    /// </summary>
    /// <returns>A variable named "Distance" containing the distances.</returns>
    public NumericalVariable GetDistancesToCenters() {
      if (object.ReferenceEquals(centerDistances, null)) {
        this.centerDistances = new NumericalVariable("Distance",
          parent.distanceMembers);
      }
      return centerDistances;
    }
  }
}
