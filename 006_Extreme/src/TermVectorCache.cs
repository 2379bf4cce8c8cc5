/*
 * Produces the numeric vector for each model term of a data frame and caches the ones read from
 * columns. GetBaseVector builds constant terms fresh each time. It reads numerical and indicator
 * terms from the data frame once and stores them in a dictionary keyed by term. GetVector returns
 * a copy of a base vector, or for an interaction the elementwise product of its children, written
 * into result when one is supplied. GetLevelIndexes copies category level indexes into a vector
 * the caller provides.
 */
namespace Extreme {
    using System;
    using System.Collections.Generic;
    using DataAnalysis;
    using DataAnalysis.Models;
    using Mathematics;
    using Mathematics.LinearAlgebra;

    internal class TermVectorCache<A> {
        private IDataFrame dataFrame;
        /// <summary>
        /// These are the vectors that later lookups of the same term reuse; GetVector copies from
        /// them instead of returning them.
        /// </summary>
        private Dictionary<ModelTerm, Vector<A>> cache
            = new Dictionary<ModelTerm, Vector<A>>();

        public TermVectorCache(IDataFrame dataFrame) {
            this.dataFrame = dataFrame;
        }

        public Vector<A> GetVector(ModelTerm term) {
            return this.GetVector(term, null);
        }

        public Vector<A> GetVector(ModelTerm term, Vector<A> result) {
            switch (term.Kind) {
            case ModelTermKind.Constant:
            case ModelTermKind.Numerical:
            case ModelTermKind.Indicator:
                // The base vector is copied into result when one is given and cloned otherwise, so
                // writes to the returned vector leave the cached one alone.
                return GetBaseVector(term).CopyToOrClone(
                    result, CloningMethod.Exact);

            case ModelTermKind.Interaction:
                var pt = term as PV;
                var v1 = GetBaseVector(term.Children[0]);
                var v2 = GetBaseVector(term.Children[1]);
                // For example, children a, b and c put a·b into result, and the loop then
                // multiplies by c in place, giving a·b·c per row; this needs at least two
                // children.
                result = Vector.ElementwiseMultiplyInto(v1, v2, result);
                for (int i = 2; i < pt.Children.Count; ++i) {
                    v1 = GetBaseVector(term.Children[i]);
                    result.ElementwiseMultiplyInPlace(v1);
                }

                return result;

            default:
                throw new NotSupportedException();
            }
        }

        public Vector<A> GetBaseVector(ModelTerm term) {
            Vector<A> result;
            switch (term.Kind) {
            case ModelTermKind.Constant:
                // A vector of ones with one entry per data frame row, built on every call and
                // never cached.
                return Vector.CreateConstant(
                    this.dataFrame.RowCount, Operations<A>.One);

            case ModelTermKind.Numerical:
                var nt = term as EV;
                // The column is read and converted on the first request for this term; later
                // requests return the stored vector.
                if (!this.cache.TryGetValue(term, out result)) {
                    // Better to cache it than to ask dataframe
                    this.cache.Add(term, 
                        result = this.dataFrame
                        .GetColumn<string>(nt.GB).As<A>());
                }

                return result;

            case ModelTermKind.Indicator:
                var dt = term as FV;
                // The indicator vector is built from the underlying column as categorical data,
                // using the term's categories, and is then cached under the term.
                if (!this.cache.TryGetValue(term, out result)) {
                    var pt = dt.GB;
                    // Better to cache it than to ask dataframe
                    result = this.dataFrame
                        .GetColumn<string>(pt.GB)
                        .AsCategorical().WithCategories<A>(dt.GB<A>());
                    this.cache.Add(term, result);
                }

                return result;

            default:
                throw new NotSupportedException();
            }

        }

        public void GetLevelIndexes(ModelTerm term, Vector<int> result) {
            switch (term.Kind) {
            case ModelTermKind.Constant:
            case ModelTermKind.Numerical:
            case ModelTermKind.Categorical:
                // The level indexes are copied into the caller's vector; the cache is not used
                // here.
                this.dataFrame.GetCategoricalVector(term)
                    .LevelIndexes.CopyTo(result);
                break;

            case ModelTermKind.Interaction:
                throw new NotSupportedException();

            default:
                // Any other kind leaves result unchanged.
                break;
            }
        }
    }
}
