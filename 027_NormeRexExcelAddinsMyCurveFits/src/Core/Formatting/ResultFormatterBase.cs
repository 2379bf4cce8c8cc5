/*
 * Base for fit-result formatters: subclasses choose the target area in Format, and the helper
 * turns a fit into data vectors.
 */
using System.Collections.Generic;
using System.Linq;
using NormeRex.CurveFits;
using NormeRex.ExcelAddins.MyCurveFits.Core.Parameters;

namespace NormeRex.ExcelAddins.MyCurveFits.Core.Formatting
{
    internal abstract class ResultFormatterBase : IResultFormatter
    {
        public abstract object[,] Format(CurveFitBase fit);

        protected IReadOnlyList<ResultDataVector> ConvertFitResultToDataVectors(CurveFitBase fit, ResultFormatOptions options)
        {
            var builder = new ResultDataVectorsBuilder(options);
            // ToArray runs the lazy Build once, and a new builder per call keeps lists from
            // carrying over.
            return builder.Build(fit).ToArray();
        }
    }
}
