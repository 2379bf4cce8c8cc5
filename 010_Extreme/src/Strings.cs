namespace Extreme
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Messages read by key from the "Extreme.Strings" resources of this assembly.
    /// </summary>
    internal static class Strings
    {
        static readonly ResourceManager resourceManager = new ResourceManager("Extreme.Strings", typeof(Strings).Assembly);

        public static string GetString(string key) { return resourceManager.GetString(key, CultureInfo.CurrentUICulture); }
        public static string Get(string key) { return GetString(key); }

        public static string ArgumentNull_Matrix { get { return GetString("ArgumentNull_Matrix"); } }
        public static string ArgumentNull_Vector { get { return GetString("ArgumentNull_Vector"); } }
        public static string CopyListFromTooSmallSpecified { get { return GetString("CopyListFromTooSmallSpecified"); } }
        public static string CopyNoSpace { get { return GetString("CopyNoSpace"); } }
        public static string DimensionMismatchNotEnoughColumns { get { return GetString("DimensionMismatchNotEnoughColumns"); } }
        public static string DimensionMismatchNotEnoughRows { get { return GetString("DimensionMismatchNotEnoughRows"); } }
        public static string InvalidForFftDirection { get { return GetString("InvalidForFftDirection"); } }
        public static string LeastSquaresRoundOff { get { return GetString("LeastSquaresRoundOff"); } }
        public static string MustBeOfLengthOrRank { get { return GetString("MustBeOfLengthOrRank"); } }
        public static string OnlyAddSameBasis { get { return GetString("OnlyAddSameBasis"); } }
        public static string PropertyNotNegative { get { return GetString("PropertyNotNegative"); } }
        public static string SolveInvalidInitialGuess { get { return GetString("SolveInvalidInitialGuess"); } }
        public static string SolveNoInitialGuess { get { return GetString("SolveNoInitialGuess"); } }
        public static string VariableNotInitialized2Format { get { return GetString("VariableNotInitialized2Format"); } }
        public static string cModel { get { return GetString("cModel"); } }
        public static string cRegression { get { return GetString("cRegression"); } }
        public static string cResiduals { get { return GetString("cResiduals"); } }
        public static string cTotal { get { return GetString("cTotal"); } }
        public static string cpyNoSpace { get { return GetString("cpyNoSpace"); } }
        public static string notAllNotNull { get { return GetString("notAllNotNull"); } }
        public static string notAllPositiveOrZero { get { return GetString("notAllPositiveOrZero"); } }
        public static string notAllSameLength { get { return GetString("notAllSameLength"); } }
        public static string rangeSameSign { get { return GetString("rangeSameSign"); } }
        public static string upperLessThanLowerBound { get { return GetString("upperLessThanLowerBound"); } }
    }
}
