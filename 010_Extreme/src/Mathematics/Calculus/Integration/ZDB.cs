/*
 * Supplies the fixed tables of a 61-point Gauss–Kronrod rule on [-1, 1] to the shared machinery in
 * TDB, which reads them through the overridden accessors. Only the nonnegative half of the
 * symmetric rule is stored, and each positive node and its weight also serve the mirrored node. So
 * 31 Kronrod nodes (30 mirrored pairs plus the centre) give 61 points, and 15 Gauss weights cover
 * the embedded 30-point Gauss rule, whose nodes are a subset of the Kronrod nodes.
 */
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.Calculus.Integration
{
    internal sealed class ZDB : TDB
    {
        public ZDB() : base()
        { }
        /// <summary>
        /// Ordered from nearest 1 down to the centre 0, which is the last entry and the only node
        /// without a mirror; the entries at odd indices are the positive abscissas of the embedded
        /// Gauss rule.
        /// </summary>
        static private readonly double[] kronrodNodes = new double[] { 9.994844100504906e-01, 9.968934840746495e-01, 9.916309968704046e-01, 9.836681232797472e-01, 9.731163225011262e-01, 9.600218649683075e-01, 9.443744447485600e-01, 9.262000474292743e-01, 9.055733076999078e-01, 8.825605357920527e-01, 8.572052335460612e-01, 8.295657623827684e-01, 7.997278358218390e-01, 7.677774321048262e-01, 7.337900624532268e-01, 6.978504947933158e-01, 6.600610641266269e-01, 6.205261829892429e-01, 5.793452358263617e-01, 5.366241481420199e-01, 4.9248046786177857e-01, 4.4703376953808915e-01, 4.004012548303944e-01, 3.527047255308781e-01, 3.0407320227362505e-01, 2.5463692616788985e-01, 2.0452511668230988e-01, 1.5386991360858354e-01, 1.0280693796673702e-01, 5.147184255531770e-02, 0.000000000000000e+00};
        /// <summary>
        /// There is one weight per positive Gauss abscissa and no centre weight, because a Gauss
        /// rule with an even number of points has no node at 0.
        /// </summary>
        static private readonly double[] gaussWeights = new double[] { 7.968192496166605e-03, 1.846646831109096e-02, 2.878470788332337e-02, 3.879919256962705e-02, 4.840267283059405e-02, 5.7493156217619065e-02, 6.597422988218049e-02, 7.375597473770520e-02, 8.075589522942021e-02, 8.689978720108298e-02, 9.212252223778612e-02, 9.636873717464425e-02, 9.959342058679527e-02, 1.017623897484055e-01, 1.0285265289355884e-01 };
        /// <summary>
        /// Each weight matches kronrodNodes entry by entry; the last one belongs to the centre and
        /// counts once, and every other weight counts twice.
        /// </summary>
        static private readonly double[] kronrodWeights = new double[] { 1.3890136986770077e-03, 3.890461127099884e-03, 6.6307039159312926e-03, 9.273279659517764e-03, 1.1823015253496341e-02, 1.4369729507045804e-02, 1.692088918905327e-02, 1.9414141193942382e-02, 2.1828035821609193e-02, 2.419116207808060e-02, 2.650995488233310e-02, 2.875404876504129e-02, 3.0907257562387762e-02, 3.298144705748372e-02, 3.4979338028060025e-02, 3.688236465182123e-02, 3.8678945624727595e-02, 4.0374538951535956e-02, 4.1969810215164244e-02, 4.345253970135607e-02, 4.481480013316266e-02, 4.605923827100699e-02, 4.718554656929915e-02, 4.818586175708713e-02, 4.905543455502978e-02, 4.979568342707421e-02, 5.040592140278235e-02, 5.088179589874961e-02, 5.1221547849258774e-02, 5.142612853745902e-02, 5.149472942945157e-02 };
        /// <summary>
        /// 61 = 2 × 30 mirrored nodes + 1 centre node.
        /// </summary>
        public override int Order { get { return 61; } }
        protected override double[] O() { return kronrodNodes; }
        protected override double[] V() { return gaussWeights; }
        protected override double[] Z() { return kronrodWeights; }
    }
}
