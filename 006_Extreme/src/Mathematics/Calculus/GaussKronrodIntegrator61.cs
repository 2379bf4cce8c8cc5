namespace Extreme.Mathematics.Calculus
{
    /// <summary>
    /// Provides a Gauss-Kronrod numerical quadrature implementation using
    /// 61 Kronrod points.
    /// </summary>
    /// <remarks>
    /// <para>Gaussian quadratures are powerful formulas for numerical integration
    /// exact for polynomials of degree less than 2n. The G-K quadrature provides error
    /// control with K nodes and approximation with n &lt; K nodes, nested or reusing the Gaussian
    /// nodes. This is highly desirable since the number of function evaluations is
    /// nontrivial for many integrands.</para>
    /// <para>The constants in this class are taken from the library QUADPACK.
    /// The original files, written in FORTRAN, are available at http://netlib.org/quadpack/.</para>
    /// <para>The class inherits the <see cref="GaussKronrodIntegrator"/> class.</para>
    /// </remarks>
    public sealed class GaussKronrodIntegrator61 : GaussKronrodIntegrator
    {
        /// <summary>
        /// Provides the zeros of the Kronrod polynomial of degree 61.
        /// </summary>
        private static double[] xKronrod = 
           {
              0.9994844100504906E+00,
              0.9968934840746495E+00,
              0.9916309968704046E+00,
              0.9836681232797472E+00,
              0.9731163225011262E+00,
              0.9600218649683075E+00,
              0.9443744447485600E+00,
              0.9262000474292743E+00,
              0.9055733076999078E+00,
              0.8825605357920527E+00,
              0.8572052335460612E+00,
              0.8295657623827684E+00,
              0.7997278358218390E+00,
              0.7677774321048262E+00,
              0.7337900624532268E+00,
              0.6978504947933158E+00,
              0.6600610641266269E+00,
              0.6205261829892429E+00,
              0.5793452358263617E+00,
              0.5366241481420199E+00,
              0.49248046786177857E+00,
              0.44703376953808915E+00,
              0.4004012548303944E+00,
              0.3527047255308781E+00,
              0.30407320227362505E+00,
              0.25463692616788985E+00,
              0.20452511668230988E+00,
              0.15386991360858354E+00,
              0.10280693796673702E+00,
              0.5147184255531770E-01,
              0.0000000000000000E+00
           };

        /// <summary>
        /// Provides the Gauss weights for the Kronrod points with an odd 0-based index.
        /// </summary>
        private static double[] wGauss =
           {
              0.7968192496166605E-02,
              0.1846646831109096E-01,
              0.2878470788332337E-01,
              0.3879919256962705E-01,
              0.4840267283059405E-01,
              0.57493156217619065E-01,
              0.6597422988218049E-01,
              0.7375597473770520E-01,
              0.8075589522942021E-01,
              0.8689978720108298E-01,
              0.9212252223778612E-01,
              0.9636873717464425E-01,
              0.9959342058679527E-01,
              0.1017623897484055E+00,
              0.10285265289355884E+00
           };

        /// <summary>
        /// Provides the Kronrod weights for the Kronrod points.
        /// </summary>
        private static double[] wKronrod =
           {
              0.13890136986770077E-02,
              0.3890461127099884E-02,
              0.66307039159312926E-02,
              0.9273279659517764E-02,
              0.11823015253496341E-01,
              0.14369729507045804E-01,
              0.1692088918905327E-01,
              0.19414141193942382E-01,
              0.21828035821609193E-01,
              0.2419116207808060E-01,
              0.2650995488233310E-01,
              0.2875404876504129E-01,
              0.30907257562387762E-01,
              0.3298144705748372E-01,
              0.34979338028060025E-01,
              0.3688236465182123E-01,
              0.38678945624727595E-01,
              0.40374538951535956E-01,
              0.41969810215164244E-01,
              0.4345253970135607E-01,
              0.4481480013316266E-01,
              0.4605923827100699E-01,
              0.4718554656929915E-01,
              0.4818586175708713E-01,
              0.4905543455502978E-01,
              0.4979568342707421E-01,
              0.5040592140278235E-01,
              0.5088179589874961E-01,
              0.51221547849258774E-01,
              0.5142612853745902E-01,
              0.5149472942945157E-01
           };

        /// <summary>
        /// Returns the Gauss-Kronrod order of the quadrature, 61 in this case.
        /// </summary>
        public override int Order
        {
            // The 31 stored points are the nonnegative half of the symmetric 61-point rule: 30
            // positive nodes mirrored, plus the centre node 0.
            get { return 61; }
        }

        /// <summary>
        /// Returns an array containing the Kronrod points for the quadrature.
        /// </summary>
        protected override double[] GetKronrodPoints()
        {
            // Nodes run from near 1 down to 0; the Gauss and Kronrod weight arrays depend on this
            // order.
            return xKronrod;
        }

        /// <summary>
        /// Returns an array containing the Gauss weights for the quadrature.
        /// </summary>
        protected override double[] GetGaussWeights()
        {
            // 15 entries, one per Kronrod point with odd index 1, 3, ..., 29; each such node is
            // paired with its mirror image, giving the 30-point Gauss rule, and the centre is not
            // a Gauss node.
            return wGauss;
        }

        /// <summary>
        /// Returns an array containing the Kronrod weights for the quadrature.
        /// </summary>
        protected override double[] GetKronrodWeights()
        {
            // 31 entries, aligned index by index with the Kronrod points; the last weight belongs
            // to the centre node 0, which has no mirror image.
            return wKronrod;
        }


    }
}
