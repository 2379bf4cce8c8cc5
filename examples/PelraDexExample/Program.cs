using System;
using PelraDex;

namespace PelraDexExample
{
    /// <summary>Fits a four-parameter logistic curve to a few points through CCalcCurveFit and prints its parameters.</summary>
    static class Program
    {
        static void Main()
        {
            // A dose-response series: concentrations and the signal read at each.
            double[] x = { 0.1, 0.3, 1, 3, 10, 30, 100, 300 };
            double[] y = { 0.052, 0.071, 0.155, 0.420, 0.983, 1.562, 1.849, 1.951 };

            I_CalcCurveFit fit = new CCalcCurveFit();
            fit.Calc4PLfit(0, x.Length, x, y, out double[] p);

            Console.WriteLine("4PL fit, unweighted:");
            Console.WriteLine($"  A (value at low x)  = {p[0]:F4}");
            Console.WriteLine($"  D (value at high x) = {p[1]:F4}");
            Console.WriteLine($"  C (center, EC50)    = {p[2]:F4}");
            Console.WriteLine($"  B (Hill slope)      = {p[3]:F4}");
        }
    }
}
