namespace Extreme.Mathematics.Calculus
{
    /// <summary>
    /// Provides a one-dimensional integrator using Kronrod's extension to a 25-point
    /// Gauss quadrature scheme, as described by Piessens et al. (1982).
    /// </summary>
    public sealed class GaussKronrodIntegrator51 : GaussKronrodIntegrator
    {
        /// <returns>51</returns>
        /// <summary>
        /// Gets the order of the Kronrod scheme. If the order is N, the function values at N / 2 points are used.
        /// </summary>
        public override int Order
        {
            // 51 = 2 * 25 + 1 Kronrod nodes, one at the center. That is 25 mirrored pairs plus 0.
            get { return 51; }
        }

        /// <summary>
        /// 26 abscissae on [-1, 1] in decreasing order, ending with the center point 0. Only the
        /// non-negative half is stored; the negative nodes are their mirrors.
        /// </summary>
        private static double[] xKronrod =
            {
                0.9992621049926098, 0.9955569697904981, 0.9880357945340772,
                0.9766639214595175, 0.9616149864258425, 0.9429745712289743, 0.9207471152817016,
                0.8949919978782753, 0.8658470652932756, 0.833442628760834, 0.7978737979985001,
                0.7592592630373576, 0.7177664068130843, 0.6735663684734684, 0.6268100990103174,
                0.577662930241223, 0.5263252843347191, 0.473002731445715, 0.4178853821930377,
                0.36117230580938786, 0.30308953893110785, 0.24386688372098844, 
                0.1837189394210489, 0.1228646926107104, 0.06154448300568508, 0.0
            };

        /// <summary>
        /// 13 weights for the embedded 25-point Gauss rule, which occupies every other Kronrod
        /// node. They run from the outermost node to the center.
        /// </summary>
        private static double[] wGauss =
            {
                0.011393798501026288, 0.026354986615032137, 0.040939156701306316,
                0.054904695975835194, 0.06803833381235691, 0.08014070033500102, 0.09102826198296365,
                0.10053594906705064, 0.10851962447426365, 0.11485825914571164, 0.11945576353578477,
                0.12224244299031004, 0.12317605372671545
            };

        /// <summary>
        /// 26 Kronrod weights, one per entry of xKronrod and in the same order, so index k pairs
        /// with xKronrod[k].
        /// </summary>
        private static double[] wKronrod =
            {
                0.001987383892330316, 0.005561932135356714, 0.009473973386174152,
                0.013236229195571676, 0.0168478177091283, 0.020435371145882834,
                0.024009945606953215, 0.02747531758785174, 0.030792300167387487, 
                0.034002130274329335, 0.03711627148341554, 0.04008382550403238, 
                0.04287284502017005, 0.04550291304992179, 0.04798253713883671, 
                0.05027767908071567, 0.05236288580640747, 0.05425112988854549, 
                0.055950811220412316, 0.057437116361567835, 0.058689680022394206,
                0.05972034032417406, 0.06053945537604586, 0.061128509717053046, 
                0.061471189871425316, 0.061580818067832936
            };

        #region Protected methods

        /// <summary>
        /// When overridden in a deriving class, returns an array of Kronrod points. The points are assumed to be
        /// centered around zero, with exactly one replicate of 0 (the center point) and all other points
        /// appearing in mirrored pairs with the same spacing on either side of 0. The location of points other
        /// than 0, therefore, is defined by a list of their positive ordinate values in decreasingly sorted order.
        /// </summary>
        /// <returns>An array of Kronrod points.</returns>
        protected override double[] GetKronrodPoints()
        {
            // The static array itself is returned, not a copy. Callers must treat it as read-only,
            // because every instance shares it.
            return xKronrod;
        }

        /// <summary>
        /// When overridden in a deriving class, returns an array of Gauss weights. The weights are assumed to be
        /// symmetric around their center, with one replicate of each value except the center weight, which has none.
        /// They are, therefore, defined by a list of all non-central coefficients (with no replication), starting
        /// with the outermost and progressively moving closer to the center.
        /// </summary>
        /// <returns>An array of Gauss weights.</returns>
        protected override double[] GetGaussWeights()
        {
            return wGauss;
        }

        /// <summary>
        /// When overridden in a deriving class, returns an array of Kronrod weights. The weights are assumed to be
        /// symmetric around their center, with one replicate of each value except the center weight, which has none.
        /// They are, therefore, defined by a list of all non-central coefficients (with no replication), starting
        /// with the outermost and progressively moving closer to the center.
        /// </summary>
        /// <returns>An array of Kronrod weights.</returns>
        protected override double[] GetKronrodWeights()
        {
            return wKronrod;
        }

        #endregion
    }
}
