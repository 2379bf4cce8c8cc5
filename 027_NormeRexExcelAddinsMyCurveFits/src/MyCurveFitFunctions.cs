/*
 * Exposes a flat set of static, attribute-tagged entry points that take loosely typed object
 * arguments and hand them to one of three service objects resolved once from a shared dependency
 * container. Each method wraps its raw inputs in FunctionArgument instances, each carrying a
 * lowercase name, a 1-based position as a string and the untouched value, then returns whatever
 * the service returns without inspecting it. Fitting methods go to the curve-fit service,
 * CalcX/CalcY methods go to the interpolation service, and version, capability and
 * coefficient-listing queries go to the informational service. Three private builders create the
 * trailing orientation and display-flag arguments so that their names and option lists are written
 * in one place.
 */
using NormeRex.ExcelAddins.MyCurveFits.Core;
using NormeRex.ExcelAddins.MyCurveFits.Core.Functions;
using NormeRex.ExcelAddins.MyCurveFits.Descriptions;

namespace NormeRex.ExcelAddins.MyCurveFits
{
    /// <summary>
    /// Holds no per-instance state: all members are static and share the three service references
    /// set up by the static constructor, so the class is used without constructing it.
    /// </summary>
    public class MyCurveFitFunctions
    {
        /// <summary>
        /// Set once in the static constructor and never reassigned; the readonly modifier lets only
        /// that constructor or an initializer assign it, so no method can swap the service later.
        /// </summary>
        private static readonly CurveFitFunctions CurveFitFunctions;
        /// <summary>
        /// Target of every CalcX/CalcY wrapper below, which take a coefficient set plus one value
        /// rather than raw data series.
        /// </summary>
        private static readonly CurveInterpolationFunctions CurveInterpolationFunctions;
        /// <summary>
        /// Shared by the version and dynamic-array queries and by UserDefinedCoeffs, which is the
        /// only informational call that takes an argument.
        /// </summary>
        private static readonly InformationalFunctions InformationalFunctions;

        /// <summary>
        /// The runtime runs a static constructor once, before the first access to any static
        /// member, so every public method sees the three fields already populated. If a Resolve
        /// call throws, the type fails to initialize and each later call into this class raises
        /// TypeInitializationException instead of retrying.
        /// </summary>
        static MyCurveFitFunctions()
        {
            // All three lookups go through the same DependencyContainer.Instance, so whatever
            // registrations that container holds when this class is first touched decide which
            // implementations are used for the rest of the process.
            CurveFitFunctions = DependencyContainer.Instance.Resolve<CurveFitFunctions>();
            CurveInterpolationFunctions = DependencyContainer.Instance.Resolve<CurveInterpolationFunctions>();
            InformationalFunctions = DependencyContainer.Instance.Resolve<InformationalFunctions>();
        }

        #region Informational Functions
        /// <summary>
        /// Takes no arguments, so no FunctionArgument wrapping is needed; the attribute key matches
        /// the method name.
        /// </summary>
        [ExcelFunctionRuntime("Version")]
        public static object Version()
        {
            // The result is declared as object and forwarded as is, so the service may return any
            // value type without this wrapper changing.
            return InformationalFunctions.GetVersion();
        }

        /// <summary>
        /// Parameterless query forwarded straight to the informational service, mirroring Version.
        /// </summary>
        [ExcelFunctionRuntime("SupportsDynamicArrays")]
        public static object SupportsDynamicArrays()
        {
            // Whatever the service decides about dynamic array support is returned unchanged; this
            // class does not branch on it.
            return InformationalFunctions.SupportsDynamicArrays();
        }
        #endregion


        #region Curve Fits
        /// <summary>
        /// Basic five-argument fit wrapper: data series, then orientation, then the two display
        /// flags. The string passed to each ExcelArgumentRuntime attribute repeats the function key
        /// and adds the capitalized parameter label, so renaming a parameter here also means
        /// updating that label.
        /// </summary>
        [ExcelFunctionRuntime("FourPL")]
        public static object FourPL(
            [ExcelArgumentRuntime("FourPL", "X")] object x,
            [ExcelArgumentRuntime("FourPL", "Y")] object y,
            [ExcelArgumentRuntime("FourPL", "Orientation")] object orientation,
            [ExcelArgumentRuntime("FourPL", "ShowCoeffNames")] object showCoeffNames,
            [ExcelArgumentRuntime("FourPL", "ShowGoodnessMeasures")] object showGoodnessMeasures
        )
        {
            // Position strings follow parameter order: x is "1", y is "2", and the builders
            // receive 3, 4 and 5 for the trailing options. If a parameter is inserted, every later
            // position must shift by one to stay aligned with the signature.
            return CurveFitFunctions.FourPL(
                new FunctionArgument("x", "1", x),
                new FunctionArgument("y", "2", y),
                BuildOrientationArg(3, orientation),
                BuildShowCoeffsArg(4, showCoeffNames),
                BuildShowGoodnessMeasuresArg(5, showGoodnessMeasures)
            );
        }

        /// <summary>
        /// Same argument layout as FourPL; only the backing call differs.
        /// </summary>
        [ExcelFunctionRuntime("FivePL")]
        public static object FivePL(
            [ExcelArgumentRuntime("FivePL", "X")] object x,
            [ExcelArgumentRuntime("FivePL", "Y")] object y,
            [ExcelArgumentRuntime("FivePL", "Orientation")] object orientation,
            [ExcelArgumentRuntime("FivePL", "ShowCoeffNames")] object showCoeffNames,
            [ExcelArgumentRuntime("FivePL", "ShowGoodnessMeasures")] object showGoodnessMeasures
        )
        {
            // Positions 1 to 5 match FourPL exactly, because both take no extra inputs between y
            // and the orientation flag.
            return CurveFitFunctions.FivePL(
                new FunctionArgument("x", "1", x),
                new FunctionArgument("y", "2", y),
                BuildOrientationArg(3, orientation),
                BuildShowCoeffsArg(4, showCoeffNames),
                BuildShowGoodnessMeasuresArg(5, showGoodnessMeasures)
            );
        }

        /// <summary>
        /// Adds an equation argument after y, which pushes orientation and both display flags one
        /// slot later than in the fixed-equation fits.
        /// </summary>
        [ExcelFunctionRuntime("UserDefined")]
        public static object UserDefined(
            [ExcelArgumentRuntime("UserDefined", "X")] object x,
            [ExcelArgumentRuntime("UserDefined", "Y")] object y,
            [ExcelArgumentRuntime("UserDefined", "Equation")] object equation,
            [ExcelArgumentRuntime("UserDefined", "Orientation")] object orientation,
            [ExcelArgumentRuntime("UserDefined", "ShowCoeffNames")] object showCoeffNames,
            [ExcelArgumentRuntime("UserDefined", "ShowGoodnessMeasures")] object showGoodnessMeasures
        )
        {
            // Worked positions: x "1", y "2", equation "3", so BuildOrientationArg gets 4,
            // BuildShowCoeffsArg 5 and BuildShowGoodnessMeasuresArg 6, versus 3, 4 and 5 in
            // FourPL.
            return CurveFitFunctions.UserDefined(
                new FunctionArgument("x", "1", x),
                new FunctionArgument("y", "2", y),
                new FunctionArgument("equation", "3", equation),
                BuildOrientationArg(4, orientation),
                BuildShowCoeffsArg(5, showCoeffNames),
                BuildShowGoodnessMeasuresArg(6, showGoodnessMeasures)
            );
        }

        /// <summary>
        /// Takes both an equation and an estimates argument before the options, giving seven
        /// parameters in total.
        /// </summary>
        [ExcelFunctionRuntime("UserDefinedEstimates")]
        public static object UserDefinedEstimates(
            [ExcelArgumentRuntime("UserDefinedEstimates", "X")] object x,
            [ExcelArgumentRuntime("UserDefinedEstimates", "Y")] object y,
            [ExcelArgumentRuntime("UserDefinedEstimates", "Equation")] object equation,
            [ExcelArgumentRuntime("UserDefinedEstimates", "Estimates")] object estimates,
            [ExcelArgumentRuntime("UserDefinedEstimates", "Orientation")] object orientation,
            [ExcelArgumentRuntime("UserDefinedEstimates", "ShowCoeffNames")] object showCoeffNames,
            [ExcelArgumentRuntime("UserDefinedEstimates", "ShowGoodnessMeasures")] object showGoodnessMeasures
        )
        {
            // With equation at "3" and estimates at "4", orientation lands at 5 and the two
            // display flags at 6 and 7.
            return CurveFitFunctions.UserDefinedEstimates(
                new FunctionArgument("x", "1", x),
                new FunctionArgument("y", "2", y),
                new FunctionArgument("equation", "3", equation),
                new FunctionArgument("estimates", "4", estimates),
                BuildOrientationArg(5, orientation),
                BuildShowCoeffsArg(6, showCoeffNames),
                BuildShowGoodnessMeasuresArg(7, showGoodnessMeasures)
            );
        }

        /// <summary>
        /// Same seven-parameter shape as UserDefinedEstimates, differing only in which service
        /// method receives the arguments.
        /// </summary>
        [ExcelFunctionRuntime("UserDefinedAdvanced")]
        public static object UserDefinedAdvanced(
            [ExcelArgumentRuntime("UserDefinedAdvanced", "X")] object x,
            [ExcelArgumentRuntime("UserDefinedAdvanced", "Y")] object y,
            [ExcelArgumentRuntime("UserDefinedAdvanced", "Equation")] object equation,
            [ExcelArgumentRuntime("UserDefinedAdvanced", "Estimates")] object estimates,
            [ExcelArgumentRuntime("UserDefinedAdvanced", "Orientation")] object orientation,
            [ExcelArgumentRuntime("UserDefinedAdvanced", "ShowCoeffNames")] object showCoeffNames,
            [ExcelArgumentRuntime("UserDefinedAdvanced", "ShowGoodnessMeasures")] object showGoodnessMeasures
        )
        {
            // Positions mirror UserDefinedEstimates one for one, so a change to the argument list
            // of either should be checked against the other.
            return CurveFitFunctions.UserDefinedAdvanced(
                new FunctionArgument("x", "1", x),
                new FunctionArgument("y", "2", y),
                new FunctionArgument("equation", "3", equation),
                new FunctionArgument("estimates", "4", estimates),
                BuildOrientationArg(5, orientation),
                BuildShowCoeffsArg(6, showCoeffNames),
                BuildShowGoodnessMeasuresArg(7, showGoodnessMeasures)
            );
        }

        /// <summary>
        /// Plain two-series fit with the standard trailing options at positions 3 to 5.
        /// </summary>
        [ExcelFunctionRuntime("ExponentialBasic")]
        public static object ExponentialBasic(
            [ExcelArgumentRuntime("ExponentialBasic", "X")] object x,
            [ExcelArgumentRuntime("ExponentialBasic", "Y")] object y,
            [ExcelArgumentRuntime("ExponentialBasic", "Orientation")] object orientation,
            [ExcelArgumentRuntime("ExponentialBasic", "ShowCoeffNames")] object showCoeffNames,
            [ExcelArgumentRuntime("ExponentialBasic", "ShowGoodnessMeasures")] object showGoodnessMeasures
        )
        {
            // Wraps x and y directly; no option list is attached to them, unlike orientation.
            return CurveFitFunctions.ExponentialBasic(
                new FunctionArgument("x", "1", x),
                new FunctionArgument("y", "2", y),
                BuildOrientationArg(3, orientation),
                BuildShowCoeffsArg(4, showCoeffNames),
                BuildShowGoodnessMeasuresArg(5, showGoodnessMeasures)
            );
        }

        /// <summary>
        /// Follows the same five-argument shape as ExponentialBasic.
        /// </summary>
        [ExcelFunctionRuntime("ExponentialHalfLife")]
        public static object ExponentialHalfLife(
            [ExcelArgumentRuntime("ExponentialHalfLife", "X")] object x,
            [ExcelArgumentRuntime("ExponentialHalfLife", "Y")] object y,
            [ExcelArgumentRuntime("ExponentialHalfLife", "Orientation")] object orientation,
            [ExcelArgumentRuntime("ExponentialHalfLife", "ShowCoeffNames")] object showCoeffNames,
            [ExcelArgumentRuntime("ExponentialHalfLife", "ShowGoodnessMeasures")] object showGoodnessMeasures
        )
        {
            // Positions 1 to 5 again; only the service method name changes.
            return CurveFitFunctions.ExponentialHalfLife(
                new FunctionArgument("x", "1", x),
                new FunctionArgument("y", "2", y),
                BuildOrientationArg(3, orientation),
                BuildShowCoeffsArg(4, showCoeffNames),
                BuildShowGoodnessMeasuresArg(5, showGoodnessMeasures)
            );
        }

        /// <summary>
        /// The registered key is "ExponentialProportional" while the C# method and the service
        /// method it calls are named ExponentialDecay, so searching for one name will not find the
        /// other.
        /// </summary>
        [ExcelFunctionRuntime("ExponentialProportional")]
        public static object ExponentialDecay(
            [ExcelArgumentRuntime("ExponentialProportional", "X")] object x,
            [ExcelArgumentRuntime("ExponentialProportional", "Y")] object y,
            [ExcelArgumentRuntime("ExponentialProportional", "Orientation")] object orientation,
            [ExcelArgumentRuntime("ExponentialProportional", "ShowCoeffNames")] object showCoeffNames,
            [ExcelArgumentRuntime("ExponentialProportional", "ShowGoodnessMeasures")] object showGoodnessMeasures
        )
        {
            // Calls the service's ExponentialDecay even though every attribute on this method uses
            // the ExponentialProportional key.
            return CurveFitFunctions.ExponentialDecay(
                new FunctionArgument("x", "1", x),
                new FunctionArgument("y", "2", y),
                BuildOrientationArg(3, orientation),
                BuildShowCoeffsArg(4, showCoeffNames),
                BuildShowGoodnessMeasuresArg(5, showGoodnessMeasures)
            );
        }

        /// <summary>
        /// Standard five-argument fit wrapper keyed as "Gaussian".
        /// </summary>
        [ExcelFunctionRuntime("Gaussian")]
        public static object Gaussian(
            [ExcelArgumentRuntime("Gaussian", "X")] object x,
            [ExcelArgumentRuntime("Gaussian", "Y")] object y,
            [ExcelArgumentRuntime("Gaussian", "Orientation")] object orientation,
            [ExcelArgumentRuntime("Gaussian", "ShowCoeffNames")] object showCoeffNames,
            [ExcelArgumentRuntime("Gaussian", "ShowGoodnessMeasures")] object showGoodnessMeasures
        )
        {
            // Same position layout as the other fixed-equation fits: data at 1 and 2, options at 3
            // to 5.
            return CurveFitFunctions.Gaussian(
                new FunctionArgument("x", "1", x),
                new FunctionArgument("y", "2", y),
                BuildOrientationArg(3, orientation),
                BuildShowCoeffsArg(4, showCoeffNames),
                BuildShowGoodnessMeasuresArg(5, showGoodnessMeasures)
            );
        }

        /// <summary>
        /// Standard five-argument fit wrapper keyed as "PowerCurve".
        /// </summary>
        [ExcelFunctionRuntime("PowerCurve")]
        public static object PowerCurve(
            [ExcelArgumentRuntime("PowerCurve", "X")] object x,
            [ExcelArgumentRuntime("PowerCurve", "Y")] object y,
            [ExcelArgumentRuntime("PowerCurve", "Orientation")] object orientation,
            [ExcelArgumentRuntime("PowerCurve", "ShowCoeffNames")] object showCoeffNames,
            [ExcelArgumentRuntime("PowerCurve", "ShowGoodnessMeasures")] object showGoodnessMeasures
        )
        {
            // Positions match the other unweighted fixed-equation fits.
            return CurveFitFunctions.PowerCurve(
                new FunctionArgument("x", "1", x),
                new FunctionArgument("y", "2", y),
                BuildOrientationArg(3, orientation),
                BuildShowCoeffsArg(4, showCoeffNames),
                BuildShowGoodnessMeasuresArg(5, showGoodnessMeasures)
            );
        }

        /// <summary>
        /// Last of the unweighted fits; same five-argument layout.
        /// </summary>
        [ExcelFunctionRuntime("MichaelisMenten")]
        public static object MichaelisMenten(
            [ExcelArgumentRuntime("MichaelisMenten", "X")] object x,
            [ExcelArgumentRuntime("MichaelisMenten", "Y")] object y,
            [ExcelArgumentRuntime("MichaelisMenten", "Orientation")] object orientation,
            [ExcelArgumentRuntime("MichaelisMenten", "ShowCoeffNames")] object showCoeffNames,
            [ExcelArgumentRuntime("MichaelisMenten", "ShowGoodnessMeasures")] object showGoodnessMeasures
        )
        {
            // Data at positions 1 and 2, options at 3 to 5, forwarded without any local checks.
            return CurveFitFunctions.MichaelisMenten(
                new FunctionArgument("x", "1", x),
                new FunctionArgument("y", "2", y),
                BuildOrientationArg(3, orientation),
                BuildShowCoeffsArg(4, showCoeffNames),
                BuildShowGoodnessMeasuresArg(5, showGoodnessMeasures)
            );
        }


        /// <summary>
        /// Weighted variants place a weight series straight after y, so each trailing option moves
        /// one position later than in its unweighted counterpart.
        /// </summary>
        [ExcelFunctionRuntime("FourPLWeighted")]
        public static object FourPLWeighted(
            [ExcelArgumentRuntime("FourPLWeighted", "X")] object x,
            [ExcelArgumentRuntime("FourPLWeighted", "Y")] object y,
            [ExcelArgumentRuntime("FourPLWeighted", "Weight")] object weight,
            [ExcelArgumentRuntime("FourPLWeighted", "Orientation")] object orientation,
            [ExcelArgumentRuntime("FourPLWeighted", "ShowCoeffNames")] object showCoeffNames,
            [ExcelArgumentRuntime("FourPLWeighted", "ShowGoodnessMeasures")] object showGoodnessMeasures
        )
        {
            // Worked positions: x "1", y "2", weight "3", then orientation 4, coefficient names 5
            // and goodness measures 6.
            return CurveFitFunctions.FourPLWeighted(
                new FunctionArgument("x", "1", x),
                new FunctionArgument("y", "2", y),
                new FunctionArgument("weight", "3", weight),
                BuildOrientationArg(4, orientation),
                BuildShowCoeffsArg(5, showCoeffNames),
                BuildShowGoodnessMeasuresArg(6, showGoodnessMeasures)
            );
        }

        /// <summary>
        /// Same six-argument shape as FourPLWeighted.
        /// </summary>
        [ExcelFunctionRuntime("FivePLWeighted")]
        public static object FivePLWeighted(
            [ExcelArgumentRuntime("FivePLWeighted", "X")] object x,
            [ExcelArgumentRuntime("FivePLWeighted", "Y")] object y,
            [ExcelArgumentRuntime("FivePLWeighted", "Weight")] object weight,
            [ExcelArgumentRuntime("FivePLWeighted", "Orientation")] object orientation,
            [ExcelArgumentRuntime("FivePLWeighted", "ShowCoeffNames")] object showCoeffNames,
            [ExcelArgumentRuntime("FivePLWeighted", "ShowGoodnessMeasures")] object showGoodnessMeasures)
        {
            // Positions match FourPLWeighted: weight at "3" and the options at 4 to 6.
            return CurveFitFunctions.FivePLWeighted(
                new FunctionArgument("x", "1", x),
                new FunctionArgument("y", "2", y),
                new FunctionArgument("weight", "3", weight),
                BuildOrientationArg(4, orientation),
                BuildShowCoeffsArg(5, showCoeffNames),
                BuildShowGoodnessMeasuresArg(6, showGoodnessMeasures)
            );
        }

        /// <summary>
        /// Order here is weight then equation, the reverse of neither shown alternative elsewhere:
        /// weight sits at 3 and equation at 4, unlike UserDefined where equation is at 3.
        /// </summary>
        [ExcelFunctionRuntime("UserDefinedWeighted")]
        public static object UserDefinedWeighted(
            [ExcelArgumentRuntime("UserDefinedWeighted", "X")] object x,
            [ExcelArgumentRuntime("UserDefinedWeighted", "Y")] object y,
            [ExcelArgumentRuntime("UserDefinedWeighted", "Weight")] object weight,
            [ExcelArgumentRuntime("UserDefinedWeighted", "Equation")] object equation,
            [ExcelArgumentRuntime("UserDefinedWeighted", "Orientation")] object orientation,
            [ExcelArgumentRuntime("UserDefinedWeighted", "ShowCoeffNames")] object showCoeffNames,
            [ExcelArgumentRuntime("UserDefinedWeighted", "ShowGoodnessMeasures")] object showGoodnessMeasures)
        {
            // Equation is "4" here but "3" in UserDefined, so code matching on the position string
            // rather than the name would see different slots for the same input.
            return CurveFitFunctions.UserDefinedWeighted(
                new FunctionArgument("x", "1", x),
                new FunctionArgument("y", "2", y),
                new FunctionArgument("weight", "3", weight),
                new FunctionArgument("equation", "4", equation),
                BuildOrientationArg(5, orientation),
                BuildShowCoeffsArg(6, showCoeffNames),
                BuildShowGoodnessMeasuresArg(7, showGoodnessMeasures)
            );
        }

        /// <summary>
        /// Eight parameters: the three series and two equation inputs come first, then the three
        /// options.
        /// </summary>
        [ExcelFunctionRuntime("UserDefinedEstimatesWeighted")]
        public static object UserDefinedEstimatesWeighted(
            [ExcelArgumentRuntime("UserDefinedEstimatesWeighted", "X")] object x,
            [ExcelArgumentRuntime("UserDefinedEstimatesWeighted", "Y")] object y,
            [ExcelArgumentRuntime("UserDefinedEstimatesWeighted", "Weight")] object weight,
            [ExcelArgumentRuntime("UserDefinedEstimatesWeighted", "Equation")] object equation,
            [ExcelArgumentRuntime("UserDefinedEstimatesWeighted", "Estimates")] object estimates,
            [ExcelArgumentRuntime("UserDefinedEstimatesWeighted", "Orientation")] object orientation,
            [ExcelArgumentRuntime("UserDefinedEstimatesWeighted", "ShowCoeffNames")] object showCoeffNames,
            [ExcelArgumentRuntime("UserDefinedEstimatesWeighted", "ShowGoodnessMeasures")] object showGoodnessMeasures)
        {
            // Positions run x 1, y 2, weight 3, equation 4, estimates 5, leaving orientation at 6
            // and the display flags at 7 and 8.
            return CurveFitFunctions.UserDefinedEstimatesWeighted(
                new FunctionArgument("x", "1", x),
                new FunctionArgument("y", "2", y),
                new FunctionArgument("weight", "3", weight),
                new FunctionArgument("equation", "4", equation),
                new FunctionArgument("estimates", "5", estimates),
                BuildOrientationArg(6, orientation),
                BuildShowCoeffsArg(7, showCoeffNames),
                BuildShowGoodnessMeasuresArg(8, showGoodnessMeasures)
            );
        }

        /// <summary>
        /// Same eight-argument shape as UserDefinedEstimatesWeighted.
        /// </summary>
        [ExcelFunctionRuntime("UserDefinedAdvancedWeighted")]
        public static object UserDefinedAdvancedWeighted(
            [ExcelArgumentRuntime("UserDefinedAdvancedWeighted", "X")] object x,
            [ExcelArgumentRuntime("UserDefinedAdvancedWeighted", "Y")] object y,
            [ExcelArgumentRuntime("UserDefinedAdvancedWeighted", "Weight")] object weight,
            [ExcelArgumentRuntime("UserDefinedAdvancedWeighted", "Equation")] object equation,
            [ExcelArgumentRuntime("UserDefinedAdvancedWeighted", "Estimates")] object estimates,
            [ExcelArgumentRuntime("UserDefinedAdvancedWeighted", "Orientation")] object orientation,
            [ExcelArgumentRuntime("UserDefinedAdvancedWeighted", "ShowCoeffNames")] object showCoeffNames,
            [ExcelArgumentRuntime("UserDefinedAdvancedWeighted", "ShowGoodnessMeasures")] object showGoodnessMeasures)
        {
            // Position layout is identical to UserDefinedEstimatesWeighted; only the service
            // method differs.
            return CurveFitFunctions.UserDefinedAdvancedWeighted(
                new FunctionArgument("x", "1", x),
                new FunctionArgument("y", "2", y),
                new FunctionArgument("weight", "3", weight),
                new FunctionArgument("equation", "4", equation),
                new FunctionArgument("estimates", "5", estimates),
                BuildOrientationArg(6, orientation),
                BuildShowCoeffsArg(7, showCoeffNames),
                BuildShowGoodnessMeasuresArg(8, showGoodnessMeasures)
            );
        }

        /// <summary>
        /// Weighted form of ExponentialBasic with the weight series at position 3.
        /// </summary>
        [ExcelFunctionRuntime("ExponentialBasicWeighted")]
        public static object ExponentialBasicWeighted(
            [ExcelArgumentRuntime("ExponentialBasicWeighted", "X")] object x,
            [ExcelArgumentRuntime("ExponentialBasicWeighted", "Y")] object y,
            [ExcelArgumentRuntime("ExponentialBasicWeighted", "Weight")] object weight,
            [ExcelArgumentRuntime("ExponentialBasicWeighted", "Orientation")] object orientation,
            [ExcelArgumentRuntime("ExponentialBasicWeighted", "ShowCoeffNames")] object showCoeffNames,
            [ExcelArgumentRuntime("ExponentialBasicWeighted", "ShowGoodnessMeasures")] object showGoodnessMeasures
        )
        {
            // Options land at 4 to 6 because weight occupies slot 3.
            return CurveFitFunctions.ExponentialBasicWeighted(
                new FunctionArgument("x", "1", x),
                new FunctionArgument("y", "2", y),
                new FunctionArgument("weight", "3", weight),
                BuildOrientationArg(4, orientation),
                BuildShowCoeffsArg(5, showCoeffNames),
                BuildShowGoodnessMeasuresArg(6, showGoodnessMeasures)
            );
        }

        /// <summary>
        /// Weighted form of ExponentialHalfLife; same six-argument layout as the other weighted
        /// fixed-equation fits.
        /// </summary>
        [ExcelFunctionRuntime("ExponentialHalfLifeWeighted")]
        public static object ExponentialHalfLifeWeighted(
            [ExcelArgumentRuntime("ExponentialHalfLifeWeighted", "X")] object x,
            [ExcelArgumentRuntime("ExponentialHalfLifeWeighted", "Y")] object y,
            [ExcelArgumentRuntime("ExponentialHalfLifeWeighted", "Weight")] object weight,
            [ExcelArgumentRuntime("ExponentialHalfLifeWeighted", "Orientation")] object orientation,
            [ExcelArgumentRuntime("ExponentialHalfLifeWeighted", "ShowCoeffNames")] object showCoeffNames,
            [ExcelArgumentRuntime("ExponentialHalfLifeWeighted", "ShowGoodnessMeasures")] object showGoodnessMeasures
        )
        {
            // Weight at "3", options at 4 to 6.
            return CurveFitFunctions.ExponentialHalfLifeWeighted(
                new FunctionArgument("x", "1", x),
                new FunctionArgument("y", "2", y),
                new FunctionArgument("weight", "3", weight),
                BuildOrientationArg(4, orientation),
                BuildShowCoeffsArg(5, showCoeffNames),
                BuildShowGoodnessMeasuresArg(6, showGoodnessMeasures)
            );
        }

        /// <summary>
        /// As with the unweighted form, the key is "ExponentialProportionalWeighted" while the
        /// method and service call use ExponentialDecayWeighted.
        /// </summary>
        [ExcelFunctionRuntime("ExponentialProportionalWeighted")]
        public static object ExponentialDecayWeighted(
            [ExcelArgumentRuntime("ExponentialProportionalWeighted", "X")] object x,
            [ExcelArgumentRuntime("ExponentialProportionalWeighted", "Y")] object y,
            [ExcelArgumentRuntime("ExponentialProportionalWeighted", "Weight")] object weight,
            [ExcelArgumentRuntime("ExponentialProportionalWeighted", "Orientation")] object orientation,
            [ExcelArgumentRuntime("ExponentialProportionalWeighted", "ShowCoeffNames")] object showCoeffNames,
            [ExcelArgumentRuntime("ExponentialProportionalWeighted", "ShowGoodnessMeasures")] object showGoodnessMeasures
        )
        {
            // Forwards to the ExponentialDecayWeighted service method under the proportional key
            // used on the attributes.
            return CurveFitFunctions.ExponentialDecayWeighted(
                new FunctionArgument("x", "1", x),
                new FunctionArgument("y", "2", y),
                new FunctionArgument("weight", "3", weight),
                BuildOrientationArg(4, orientation),
                BuildShowCoeffsArg(5, showCoeffNames),
                BuildShowGoodnessMeasuresArg(6, showGoodnessMeasures)
            );
        }

        /// <summary>
        /// Weighted Gaussian wrapper with the standard six-argument layout.
        /// </summary>
        [ExcelFunctionRuntime("GaussianWeighted")]
        public static object GaussianWeighted(
            [ExcelArgumentRuntime("GaussianWeighted", "X")] object x,
            [ExcelArgumentRuntime("GaussianWeighted", "Y")] object y,
            [ExcelArgumentRuntime("GaussianWeighted", "Weight")] object weight,
            [ExcelArgumentRuntime("GaussianWeighted", "Orientation")] object orientation,
            [ExcelArgumentRuntime("GaussianWeighted", "ShowCoeffNames")] object showCoeffNames,
            [ExcelArgumentRuntime("GaussianWeighted", "ShowGoodnessMeasures")] object showGoodnessMeasures
        )
        {
            // Weight at "3", options at 4 to 6, matching the other weighted fits.
            return CurveFitFunctions.GaussianWeighted(
                new FunctionArgument("x", "1", x),
                new FunctionArgument("y", "2", y),
                new FunctionArgument("weight", "3", weight),
                BuildOrientationArg(4, orientation),
                BuildShowCoeffsArg(5, showCoeffNames),
                BuildShowGoodnessMeasuresArg(6, showGoodnessMeasures)
            );
        }

        /// <summary>
        /// Weighted power-curve wrapper with the standard six-argument layout.
        /// </summary>
        [ExcelFunctionRuntime("PowerCurveWeighted")]
        public static object PowerCurveWeighted(
            [ExcelArgumentRuntime("PowerCurveWeighted", "X")] object x,
            [ExcelArgumentRuntime("PowerCurveWeighted", "Y")] object y,
            [ExcelArgumentRuntime("PowerCurveWeighted", "Weight")] object weight,
            [ExcelArgumentRuntime("PowerCurveWeighted", "Orientation")] object orientation,
            [ExcelArgumentRuntime("PowerCurveWeighted", "ShowCoeffNames")] object showCoeffNames,
            [ExcelArgumentRuntime("PowerCurveWeighted", "ShowGoodnessMeasures")] object showGoodnessMeasures
        )
        {
            // Same positions as the other weighted fixed-equation fits.
            return CurveFitFunctions.PowerCurveWeighted(
                new FunctionArgument("x", "1", x),
                new FunctionArgument("y", "2", y),
                new FunctionArgument("weight", "3", weight),
                BuildOrientationArg(4, orientation),
                BuildShowCoeffsArg(5, showCoeffNames),
                BuildShowGoodnessMeasuresArg(6, showGoodnessMeasures)
            );
        }

        /// <summary>
        /// Last of the weighted fits, keyed as "MichaelisMentenWeighted".
        /// </summary>
        [ExcelFunctionRuntime("MichaelisMentenWeighted")]
        public static object MichaelisMentenWeighted(
            [ExcelArgumentRuntime("MichaelisMentenWeighted", "X")] object x,
            [ExcelArgumentRuntime("MichaelisMentenWeighted", "Y")] object y,
            [ExcelArgumentRuntime("MichaelisMentenWeighted", "Weight")] object weight,
            [ExcelArgumentRuntime("MichaelisMentenWeighted", "Orientation")] object orientation,
            [ExcelArgumentRuntime("MichaelisMentenWeighted", "ShowCoeffNames")] object showCoeffNames,
            [ExcelArgumentRuntime("MichaelisMentenWeighted", "ShowGoodnessMeasures")] object showGoodnessMeasures
        )
        {
            // Weight at "3" and options at 4 to 6, returned without local handling.
            return CurveFitFunctions.MichaelisMentenWeighted(
                new FunctionArgument("x", "1", x),
                new FunctionArgument("y", "2", y),
                new FunctionArgument("weight", "3", weight),
                BuildOrientationArg(4, orientation),
                BuildShowCoeffsArg(5, showCoeffNames),
                BuildShowGoodnessMeasuresArg(6, showGoodnessMeasures)
            );
        }
        #endregion


        #region Curve Calcs

        /// <summary>
        /// CalcX wrappers take a coefficient set and a Y value; the C# parameter is calibratorY
        /// while the attribute label is "Y", and the FunctionArgument name follows the C# name.
        /// </summary>
        [ExcelFunctionRuntime("FourPLCalcX")]
        public static object FourPLCalcX(
            [ExcelArgumentRuntime("FourPLCalcX", "Coefficients")] object coefficients,
            [ExcelArgumentRuntime("FourPLCalcX", "Y")] object calibratorY)
        {
            // Only two positions are used, so no option builders are involved in any interpolation
            // call.
            return CurveInterpolationFunctions.FourPLCalcX(
                new FunctionArgument("coefficients", "1", coefficients),
                new FunctionArgument("calibratorY", "2", calibratorY)
            );
        }

        /// <summary>
        /// Mirror of FourPLCalcX, taking an X value instead of a Y value.
        /// </summary>
        [ExcelFunctionRuntime("FourPLCalcY")]
        public static object FourPLCalcY(
            [ExcelArgumentRuntime("FourPLCalcY", "Coefficients")] object coefficients,
            [ExcelArgumentRuntime("FourPLCalcY", "X")] object calibratorX)
        {
            // The wrapped name is "calibratorX", matching the parameter rather than the "X"
            // attribute label.
            return CurveInterpolationFunctions.FourPLCalcY(
                new FunctionArgument("coefficients", "1", coefficients),
                new FunctionArgument("calibratorX", "2", calibratorX)
            );
        }

        /// <summary>
        /// Two-argument CalcX wrapper for the FivePL coefficient set.
        /// </summary>
        [ExcelFunctionRuntime("FivePLCalcX")]
        public static object FivePLCalcX(
            [ExcelArgumentRuntime("FivePLCalcX", "Coefficients")] object coefficients,
            [ExcelArgumentRuntime("FivePLCalcX", "Y")] object calibratorY)
        {
            // Coefficients at "1", the Y input at "2", forwarded to the interpolation service.
            return CurveInterpolationFunctions.FivePLCalcX(
                new FunctionArgument("coefficients", "1", coefficients),
                new FunctionArgument("calibratorY", "2", calibratorY)
            );
        }

        /// <summary>
        /// Two-argument CalcY wrapper for the FivePL coefficient set.
        /// </summary>
        [ExcelFunctionRuntime("FivePLCalcY")]
        public static object FivePLCalcY(
            [ExcelArgumentRuntime("FivePLCalcY", "Coefficients")] object coefficients,
            [ExcelArgumentRuntime("FivePLCalcY", "X")] object calibratorX)
        {
            // Same two positions as FivePLCalcX, with X in place of Y.
            return CurveInterpolationFunctions.FivePLCalcY(
                new FunctionArgument("coefficients", "1", coefficients),
                new FunctionArgument("calibratorX", "2", calibratorX)
            );
        }

        /// <summary>
        /// Takes the equation as a third argument after the X value, unlike the fitting wrappers
        /// where equation comes right after the data series; no user-defined CalcX exists in this
        /// class.
        /// </summary>
        [ExcelFunctionRuntime("UserDefinedCalcY")]
        public static object UserDefinedCalcY(
            [ExcelArgumentRuntime("UserDefinedCalcY", "Coefficients")] object coefficients,
            [ExcelArgumentRuntime("UserDefinedCalcY", "X")] object calibratorX,
            [ExcelArgumentRuntime("UserDefinedCalcY", "Equation")] object equation)
        {
            // Equation is wrapped at position "3" here because it follows coefficients and X.
            return CurveInterpolationFunctions.UserDefinedCalcY(
                new FunctionArgument("coefficients", "1", coefficients),
                new FunctionArgument("calibratorX", "2", calibratorX),
                new FunctionArgument("equation", "3", equation)
            );
        }

        /// <summary>
        /// Two-argument CalcX wrapper for the ExponentialBasic coefficient set.
        /// </summary>
        [ExcelFunctionRuntime("ExponentialBasicCalcX")]
        public static object ExponentialBasicCalcX(
            [ExcelArgumentRuntime("ExponentialBasicCalcX", "Coefficients")] object coefficients,
            [ExcelArgumentRuntime("ExponentialBasicCalcX", "Y")] object calibratorY)
        {
            // Coefficients at "1" and the Y input at "2".
            return CurveInterpolationFunctions.ExponentialBasicCalcX(
                new FunctionArgument("coefficients", "1", coefficients),
                new FunctionArgument("calibratorY", "2", calibratorY)
            );
        }

        /// <summary>
        /// Two-argument CalcY wrapper for the ExponentialBasic coefficient set.
        /// </summary>
        [ExcelFunctionRuntime("ExponentialBasicCalcY")]
        public static object ExponentialBasicCalcY(
            [ExcelArgumentRuntime("ExponentialBasicCalcY", "Coefficients")] object coefficients,
            [ExcelArgumentRuntime("ExponentialBasicCalcY", "X")] object calibratorX)
        {
            // Same two positions as the CalcX form, with X as the second input.
            return CurveInterpolationFunctions.ExponentialBasicCalcY(
                new FunctionArgument("coefficients", "1", coefficients),
                new FunctionArgument("calibratorX", "2", calibratorX));
        }

        /// <summary>
        /// Two-argument CalcX wrapper for the ExponentialHalfLife coefficient set.
        /// </summary>
        [ExcelFunctionRuntime("ExponentialHalfLifeCalcX")]
        public static object ExponentialHalfLifeCalcX(
            [ExcelArgumentRuntime("ExponentialHalfLifeCalcX", "Coefficients")] object coefficients,
            [ExcelArgumentRuntime("ExponentialHalfLifeCalcX", "Y")] object calibratorY)
        {
            // Coefficients at "1" and Y at "2", forwarded unchanged.
            return CurveInterpolationFunctions.ExponentialHalfLifeCalcX(
                new FunctionArgument("coefficients", "1", coefficients),
                new FunctionArgument("calibratorY", "2", calibratorY)
            );
        }

        /// <summary>
        /// Two-argument CalcY wrapper for the ExponentialHalfLife coefficient set.
        /// </summary>
        [ExcelFunctionRuntime("ExponentialHalfLifeCalcY")]
        public static object ExponentialHalfLifeCalcY(
            [ExcelArgumentRuntime("ExponentialHalfLifeCalcY", "Coefficients")] object coefficients,
            [ExcelArgumentRuntime("ExponentialHalfLifeCalcY", "X")] object calibratorX)
        {
            // Coefficients at "1" and X at "2", forwarded unchanged.
            return CurveInterpolationFunctions.ExponentialHalfLifeCalcY(
                new FunctionArgument("coefficients", "1", coefficients),
                new FunctionArgument("calibratorX", "2", calibratorX)
            );
        }

        /// <summary>
        /// Registered under "ExponentialProportionalCalcX" but implemented by ExponentialDecayCalcX
        /// on both sides of the call.
        /// </summary>
        [ExcelFunctionRuntime("ExponentialProportionalCalcX")]
        public static object ExponentialDecayCalcX(
            [ExcelArgumentRuntime("ExponentialProportionalCalcX", "Coefficients")] object coefficients,
            [ExcelArgumentRuntime("ExponentialProportionalCalcX", "Y")] object calibratorY)
        {
            // Forwards to the decay-named interpolation method despite the proportional key on the
            // attributes.
            return CurveInterpolationFunctions.ExponentialDecayCalcX(
                new FunctionArgument("coefficients", "1", coefficients),
                new FunctionArgument("calibratorY", "2", calibratorY)
            );
        }

        /// <summary>
        /// Registered under "ExponentialProportionalCalcY" while the method and service call are
        /// named ExponentialDecayCalcY.
        /// </summary>
        [ExcelFunctionRuntime("ExponentialProportionalCalcY")]
        public static object ExponentialDecayCalcY(
            [ExcelArgumentRuntime("ExponentialProportionalCalcY", "Coefficients")] object coefficients,
            [ExcelArgumentRuntime("ExponentialProportionalCalcY", "X")] object calibratorX)
        {
            // Coefficients at "1" and X at "2", same as the other CalcY wrappers.
            return CurveInterpolationFunctions.ExponentialDecayCalcY(
                new FunctionArgument("coefficients", "1", coefficients),
                new FunctionArgument("calibratorX", "2", calibratorX)
            );
        }

        /// <summary>
        /// Two-argument CalcX wrapper for the Gaussian coefficient set.
        /// </summary>
        [ExcelFunctionRuntime("GaussianCalcX")]
        public static object GaussianCalcX(
            [ExcelArgumentRuntime("GaussianCalcX", "Coefficients")] object coefficients,
            [ExcelArgumentRuntime("GaussianCalcX", "Y")] object calibratorY)
        {
            // Coefficients at "1" and Y at "2".
            return CurveInterpolationFunctions.GaussianCalcX(
                new FunctionArgument("coefficients", "1", coefficients),
                new FunctionArgument("calibratorY", "2", calibratorY)
            );
        }

        /// <summary>
        /// Two-argument CalcY wrapper for the Gaussian coefficient set.
        /// </summary>
        [ExcelFunctionRuntime("GaussianCalcY")]
        public static object GaussianCalcY(
            [ExcelArgumentRuntime("GaussianCalcY", "Coefficients")] object coefficients,
            [ExcelArgumentRuntime("GaussianCalcY", "X")] object calibratorX)
        {
            // Coefficients at "1" and X at "2".
            return CurveInterpolationFunctions.GaussianCalcY(
                new FunctionArgument("coefficients", "1", coefficients),
                new FunctionArgument("calibratorX", "2", calibratorX)
            );
        }

        /// <summary>
        /// Two-argument CalcX wrapper for the PowerCurve coefficient set.
        /// </summary>
        [ExcelFunctionRuntime("PowerCurveCalcX")]
        public static object PowerCurveCalcX(
            [ExcelArgumentRuntime("PowerCurveCalcX", "Coefficients")] object coefficients,
            [ExcelArgumentRuntime("PowerCurveCalcX", "Y")] object calibratorY)
        {
            // Coefficients at "1" and Y at "2".
            return CurveInterpolationFunctions.PowerCurveCalcX(
                new FunctionArgument("coefficients", "1", coefficients),
                new FunctionArgument("calibratorY", "2", calibratorY)
            );
        }

        /// <summary>
        /// Two-argument CalcY wrapper for the PowerCurve coefficient set.
        /// </summary>
        [ExcelFunctionRuntime("PowerCurveCalcY")]
        public static object PowerCurveCalcY(
            [ExcelArgumentRuntime("PowerCurveCalcY", "Coefficients")] object coefficients,
            [ExcelArgumentRuntime("PowerCurveCalcY", "X")] object calibratorX)
        {
            // Coefficients at "1" and X at "2".
            return CurveInterpolationFunctions.PowerCurveCalcY(
                new FunctionArgument("coefficients", "1", coefficients),
                new FunctionArgument("calibratorX", "2", calibratorX)
            );
        }

        /// <summary>
        /// Two-argument CalcX wrapper for the MichaelisMenten coefficient set.
        /// </summary>
        [ExcelFunctionRuntime("MichaelisMentenCalcX")]
        public static object MichaelisMentenCalcX(
            [ExcelArgumentRuntime("MichaelisMentenCalcX", "Coefficients")] object coefficients,
            [ExcelArgumentRuntime("MichaelisMentenCalcX", "Y")] object calibratorY)
        {
            // Coefficients at "1" and Y at "2".
            return CurveInterpolationFunctions.MichaelisMentenCalcX(
                new FunctionArgument("coefficients", "1", coefficients),
                new FunctionArgument("calibratorY", "2", calibratorY)
            );
        }

        /// <summary>
        /// Two-argument CalcY wrapper for the MichaelisMenten coefficient set.
        /// </summary>
        [ExcelFunctionRuntime("MichaelisMentenCalcY")]
        public static object MichaelisMentenCalcY(
            [ExcelArgumentRuntime("MichaelisMentenCalcY", "Coefficients")] object coefficients,
            [ExcelArgumentRuntime("MichaelisMentenCalcY", "X")] object calibratorX)
        {
            // Coefficients at "1" and X at "2", the last of the interpolation forwards.
            return CurveInterpolationFunctions.MichaelisMentenCalcY(
                new FunctionArgument("coefficients", "1", coefficients),
                new FunctionArgument("calibratorX", "2", calibratorX)
            );
        }

        #endregion


        #region UDF-specific
        /// <summary>
        /// Takes only an equation and routes it to the informational service, not the curve-fit
        /// service, since no data or coefficients are involved.
        /// </summary>
        [ExcelFunctionRuntime("UserDefinedCoeffs")]
        public static object UserDefinedCoeffs(
            [ExcelArgumentRuntime("UserDefinedCoeffs", "Equation")] object equation)
        {
            // The equation is position "1" here because it is the sole argument, unlike the
            // fitting and CalcY wrappers where it sits later.
            return InformationalFunctions.GetUserDefinedCoeffs(
                new FunctionArgument("equation", "1", equation)
            );
        }
        #endregion
        #region Private Helpers

        /// <summary>
        /// Called by every fitting wrapper with the position that follows its last data or equation
        /// argument, for example 3 in FourPL, 4 in FourPLWeighted and 6 in
        /// UserDefinedEstimatesWeighted.
        /// </summary>
        private static FunctionArgument BuildOrientationArg(int uIndex, object orientation)
        {
            // Only the orientation argument gets a fourth constructor argument: three pairs of
            // option strings passed alongside the raw value. The other two builders use the
            // three-argument form with no list.
            return new FunctionArgument("orientation", uIndex.ToString(), orientation,
                new[] { "0/1", "FALSE/TRUE", "Horizontal/Vertical" }
            );
        }

        /// <summary>
        /// Keeps the "showCoeffNames" name in one place so all fitting wrappers label this flag the
        /// same way.
        /// </summary>
        private static FunctionArgument BuildShowCoeffsArg(int uIndex, object showCoeffNames)
        {
            // The int position becomes its decimal text, so 4 turns into "4", matching the string
            // literals used for the data arguments.
            return new FunctionArgument("showCoeffNames", uIndex.ToString(), showCoeffNames);
        }

        /// <summary>
        /// Same pattern as BuildShowCoeffsArg for the last option of each fitting wrapper, always
        /// one position after the coefficient-names flag.
        /// </summary>
        private static FunctionArgument BuildShowGoodnessMeasuresArg(int uIndex, object showGoodnessMeasures)
        {
            // No option list is passed, so this argument is built exactly like the data arguments
            // apart from its fixed name.
            return new FunctionArgument("showGoodnessMeasures", uIndex.ToString(), showGoodnessMeasures);
        }

        #endregion
    }
}
