/*
 * Stores three points of a one-dimensional search (a lower bound, an upper bound and an extremum),
 * each paired with a function value that is read and written through plain properties.
 */
namespace Extreme.Mathematics.Optimization
{
    internal class Bracket
    {
        /// <summary>
        /// The setters do no checks, so callers must keep the three x values in order and keep each
        /// f value matched to its x.
        /// </summary>
        double xExtremum;
        double fExtremum;

        double xLower;
        double fLower;

        double xUpper;
        double fUpper;

        public double LowerBound
        {
            get { return xLower; }
            set { xLower = value; }
        }

        public double ValueAtLowerBound
        {
            get { return fLower; }
            set { fLower = value; }
        }

        public double UpperBound
        {
            get { return xUpper; }
            set { xUpper = value; }
        }

        public double ValueAtUpperBound
        {
            get { return fUpper; }
            set { fUpper = value; }
        }

        public double Extremum
        {
            get { return xExtremum; }
            set { xExtremum = value; }
        }

        public double ValueAtExtremum
        {
            get { return fExtremum; }
            set { fExtremum = value; }
        }

    }
}
