using System;
using System.Diagnostics.CodeAnalysis;
using Extreme.DataAnalysis;
using Extreme.DataAnalysis.Models;
using Extreme.Mathematics;

namespace Extreme
{
    internal class ModelAdapter
    {
        private readonly ModelTermCollection inputSchema;
        private readonly ModelTermCollection modelSchema;

        /// <summary>
        /// Built lazily from the two schemas; it maps each model column to its position in the
        /// input schema.
        /// </summary>
        private int[] delColumnIndex;

        private Index<string> categoryIndex;

        // Creates a new model adapter

        public ModelAdapter(ModelTermCollection inputSchema, ModelTermCollection modelSchema)
        {
            this.inputSchema = inputSchema;
            this.modelSchema = modelSchema;
        }

        /// <summary>
        /// Gets the input schema for this model.
        /// </summary>
        /// 
        /// <remarks>
        /// The input schema is the terms that are used to generate model features.
        /// </remarks>
        /// 
        public ModelTermCollection InputSchema {
            get { return inputSchema; }
        }

        /// <summary>
        /// Gets the schema for the fitted model.
        /// </summary>
        /// 
        /// <remarks>
        /// The model schema contains the terms of the fitted model.
        /// </remarks>
        /// 
        public ModelTermCollection ModelSchema {
            get { return modelSchema; }
        }

        internal int[] FeatureIndices {
            get {
                if (delColumnIndex == null)
                    delColumnIndex = InputSchema.GetIndex(true).Lookup(ModelSchema.GetIndex(true));
                return delColumnIndex;
            }
        }

        public Index<string> CategoryIndex {
            get {
                if (categoryIndex == null)
                    categoryIndex = new ModelTermCollection(ModelSchema.fph(), false).GetIndex(false);
                return categoryIndex;
            }
            protected set { categoryIndex = value; }
        }

        // Returns true if the provided values match the input schema       

        private static bool TryMatchIndex<A>(Vector<A> variables, Index<string> set, out Vector<A> fVars)
        {
            fVars = null;
            if (variables.Length != set.Length)
                return false;
            // Without a string key index the values are taken in their current order; only the
            // lengths are checked.
            if (ReferenceEquals(variables.Index, set) || variables.Index == null || variables.Index.KeyType != typeof (string))
            {
                fVars = variables;
                return true;
            }
            int[] order;
            // Succeeds when both indexes hold the same keys; order then rearranges the values into
            // the set's order.
            if (((Index<string>) variables.Index).RG(set, out order))
            {
                fVars = variables[order];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Creates the input matrix for use with model initializers.
        /// </summary>
        /// <typeparam name="A">The type of value in the input matrix.</typeparam>
        /// <param name="data">The input data frame.</param>
        /// <param name="inputSchema">The input schema.</param>
        /// <returns>A matrix containing the input values (features).</returns>
        /// 
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0"),
         SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
        public static Matrix<A> CreateInputMatrix<A>(IDataFrame data, ModelTermCollection inputSchema)
        {
            var inputMatrix = Matrix.Create<A>(data.RowCount, inputSchema.Count);

            var transformer = new TV<A>(data);
            // Apply the calculation to every column

            for (int j = 0; j < inputSchema.Count; j++)
            {
                var term = inputSchema[j];
                // Each column is filled in place by the transformer, so the term's values land
                // directly in the matrix.
                var v = inputMatrix.GetColumn(j);

                transformer.O(term, v); // transform the input vector
            }

            // Keeps row labels from the data and names columns after the schema terms.
            inputMatrix.RowIndex = data.RowIndex;
            inputMatrix.ColumnIndex = inputSchema.GetIndex(false);
            
            return inputMatrix;
        }

        /// <summary>
        /// Creates the response vector for use with model initializers.
        /// </summary>
        /// <typeparam name="A">The type of value in the response vector.</typeparam>
        /// <param name="data">The input data frame.</param>
        /// <param name="responseSchema">The response schema.</param>
        /// <returns>A vector containing the response (target) values.</returns>
        /// 
        public static Vector<A> CreateResponseVector<A>(IDataFrame data, ModelTermCollection responseSchema)
        {
            if (data == null)
                return null;

            var varOffset = 0;

            // A leading constant term is skipped, so the response is the first non-constant term.
            if (responseSchema[0].Kind == ModelTermKind.Constant)
                varOffset = 1;

            var transformer = new TV<A>(data);
            var v = transformer.O(responseSchema[varOffset]);
            v.Index = data.RowIndex;
            // Only one response term is used; further terms are ignored.
            v.Name = responseSchema[varOffset].ToString();

            return v;
        }

        public static ICategoricalVector CreateCategoricalVector<A>(IDataFrame data, ModelTermCollection inputSchema)
        {
            if (data == null)
                return null;

            if (inputSchema == null)
            {
                // With no schema the frame must hold exactly one column.
                if (data.ColumnCount != 1)
                    throw new DimensionMismatchException("Cannot transform multiple columns into a single vector.");
                return data[0].AsCategorical();
            }

            var schema = inputSchema.ExpandToCategorical();

            // The expanded schema must hold one term, since the result is a single vector.
            if (schema.Count > 1)
                throw new DimensionMismatchException("Cannot transform multiple columns into a single vector.");

            // A frame that is itself a vector is converted directly and the schema term is not
            // applied.
            var df = data as IVector;
            if (df != null)
            {
                return df.AsCategorical();
            }
            var term = schema[0];
            return UV.O(data, term);
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1506", Justification = "Very complex type switch.")]
        public static ICategoricalVector[] CreateCategoricalVectors<A>(IDataFrame data, ModelTermCollection inputSchema)
        {
            if (data == null)
                return null;

            // Constructed and then discarded; the result is unused.
            new TV<A>(data);

            var inputs = new ICategoricalVector[inputSchema.Count];

            for (int i = 0; i < inputs.Length; ++i)
            {
                var input = UV.O(data, inputSchema[i]);
                ((IVector)input).Index = data.RowIndex;
                inputs[i] = input;
            }

            return inputs;
        }
    }
}
