/*
 * Produces numeric and categorical vectors for model terms from one data frame and memoises
 * per-term results. The value-returning O reads a column by the term's name and converts it to
 * doubles or indicator values. It stores the result in a dictionary shared by the other methods.
 * The ref overload copies or multiplies those vectors into a caller-supplied buffer. eac and the
 * level-index overload expose categorical views for numerical and categorical terms.
 */
using System;
using System.Collections.Generic;

using Extreme.DataAnalysis;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Statistics;

namespace Extreme {
    /// <summary>
    /// Builds the model using a specific frame.
    /// </summary>
    class ZC {
        private IDataFrame frame;
        /// <summary>
        /// Entries are never removed here, so repeat requests for a term return the vector built on
        /// first access.
        /// </summary>
        private Dictionary<ModelTerm, Vector<double>> cache;

        public ZC(IDataFrame frame) {
            this.frame = frame;
            this.cache = new Dictionary<ModelTerm, Vector<double>>();
        }

        /// <summary>
        /// Writes the term's values into the caller's vector, reusing it where possible; kinds not
        /// listed leave it unchanged.
        /// </summary>
        public void O(ModelTerm term, ref Vector<double> vector) {
            switch (term.Kind) {
                case ModelTermKind.Constant:
                case ModelTermKind.Numerical:
                case ModelTermKind.Indicator:
                    // Copying, rather than handing back the cached vector, stops later in-place
                    // products from altering cached data.
                    vector = O(term).CopyToOrClone(vector, CloningMethod.Exact);
                    break;
                case ModelTermKind.Interaction:
                    // Assume that product is possible
                    var interactionTerm = term as RD;
                    var childVector = O(term.Children[0]);
                    var childVector2 = O(term.Children[1]);
                    // Needs at least two children: the first two are multiplied into vector, then
                    // each further child is multiplied in place, so children a, b, c give a*b*c
                    // per row.
                    vector = Vector.ElementwiseMultiplyInto(childVector, childVector2, vector);
                    for (int i = 2; i < interactionTerm.Children.Count; i++) {
                        childVector = O(term.Children[i]);
                        vector.ElementwiseMultiplyInPlace(childVector);
                    }
                    break;
            }
        }

        public Vector<double> O(ModelTerm term) {
            Vector<double> vector;
            switch (term.Kind) {
                case ModelTermKind.Constant:
                    // A fresh vector of ones with RowCount entries is created on every call;
                    // constants are not cached.
                    return Vector.CreateConstant(frame.RowCount, 1.0);
                case ModelTermKind.Numerical:
                    var numericalTerm = term as ID;
                    if (!cache.TryGetValue(term, out vector))
                        cache.Add(term, vector = frame.GetColumn<string>(numericalTerm.FB).As<double>());
                    return vector;
                case ModelTermKind.Indicator:
                    var indicatorTerm = term as JD;
                    if (!cache.TryGetValue(term, out vector)) {
                        var categoricalTerm = indicatorTerm.FB;
                        var tempVector = frame.GetColumn<string>(categoricalTerm.FB) as ICategoricalVector;
                        vector = tempVector.WithCategories<double>(indicatorTerm.FB);
                        cache.Add(term, vector);
                    }
                    return vector;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Copies the per-row level indexes of the term's categorical view into levelIndexes.
        /// </summary>
        public void O(ModelTerm term, Vector<int> levelIndexes) {
            switch (term.Kind) {
                case ModelTermKind.Constant:
                case ModelTermKind.Numerical:
                case ModelTermKind.Categorical:
                    var levels = eac(term).LevelIndexes.CopyTo(levelIndexes);
                    break;
                case ModelTermKind.Interaction:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Numerical terms reuse the cached double vector before viewing it as categorical, whereas
        /// categorical terms are read from the frame on every call.
        /// </summary>
        public ICategoricalVector eac(ModelTerm term) {
            Vector<double> vector;
            switch (term.Kind) {
                case ModelTermKind.Numerical:
                    var numericalTerm = term as ID;
                    if (!cache.TryGetValue(term, out vector))
                        cache.Add(term, vector = frame.GetColumn<string>(numericalTerm.FB).As<double>());
                    return vector.AsCategorical();
                case ModelTermKind.Categorical:
                    var categoricalTerm = term as ND;
                    return frame.GetColumn<string>(categoricalTerm.FB).AsCategorical();
                default:
                    throw new NotSupportedException();
            }
        }
    }
}
