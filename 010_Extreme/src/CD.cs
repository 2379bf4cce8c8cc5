/*
 * Turns data-frame columns into model terms according to a fixed set of shared patterns. Each
 * pattern holds an inclusive range for the number of output columns, a set of AD flags and a
 * default name prefix. The frame overloads take each column in turn and classify it as numerical
 * or categorical. They add up how many output columns it yields, optionally after a placeholder
 * term. The private combining method then checks the total against the range and merges the terms
 * into one term or a collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Extreme.Statistics;
using Extreme.DataAnalysis;
using Extreme.Mathematics;

namespace Extreme {
    /// <summary>
    /// Represents a pattern for model building.
    /// </summary>
    class CD {
        /// <summary>
        /// Inclusive bounds on the number of output columns after categorical expansion, checked by
        /// Z and by the combining O.
        /// </summary>
        private readonly int minVariables;
        private readonly int maxVariables;
        /// <summary>
        /// Bit flags, each tested by one of the boolean properties below.
        /// </summary>
        private readonly AD kind;
        /// <summary>
        /// Default prefix for generated column names when a frame has no column index.
        /// </summary>
        private readonly string name;

        public CD(int minVariables, int maxVariables, AD kind, string name) {
            this.minVariables = minVariables;
            this.maxVariables = maxVariables;
            this.kind = kind;
            this.name = name;
        }

        /// <summary>
        /// Shared pattern instances; int.MaxValue means no upper bound, so hl takes 0 or 1 column,
        /// FB and IB exactly one, HB one or two.
        /// </summary>
        public static readonly CD hk = new CD(0, 0, AD.O, "");
        public static readonly CD hl = new CD(0, 1, AD.V | AD.DB, "w");
        public static readonly CD hm = new CD(0, int.MaxValue, AD.V | AD.Z | AD.AB | AD.BB | AD.CB | AD.FB, "x");
        public static readonly CD AB = new CD(1, int.MaxValue, AD.V | AD.Z | AD.AB | AD.BB | AD.CB | AD.FB, "x");
        public static readonly CD BB = new CD(0, int.MaxValue, AD.V | AD.AB | AD.BB | AD.CB | AD.DB, "x");
        public static readonly CD CB = new CD(1, int.MaxValue, AD.V | AD.AB | AD.BB | AD.CB | AD.DB, "x");
        public static readonly CD DB = new CD(1, int.MaxValue, AD.V | AD.AB | AD.BB | AD.CB | AD.DB, "x");
        public static readonly CD EB = new CD(1, int.MaxValue, AD.Z | AD.EB, "x"); // Do not expand categorical variables
        public static readonly CD FB = new CD(1, 1, AD.V | AD.DB, "y");
        public static readonly CD GB = new CD(1, int.MaxValue, AD.V | AD.AB | AD.DB, "y");
        public static readonly CD HB = new CD(1, 2, AD.V | AD.AB | AD.DB, "y");
        public static readonly CD IB = new CD(1, 1, AD.Z | AD.EB, "y");
        public static readonly CD JB = new CD(1, int.MaxValue, AD.Z | AD.EB, "y");

        public ModelInputGroup O(ModelInputCategory inputCategory) {
            return new ModelInputGroup(inputCategory, this);
        }

        public int MinVariables {
            get { return minVariables; }
        }

        public int MaxVariables {
            get { return maxVariables; }
        }

        /// <summary>
        /// Each property tests a single bit, so a value like AD.V | AD.DB makes both
        /// AllowsNumerical and HasOptionDB true.
        /// </summary>
        public bool AllowsNumerical {
            get { return (kind & AD.V) != 0; }
        }

        public bool AllowsCategorical {
            get { return (kind & AD.Z) != 0; }
        }

        public bool HasOptionBB {
            get { return (kind & AD.BB) != 0; }
        }

        public bool ExpandsCategories {
            get { return (kind & AD.AB) != 0; }
        }

        public bool UsesReferenceLevel {
            get { return (kind & AD.CB) != 0; }
        }

        public bool HasOptionDB {
            get { return (kind & AD.DB) != 0; }
        }

        public bool HasOptionEB {
            get { return (kind & AD.EB) != 0; }
        }

        public bool HasOptionFB {
            get { return (kind & AD.FB) != 0; }
        }

        public string Name {
            get { return name; }
        }

        /// <summary>
        /// Bounds are inclusive: for HB a count of 3 returns false, or throws "Too many columns."
        /// when strict, and for AB a count of 0 fails the minimum.
        /// </summary>
        public bool Z(int count, bool strict = false) {
            if (count < minVariables) {
                if (strict)
                    throw new InvalidOperationException("Not enough columns.");
                else
                    return false;
            } else if (count > maxVariables) {
                if (strict)
                    throw new InvalidOperationException("Too many columns.");
                else
                    return false;
            } else
                return true;
        }

        private Extreme.DataAnalysis.IIndex O(string prefix, int indexEnd) {
            // Names are one-based: prefix "x" with 3 columns gives x1, x2, x3.
            return Index.Create<string>(BC.O(indexEnd, index => prefix + (index + 1).ToString()));
        }

        /// <summary>
        /// Creates a ModelTerm that represents a column or null if the column is invalid.
        /// </summary>
        private ModelTerm O(IVector vector, string name, out int outputWidth) {
            // The numerical test runs first, so a numeric column becomes a numerical term whenever
            // the pattern allows it; otherwise it is converted to a categorical vector.
            var catVector = vector as ICategoricalVector;
            var isNumerical = KDB.Z(vector.ElementType);
            var isCategorical = catVector != null;

            if (AllowsNumerical && isNumerical) {
                // Add numerical variable
                outputWidth = 1;
                return ModelTerm.Numerical(name);
            } else if (AllowsCategorical || ExpandsCategories) {
                // Needs categorical expansion
                if (!isCategorical)
                    catVector = vector.AsCategorical();
                if (ExpandsCategories) {
                    // All terms
                    outputWidth = catVector.CategoryIndex.Length;
                    if (UsesReferenceLevel) // Reference
                        outputWidth--;
                    return ModelTerm.Categorical(name, catVector.CategoryIndex, null);
                } else {
                    // Single term
                    outputWidth = 1;
                    return ModelTerm.Categorical(name, catVector.CategoryIndex, null);
                }
            }

            // Reached when the pattern allows no categoricals and the column is not an allowed
            // numerical, for example a text column under hl.
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Combine terms if necessary, perform basic validation.
        /// </summary>
        private ModelTerm O(List<ModelTerm> terms, int outputWidth) {
            // Same inclusive bounds as Z in strict mode, applied to the expanded width, which
            // includes any placeholder term.
            if (outputWidth < minVariables)
                throw new InvalidOperationException("Not enough columns.");
            else if (outputWidth > maxVariables)
                throw new InvalidOperationException("Too many columns.");

            // A single output column needs no collection, so the first term is returned as is.
            if (outputWidth == 1)
                return terms[0];

            var mtc = new ModelTermCollection(terms, false);
            // Numerical-only patterns flatten the collection to numerical columns, honouring the
            // reference-level flag; any pattern that allows categoricals, even if it also allows
            // numericals, expands to categorical instead.
            if (AllowsNumerical) {
                if (!AllowsCategorical)
                    return mtc.ExpandToNumerical(UsesReferenceLevel);
            }

            if (AllowsCategorical)
                return mtc.ExpandToCategorical();

            return mtc;
        }

        /// <summary>
        /// Z is called non-strict, so an out-of-range count never throws here, and column types are
        /// not examined.
        /// </summary>
        public ModelTerm O(IList<string> columnNames, bool addIntercept = true) {
            // Check number of columns
            var isValid = Z(columnNames.Count, false);
            // Construct expression
            return ModelTerm.Variables(columnNames, addIntercept);
        }

        public ModelTerm O(IDataFrame frame, bool addIntercept = false, bool autoSelect = true, string exprName = null) {
            // A null or columnless frame yields null rather than an exception.
            if (frame == null || frame.ColumnCount == 0)
                return null;

            // exprName only matters when the frame has no column index and names must be
            // generated.
            exprName = exprName ?? name;
            var columnNames = frame.ColumnIndex;
            if (columnNames == null)
                columnNames = O(exprName, frame.ColumnCount);

            var terms = new List<ModelTerm>(frame.ColumnCount);
            int outputWidth = 0;
            // With autoSelect off, a GD placeholder is counted as one output column, so two
            // numerical columns give a width of 3 against the range.
            if (!autoSelect) {
                terms.Add(new GD(null)); // Dummy: should not affect co-variance
                outputWidth = 1;
            }

            for (int i = 0; i < frame.ColumnCount; i++) {
                var vector = frame[i];
                var colName = columnNames[i].ToString();
                int columnOutputWidth = 0;
                var term = O(vector, colName, out columnOutputWidth);
                if (term == null && !addIntercept) {
                    throw new InvalidOperationException("Invalid column");
                }
                terms.Add(term);
                outputWidth += columnOutputWidth;
            }

            return O(terms, outputWidth);
        }

        /// <summary>
        /// Resolves one column by name; its width is computed but not checked against the range.
        /// </summary>
        public ModelTerm V(IDataFrame frame, string exprName) {
            if (frame == null) throw new ArgumentNullException("frame");
            var vector = frame.GetColumn<string>(exprName);
            int outputWidth = 0;
            var term = O(vector, exprName, out outputWidth);
            if (term == null) {
                throw new InvalidOperationException("Invalid column");
            }
            return term;
        }

        public ModelTerm O(IDataFrame frame, string[] names, bool addIntercept) {
            CC.O(frame, "frame");

            // The call binds to the two-argument overload O(IDataFrame, bool), because C# prefers
            // the candidate that needs no omitted optional parameters.
            if (names == null) {
                return O(frame, addIntercept);
            }
            var terms = new List<ModelTerm>(names.Length);
            int outputWidth = 0;
            // Here the placeholder is added when addIntercept is false, and it counts as one
            // output column.
            if (!addIntercept) {
                terms.Add(new GD(null)); // Dummy: should not affect co-variance
                outputWidth = 1;
            }

            foreach (var name in names) {
                // Terms follow the order of names, not the frame's column order.
                var vector = frame.GetColumn<string>(name);
                int columnOutputWidth = 0;
                var term = O(vector, name, out columnOutputWidth);
                if (term == null) {
                    throw new InvalidOperationException("Invalid column");
                }
                terms.Add(term);
                outputWidth += columnOutputWidth;
            }

            return O(terms, outputWidth);
        }

        public ModelTerm O(IDataFrame frame, bool addIntercept) {
            CC.O(frame, "frame");

            var columnNames = frame.ColumnIndex;
            // Generated names use this pattern's own prefix, not a caller-supplied one.
            if (columnNames == null)
                columnNames = O(name, frame.ColumnCount);

            var terms = new List<ModelTerm>(frame.ColumnCount);
            int outputWidth = 0;
            if (!addIntercept) {
                terms.Add(new GD(null)); // Dummy: should not affect co-variance
                outputWidth = 1;
            }

            for (int i = 0; i < frame.ColumnCount; i++) {
                var vector = frame[i];
                var colName = columnNames[i].ToString();
                int columnOutputWidth = 0;
                var term = O(vector, colName, out columnOutputWidth);
                if (term == null) {
                    throw new InvalidOperationException("Invalid column");
                }
                terms.Add(term);
                outputWidth += columnOutputWidth;
            }

            return O(terms, outputWidth);
        }
    }
}
