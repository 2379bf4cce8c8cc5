/*
 * Base classes that extend single-row predictions to whole feature matrices. PredictorAdapter maps
 * each row to one double through the abstract row Predict. ClassifierAdapter picks a row's class
 * as the position of its largest predicted probability. Its matrix Predict wraps the per-row class
 * codes in a categorical vector whose categories are built from the category count.
 */
namespace Extreme {
    using Extreme.Mathematics;
    using System.Diagnostics.CodeAnalysis;
    internal abstract class PredictorAdapter<A> {

        protected PredictorAdapter() {
        }
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Has to be an instance method for derived classes")]
        public virtual Vector<double> Predict(Matrix<A> features, bool normalOnly) {
            // ReduceRows calls the row overload once per row, passing normalOnly through, and
            // gathers the doubles into a vector.
            return features.ReduceRows((Vector<A> row) => this.Predict(row, normalOnly));
        }

        public abstract double Predict(Vector<A> features, bool normalOnly);
    }
    internal abstract class ClassifierAdapter<A> {

        private readonly Extreme.DataAnalysis.IIndex categoryIndex;

        protected ClassifierAdapter(Extreme.DataAnalysis.IIndex categoryIndex) {
            this.categoryIndex = categoryIndex;
        }

        public Extreme.DataAnalysis.IIndex CategoryIndex { get { return this.categoryIndex; } }
        public virtual int Predict(Vector<A> features, bool normalOnly) {
            // Passing null leaves allocation of the result to the row overload. For probabilities
            // (0.2, 0.5, 0.3), MaxIndex returns 1.
            return this.PredictProbabilities(features, null, normalOnly).MaxIndex();
        }
        protected virtual CategoricalVector<int> Predict(Matrix<A> features, bool normalOnly) {
            Extreme.DataAnalysis.Index<int> k = Extreme.DataAnalysis.Index.Create(WE.O(this.CategoryIndex.Length));
            // Class codes come from the virtual row Predict, so an override of either Predict or
            // PredictProbabilities takes effect here.
            Extreme.Mathematics.LinearAlgebra.DenseVector<int> e = features.ReduceRows((Vector<A> row) => this.Predict(row, normalOnly)).AsDenseVector();
            CategoricalVector<int> q = Vector.CreateCategorical(k, e.Storage.Values, ArrayMutability.Immutable);
            // The index of the reduced vector is carried over to the categorical result.
            q.Index = e.Index;
            return q;
        }
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Has to be an instance method for derived classes")]
        public virtual Matrix<A> PredictProbabilities(Matrix<A> features, Matrix<A> result, bool normalOnly) {
            // MapRowsInto pairs each input row with its output row in result and fills it through
            // the row overload.
            return features.MapRowsInto(
                (Vector<A> row, Vector<A> resultRow) => this.PredictProbabilities(row, resultRow, normalOnly), result);
        }

        public abstract Vector<A> PredictProbabilities(Vector<A> features, Vector<A> result, bool normalOnly);
    }
}
