using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace NormeRex.CurveFits.Data
{
    /// <summary>
    /// The points a fit runs on; each point's weight multiplies its squared residual.
    /// </summary>
    public class CurveFitData : IReadOnlyList<CurveFitData.CurveFitDataPoint>
    {
        private readonly List<CurveFitDataPoint> _points;

        public CurveFitData(IEnumerable<CurveFitDataPoint> points)
        {
            _points = points.ToList();
        }

        public int Count => _points.Count;

        public CurveFitDataPoint this[int index] => _points[index];

        public IEnumerator<CurveFitDataPoint> GetEnumerator() => _points.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public class CurveFitDataPoint
        {
            public CurveFitDataPoint(double x, double y) : this(x, y, 1.0)
            {
            }

            public CurveFitDataPoint(double x, double y, double weight)
            {
                X = x;
                Y = y;
                Weight = weight;
            }

            public double X { get; }

            public double Y { get; }

            public double Weight { get; }
        }
    }
}
