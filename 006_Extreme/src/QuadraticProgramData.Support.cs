using Extreme.Mathematics;

namespace Extreme
{
    // The program data under the names the quadratic program solver AP reads them by (the base of its
    // QuadraticProgramData, which AP's rendering calls LO, is this program's data FBB).
    internal partial class FBB
    {
        /// <summary>The constant term of the objective.</summary>
        internal double afd { get { return objectiveConstant; } }

        /// <summary>The linear costs of the variables (then of the slacks).</summary>
        internal double[] afe { get { return cost; } }

        /// <summary>The lower bounds of the variables (then of the slacks).</summary>
        internal double[] aff { get { return lowerBounds; } }

        /// <summary>The upper bounds of the variables (then of the slacks).</summary>
        internal double[] afg { get { return upperBounds; } }

        /// <summary>The lower bounds of the constraints.</summary>
        internal double[] afi
        {
            get
            {
                var result = new double[rowCount];
                for (int i = 0; i < rowCount; i++) result[i] = Z(i);
                return result;
            }
        }

        /// <summary>The upper bounds of the constraints.</summary>
        internal double[] afj
        {
            get
            {
                var result = new double[rowCount];
                for (int i = 0; i < rowCount; i++) result[i] = V(i);
                return result;
            }
        }

        /// <summary>The coefficients of each constraint (made by <see cref="Z()"/>).</summary>
        internal Vector<double>[] afm { get { return rowVectors; } }
    }
}
