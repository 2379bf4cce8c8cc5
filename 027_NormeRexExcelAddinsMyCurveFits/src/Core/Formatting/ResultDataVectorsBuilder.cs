/*
 * Turns a fit into up to two parallel vectors: values of fit parameters and then goodness
 * measures, plus, when enabled, their names in a header vector. Each append adds a name and a
 * value together, so a header entry and its value share an index. Build is lazy: the appends run
 * when enumeration starts, and the lists are instance state, so one builder serves one Build.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NormeRex.CurveFits;
using NormeRex.CurveFits.Data;
using NormeRex.ExcelAddins.MyCurveFits.Core.Parameters;

namespace NormeRex.ExcelAddins.MyCurveFits.Core.Formatting
{
    internal class ResultDataVectorsBuilder
    {
        private readonly ResultFormatOptions _options;
        private readonly List<string> _headerVector;
        private readonly List<object> _dataVector;
        
        public ResultDataVectorsBuilder(ResultFormatOptions options)
        {
            _options = options ?? throw new ArgumentNullException(nameof(options));
            
            if (_options.ShowCoeffNames)
            {
                // The header list stays null when names are off, so the ?. calls below skip names.
                _headerVector = new List<string>();
            }

            _dataVector = new List<object>();
        }

        public IEnumerable<ResultDataVector> Build(CurveFitBase fit)
        {
            AppendFitParameters(fit);

            if (_options.ShowGoodnessMeasures)
            {
                AppendGoodnessMeasures(fit);
            }

            if (_options.ShowCoeffNames)
            {
                // A width of 2 drops names when the selection is only one row (horizontal) or one
                // column (vertical) wide, leaving that slot for values.
                yield return new ResultDataVector(_headerVector, minRequiredSelectionWidth: 2);
            }

            yield return new ResultDataVector(_dataVector, minRequiredSelectionWidth: 1);
        }

        private void AppendFitParameters(CurveFitBase fit)
        {
            foreach(var fitParameter in fit.FitParameters)
            {
                _headerVector?.Add(fitParameter.Parameter);
                _dataVector.Add(ExcelDataAdapter.AdaptDouble(fitParameter.Value));
            }
        }

        private void AppendGoodnessMeasures(CurveFitBase fit)
        {
            // SME goes first if present, followed by the other measures in their enumeration
            // order.
            var sme = fit.GoodnessMeasures.ByMeasure(GoodnessMeasureType.SME);

            if (sme != null)
            {
                _headerVector?.Add(sme.ShortName);
                _dataVector.Add(ExcelDataAdapter.AdaptDouble(sme.Value));
            }

            var additionalGoodnessMeasures = fit.GoodnessMeasures.Where(x => x.Type != GoodnessMeasureType.SME);

            foreach (var goodnessMeasure in additionalGoodnessMeasures)
            {
                _headerVector?.Add(goodnessMeasure.ShortName);
                _dataVector.Add(ExcelDataAdapter.AdaptDouble(goodnessMeasure.Value));
            }
        }
    }
}
