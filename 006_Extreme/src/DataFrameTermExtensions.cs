namespace Extreme {
    using System;
    using DataAnalysis;
    using DataAnalysis.Models;
    using Mathematics;
    internal static class DataFrameTermExtensions {
        /// <summary>
        /// Views the term's column as categorical; only numerical and categorical terms are
        /// accepted, any other kind throws NotSupportedException.
        /// </summary>
        public static ICategoricalVector GetCategoricalVector(
            this IDataFrame dataFrame, ModelTerm term) {
            switch (term.Kind) {
            case ModelTermKind.Numerical:
                var nt = term as EV;
                return dataFrame.GetColumn<string>(nt.GB)
                    .AsCategorical();
               
            case ModelTermKind.Categorical:
                var ct = term as JV;
                return dataFrame.GetColumn<string>(ct.GB).AsCategorical();

            default:
                throw new NotSupportedException();
            }
        }
    }
}
