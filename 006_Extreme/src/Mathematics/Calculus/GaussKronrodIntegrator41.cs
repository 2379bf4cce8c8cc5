/*
 * Describes the 41-point Gauss-Kronrod quadrature rule by supplying fixed node and weight tables
 * to the GaussKronrodIntegrator base class. The base class reads them through the three overridden
 * getters. The rule is symmetric about zero. Only nonnegative nodes are stored, and the 20
 * positive nodes, their negatives and the centre node at 0 make up the 41 points that Order
 * reports. Each getter returns the same static array to every instance.
 */
namespace Extreme.Mathematics.Calculus
{
  /// <summary>
  /// Gauss-Kronrod integrator of order 41
  /// </summary>
  public sealed class GaussKronrodIntegrator41 : GaussKronrodIntegrator
  {
    /// <summary>
    /// Holds the 21 nonnegative Kronrod nodes on [-1, 1] in descending order, ending with the
    /// centre node 0. In the standard Kronrod layout, the entries at odd indices 1, 3, …, 19 are
    /// the embedded Gauss nodes.
    /// </summary>
    static double[] xKronrod = {
                                 0.9988590315882777,
                      0.9931285991850949,
                      0.9815078774502503,
                      0.9639719272779138,
                      0.9408226338317548,
                      0.912234428251326,
                      0.878276811252282,
                      0.8391169718222188,
                      0.7950414288375512,
                      0.7463319064601508,
                      0.6932376563347514,
                      0.636053680726515,
                      0.5751404468197103,
                      0.5108670019508271,
                      0.4435931752387251,
                      0.37370608871541955,
                      0.301627868114913,
                      0.22778585114164507,
                      0.15260546524092267,
                      0.07652652113349734,
                      0d
      };

    /// <summary>
    /// Holds ten Gauss weights, one for each embedded positive Gauss node, in the same
    /// outer-to-inner order as those nodes.
    /// </summary>
    static double[] wGauss = {	
                    0.017614007139152118,
                    0.04060142980038694,
                    0.06267204833410907,
                    0.08327674157670475,
                    0.10193011981724044,
                    0.11819453196151841,
                    0.13168863844917664,
                    0.14209610931838204,
                    0.14917298647260374,
                    0.15275338713072584
      };

    /// <summary>
    /// Holds 21 Kronrod weights, each matching the xKronrod entry at the same index. The last
    /// weight belongs to the centre node and is counted once.
    /// </summary>
    static double[] wKronrod = {
                     0.0030735837185205317,
                     0.008600269855642943,
                     0.014626169256971253,
                     0.020388373461266523,
                     0.02588213360495116,
                     0.0312873067770328,
                     0.036600169758200796,
                     0.041668873327973685,
                     0.04643482186749767,
                     0.05094457392372869,
                     0.05519510534828599,
                     0.05911140088063957,
                     0.06265323755478117,
                     0.06583459713361842,
                     0.06864867292852161,
                     0.07105442355344407,
                     0.07303069033278667,
                     0.07458287540049918,
                     0.07570449768455667,
                     0.07637786767208074,
                     0.07660071191799965
      };


    /// <summary>
    /// Gets the order of the integrator.
    /// </summary>
    public override int Order
    {
      get
      {
        // This count equals 2 * 20 + 1, the 20 mirrored positive nodes plus the centre node.
        return 41;
      }
    }

    /// <summary>
    /// Provides the points for the Kronrod quadrature.
    /// </summary>
    /// <returns>An array of points.</returns>
    protected override double[] GetKronrodPoints()
    {
      // Returns the static array itself rather than a copy, so writing into the result would
      // change the rule for every instance.
      return xKronrod;
    }

    /// <summary>
    /// Provides the weights for the Gauss quadrature.
    /// </summary>
    /// <returns>An array of weights.</returns>
    protected override double[] GetGaussWeights()
    {
      return wGauss;
    }

    /// <summary>
    /// Provides the weights for the Kronrod quadrature.
    /// </summary>
    /// <returns>An array of weights.</returns>
    protected override double[] GetKronrodWeights()
    {
      return wKronrod;
    }
  }
}
