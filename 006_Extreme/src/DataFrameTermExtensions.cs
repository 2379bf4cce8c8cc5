/*
 * Finds the data frame column behind a model term, reads it as strings and returns it as a
 * categorical vector. Numerical terms are looked up by their key and categorical variables by
 * their name.
 */
namespace Extreme {
    using System;
    using DataAnalysis;
    using DataAnalysis.Models;
    using Mathematics;
    internal static class DataFrameTermExtensions {
        public static ICategoricalVector GetCategoricalVector(
            this IDataFrame dataFrame, ModelTerm term) {
            switch (term.Kind) {
            case ModelTermKind.Numerical:
                var nt = term as NumericalTerm;
                return dataFrame.GetColumn<string>(nt.Key)
                    .AsCategorical();
               
            case ModelTermKind.Categorical:
                var ct = term as CategoricalVariable;
                return dataFrame.GetColumn<string>(ct.Name).AsCategorical();

            default:
                // Any other term kind, including interactions and constants, is rejected.
                throw new NotSupportedException();
            }
        }
    }
}
