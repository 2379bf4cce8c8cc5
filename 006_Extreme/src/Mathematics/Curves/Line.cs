using System;

namespace Extreme.Mathematics.Curves
{
    /// <summary>
    /// Represents a straight line, defined by a slope and an offset.
    /// </summary>
    [Serializable]
    public sealed class Line : Polynomial
    {
        /// <summary>
        /// Initializes a new instance of the Line class with the specified
        /// slope and offset.
        /// </summary>
        /// <param name="slope">The slope (first-order parameter) of the
        /// line.</param>
        /// <param name="valueAtZero">The value of the line at zero.</param>
        public Line(double slope, double valueAtZero)
            : base(new double[] { valueAtZero, slope })
        { }

        /// <summary>
        /// Initializes a new instance of the Line class with the specified slope
        /// which passes through the specified point.
        /// </summary>
        /// <param name="point">The point that the line passes through.</param>
        /// <param name="slope">The slope (first-order parameter) of the
        /// line.</param>
        public Line(Point point, double slope) :
            base(new double[] { point.Y - slope * point.X, slope })
        { }

        /// <summary>
        /// Initializes a new instance of the Line class with the specified slope
        /// which passes through the specified point.
        /// </summary>
        /// <param name="x0">The x coordinate of the point that the line passes
        /// through.</param>
        /// <param name="y0">The y coordinate of the point that the line passes
        /// through.</param>
        /// <param name="slope">The slope (first-order parameter) of the
        /// line.</param>
        public Line(double x0, double y0, double slope) :
            base(new double[] { y0 - slope * x0, slope })
        { }

        /// <summary>
        /// Initializes a new instance of the Line class which passes through the
        /// specified points.
        /// </summary>
        /// <param name="x1">The x coordinate of the first point.</param>
        /// <param name="y1">The y coordinate of the first point.</param>
        /// <param name="x2">The x coordinate of the second point.</param>
        /// <param name="y2">The y coordinate of the second point.</param>
        public Line(double x1, double y1, double x2, double y2) :
            base(2)
        {
            // Equal x values would make the slope divide by zero. This includes the case where
            // both points are identical.
            if (x1 == x2)
            {
                throw new ArgumentException(Resources.GetString("lineSamePoints"));
            }

            Parameters[1] = (y2 - y1) / (x2 - x1);
            // The offset is recovered from the first point. For example, (1,3) and (3,7) give
            // slope 2 and offset 3 - 2*1 = 1.
            Parameters[0] = y1 - Parameters[1] * x1;

            // Exact case, force reduction
            Reduce();
        }

        /// <summary>
        /// Initializes a new instance of the Line class which passes through the
        /// specified points.
        /// </summary>
        /// <param name="point1">The first point.</param>
        /// <param name="point2">The second point.</param>
        public Line(Point point1, Point point2) :
            base(2)
        {
            if (point1.X == point2.X)
            {
                throw new ArgumentException(Resources.GetString("lineSamePoints"));
            }

            Parameters[1] = (point2.Y - point1.Y) / (point2.X - point1.X);
            Parameters[0] = point1.Y - Parameters[1] * point1.X;

            // Exact case, force reduction
            Reduce();
        }

        /// <summary>
        /// Returns the value of the line at a specified x value.
        /// </summary>
        /// <param name="x">The x value at which to get the for the line.</param>
        /// <returns>The value of the line at the specified x value.</returns>
        public override double ValueAt(double x)
        {
            return Parameters[1] * x + Parameters[0];
        }

        /// <summary>
        /// Calculates the slope of the line at a specified x value.
        /// </summary>
        /// <param name="x">The x value at which to evaluate the slope for.</param>
        /// <returns>The slope of the line at the specified x value.</returns>
        public override double SlopeAt(double x)
        {
            return Parameters[1];
        }

        /// <summary>
        /// Calculates the integral of the line between two specified x values.
        /// </summary>
        /// <param name="lowerBound">The lower bound for the integral.</param>
        /// <param name="upperBound">The upper bound for the integral.</param>
        /// <returns>The value of the integral.</returns>
        public override double Integral(double lowerBound, double upperBound)
        {
            // The integral is the width times the value at the midpoint. For y = 2x + 1 on [0, 2],
            // this gives 2 * (1 + 0.5*2*2) = 6.
            return (upperBound - lowerBound) * (Parameters[0] +
                0.5 * Parameters[1] * (lowerBound + upperBound));
        }

        /// <summary>
        /// Returns the roots of the line.
        /// </summary>
        /// <returns>
        /// An array containing the roots of the line. If the slope of the
        /// line is zero, an empty array is returned.
        /// </returns>
        public override double[] FindRoots()
        {
            // A horizontal line has no single root, even when it coincides with the x-axis, so an
            // empty array is returned in both cases.
            if (Parameters[1] == 0)
            {
                return new double[] {  };
            }
            else
            {
                return new double[] { -Parameters[0] / Parameters[1] };
            }
        }

        /// <summary>
        /// Finds the least-squares fit of a line with x and y values.
        /// </summary>
        /// <param name="xValues">The observed x values.</param>
        /// <param name="yValues">The observed y values.</param>
        /// <returns>A <see cref="Line"/> instance that represents the
        /// least-squares fit for the provided x and y values.</returns>
        public static Line LeastSquaresFit(double[] xValues, double[] yValues)
        {
            if (xValues == null)
            {
                ThrowException.ArgumentNull("xValues");
            }

            if (yValues == null)
            {
                ThrowException.ArgumentNull("yValues");
            }

            // Empty arrays pass this check. They then make s0 zero, which leads to the
            // DivideByZeroException below.
            int length = xValues.GetLength(0);
            if (length != yValues.GetLength(0))
            {
                ThrowException.LengthMismatch("xValues", "yValues");
            }

            // These are the running sums of the normal equations: n, Σx, Σy, Σx² (sydxx) and Σxy
            // (sxydx).
            double s0 = 0;
            double sx = 0;
            double sy = 0;
            double sydxx = 0;
            double sxydx = 0;

            for (int i = 0; i < length; i++)
            {
                sx += xValues[i];
                sydxx += xValues[i] * xValues[i];
                sy += yValues[i];
                sxydx += xValues[i] * yValues[i];
            }

            // s0 is the determinant n·Σx² − (Σx)². It is zero when every x value is equal or there
            // are fewer than two points, because then no unique line exists.
            s0 = length * sydxx - sx * sx;
            if (s0 == 0)
            {
                throw new DivideByZeroException();
            }
            else
            {
                // The slope and offset are computed in closed form. For the points (0,1), (1,3)
                // and (2,5), s0 = 3*5 − 9 = 6, the slope is (3*13 − 3*9)/6 = 2, and the offset is
                // (9*5 − 3*13)/6 = 1.
                return new Line((length * sxydx - sx * sy) / s0,
                    (sy * sydxx - sx * sxydx) / s0);
            }
        }

        /// <summary>
        /// Gets or sets the slope of the line.
        /// </summary>
        /// <value>The slope (first-order parameter) of the line.</value>
        public double Slope
        {
            get
            {
                return Parameters[1];
            }
            set
            {
                Parameters[1] = value;
            }
        } 
        
        /// <summary>
        /// Determines whether a line passes between specified points.
        /// </summary>
        /// <param name="point1">The first point to check.</param>
        /// <param name="point2">The second point to check.</param>
        /// <returns>
        /// <c>true</c> if one point is above and the other below the line;
        /// otherwise, false.
        /// </returns>
        public bool PassesBetween(Point point1, Point point2)
        {
            Line line = this;
            // A point lying exactly on the line counts as not below it. Two points that are both
            // on the line therefore give false.
            return !((line.ValueAt(point1.X) < point1.Y) ==
                (line.ValueAt(point2.X) < point2.Y));
        }
    }
}
