using System;

namespace NormeRex.CurveFits.Fits.NonLinear
{
    public class NonLinearFitException : Exception
    {
        public NonLinearFitException(string message) : base(message)
        {
        }
    }
}
