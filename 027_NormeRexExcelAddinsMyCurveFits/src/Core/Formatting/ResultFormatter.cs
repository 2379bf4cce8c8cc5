/*
 * Lays result vectors into a matrix the exact size of an ExcelSelectedArea. The matrix is
 * pre-filled with #N/A. Each vector is then written along the length axis, one vector per row
 * (horizontal) or per column (vertical). Cells that no data reaches keep #N/A, and data beyond the
 * area is cut off.
 */
using System;
using System.Collections.Generic;
using ExcelDna.Integration;

namespace NormeRex.ExcelAddins.MyCurveFits.Core.Formatting
{
    internal class ResultFormatter
    {
        private ExcelSelectedArea ExcelSelectedArea { get; }

        public ResultFormatter(ExcelSelectedArea selectedArea)
        {
            ExcelSelectedArea = selectedArea ?? throw new ArgumentNullException(nameof(selectedArea));
        }

        public object[,] FormatResult(IReadOnlyList<ResultDataVector> resultDataVectors)
        {
            object[,] resultMatrix = BuildEmptyResultMatrix();

            ApplyData(resultDataVectors, resultMatrix);

            return resultMatrix;
        }

        private object[,] BuildEmptyResultMatrix()
        {
            var resultMatrix = new object[ExcelSelectedArea.Rows, ExcelSelectedArea.Columns];

            for (var col = 0; col < ExcelSelectedArea.Columns; col++)
            {
                for (var row = 0; row < ExcelSelectedArea.Rows; row++)
                {
                    // For example, a 2x6 horizontal area with 4 values per vector leaves the last
                    // two columns as #N/A.
                    resultMatrix[row, col] = ExcelError.ExcelErrorNA;
                }
            }

            return resultMatrix;
        }

        private void ApplyData(IReadOnlyList<ResultDataVector> resultDataVectors, object[,] resultMatrix)
        {
            var dataLength = GetSelectionLength();
            var selectionWidth = GetSelectionWidth();

            var index = 0;

            foreach (var resultDataVector in resultDataVectors)
            {
                // A skipped vector does not advance index, so the next vector takes its slot. With
                // one row selected horizontally, the header (minimum width 2) is skipped and the
                // values land in row 0. index >= selectionWidth drops vectors once every slot is
                // used.
                if (resultDataVector.MinRequiredSelectionWidth > selectionWidth || index >= selectionWidth)
                {
                    continue;
                }

                for (var i = 0; i < dataLength; i++)
                {
                    // Stops at the shorter of the vector and the selection length.
                    if (resultDataVector.Data.Count == i)
                    {
                        break;
                    }

                    var data = resultDataVector.Data[i];

                    if (ExcelSelectedArea.Orientation == FormulaOrientation.Horizontal)
                    {
                        resultMatrix[index, i] = data;
                    }
                    else
                    {
                        resultMatrix[i, index] = data;
                    }
                }

                index++;
            }
        }

        /// <summary>
        /// Length is the axis each vector runs along, and width is how many vectors fit.
        /// </summary>
        private int GetSelectionLength()
        {
            if (ExcelSelectedArea.Orientation == FormulaOrientation.Horizontal)
            {
                return ExcelSelectedArea.Columns;
            }

            return ExcelSelectedArea.Rows;
        }

        private int GetSelectionWidth()
        {
            if (ExcelSelectedArea.Orientation == FormulaOrientation.Horizontal)
            {
                return ExcelSelectedArea.Rows;
            }

            return ExcelSelectedArea.Columns;
        }
    }
}
