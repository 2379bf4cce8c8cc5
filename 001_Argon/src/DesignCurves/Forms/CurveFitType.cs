/*
 * Curve-fit models numbered 0 to 9: polynomials of order two to four, exponential, logarithmic,
 * power, three Fourier sizes, and random.
 */
using System;

namespace Argon.DesignCurves.Forms
{
    internal enum CurveFitType : int
    {
        Poly2 = 0,
        Poly3,
        Poly4,
        Expo,
        Log,
        Pow,
        Fourier2,
        Fourier3,
        Fourier4,
        Random
    }
}
