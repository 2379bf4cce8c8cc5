using Extreme.Mathematics;

namespace Extreme.Mathematics.Calculus
{
    /// <summary>
    /// Computes an integral over a function to an accuracy that is set in advance
    /// using the Gauss-Kronrod algorithm and a 31-point abscissa set.
    /// </summary>
    public sealed class GaussKronrodIntegrator31 : GaussKronrodIntegrator
	{
		/// <summary>
		/// Gets the number of abscissas used by the algorthm.
		/// </summary>
		/// <value>Always 31 the 31-point formula is used.</value>
        public override int Order
        {
            get { return 31; }
        }

        protected override double[] GetKronrodPoints()
        {
            return xKronrod;
        }

        protected override double[] GetGaussWeights()
        {
            return wGauss;
        }

        protected override double[] GetKronrodWeights()
        {
            return wKronrod;
        }

        static double[] xKronrod = new double[]{ 
			0.9980022986933971,
			0.9879925180204854,
			0.9677390756791391,
			0.937273392400706,
			0.8972645323440819,
			0.8482065834104272,
			0.790418501442466,
			0.7244177313601701,
			0.650996741297417,
			0.5709721726085388,
			0.4850818636402397,
			0.3941513470775634,
			0.29918000715316884,
			0.20119409399743451,
			0.1011420669187175,
			0.0};

        static double[] wGauss = new double[]{
			0.030753241996117269,
			0.07036604748810812,
			0.10715922046717194,
			0.13957067792615432,
			0.16626920581699392,
			0.1861610000155622,
			0.19843148532711158,
			0.2025782419255613,
			};

        static double[] wKronrod = new double[]{
			0.0053774798729233489,
			0.015007947329316122,
			0.02546084732671532,
			0.035346360791375842,
			0.044589751324764871,
			0.053481524690928087,
			0.06200956780067064,
			0.069854121318728258,
			0.076849680757720378,
			0.083080502823133021,
			0.088564443056211764,
			0.09312659817082532,
			0.096642726983623675,
			0.099173598721791959,
			0.100769845523875591,
			0.10133000701479154
			};
    }
}
