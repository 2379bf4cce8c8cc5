using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace NormeRex.CurveFits
{
    /// <summary>
    /// A finished fit: the fitted coefficients in the order of the model's curve constructor, and
    /// how well they describe the data.
    /// </summary>
    public class CurveFitBase
    {
        public CurveFitBase(IEnumerable<FitParameter> fitParameters, GoodnessMeasures goodnessMeasures)
        {
            FitParameters = fitParameters.ToList();
            GoodnessMeasures = goodnessMeasures;
        }

        public IReadOnlyList<FitParameter> FitParameters { get; }

        public GoodnessMeasures GoodnessMeasures { get; }
    }

    public class FitParameter
    {
        public FitParameter(string parameter, double value)
        {
            Parameter = parameter;
            Value = value;
        }

        public string Parameter { get; }

        public double Value { get; }
    }

    /// <summary>
    /// SME: standard error of the fit, sqrt(weighted SSE / (n - p)); RSquared: 1 - SSE/SST;
    /// SSE: weighted sum of squared residuals.
    /// </summary>
    public enum GoodnessMeasureType
    {
        SME,
        RSquared,
        SSE
    }

    public class GoodnessMeasure
    {
        public GoodnessMeasure(GoodnessMeasureType type, string shortName, double value)
        {
            Type = type;
            ShortName = shortName;
            Value = value;
        }

        public GoodnessMeasureType Type { get; }

        public string ShortName { get; }

        public double Value { get; }
    }

    public class GoodnessMeasures : IEnumerable<GoodnessMeasure>
    {
        private readonly List<GoodnessMeasure> _measures;

        public GoodnessMeasures(IEnumerable<GoodnessMeasure> measures)
        {
            _measures = measures.ToList();
        }

        /// <summary>
        /// Null when the fit did not compute that measure.
        /// </summary>
        public GoodnessMeasure ByMeasure(GoodnessMeasureType type) => _measures.FirstOrDefault(x => x.Type == type);

        public IEnumerator<GoodnessMeasure> GetEnumerator() => _measures.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
