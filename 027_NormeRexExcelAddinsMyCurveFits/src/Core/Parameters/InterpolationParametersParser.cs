/*
 * Turns an Excel coefficient argument into the parameter object for one of the built-in
 * interpolation curves, chosen by the generic type requested. Parse looks up the requested type in
 * a table of per-curve parsers and runs only the matching one. Each of those parsers reads the
 * argument as a vector of doubles, requires exactly the count its curve needs, and passes the
 * values to the parameter constructor in cell order. Errors come back as Result failures rather
 * than exceptions, whether they arise from cell parsing, a wrong count or an unregistered type.
 */
using System;
using System.Collections.Generic;

using NormeRex.ExcelAddins.MyCurveFits.Core.Formatting;

namespace NormeRex.ExcelAddins.MyCurveFits.Core.Parameters
{
    internal class InterpolationParametersParser
    {
        public Result<T> Parse<T>(FunctionArgument coefficients) where T : InterpolationParametersBase
        {
            // The table is rebuilt on every call. Each entry's cast to Result<T> succeeds only for
            // the entry whose key equals T. That is the only entry ever invoked, so the as-cast
            // does not produce null on the path that is taken.
            var parserMethodsMap = new Dictionary<Type, Func<FunctionArgument, Result<T>>>
            {
                {
                    typeof(FourPLInterpolationParameters),
                    x => ParseFourPl(x) as Result<T>
                },
                {
                    typeof(FivePLInterpolationParameters),
                    x => ParseFivePl(x) as Result<T>
                },
                {
                    typeof(ExponentialBasicInterpolationParameters),
                    x => ParseExponentialBasic(x) as Result<T>
                },
                {
                    typeof(ExponentialHalfLifeInterpolationParameters),
                    x => ParseExponentialHalfLife(x) as Result<T>
                },
                {
                    typeof(ExponentialDecayInterpolationParameters),
                    x => ParseExponentialDecay(x) as Result<T>
                },
                {
                    typeof(GaussianInterpolationParameters),
                    x => ParseGaussian(x) as Result<T>
                },
                {
                    typeof(PowerCurveInterpolationParameters),
                    x => ParsePowerCurve(x) as Result<T>
                },
                {
                    typeof(MichaelisMentenInterpolationParameters),
                    x => ParseMichaelisMenten(x) as Result<T>
                }
            };

            // Lookup is by exact type, so a class deriving from a registered type, or any
            // unregistered type, gets the UnexpectedError failure that names the type.
            return parserMethodsMap.TryGetValue(typeof(T), out var parser)
                ? parser(coefficients)
                : Result<T>.Failure(KnownErrors.UnexpectedError($"Interpolation parameters parser not implemented for {typeof(T)}"));
        }

        /// <summary>
        /// A minimum check and a maximum check with the same bound demand exactly four values.
        /// Three values fail with LackOfData(4) and five fail with ExcessData(4), and the values go
        /// to the constructor in cell order.
        /// </summary>
        private Result<FourPLInterpolationParameters> ParseFourPl(FunctionArgument coefficients) =>
            CellParser.ParseArgumentAsDoubleVector(coefficients)
                .SuccessIf(x => DataValidation.ValidateVectorMinimumSize(x, 4), () => KnownErrors.LackOfData(4))
                .SuccessIf(x => DataValidation.ValidateVectorMaximumSize(x, 4), () => KnownErrors.ExcessData(4))
                .ThenDo(x => new FourPLInterpolationParameters(x[0], x[1], x[2], x[3]));

        /// <summary>
        /// Same pattern with exactly five values, so the index reads below stay in range once both
        /// checks pass.
        /// </summary>
        private Result<FivePLInterpolationParameters> ParseFivePl(FunctionArgument coefficients) =>
            CellParser.ParseArgumentAsDoubleVector(coefficients)
                .SuccessIf(x => DataValidation.ValidateVectorMinimumSize(x, 5), () => KnownErrors.LackOfData(5))
                .SuccessIf(x => DataValidation.ValidateVectorMaximumSize(x, 5), () => KnownErrors.ExcessData(5))
                .ThenDo(x => new FivePLInterpolationParameters(x[0], x[1], x[2], x[3], x[4]));

        /// <summary>
        /// Exactly three values, read as a, b and rate constant.
        /// </summary>
        private Result<ExponentialBasicInterpolationParameters> ParseExponentialBasic(FunctionArgument coefficients) =>
            CellParser.ParseArgumentAsDoubleVector(coefficients)
                .SuccessIf(x => DataValidation.ValidateVectorMinimumSize(x, 3), () => KnownErrors.LackOfData(3))
                .SuccessIf(x => DataValidation.ValidateVectorMaximumSize(x, 3), () => KnownErrors.ExcessData(3))
                .ThenDo(x => new ExponentialBasicInterpolationParameters(x[0], x[1], x[2]));

        /// <summary>
        /// Exactly three values, with the half-life taken from the third cell.
        /// </summary>
        private Result<ExponentialHalfLifeInterpolationParameters> ParseExponentialHalfLife(FunctionArgument coefficients) =>
            CellParser.ParseArgumentAsDoubleVector(coefficients)
                .SuccessIf(x => DataValidation.ValidateVectorMinimumSize(x, 3), () => KnownErrors.LackOfData(3))
                .SuccessIf(x => DataValidation.ValidateVectorMaximumSize(x, 3), () => KnownErrors.ExcessData(3))
                .ThenDo(x => new ExponentialHalfLifeInterpolationParameters(x[0], x[1], x[2]));

        /// <summary>
        /// Exactly three values, read as y0, v0 and k.
        /// </summary>
        private Result<ExponentialDecayInterpolationParameters> ParseExponentialDecay(FunctionArgument coefficients) =>
            CellParser.ParseArgumentAsDoubleVector(coefficients)
                .SuccessIf(x => DataValidation.ValidateVectorMinimumSize(x, 3), () => KnownErrors.LackOfData(3))
                .SuccessIf(x => DataValidation.ValidateVectorMaximumSize(x, 3), () => KnownErrors.ExcessData(3))
                .ThenDo(x => new ExponentialDecayInterpolationParameters(x[0], x[1], x[2]));

        /// <summary>
        /// Exactly three values, read as height, centre and RMS width.
        /// </summary>
        private Result<GaussianInterpolationParameters> ParseGaussian(FunctionArgument coefficients) =>
            CellParser.ParseArgumentAsDoubleVector(coefficients)
                .SuccessIf(x => DataValidation.ValidateVectorMinimumSize(x, 3), () => KnownErrors.LackOfData(3))
                .SuccessIf(x => DataValidation.ValidateVectorMaximumSize(x, 3), () => KnownErrors.ExcessData(3))
                .ThenDo(x => new GaussianInterpolationParameters(x[0], x[1], x[2]));

        /// <summary>
        /// Exactly two values, amplitude then exponent; a single value gives LackOfData(2).
        /// </summary>
        private Result<PowerCurveInterpolationParameters> ParsePowerCurve(FunctionArgument coefficients) =>
            CellParser.ParseArgumentAsDoubleVector(coefficients)
                .SuccessIf(x => DataValidation.ValidateVectorMinimumSize(x, 2), () => KnownErrors.LackOfData(2))
                .SuccessIf(x => DataValidation.ValidateVectorMaximumSize(x, 2), () => KnownErrors.ExcessData(2))
                .ThenDo(x => new PowerCurveInterpolationParameters(x[0], x[1]));

        /// <summary>
        /// Exactly two values, Vmax then Km; three values give ExcessData(2).
        /// </summary>
        private Result<MichaelisMentenInterpolationParameters> ParseMichaelisMenten(FunctionArgument coefficients) =>
            CellParser.ParseArgumentAsDoubleVector(coefficients)
                .SuccessIf(x => DataValidation.ValidateVectorMinimumSize(x, 2), () => KnownErrors.LackOfData(2))
                .SuccessIf(x => DataValidation.ValidateVectorMaximumSize(x, 2), () => KnownErrors.ExcessData(2))
                .ThenDo(x => new MichaelisMentenInterpolationParameters(x[0], x[1]));
    }
}
