/*
 * Implements the curve-fit worksheet functions, and every one of them runs through a single shared
 * pipeline. Each public method supplies three deferred pieces. The first parses the x, y and
 * optional weight, equation and estimate arguments. The second builds a fit model from the parsed
 * parameters. The third parses the orientation, coefficient-name and goodness-measure display
 * options. The pipeline checks the licence, parses, builds the model, fits, checks the fit's
 * success flag and formats the outcome, and any failing step turns into an error value. An
 * exception that escapes the pipeline is returned as its message text.
 */
using System;
using NormeRex.ExcelAddins.MyCurveFits.Core.Formatting;
using NormeRex.ExcelAddins.MyCurveFits.Core.Parameters;
using NormeRex.ExcelAddins.MyCurveFits.Licensing;
using NormeRex.CurveFits;
using NormeRex.CurveFits.Fits.Compiled;
using NormeRex.CurveFits.Fits.NonLinear;

namespace NormeRex.ExcelAddins.MyCurveFits.Core.Functions
{
    /// <summary>
    /// Holds only readonly collaborators that are set once, so one instance can serve every
    /// function call without state carried from one call to the next.
    /// </summary>
    internal class CurveFitFunctions
    {
        /// <summary>
        /// Consulted at the start of every evaluation, before any argument is parsed.
        /// </summary>
        private readonly ILicenseValidation _licenseManagement;
        /// <summary>
        /// Turns a known error from any pipeline step into the value handed back to the caller.
        /// </summary>
        private readonly IErrorBuilder _errorBuilder;
        /// <summary>
        /// Picks the formatter for a successful fit from the parsed format options.
        /// </summary>
        private readonly ICurveFitResultFormatterFactory _curveFitResultFormatterFactory;
        /// <summary>
        /// Created per instance rather than injected, so tests cannot replace parsing through the
        /// constructor.
        /// </summary>
        private readonly ParamsParser _paramsParser = new ParamsParser();
        private readonly ResultFormatOptionsParser _formatOptionsParser = new ResultFormatOptionsParser();

        /// <summary>
        /// The Excel manager is checked for null here but not stored. It only reaches the formatter
        /// factory built below.
        /// </summary>
        public CurveFitFunctions(IExcelManager excelManager, ILicenseValidation licenseManagement, IErrorBuilder errorBuilder)
        {
            // This check runs before the other two arguments are checked, so a null Excel manager
            // is reported first even when the other arguments are also null.
            if (excelManager == null)
                throw new ArgumentNullException(nameof(excelManager));
            _licenseManagement = licenseManagement ?? throw new ArgumentNullException(nameof(licenseManagement));
            _errorBuilder = errorBuilder ?? throw new ArgumentNullException(nameof(errorBuilder));

            // The formatter factory is built here from the Excel manager rather than passed in.
            _curveFitResultFormatterFactory = new CurveFitResultFormatterFactory(excelManager);
        }

        /// <summary>
        /// The parse and build steps are passed as lambdas, so they run later inside the guarded
        /// pipeline, after the licence check. An exception thrown while parsing is caught there
        /// instead of reaching the caller.
        /// </summary>
        public object FourPL(
            FunctionArgument xArg,
            FunctionArgument yArg,
            FunctionArgument orientation,
            FunctionArgument showCoeffNames,
            FunctionArgument showGoodnessMeasures)
        {
            return EvaluateCurveFitParameters(
                fittingParameters => new FourParameterLogistic(fittingParameters.CurveFitData),
                () => _paramsParser.ParseCommon(xArg, yArg),
                () => _formatOptionsParser.Parse(orientation, showCoeffNames, showGoodnessMeasures)
                );
        }

        /// <summary>
        /// Same two-argument parse as FourPL. Only the model constructed from the parsed data
        /// differs.
        /// </summary>
        public object FivePL(
            FunctionArgument xArg,
            FunctionArgument yArg,
            FunctionArgument orientation,
            FunctionArgument showCoeffNames,
            FunctionArgument showGoodnessMeasures)
        {
            return EvaluateCurveFitParameters(
                fittingParameters => new FiveParameterLogistic(fittingParameters.CurveFitData),
                () => _paramsParser.ParseCommon(xArg, yArg),
                () => _formatOptionsParser.Parse(orientation, showCoeffNames, showGoodnessMeasures)
                );
        }

        /// <summary>
        /// The model is built from the parsed Equation. The estimates and advanced variants build
        /// it from UserDefinedExpression instead, so when editing, keep each parser call paired
        /// with the property its lambda reads.
        /// </summary>
        public object UserDefined(
            FunctionArgument xArg,
            FunctionArgument yArg,
            FunctionArgument equationArg,
            FunctionArgument orientation,
            FunctionArgument showCoeffNames,
            FunctionArgument showGoodnessMeasures)
        {
            return EvaluateCurveFitParameters(
                fittingParameters => new UserDefinedCompiled(fittingParameters.CurveFitData, fittingParameters.Equation),
                () => _paramsParser.ParseUserDefined(xArg, yArg, equationArg),
                () => _formatOptionsParser.Parse(orientation, showCoeffNames, showGoodnessMeasures)
                );
        }

        /// <summary>
        /// Adds an estimates argument to the user-defined parse and reads UserDefinedExpression
        /// from the parsed result.
        /// </summary>
        public object UserDefinedEstimates(
            FunctionArgument xArg,
            FunctionArgument yArg,
            FunctionArgument equationArg,
            FunctionArgument estimatesArg,
            FunctionArgument orientation,
            FunctionArgument showCoeffNames,
            FunctionArgument showGoodnessMeasures)
        {
            return EvaluateCurveFitParameters(
                fittingParameters => new UserDefinedCompiled(fittingParameters.CurveFitData, fittingParameters.UserDefinedExpression),
                () => _paramsParser.ParseUserDefinedEstimates(xArg, yArg, equationArg, estimatesArg),
                () => _formatOptionsParser.Parse(orientation, showCoeffNames, showGoodnessMeasures)
                );
        }

        /// <summary>
        /// Takes the same arguments as UserDefinedEstimates but calls ParseUserDefinedAdvanced, so
        /// any difference in behaviour comes from that parser.
        /// </summary>
        public object UserDefinedAdvanced(
            FunctionArgument xArg,
            FunctionArgument yArg,
            FunctionArgument equationArg,
            FunctionArgument estimatesArg,
            FunctionArgument orientation,
            FunctionArgument showCoeffNames,
            FunctionArgument showGoodnessMeasures)
        {
            return EvaluateCurveFitParameters(
                fittingParameters => new UserDefinedCompiled(fittingParameters.CurveFitData, fittingParameters.UserDefinedExpression),
                () => _paramsParser.ParseUserDefinedAdvanced(xArg, yArg, equationArg, estimatesArg),
                () => _formatOptionsParser.Parse(orientation, showCoeffNames, showGoodnessMeasures)
                );
        }

        /// <summary>
        /// The remaining unweighted functions follow the FourPL pattern. Each passes the
        /// CurveFitData from ParseCommon(x, y) to a different model.
        /// </summary>
        public object ExponentialBasic(
            FunctionArgument xArg,
            FunctionArgument yArg,
            FunctionArgument orientation,
            FunctionArgument showCoeffNames,
            FunctionArgument showGoodnessMeasures)
        {
            return EvaluateCurveFitParameters(
                fittingParameters => new ExponentialBasic(fittingParameters.CurveFitData),
                () => _paramsParser.ParseCommon(xArg, yArg),
                () => _formatOptionsParser.Parse(orientation, showCoeffNames, showGoodnessMeasures)
                );
        }

        public object ExponentialHalfLife(
            FunctionArgument xArg,
            FunctionArgument yArg,
            FunctionArgument orientation,
            FunctionArgument showCoeffNames,
            FunctionArgument showGoodnessMeasures)
        {
            return EvaluateCurveFitParameters(
                fittingParameters => new ExponentialHalfLife(fittingParameters.CurveFitData),
                () => _paramsParser.ParseCommon(xArg, yArg),
                () => _formatOptionsParser.Parse(orientation, showCoeffNames, showGoodnessMeasures)
                );
        }

        public object ExponentialDecay(
            FunctionArgument xArg,
            FunctionArgument yArg,
            FunctionArgument orientation,
            FunctionArgument showCoeffNames,
            FunctionArgument showGoodnessMeasures)
        {
            return EvaluateCurveFitParameters(
                fittingParameters => new ExponentialDecay(fittingParameters.CurveFitData),
                () => _paramsParser.ParseCommon(xArg, yArg),
                () => _formatOptionsParser.Parse(orientation, showCoeffNames, showGoodnessMeasures)
                );
        }

        /// <summary>
        /// Parses with ParseCommon(x, y) like the other unweighted fits and hands the result to its
        /// own model.
        /// </summary>
        public object Gaussian(
            FunctionArgument xArg,
            FunctionArgument yArg,
            FunctionArgument orientation,
            FunctionArgument showCoeffNames,
            FunctionArgument showGoodnessMeasures)
        {
            return EvaluateCurveFitParameters(
                fittingParameters => new Gaussian(fittingParameters.CurveFitData),
                () => _paramsParser.ParseCommon(xArg, yArg),
                () => _formatOptionsParser.Parse(orientation, showCoeffNames, showGoodnessMeasures)
                );
        }

        public object PowerCurve(
            FunctionArgument xArg,
            FunctionArgument yArg,
            FunctionArgument orientation,
            FunctionArgument showCoeffNames,
            FunctionArgument showGoodnessMeasures)
        {
            return EvaluateCurveFitParameters(
                fittingParameters => new PowerCurve(fittingParameters.CurveFitData),
                () => _paramsParser.ParseCommon(xArg, yArg),
                () => _formatOptionsParser.Parse(orientation, showCoeffNames, showGoodnessMeasures)
                );
        }

        public object MichaelisMenten(
            FunctionArgument xArg,
            FunctionArgument yArg,
            FunctionArgument orientation,
            FunctionArgument showCoeffNames,
            FunctionArgument showGoodnessMeasures)
        {
            return EvaluateCurveFitParameters(
                fittingParameters => new MichaelisMenten(fittingParameters.CurveFitData),
                () => _paramsParser.ParseCommon(xArg, yArg),
                () => _formatOptionsParser.Parse(orientation, showCoeffNames, showGoodnessMeasures)
                );
        }

        /// <summary>
        /// The weighted variants reuse the unweighted model constructors unchanged. The weights
        /// only reach the fit through the CurveFitData that ParseCommon builds when given the third
        /// argument.
        /// </summary>
        public object FourPLWeighted(
            FunctionArgument xArg,
            FunctionArgument yArg,
            FunctionArgument weightArg,
            FunctionArgument orientation,
            FunctionArgument showCoeffNames,
            FunctionArgument showGoodnessMeasures)
        {
            return EvaluateCurveFitParameters(
                fittingParameters => new FourParameterLogistic(fittingParameters.CurveFitData),
                () => _paramsParser.ParseCommon(xArg, yArg, weightArg),
                () => _formatOptionsParser.Parse(orientation, showCoeffNames, showGoodnessMeasures)
                );
        }

        /// <summary>
        /// Weighted counterpart of FivePL. The weight argument goes third to ParseCommon.
        /// </summary>
        public object FivePLWeighted(
            FunctionArgument xArg,
            FunctionArgument yArg,
            FunctionArgument weightArg,
            FunctionArgument orientation,
            FunctionArgument showCoeffNames,
            FunctionArgument showGoodnessMeasures)
        {
            return EvaluateCurveFitParameters(
                fittingParameters => new FiveParameterLogistic(fittingParameters.CurveFitData),
                () => _paramsParser.ParseCommon(xArg, yArg, weightArg),
                () => _formatOptionsParser.Parse(orientation, showCoeffNames, showGoodnessMeasures)
                );
        }

        /// <summary>
        /// Here weightArg is the third worksheet parameter but is passed last to ParseUserDefined,
        /// after the equation. Keep that mapping if the parameter order changes.
        /// </summary>
        public object UserDefinedWeighted(
            FunctionArgument xArg,
            FunctionArgument yArg,
            FunctionArgument weightArg,
            FunctionArgument equationArg,
            FunctionArgument orientation,
            FunctionArgument showCoeffNames,
            FunctionArgument showGoodnessMeasures)
        {
            return EvaluateCurveFitParameters(
                fittingParameters => new UserDefinedCompiled(fittingParameters.CurveFitData, fittingParameters.Equation),
                () => _paramsParser.ParseUserDefined(xArg, yArg, equationArg, weightArg),
                () => _formatOptionsParser.Parse(orientation, showCoeffNames, showGoodnessMeasures)
                );
        }

        /// <summary>
        /// The weight goes last again, after the equation and estimates, matching the parser's
        /// argument order rather than this method's signature.
        /// </summary>
        public object UserDefinedEstimatesWeighted(
            FunctionArgument xArg,
            FunctionArgument yArg,
            FunctionArgument weightArg,
            FunctionArgument equationArg,
            FunctionArgument estimatesArg,
            FunctionArgument orientation,
            FunctionArgument showCoeffNames,
            FunctionArgument showGoodnessMeasures)
        {
            return EvaluateCurveFitParameters(
                fittingParameters => new UserDefinedCompiled(fittingParameters.CurveFitData, fittingParameters.UserDefinedExpression),
                () => _paramsParser.ParseUserDefinedEstimates(xArg, yArg, equationArg, estimatesArg, weightArg),
                () => _formatOptionsParser.Parse(orientation, showCoeffNames, showGoodnessMeasures)
                );
        }

        /// <summary>
        /// Same argument remapping as UserDefinedEstimatesWeighted, routed to the advanced parser.
        /// </summary>
        public object UserDefinedAdvancedWeighted(
            FunctionArgument xArg,
            FunctionArgument yArg,
            FunctionArgument weightArg,
            FunctionArgument equationArg,
            FunctionArgument estimatesArg,
            FunctionArgument orientation,
            FunctionArgument showCoeffNames,
            FunctionArgument showGoodnessMeasures)
        {
            return EvaluateCurveFitParameters(
                fittingParameters => new UserDefinedCompiled(fittingParameters.CurveFitData, fittingParameters.UserDefinedExpression),
                () => _paramsParser.ParseUserDefinedAdvanced(xArg, yArg, equationArg, estimatesArg, weightArg),
                () => _formatOptionsParser.Parse(orientation, showCoeffNames, showGoodnessMeasures)
                );
        }

        /// <summary>
        /// The remaining weighted fits each call ParseCommon(x, y, weight) and construct the same
        /// model as their unweighted twin.
        /// </summary>
        public object ExponentialBasicWeighted(
            FunctionArgument xArg,
            FunctionArgument yArg,
            FunctionArgument weightArg,
            FunctionArgument orientation,
            FunctionArgument showCoeffNames,
            FunctionArgument showGoodnessMeasures)
        {
            return EvaluateCurveFitParameters(
                fittingParameters => new ExponentialBasic(fittingParameters.CurveFitData),
                () => _paramsParser.ParseCommon(xArg, yArg, weightArg),
                () => _formatOptionsParser.Parse(orientation, showCoeffNames, showGoodnessMeasures)
                );
        }

        public object ExponentialHalfLifeWeighted(
            FunctionArgument xArg,
            FunctionArgument yArg,
            FunctionArgument weightArg,
            FunctionArgument orientation,
            FunctionArgument showCoeffNames,
            FunctionArgument showGoodnessMeasures)
        {
            return EvaluateCurveFitParameters(
                fittingParameters => new ExponentialHalfLife(fittingParameters.CurveFitData),
                () => _paramsParser.ParseCommon(xArg, yArg, weightArg),
                () => _formatOptionsParser.Parse(orientation, showCoeffNames, showGoodnessMeasures)
                );
        }

        public object ExponentialDecayWeighted(
            FunctionArgument xArg,
            FunctionArgument yArg,
            FunctionArgument weightArg,
            FunctionArgument orientation,
            FunctionArgument showCoeffNames,
            FunctionArgument showGoodnessMeasures)
        {
            return EvaluateCurveFitParameters(
                fittingParameters => new ExponentialDecay(fittingParameters.CurveFitData),
                () => _paramsParser.ParseCommon(xArg, yArg, weightArg),
                () => _formatOptionsParser.Parse(orientation, showCoeffNames, showGoodnessMeasures)
                );
        }

        /// <summary>
        /// Weighted counterpart of Gaussian. The parse includes the weight argument.
        /// </summary>
        public object GaussianWeighted(
            FunctionArgument xArg,
            FunctionArgument yArg,
            FunctionArgument weightArg,
            FunctionArgument orientation,
            FunctionArgument showCoeffNames,
            FunctionArgument showGoodnessMeasures)
        {
            return EvaluateCurveFitParameters(
                fittingParameters => new Gaussian(fittingParameters.CurveFitData),
                () => _paramsParser.ParseCommon(xArg, yArg, weightArg),
                () => _formatOptionsParser.Parse(orientation, showCoeffNames, showGoodnessMeasures)
                );
        }

        public object PowerCurveWeighted(
            FunctionArgument xArg,
            FunctionArgument yArg,
            FunctionArgument weightArg,
            FunctionArgument orientation,
            FunctionArgument showCoeffNames,
            FunctionArgument showGoodnessMeasures)
        {
            return EvaluateCurveFitParameters(
                fittingParameters => new PowerCurve(fittingParameters.CurveFitData),
                () => _paramsParser.ParseCommon(xArg, yArg, weightArg),
                () => _formatOptionsParser.Parse(orientation, showCoeffNames, showGoodnessMeasures)
                );
        }

        public object MichaelisMentenWeighted(
            FunctionArgument xArg,
            FunctionArgument yArg,
            FunctionArgument weightArg,
            FunctionArgument orientation,
            FunctionArgument showCoeffNames,
            FunctionArgument showGoodnessMeasures)
        {
            return EvaluateCurveFitParameters(
                fittingParameters => new MichaelisMenten(fittingParameters.CurveFitData),
                () => _paramsParser.ParseCommon(xArg, yArg, weightArg),
                () => _formatOptionsParser.Parse(orientation, showCoeffNames, showGoodnessMeasures)
                );
        }

        /// <summary>
        /// The type parameter is contravariant, so a factory written for a base parameter type can
        /// also be used for a more derived one.
        /// </summary>
        private delegate NonLinearFitBase CurveFitFactory<in T>(T data);

        /// <summary>
        /// Outer guard of the pipeline. Any exception that the Result chain did not already convert
        /// becomes plain text returned as the cell value, bypassing the error builder.
        /// </summary>
        private object EvaluateCurveFitParameters<TFittingParameters>(
            CurveFitFactory<TFittingParameters> factory,
            Func<Result<TFittingParameters>> functionParametersFactory,
            Func<Result<ResultFormatOptions>> formatParametersFactory)
            where TFittingParameters : FittingParametersBase
        {
            try
            {
                return EvaluateCurveFitParametersUnsafe(factory, functionParametersFactory, formatParametersFactory);
            }
            catch (Exception unexpectedError)
            {
                // Only the message is returned, so the exception type and stack trace are dropped
                // here.
                return unexpectedError.Message;
            }
        }

        /// <summary>
        /// The name marks that exceptions may escape from here. Callers are expected to go through
        /// EvaluateCurveFitParameters, which catches them.
        /// </summary>
        private object EvaluateCurveFitParametersUnsafe<TFittingParameters>(
            CurveFitFactory<TFittingParameters> factory,
            Func<Result<TFittingParameters>> functionParametersFactory,
            Func<Result<ResultFormatOptions>> formatParametersFactory)
            where TFittingParameters : FittingParametersBase
        {
            // Returning early here means no argument parsing, model building or fitting happens
            // without a valid licence.
            if (!_licenseManagement.GetIsLicenseValid())
                return _errorBuilder.Build(KnownErrors.InvalidLicense);
            // The parse factory is invoked first. If it fails, neither ThenTry step runs. A
            // constructor exception becomes UnexpectedError, an exception from Fit becomes
            // FitFailed, and a fit result whose Success is false becomes FitFailed carrying its
            // ErrorMessage. Because C# evaluates arguments left to right, the format options are
            // parsed only after this whole chain has finished. Example: if the parse succeeds and
            // Fit returns Success false with message M, the first result becomes FitFailed(M), and
            // Match below sends it to the error builder.
            return Result.WhenAll(
                                functionParametersFactory.Invoke()
                                                        .ThenTry(x => factory(x), e => KnownErrors.UnexpectedError(e.Message))
                                                        .ThenTry(x => x.Fit(), e => KnownErrors.FitFailed(e.Message))
                                                        .SuccessIf(x => x.Success, x => KnownErrors.FitFailed(x.ErrorMessage)),
                                formatParametersFactory.Invoke())
                         .ThenDo(x => _curveFitResultFormatterFactory.Build(x.Item2).Format(x.Item1.Fit))
                         .Match(x => x, e => _errorBuilder.Build(e));
        }
    }
}
