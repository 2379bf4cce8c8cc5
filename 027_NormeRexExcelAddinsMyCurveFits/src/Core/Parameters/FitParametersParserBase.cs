/*
 * Turns raw worksheet arguments for x, y and optional weights into CurveFitData through one
 * chained Result pipeline. Each argument is read as a vector of at least two cells, and every cell
 * is wrapped with its source argument's name and index. The vectors are checked for equal length
 * and zipped row by row into RawPoints. Rows with an empty x or y cell are dropped, and the rest
 * are parsed as doubles, stopping at the first row that fails. A data set left with no points
 * becomes a NoFitDataPoints error.
 */
using System.Collections.Generic;
using System.Linq;
using NormeRex.CurveFits.Data;
using NormeRex.ExcelAddins.MyCurveFits.Core.Formatting;

namespace NormeRex.ExcelAddins.MyCurveFits.Core.Parameters
{
    internal abstract class FitParametersParserBase
    {
        protected Result<CurveFitData> ParseRawCurveFitDataParameters(
            FunctionArgument xArg,
            FunctionArgument yArg,
            FunctionArgument weightsArg = null)
        {
            // Both length checks run before zipping, so the row-wise zip never meets vectors of
            // different length; a weights vector is only checked when one was given.
            return Result.WhenAll(ParseXArg(xArg), ParseYArg(yArg), ParseWeightArg(weightsArg))
                .ThenDo(x => new RawSeries(x.Item1, x.Item2, x.Item3))
                .SuccessIf(IsCalibratorSeriesLengthEqual, () => KnownErrors.CalibratorsLengthMismatch)
                .SuccessIf(IsWeightsSeriesLengthEqual, () => KnownErrors.WeightsLengthMismatch)
                .ThenDo(ZipArguments)
                .ThenDo(FilterValidRawPoints)
                .ThenDo(ParseRawPoints)
                .ThenDo(GenerateCurveFitData)
                .SuccessIf(ValidateCurveFitData, () => KnownErrors.NoFitDataPoints);
        }

        private Result<IReadOnlyList<FunctionArgument>> ParseXArg(FunctionArgument xArg)
        {
            return CellParser.ParseArgumentAsVector(xArg)
                .SuccessIf(x => DataValidation.ValidateVectorMinimumSize(x, 2), () => KnownErrors.LackOfData(2))
                .ThenDo(x => WrapValues(x, xArg));
        }

        private Result<IReadOnlyList<FunctionArgument>> ParseYArg(FunctionArgument yArg)
        {
            return CellParser.ParseArgumentAsVector(yArg)
                .SuccessIf(x => DataValidation.ValidateVectorMinimumSize(x, 2), () => KnownErrors.LackOfData(2))
                .ThenDo(x => WrapValues(x, yArg));
        }

        private Result<IReadOnlyList<FunctionArgument>> ParseWeightArg(FunctionArgument weightsArg)
        {
            // A missing weights argument is a success holding null, which makes RawSeries and each
            // RawPoint unweighted rather than failing the whole parse.
            if (weightsArg == null)
            {
                return Result<IReadOnlyList<FunctionArgument>>.Success(null);
            }

            return CellParser.ParseArgumentAsVector(weightsArg)
                .SuccessIf(x => DataValidation.ValidateVectorMinimumSize(x, 2), () => KnownErrors.LackOfData(2))
                .ThenDo(x => WrapValues(x, weightsArg));
        }

        private IReadOnlyList<FunctionArgument> WrapValues(IReadOnlyList<object> values, FunctionArgument arg)
        {
            // Each cell keeps the Name and UIndex of the argument it came from, so later cell
            // parsing works on FunctionArguments rather than bare values.
            return values.Select(x => new FunctionArgument(arg.Name, arg.UIndex, x)).ToArray();
        }


        private bool IsCalibratorSeriesLengthEqual(RawSeries rawSeries)
        {
            return rawSeries.X.Count == rawSeries.Y.Count;
        }

        private bool IsWeightsSeriesLengthEqual(RawSeries rawSeries)
        {
            return !rawSeries.IsWeighted || rawSeries.X.Count == rawSeries.Weights.Count;
        }

        private static IEnumerable<RawPoint> ZipArguments(RawSeries rawSeries)
        {
            // Without weights, a sequence of nulls as long as X is zipped in its place, so the
            // three-way zip still yields one point per row, each with a null weight.
            var weights =
                rawSeries.Weights ?? Enumerable.Repeat<FunctionArgument>(null, rawSeries.X.Count);
            var rawValuePairs = rawSeries.X.Zip(rawSeries.Y, weights, (xRawValue, yRawValue, weightsValue) =>
                new RawPoint(xRawValue, yRawValue, weightsValue));
            return rawValuePairs;
        }

        private static IEnumerable<RawPoint> FilterValidRawPoints(IEnumerable<RawPoint> pairs)
        {
            return pairs.Where(IsRawValuePairValid);
        }

        private static bool IsRawValuePairValid(RawPoint pair)
        {
            // Only x and y are checked for emptiness; a row with both present but an empty weight
            // cell is kept and goes on to weight parsing.
            return IsRawValueValid(pair.X.Value) && IsRawValueValid(pair.Y.Value);
        }

        private static bool IsRawValueValid(object rawValue)
        {
            return !CellParser.IsEmptyCell(rawValue);
        }

        private Result<IReadOnlyList<CurveFitData.CurveFitDataPoint>> ParseRawPoints(
            IEnumerable<RawPoint> rawValuePairs)
        {
            var curveFitDataPoints = new List<CurveFitData.CurveFitDataPoint>();
            foreach (var pair in rawValuePairs)
            {
                var pointResult = ParseValuePair(pair);
                if (pointResult.IsFailure)
                {
                    // The first unparsable row ends the loop and its error becomes the result, so
                    // later rows are not parsed.
                    return ((Result<IReadOnlyList<CurveFitData.CurveFitDataPoint>>) (pointResult.Error));
                }

                curveFitDataPoints.Add(pointResult.Value);
            }

            return curveFitDataPoints;
        }

        private Result<CurveFitData.CurveFitDataPoint> ParseValuePair(RawPoint pair)
        {
            var xResult = CellParser.ParseAsDouble(pair.X);
            var yResult = CellParser.ParseAsDouble(pair.Y);

            // The weight cell is parsed only for weighted rows, since an unweighted RawPoint holds
            // no weight argument.
            if (!pair.IsWeighted)
            {
                return Result.WhenAll(xResult, yResult)
                    .ThenDo(point => new CurveFitData.CurveFitDataPoint(point.Item1, point.Item2));
            }

            var weightResult = CellParser.ParseAsDouble(pair.Weight);

            return Result.WhenAll(xResult, yResult, weightResult)
                .ThenDo(point => new CurveFitData.CurveFitDataPoint(point.Item1, point.Item2, point.Item3));
        }

        private CurveFitData GenerateCurveFitData(IEnumerable<CurveFitData.CurveFitDataPoint> points)
        {
            return new CurveFitData(points);
        }

        private bool ValidateCurveFitData(CurveFitData fitData)
        {
            // Rows can all be dropped as empty: for example x and y ranges of three cells each,
            // with every y blank, leave zero points and fail here.
            return fitData.Count > 0;
        }
    }
}
