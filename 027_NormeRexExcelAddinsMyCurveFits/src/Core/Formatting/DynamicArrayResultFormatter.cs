/*
 * Formats a fit for a spilling formula. It builds data vectors from the caller's options and
 * derives the output area from the data itself, with one row or column per vector.
 */
using System;
using System.Collections.Generic;
using NormeRex.CurveFits;
using NormeRex.ExcelAddins.MyCurveFits.Core.Parameters;

namespace NormeRex.ExcelAddins.MyCurveFits.Core.Formatting
{
    internal class DynamicArrayResultFormatter : ResultFormatterBase
    {
        private readonly ResultFormatOptions _formatOptions;

        public DynamicArrayResultFormatter(ResultFormatOptions formatOptions)
        {
            _formatOptions = formatOptions ?? throw new ArgumentNullException(nameof(formatOptions));
        }

        public override object[,] Format(CurveFitBase fit)
        {
            var dataVectors = ConvertFitResultToDataVectors(fit, _formatOptions);
            return new ResultFormatter(GetDynamicArraySelectedArea(dataVectors)).FormatResult(dataVectors);
        }

        /// <summary>
        /// dataVectors must be non-empty, since its first vector sets the length. Horizontal gives
        /// rows equal to the vector count and columns equal to the data length, and any other
        /// orientation transposes that. For example, a header plus values of 4 items gives 2x4
        /// horizontally and 4x2 vertically.
        /// </summary>
        private ExcelSelectedArea GetDynamicArraySelectedArea(IReadOnlyList<ResultDataVector> dataVectors)
        {
            if (_formatOptions.Orientation != FormulaOrientation.Horizontal)
            {   
                return new ExcelSelectedArea(dataVectors[0].Data.Count, dataVectors.Count, FormulaOrientation.Vertical);
            }   
            
            return new ExcelSelectedArea(dataVectors.Count, dataVectors[0].Data.Count, FormulaOrientation.Horizontal);
        }
    }
}
