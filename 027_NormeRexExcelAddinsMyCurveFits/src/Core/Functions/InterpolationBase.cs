/*
 * Shared evaluation path for the curve-specific classes: a subclass only names the curve to
 * construct. This class builds that curve on each call, computes y from x or x from y, and turns
 * each failure it detects into NonLinearFitException.
 */
using System;
using NormeRex.CurveFits.Data;
using NormeRex.CurveFits.Fits.NonLinear.Curves;
using NormeRex.CurveFits.Fits.NonLinear;
using NormeRex.ExcelAddins.MyCurveFits.Core.Parameters;

namespace NormeRex.ExcelAddins.MyCurveFits.Core.Functions
{
    internal abstract class InterpolationBase<T> where T : InterpolationParametersBase
    {
        protected T Parameters { get; }
        /// <summary>
        /// This is a static field of a generic class, so it is resolved once for each closed type
        /// T.
        /// </summary>
        protected static readonly IErrorBuilder ErrorBuilder = DependencyContainer.Instance.Resolve<IErrorBuilder>();

        protected InterpolationBase(T parameters)
        {
            Parameters = parameters;
        }

        /// <summary>
        /// Exceptions from the subclass's curve constructor are rethrown keeping only their
        /// message.
        /// </summary>
        private INonLinearCurve GetNonLinearCurvePrivate()
        {
            try
            {
                return GetNonLinearCurve();
            }
            catch (Exception ex)
            {
                throw new NonLinearFitException(ErrorBuilder.Build(KnownErrors.UnexpectedError(ex.Message)));
            }
        }

        protected double CalcX(double y)
        {
            var curve = GetNonLinearCurvePrivate();
            // Curves report whether solving for x is supported; if it is not, CalcXNotImplemented
            // is raised and the curve's CalcX is never called.
            if (curve.IsInvertedFunctionImplemented)
            {
                var predictResult = curve.CalcX(y);
                return UnwrapPredictResult(predictResult);
            }
            throw new NonLinearFitException(ErrorBuilder.Build(KnownErrors.CalcXNotImplemented));
        }

        protected double CalcY(double x)
        {
            var predictResult = GetNonLinearCurvePrivate().CalcY(x);
            return UnwrapPredictResult(predictResult);
        }

        /// <summary>
        /// On failure, the curve's own error message is wrapped in a CalcFailed error.
        /// </summary>
        private double UnwrapPredictResult(PredictResult predictResult)
        {
            if (predictResult.Success)
            {
                return predictResult.Result;
            }
            throw new NonLinearFitException(ErrorBuilder.Build(KnownErrors.CalcFailed(predictResult.ErrorMessage)));
        }

        protected abstract INonLinearCurve GetNonLinearCurve();
    }
}
