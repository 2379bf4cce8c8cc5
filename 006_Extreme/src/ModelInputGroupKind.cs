using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Extreme.Statistics;
using Extreme.Mathematics;

using DataIndex = Extreme.DataAnalysis.Index;


namespace Extreme {
    /// <summary>
    /// Describes one kind of model input group: an inclusive range of allowed column counts, a flag
    /// set read by the boolean properties, and a name prefix. It builds model terms from data frame
    /// columns by checking each column against the flags, adding up the columns each term will
    /// occupy, and then checking that total against the range.
    /// </summary>
    internal class ModelInputGroupKind {

        /// <summary>
        /// Lower bound of the column count, inclusive; zero lets the group be empty.
        /// </summary>
        private readonly int minColumns;
        /// <summary>
        /// Upper bound of the column count, inclusive; int.MaxValue is used where the preset has no
        /// practical limit.
        /// </summary>
        private readonly int maxColumns;
        /// <summary>
        /// Each Allows, Uses and Is property tests one bit of this value, so a preset's behaviour
        /// comes entirely from which bits it combines.
        /// </summary>
        private readonly VU flags;

        /// <summary>
        /// Used by CreateColumnIndex to name columns when a frame has no column index, giving names
        /// such as x1, x2.
        /// </summary>
        private readonly string namePrefix;



        public static readonly ModelInputGroupKind None = new ModelInputGroupKind(0, 0, VU.O, "");

        /// <summary>
        /// Holds zero or one column, with AllowsNumerical and IsNumericKind true and nothing
        /// categorical allowed.
        /// </summary>
        public static readonly ModelInputGroupKind OptionalWeights = new ModelInputGroupKind(0, 1, VU.Z | VU.EB, "w");

        public static readonly ModelInputGroupKind OptionalFeatures = new ModelInputGroupKind(0, int.MaxValue, VU.Z | VU.AB | VU.BB | VU.DB | VU.GB, "x");
        public static readonly ModelInputGroupKind Features = new ModelInputGroupKind(1, int.MaxValue, VU.Z | VU.AB | VU.BB | VU.DB | VU.GB, "x");

        public static readonly ModelInputGroupKind OptionalNumericFeatures = new ModelInputGroupKind(0, int.MaxValue, VU.Z | VU.BB | VU.DB | VU.EB, "x");
        public static readonly ModelInputGroupKind NumericFeatures = new ModelInputGroupKind(1, int.MaxValue, VU.Z | VU.BB | VU.DB | VU.EB, "x");

        /// <summary>
        /// Differs from NumericFeatures only by having CB in place of DB, so UsesAbsoluteEncoding
        /// is true and UsesFullDummyEncoding is false; a categorical column then takes one column
        /// fewer.
        /// </summary>
        public static readonly ModelInputGroupKind NumericFeaturesAbsoluteEncoding = new ModelInputGroupKind(1, int.MaxValue, VU.Z | VU.BB | VU.CB | VU.EB, "x");
        /// <summary>
        /// Has no Z bit, so numeric vectors are not kept as numerical terms; CreateTerm converts
        /// them to categorical instead.
        /// </summary>
        public static readonly ModelInputGroupKind CategoricalFeatures = new ModelInputGroupKind(1, int.MaxValue, VU.AB | VU.FB, "x");

        public static readonly ModelInputGroupKind SingleTarget = new ModelInputGroupKind(1, 1, VU.Z | VU.EB, "y");

        public static readonly ModelInputGroupKind MultipleTargets = new ModelInputGroupKind(1, int.MaxValue, VU.Z | VU.BB | VU.EB, "y");

        /// <summary>
        /// Accepts totals of one or two columns; a categorical column with dummy expansion can use
        /// up the whole range by itself.
        /// </summary>
        public static readonly ModelInputGroupKind OneOrTwoTargets = new ModelInputGroupKind(1, 2, VU.Z | VU.BB | VU.EB, "y");

        public static readonly ModelInputGroupKind SingleCategoricalTarget = new ModelInputGroupKind(1, 1, VU.AB | VU.FB, "y");
        public static readonly ModelInputGroupKind CategoricalTargets = new ModelInputGroupKind(1, int.MaxValue, VU.AB | VU.FB, "y");


        public ModelInputGroupKind(int minColumns, int maxColumns, VU flags, string namePrefix) {
            this.minColumns = minColumns;
            this.maxColumns = maxColumns;
            this.flags = flags;
            this.namePrefix = namePrefix;
        }

        public Extreme.DataAnalysis.Models.ModelInputGroup CreateGroup(Extreme.DataAnalysis.Models.ModelInputCategory category) {
            return new Extreme.DataAnalysis.Models.ModelInputGroup(category, this);
        }




        public int MinimumColumnCount {
            get {
                return this.minColumns;
            }
        }
        public int MaximumColumnCount {
            get {
                return this.maxColumns;
            }
        }

        public bool AllowsNumerical {
            get {
                return (this.flags & VU.Z) != 0;
            }
        }

        public bool AllowsCategorical {
            get {
                return (this.flags & VU.AB) != 0;
            }
        }
        public bool UsesAbsoluteEncoding {
            get {
                return (this.flags & VU.CB) != 0;
            }
        }
        public bool AllowsDummyVariables {
            get {
                return (this.flags & VU.BB) != 0;
            }
        }
        public bool UsesFullDummyEncoding {
            get {
                return (this.flags & VU.DB) != 0;
            }
        }
        public bool IsNumericKind {
            get {
                return (this.flags & VU.EB) != 0;
            }
        }
        public bool IsCategoricalKind {
            get {
                return (this.flags & VU.FB) != 0;
            }
        }
        public bool IsMixedKind {
            get {
                return (this.flags & VU.GB) != 0;
            }
        }


        public string NamePrefix {
            get {
                return this.namePrefix;
            }
        }




        /// <summary>
        /// Both bounds are inclusive. For example, SingleTarget (1..1) given count 2 returns false,
        /// or throws "Too many columns." when throwOnError is true; count 0 gives "Not enough
        /// columns."
        /// </summary>
        public bool IsValidColumnCount(int count, bool throwOnError = false) {
            if (count < this.minColumns) {
                if (throwOnError) {
                    throw new InvalidOperationException("Not enough columns.");
                }
                return false;
            }
            if (count > this.maxColumns) {
                if (throwOnError) {
                    throw new InvalidOperationException("Too many columns.");
                }
                return false;
            }
            return true;
        }

        private DataAnalysis.IIndex CreateColumnIndex(string prefix, int count) {
            // The lambda uses 1-based positions, so with prefix "y" the position 0 becomes "y1".
            return DataIndex.Create(WE.O(count, (int i) => prefix + (i + 1).ToString()));
        }





        /// <summary>
        /// Picks a numerical or categorical term for the vector and reports through columnCount how
        /// many model columns it will occupy. Example: a 4-category vector in NumericFeatures
        /// (dummy, full encoding) gives 4, in NumericFeaturesAbsoluteEncoding gives 3, and in
        /// CategoricalFeatures (no dummy bit) gives 1.
        /// </summary>
        public Extreme.DataAnalysis.Models.ModelTerm CreateTerm(IVector vector, string name, out int columnCount) {
            var categorical = vector as ICategoricalVector;

            // The result depends only on the vector's element type; whether the vector is
            // categorical is checked separately, so a vector can be both.
            bool isNumeric = JU.AB(vector.ElementType);



            bool isCategorical = categorical != null;


            if (AllowsNumerical && isNumeric) {
                // A numeric vector that is also categorical stays numerical only when the group
                // accepts neither categorical terms nor dummy variables; otherwise it falls
                // through to the categorical path.
                if (!isCategorical || (!AllowsCategorical && !AllowsDummyVariables)) {
                    columnCount = 1;
                    return Extreme.DataAnalysis.Models.ModelTerm.Numerical(name);
                }
            }
 
            
            if (AllowsCategorical || AllowsDummyVariables) {
                if (!isCategorical) {
                    // Non-categorical vectors are converted here, so a numeric column placed in a
                    // categorical-only group still yields a categorical term.
                    categorical = vector.AsCategorical();
                }

                if (AllowsDummyVariables) {
                    columnCount = categorical.CategoryIndex.Length;

                    if (!UsesFullDummyEncoding) {
                        // Without full dummy encoding, one category is left out, so the term takes
                        // one column fewer than the number of categories.
                        columnCount--;
                    }
                } else {
                    columnCount = 1;
                }
                return Extreme.DataAnalysis.Models.ModelTerm.Categorical(name, categorical.CategoryIndex, categorical.Encoding);
            }


            // Reached when the group allows only numerical terms and the element type is not
            // numeric, and for the None preset, which allows nothing.
            throw new InvalidOperationException("The variable is not of a kind that is allowed in the group.");
        }






        /// <summary>
        /// Repeats the range check of IsValidColumnCount in its throwing form, then picks the form
        /// of the combined term from the group's flags.
        /// </summary>
        private Extreme.DataAnalysis.Models.ModelTerm CombineTerms(List<Extreme.DataAnalysis.Models.ModelTerm> terms, int columnCount) {
  
            if (columnCount < this.minColumns) {
                throw new InvalidOperationException("Not enough columns.");
            }
            if (columnCount > this.maxColumns) {
                throw new InvalidOperationException("Too many columns.");
            }




            // With a total of one column, the first list entry is returned directly instead of
            // being wrapped in a collection.
            if (columnCount == 1) {
                return terms[0];
            }

            var collection = new Extreme.DataAnalysis.Models.ModelTermCollection(terms, false);


            // Groups that are numerical-only expand every term to numeric columns, using the
            // group's dummy and absolute encoding choices; any group allowing categorical expands
            // to categorical; other groups get the collection unchanged.
            if (AllowsNumerical) {
                if (!AllowsCategorical) {
                    return collection.ExpandToNumerical(UsesFullDummyEncoding, UsesAbsoluteEncoding);
                }
            }
            if (AllowsCategorical) {
                return collection.ExpandToCategorical();
            }

            return collection;
        }






        public Extreme.DataAnalysis.Models.ModelTerm FromVariables(IList<string> names, bool includeIntercept = true) {
            bool isValid = IsValidColumnCount(names.Count);
            return DataAnalysis.Models.ModelTerm.Variables(names, includeIntercept);
        }




        /// <summary>
        /// Unlike the other builders, this overload returns null for a null frame instead of
        /// handing it to CF.O. An explicit prefix overrides the group's own prefix for generated
        /// column names.
        /// </summary>
        public Extreme.DataAnalysis.Models.ModelTerm FromDataFrame(Extreme.DataAnalysis.IDataFrame frame, bool allowInvalidColumns = false, bool includeIntercept = true, string prefix = null) {

            if (frame == null) {
                return null;
            }
            prefix = prefix ?? this.namePrefix;


            var columnIndex = frame.ColumnIndex;
            if (columnIndex == null) {
                columnIndex = CreateColumnIndex(prefix, frame.ColumnCount);
            }

            var names = columnIndex;


            List<Extreme.DataAnalysis.Models.ModelTerm> terms = new List<Extreme.DataAnalysis.Models.ModelTerm>(frame.ColumnCount);
            int totalColumns = 0;
            if (!includeIntercept) {
                // When includeIntercept is false, a CV term built from null is put first and
                // counted as one column toward the range check.
                terms.Add(new CV(null));
                totalColumns = 1;
            }


            for (int j = 0; j < frame.ColumnCount; j++) {
                var column = frame[j];
                var name = names[j].ToString();

                int count = 0;
                var mt = CreateTerm(column, name, out count);
                if (mt == null && !allowInvalidColumns) {
                    throw new InvalidOperationException("Invalid column");
                }

                terms.Add(mt);
                // The total sums the count of every column. Example: two numeric columns and a
                // 3-category column under full dummy encoding give 1 + 1 + 3 = 5, which is then
                // checked against the maximum.
                totalColumns += count;
            }



            return CombineTerms(terms, totalColumns);
        }


        /// <summary>
        /// Builds a term for one named column; the column count is computed but not checked against
        /// this group's range.
        /// </summary>
        public Extreme.DataAnalysis.Models.ModelTerm FromColumn(Extreme.DataAnalysis.IDataFrame frame, string columnName) {
            CF.O(frame, "frame");
            var column = frame.GetColumn(columnName);

            int count;
            var mt = CreateTerm(column, columnName, out count);
            if (mt == null) {
                throw new InvalidOperationException("Invalid column");
            }

            return mt;
        }



        public Extreme.DataAnalysis.Models.ModelTerm FromColumns(DataAnalysis.IDataFrame frame, string[] columnNames, bool includeIntercept) {
            CF.O(frame, "frame");

            if (columnNames == null) {
                // With two arguments this resolves to the two-parameter FromDataFrame overload,
                // since an exact match is preferred over one that needs optional parameters.
                return FromDataFrame(frame, includeIntercept);
            }


            List<Extreme.DataAnalysis.Models.ModelTerm> terms = new List<Extreme.DataAnalysis.Models.ModelTerm>(columnNames.Length);
            int totalColumns = 0;
            if (!includeIntercept) {
                terms.Add(new CV(null));
                totalColumns = 1;
            }


            // Terms follow the order of columnNames, and a name given twice adds its term and
            // columns twice.
            foreach (var name in columnNames) {
                var column = frame.GetColumn(name);

                int count = 0;
                var mt = CreateTerm(column, name, out count);
                if (mt == null) {
                    throw new InvalidOperationException("Invalid column");
                }

                terms.Add(mt);
                totalColumns += count;
            }



            return CombineTerms(terms, totalColumns);
        }






        /// <summary>
        /// Always names generated columns with the group's own prefix and has no option to skip
        /// invalid columns; otherwise it builds terms the same way as the longer overload.
        /// </summary>
        public Extreme.DataAnalysis.Models.ModelTerm FromDataFrame(Extreme.DataAnalysis.IDataFrame frame, bool includeIntercept) {
            CF.O(frame, "frame");


            var columnIndex = frame.ColumnIndex;
            if (columnIndex == null) {
                columnIndex = CreateColumnIndex(this.namePrefix, frame.ColumnCount);
            }


            List<Extreme.DataAnalysis.Models.ModelTerm> terms = new List<Extreme.DataAnalysis.Models.ModelTerm>(frame.ColumnCount);
            int totalColumns = 0;
            if (!includeIntercept) {
                terms.Add(new CV(null));
                totalColumns = 1;
            }


            for (int i = 0; i < frame.ColumnCount; i++) {
                var column = frame[i];
                var name = columnIndex[i].ToString();

                int count = 0;
                var mt = CreateTerm(column, name, out count);
                if (mt == null) {
                    throw new System.InvalidOperationException("Invalid column");
                }

                terms.Add(mt);
                totalColumns += count;
            }



            return CombineTerms(terms, totalColumns);
        }


    }



}
