using System.Collections.ObjectModel;

using Extreme.Mathematics;


namespace Extreme.Statistics.Multivariate
{
    /// <summary>
    /// Represents a collection of K-means <see cref="KMeansCluster"/> objects.
    /// </summary>
    public class KMeansClusterCollection : ReadOnlyCollection<KMeansCluster>
    {

        /// <summary>
        /// Built lazily on first request and cached; later calls return the same instance.
        /// </summary>
        private CategoricalVariable memberships;
        private NumericalVariable distances;
        private KMeansClusterAnalysis model;


        internal KMeansClusterCollection(KMeansClusterAnalysis model, KMeansCluster[] clusters)
            : base(clusters)
        {
            this.model = model;
        }

        /// <summary>
        /// Returns a <see cref="CategoricalVariable"/> instance containing the
        /// memberships of the modeled elements.
        /// </summary>
        public CategoricalVariable GetMemberships()
        {
            if (memberships == null)
            {
                CategoricalScale scale = new CategoricalScale(this);
                // The clusters themselves form the category scale, so membership levels follow
                // cluster order.
                memberships = new CategoricalVariable(scale, model.c);
            }
            return memberships;
        }

        /// <summary>
        /// Returns a <see cref="NumericalVariable"/> instance containing the distances
        /// of the modeled elements from their respective cluster centers.
        /// </summary>
        public NumericalVariable GetDistancesToCenters()
        {
            if (distances == null)
            {
                // Cached like the memberships, so a later change to the model is not reflected.
                distances = new NumericalVariable("Distance", model.u);
            }
            return distances;
        }

    }
}
