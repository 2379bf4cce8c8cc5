using System;
using Extreme.Mathematics.Curves;

namespace PelmeTia
{

    public class LorentzianCurve : NonlinearCurve      //inherits from nonlinear curves and constructs a new curve
    {
        /// <summary>
        /// Four fitted parameters, indexed in ValueAt as amplitude, centre, width, shift.
        /// </summary>
        public LorentzianCurve() : base(4) { }

        public override double ValueAt(double x)       //need to override ValueAt method
        {
            return Lorentzian(x, Parameters[0], Parameters[1], Parameters[2], Parameters[3]);
        }

        public double Lorentzian(double x, double amp, double cen, double wid, double shift)

        {
            // Squaring amp keeps the peak height non-negative whatever its sign; at x = cen the
            // value is amp²/(π·wid²) + shift, e.g. 1/π + shift for amp = wid = 1.
            return (Math.Pow(amp, 2) / Math.PI) * ((Math.Pow(wid, 2)) / (Math.Pow((x - cen), 2) + Math.Pow((wid), 4))) + shift;    //equation for lorentzian likelihood with shift

        }
    }
}
