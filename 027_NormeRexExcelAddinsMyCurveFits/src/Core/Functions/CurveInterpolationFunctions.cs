/*
 * Exposes the worksheet interpolation functions. Each public method pairs one curve family's
 * static CalculateX or CalculateY with a deferred coefficient parser, then hands both and the raw
 * calibrator cell to one shared pipeline. The pipeline checks the license first. It then parses
 * the coefficients and the calibrator, calls the calculator on the pair, and turns either the
 * double or the error into an Excel-ready object. Any exception thrown on the way is caught, and
 * its message is returned as the cell value. The instance holds no per-call state, so the parser,
 * license check and error builder serve every call.
 */
using System;
using NormeRex.ExcelAddins.MyCurveFits.Core.Formatting;
using NormeRex.ExcelAddins.MyCurveFits.Core.Parameters;
using NormeRex.ExcelAddins.MyCurveFits.Licensing;

namespace NormeRex.ExcelAddins.MyCurveFits.Core.Functions
{
    internal class CurveInterpolationFunctions
    {
        /// <summary>
        /// One parser instance serves every function in this class; it is created here rather than
        /// injected through the constructor.
        /// </summary>
        private readonly ParamsParser _paramsParser = new ParamsParser();

        private readonly ILicenseValidation _licenseManagement;

        private readonly IErrorBuilder _errorBuilder;

        /// <summary>
        /// Both dependencies are required and checked eagerly, so a missing one fails when the
        /// object is built rather than on the first worksheet call.
        /// </summary>
        public CurveInterpolationFunctions(ILicenseValidation licenseManagement, IErrorBuilder errorBuilder)
        {
            _licenseManagement = licenseManagement ?? throw new ArgumentNullException(nameof(licenseManagement));
            _errorBuilder = errorBuilder ?? throw new ArgumentNullException(nameof(errorBuilder));
        }

        /// <summary>
        /// Every public function follows this pattern. CalcX methods pass the Y calibrator argument
        /// to CalculateX, and CalcY methods pass the X argument to CalculateY. Coefficients are
        /// parsed inside a lambda, so parsing runs only after the license check and inside the
        /// exception guard.
        /// </summary>
        public object FourPLCalcX(FunctionArgument coefficientsArg, FunctionArgument calibratorYArg) =>
            CalcInterpolationFunction(
                FourPLInterpolation.CalculateX,
                () => _paramsParser.ParseInterpolation<FourPLInterpolationParameters>(coefficientsArg),
                calibratorYArg
            );

        public object FourPLCalcY(FunctionArgument coefficientsArg, FunctionArgument calibratorXArg) =>
            CalcInterpolationFunction(
                FourPLInterpolation.CalculateY,
                () => _paramsParser.ParseInterpolation<FourPLInterpolationParameters>(coefficientsArg),
                calibratorXArg
            );

        public object FivePLCalcX(FunctionArgument coefficientsArg, FunctionArgument calibratorYArg) =>
            CalcInterpolationFunction(
                FivePLInterpolation.CalculateX,
                () => _paramsParser.ParseInterpolation<FivePLInterpolationParameters>(coefficientsArg),
                calibratorYArg
            );

        public object FivePLCalcY(FunctionArgument coefficientsArg, FunctionArgument calibratorXArg) =>
            CalcInterpolationFunction(
                FivePLInterpolation.CalculateY,
                () => _paramsParser.ParseInterpolation<FivePLInterpolationParameters>(coefficientsArg),
                calibratorXArg
            );

        /// <summary>
        /// User-defined equations have only a Y direction here; their parser reads the equation
        /// argument alongside the coefficients, so both are handled in the same deferred step.
        /// </summary>
        public object UserDefinedCalcY(FunctionArgument coefficientsArg, FunctionArgument calibratorXArg, FunctionArgument equationArg) =>
            CalcInterpolationFunction(
                UserDefinedInterpolation.CalculateY,
                () => _paramsParser.ParseUserDefinedInterpolation(coefficientsArg, equationArg),
                calibratorXArg
            );

        public object ExponentialBasicCalcX(FunctionArgument coefficientsArg, FunctionArgument calibratorYArg) =>
            CalcInterpolationFunction(
                ExponentialBasicInterpolation.CalculateX,
                () => _paramsParser.ParseInterpolation<ExponentialBasicInterpolationParameters>(coefficientsArg),
                calibratorYArg
            );

        public object ExponentialBasicCalcY(FunctionArgument coefficientsArg, FunctionArgument calibratorXArg) =>
            CalcInterpolationFunction(
                ExponentialBasicInterpolation.CalculateY,
                () => _paramsParser.ParseInterpolation<ExponentialBasicInterpolationParameters>(coefficientsArg),
                calibratorXArg
            );

        public object ExponentialHalfLifeCalcX(FunctionArgument coefficientsArg, FunctionArgument calibratorYArg) =>
            CalcInterpolationFunction(
                ExponentialHalfLifeInterpolation.CalculateX,
                () => _paramsParser.ParseInterpolation<ExponentialHalfLifeInterpolationParameters>(coefficientsArg),
                calibratorYArg
            );

        public object ExponentialHalfLifeCalcY(FunctionArgument coefficientsArg, FunctionArgument calibratorXArg) =>
            CalcInterpolationFunction(
                ExponentialHalfLifeInterpolation.CalculateY,
                () => _paramsParser.ParseInterpolation<ExponentialHalfLifeInterpolationParameters>(coefficientsArg),
                calibratorXArg
            );

        public object ExponentialDecayCalcX(FunctionArgument coefficientsArg, FunctionArgument calibratorYArg) =>
            CalcInterpolationFunction(
                ExponentialDecayInterpolation.CalculateX,
                () => _paramsParser.ParseInterpolation<ExponentialDecayInterpolationParameters>(coefficientsArg),
                calibratorYArg
            );

        public object ExponentialDecayCalcY(FunctionArgument coefficientsArg, FunctionArgument calibratorXArg) =>
            CalcInterpolationFunction(
                ExponentialDecayInterpolation.CalculateY,
                () => _paramsParser.ParseInterpolation<ExponentialDecayInterpolationParameters>(coefficientsArg),
                calibratorXArg
            );

        public object GaussianCalcX(FunctionArgument coefficientsArg, FunctionArgument calibratorYArg) =>
            CalcInterpolationFunction(
                GaussianInterpolation.CalculateX,
                () => _paramsParser.ParseInterpolation<GaussianInterpolationParameters>(coefficientsArg),
                calibratorYArg
            );

        public object GaussianCalcY(FunctionArgument coefficientsArg, FunctionArgument calibratorXArg) =>
            CalcInterpolationFunction(
                GaussianInterpolation.CalculateY,
                () => _paramsParser.ParseInterpolation<GaussianInterpolationParameters>(coefficientsArg),
                calibratorXArg
            );

        public object PowerCurveCalcX(FunctionArgument coefficientsArg, FunctionArgument calibratorYArg) =>
            CalcInterpolationFunction(
                PowerCurveInterpolation.CalculateX,
                () => _paramsParser.ParseInterpolation<PowerCurveInterpolationParameters>(coefficientsArg),
                calibratorYArg
            );

        public object PowerCurveCalcY(FunctionArgument coefficientsArg, FunctionArgument calibratorXArg) =>
            CalcInterpolationFunction(
                PowerCurveInterpolation.CalculateY,
                () => _paramsParser.ParseInterpolation<PowerCurveInterpolationParameters>(coefficientsArg),
                calibratorXArg
            );

        public object MichaelisMentenCalcX(FunctionArgument coefficientsArg, FunctionArgument calibratorYArg) =>
            CalcInterpolationFunction(
                MichaelisMentenInterpolation.CalculateX,
                () => _paramsParser.ParseInterpolation<MichaelisMentenInterpolationParameters>(coefficientsArg),
                calibratorYArg
            );

        public object MichaelisMentenCalcY(FunctionArgument coefficientsArg, FunctionArgument calibratorXArg) =>
            CalcInterpolationFunction(
                MichaelisMentenInterpolation.CalculateY,
                () => _paramsParser.ParseInterpolation<MichaelisMentenInterpolationParameters>(coefficientsArg),
                calibratorXArg
            );

        /// <summary>
        /// Guard around the real pipeline: whatever it returns is passed straight through, and any
        /// exception thrown while licensing, parsing or calculating becomes the returned value
        /// instead of escaping to Excel.
        /// </summary>
        private object CalcInterpolationFunction<TFunctionParameters>(
            InterpolationCalculator<TFunctionParameters> calculator,
            Func<Result<TFunctionParameters>> functionParametersFactory,
            FunctionArgument calibratorArg
        ) where TFunctionParameters : InterpolationParametersBase
        {
            try
            {
                return CalcInterpolationFunctionUnsafe(calculator, functionParametersFactory, calibratorArg);
            }
            catch (Exception ex)
            {
                // The raw exception message is returned as a plain string, without going through
                // the error builder that handles failures inside the pipeline.
                return ex.Message;
            }
        }

        /// <summary>
        /// Signature shared by every curve's static CalculateX and CalculateY: a parameter set plus
        /// one calibrator value in, one double out. The in modifier makes the parameter type
        /// contravariant, so a method taking a more general parameter type would also fit.
        /// </summary>
        private delegate double InterpolationCalculator<in TFunctionParameters>(TFunctionParameters parameters, double calibrator)
            where TFunctionParameters : InterpolationParametersBase;

        /// <summary>
        /// Does the actual work and may throw; it is called only from the guard above.
        /// </summary>
        private object CalcInterpolationFunctionUnsafe<TFunctionParameters>(
            InterpolationCalculator<TFunctionParameters> calculator,
            Func<Result<TFunctionParameters>> functionParametersFactory,
            FunctionArgument calibratorArg
        ) where TFunctionParameters : InterpolationParametersBase
        {
            // Licensing is checked before anything is parsed, so an unlicensed call returns the
            // invalid-license error whatever its arguments hold.
            if (!_licenseManagement.GetIsLicenseValid())
            {
                return _errorBuilder.Build(KnownErrors.InvalidLicense);
            }

            // WhenAll pairs the parsed coefficients with the calibrator read as a double. ThenDo
            // hands that pair, as Item1 and Item2, to the calculator. Match sends a computed
            // double through ExcelDataAdapter.AdaptDouble and an error through the error builder.
            return
                Result
                .WhenAll(functionParametersFactory.Invoke(), CellParser.ParseAsDouble(calibratorArg))
                .ThenDo(x =>
                    calculator(x.Item1, x.Item2)
                )
                .Match(
                    ExcelDataAdapter.AdaptDouble,
                    x => _errorBuilder.Build(x)
                );
        }
    }
}
