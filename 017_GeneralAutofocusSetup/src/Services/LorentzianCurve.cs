/*
 * Four-parameter peak curve for the nonlinear fitter: amp²/π · wid²/((x − cen)² + wid⁴) + shift,
 * which peaks at x = cen with height amp²/(π·wid²) + shift.
 */
using System;
using Extreme.Mathematics.Curves;

namespace GeneralAutofocusSetup.Services
{
    public class LorentzianCurve : NonlinearCurve
    {
        public LorentzianCurve()
            : base(4)
        {
        }

        public override double ValueAt(double x)
        {
            return Lorentzian(x, Parameters[0], Parameters[1], Parameters[2], Parameters[3]);
        }

        public double Lorentzian(double x, double amp, double cen, double wid, double shift)
        {
            return (Math.Pow(amp, 2) / Math.PI) *
                   (Math.Pow(wid, 2) / (Math.Pow(x - cen, 2) + Math.Pow(wid, 4))) + shift;
        }
    }
}
