namespace Extreme
{
    using System;
    using System.Globalization;
    using System.Resources;
    using Extreme.Mathematics;

    /// <summary>
    /// Messages read by key from the "Extreme.ExceptionMessages" resources of this assembly, and
    /// the argument checks that use them.
    /// </summary>
    internal static class ExceptionMessages
    {
        static readonly ResourceManager resourceManager = new ResourceManager("Extreme.ExceptionMessages", typeof(ExceptionMessages).Assembly);

        public static string GetString(string key) { return resourceManager.GetString(key, CultureInfo.CurrentUICulture); }
        public static string GetMessage(string key) { return GetString(key); }

        public static string ChebyshevEmptyInterval { get { return GetString("ChebyshevEmptyInterval"); } }
        public static string DimensionMismatchNotEnoughElements { get { return GetString("DimensionMismatchNotEnoughElements"); } }
        public static string DomainIsNotRealComplex { get { return GetString("DomainIsNotRealComplex"); } }
        public static string FitNoLinearCombination { get { return GetString("FitNoLinearCombination"); } }
        public static string LeastSquaresRoundOff { get { return GetString("LeastSquaresRoundOff"); } }
        public static string OnlyAddSubtractSameInterval { get { return GetString("OnlyAddSubtractSameInterval"); } }
        public static string PolyCapacityTooSmall { get { return GetString("PolyCapacityTooSmall"); } }

        public static void CheckArgumentNull(object value, string paramName)
        {
            if (value == null)
                throw new ArgumentNullException(paramName);
        }

        public static void CheckArgumentsNull(object value1, string paramName1, object value2, string paramName2)
        {
            CheckArgumentNull(value1, paramName1);
            CheckArgumentNull(value2, paramName2);
        }

        /// <summary>
        /// The solution and the right-hand side differ in length.
        /// </summary>
        public static DimensionMismatchException DifferentSolutionLength(string paramName, string otherParamName)
        {
            return new DimensionMismatchException(DimensionType.Length, paramName, DimensionType.Length, otherParamName);
        }

        /// <summary>
        /// The solution and the right-hand side differ in their number of rows.
        /// </summary>
        public static DimensionMismatchException DifferentSolutionHeight(string paramName, string otherParamName)
        {
            return new DimensionMismatchException(DimensionType.Row, paramName, DimensionType.Row, otherParamName);
        }
    }
}
