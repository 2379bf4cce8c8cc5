using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme
{
    /// <summary>Column kinds a model input group accepts (see ModelInputGroupKind).</summary>
    [Flags]
    internal enum VU
    {
        O = 0, Z = 1, AB = 2, BB = 4, CB = 8, DB = 16, EB = 32, FB = 64, GB = 128
    }
}

namespace Extreme.DataAnalysis.Models
{
    /// <summary>
    /// The columns of one category (features, targets, weights) of a model's input. Observations with a missing value
    /// in any column of the input are discarded listwise (<see cref="MultipleMissingValueAction.DiscardListwise"/>, the
    /// default): every group returns only the rows that are complete in all groups.
    /// </summary>
    public class ModelInputGroup
    {
        readonly List<IVector> columns = new List<IVector>();
        readonly List<string> names = new List<string>();
        bool noIntercept;
        ModelTerm schema;

        internal ModelInputGroup(ModelInputCategory category, ModelInputGroupKind kind)
        {
            Category = category;
            Kind = kind;
        }

        public ModelInputCategory Category { get; }
        internal ModelInputGroupKind Kind { get; }
        internal ModelInput Owner { get; set; }
        public int ColumnCount => columns.Count;
        internal IList<IVector> Columns => columns;
        public IList<string> ColumnNames => names;

        void Set(IEnumerable<IVector> values, IEnumerable<string> columnNames)
        {
            var newColumns = values.ToList();
            var newNames = (columnNames ?? Enumerable.Empty<string>()).ToList();
            for (int i = newNames.Count; i < newColumns.Count; i++)
                newNames.Add(NameOf(newColumns[i]) ?? Kind.NamePrefix + (i + 1));
            Kind.IsValidColumnCount(newColumns.Count, true);
            columns.Clear();
            columns.AddRange(newColumns);
            names.Clear();
            names.AddRange(newNames);
            schema = null;
        }

        static string NameOf(IVector column) => column.Name != null && column.Name.Length > 0 ? Convert.ToString(column.Name[0]) : null;

        /// <summary>The named columns of the data frame (all of them when <paramref name="names"/> is null); a null name stands for no column.</summary>
        public void Populate(IDataFrame dataFrame, params string[] names)
        {
            if (names == null && dataFrame != null)
            {
                Set(Enumerable.Range(0, dataFrame.ColumnCount).Select(j => dataFrame[j]),
                    Enumerable.Range(0, dataFrame.ColumnCount).Select(j => Convert.ToString(dataFrame.ColumnIndex[j])));
                return;
            }
            var used = (names ?? new string[0]).Where(n => n != null).ToArray();
            if (used.Length == 0) { Clear(); return; }
            if (dataFrame == null) throw new ArgumentNullException("dataFrame");
            Set(used.Select(n => dataFrame.GetColumn(n)), used);
        }

        public void Populate(IDataFrame dataFrame, bool noIntercept, params string[] names)
        {
            this.noIntercept = noIntercept;
            Populate(dataFrame, names);
        }

        public void Populate(IDataFrame dataFrame, bool noIntercept, string name, bool includeIntercept, bool createMissing)
        {
            Populate(dataFrame, noIntercept, name);
        }

        public void Populate(Matrix<double> values, bool noIntercept)
        {
            this.noIntercept = noIntercept;
            if (values == null) { Clear(); return; }
            Set(Enumerable.Range(0, values.ColumnCount).Select(j => (IVector)values.GetColumn(j)),
                values.ColumnIndex is Index<string> labels ? labels : null);
        }

        public void Populate(IEnumerable<Vector<double>> values, bool noIntercept)
        {
            this.noIntercept = noIntercept;
            if (values == null) { Clear(); return; }
            Set(values, null);
        }

        public void Populate(IEnumerable<ICategoricalVector> values)
        {
            if (values == null) { Clear(); return; }
            Set(values, null);
        }

        public void Populate(ICategoricalVector values)
        {
            if (values == null) { Clear(); return; }
            Set(new IVector[] { values }, null);
        }

        public void Populate(Vector<double> values) { Populate(values, null); }

        public void Populate(Vector<double> values, string name)
        {
            if (values == null) { Clear(); return; }
            Set(new IVector[] { values }, name == null ? null : new[] { name });
        }

        void Clear()
        {
            columns.Clear();
            names.Clear();
            schema = null;
        }

        /// <summary>Whether the model includes an intercept: the design then begins with a column of ones.</summary>
        public bool HasIntercept => !noIntercept;
        public void AddIntercept() { noIntercept = false; schema = null; }
        public void RemoveIntercept() { noIntercept = true; schema = null; }

        /// <summary>
        /// The terms of the design: the constant (when there is an intercept), then one term per column, or the
        /// numerical columns of the <see cref="Schema"/> when one is set (e.g. the powers of a polynomial).
        /// </summary>
        public ModelTermCollection ExpandedSchema
        {
            get
            {
                var terms = new List<ModelTerm>();
                if (!noIntercept && Category == ModelInputCategory.Features) terms.Add(ModelTerm.Constant);
                if (schema != null)
                    terms.AddRange(schema.ExpandToNumerical(false).Where(t => t.Kind != ModelTermKind.Constant));
                else
                    for (int j = 0; j < columns.Count; j++)
                    {
                        int count;
                        terms.Add(Kind.CreateTerm(columns[j], names[j], out count));
                    }
                return new ModelTermCollection(terms, false);
            }
        }

        public ModelTerm Schema
        {
            get { return schema ?? ExpandedSchema; }
            set { schema = value; }
        }

        /// <summary>The values of a numerical term of the schema at the given rows: a column, a product of columns, or ones.</summary>
        double Evaluate(ModelTerm term, int row)
        {
            switch (term.Kind)
            {
                case ModelTermKind.Constant:
                    return 1.0;
                case ModelTermKind.Numerical:
                    int j = names.IndexOf(term.ToString());
                    if (j < 0) throw new KeyNotFoundException("The model input has no column '" + term + "'.");
                    return Value<double>(columns[j], row);
                case ModelTermKind.Interaction:
                    double product = 1.0;
                    foreach (var factor in term.Children) product *= Evaluate(factor, row);
                    return product;
                default:
                    throw new NotSupportedException("Terms of kind " + term.Kind + " cannot be evaluated here.");
            }
        }

        /// <summary>The positions of the observations that have no missing value in any group of the input.</summary>
        int[] Rows => Owner != null ? Owner.CompleteRows() : ModelInput.CompleteRows(columns, RowCount);

        internal int RowCount => columns.Count == 0 ? 0 : columns[0].Length;

        public Matrix<T> AsMatrix<T>()
        {
            if (columns.Count == 0) return null;
            int[] rows = Rows;
            if (schema != null)
            {
                var terms = ExpandedSchema.Where(t => t.Kind != ModelTermKind.Constant).ToArray();
                var design = new DenseMatrix<T>(rows.Length, terms.Length,
                    (i, j) => (T)Convert.ChangeType(Evaluate(terms[j], rows[i]), typeof(T)));
                design.ColumnIndex = Index.Create(terms.Select(t => t.ToString()));
                return design;
            }
            var result = new DenseMatrix<T>(rows.Length, columns.Count, (i, j) => Value<T>(columns[j], rows[i]));
            result.ColumnIndex = Index.Create(names);
            return result;
        }

        public Matrix<double> AsMatrix() => AsMatrix<double>();

        public Vector<T> AsVector<T>()
        {
            if (columns.Count == 0) return null;
            int[] rows = Rows;
            var column = columns[0];
            if (column is Vector<T> v && rows.Length == v.Length) return v;
            return new DenseVector<T>(rows.Length, i => Value<T>(column, rows[i]));
        }

        public Vector<double> AsVector() => AsVector<double>();

        public ICategoricalVector AsCategorical() => columns.Count == 0 ? null : Categorical(columns[0]);

        public ICategoricalVector[] AsCategoricalColumns() => columns.Select(Categorical).ToArray();

        ICategoricalVector Categorical(IVector column)
        {
            int[] rows = Rows;
            return (rows.Length == column.Length ? column : column.GetValues(rows)).AsCategorical();
        }

        static T Value<T>(IVector column, int index)
        {
            var value = column.GetValue(index);
            return value is T t ? t : (T)Convert.ChangeType(value, typeof(T));
        }
    }

    /// <summary>The data a model is fitted to: features, targets and observation weights.</summary>
    public class ModelInput
    {
        ModelInput(ModelInputGroupKind features, ModelInputGroupKind targets)
        {
            Features = features.CreateGroup(ModelInputCategory.Features);
            Targets = targets.CreateGroup(ModelInputCategory.Target);
            Weights = ModelInputGroupKind.OptionalWeights.CreateGroup(ModelInputCategory.Weight);
            Features.Owner = Targets.Owner = Weights.Owner = this;
        }

        public ModelInputGroup Features { get; }
        public ModelInputGroup Targets { get; }
        public ModelInputGroup Weights { get; }

        /// <summary>Input of a regression model: one numeric target and numeric features.</summary>
        public static ModelInput Create() => new ModelInput(ModelInputGroupKind.NumericFeatures, ModelInputGroupKind.SingleTarget);
        /// <summary>Input of a model that may have no features.</summary>
        public static ModelInput CreateEmpty() => new ModelInput(ModelInputGroupKind.OptionalNumericFeatures, ModelInputGroupKind.SingleTarget);
        /// <summary>Input of an analysis of variance: one target, categorical factors.</summary>
        internal static ModelInput AB() => new ModelInput(ModelInputGroupKind.CategoricalFeatures, ModelInputGroupKind.SingleTarget);
        /// <summary>Input of a clustering model: features only.</summary>
        internal static ModelInput FB() => new ModelInput(ModelInputGroupKind.NumericFeatures, ModelInputGroupKind.None);
        /// <summary>Input of a transformation model: features only, possibly none yet.</summary>
        internal static ModelInput GB() => new ModelInput(ModelInputGroupKind.OptionalNumericFeatures, ModelInputGroupKind.None);
        /// <summary>Input of a time series model: the series as its single target, observations in row order.</summary>
        public static ModelInput FromRows() => new ModelInput(ModelInputGroupKind.OptionalNumericFeatures, ModelInputGroupKind.SingleTarget);

        /// <summary>The number of observations: the rows that are complete in every group.</summary>
        public int RowCount => CompleteRows().Length;

        internal int[] CompleteRows()
        {
            var all = Features.Columns.Concat(Targets.Columns).Concat(Weights.Columns).ToList();
            return CompleteRows(all, all.Count == 0 ? 0 : all.Max(c => c.Length));
        }

        internal static int[] CompleteRows(IList<IVector> columns, int rowCount)
        {
            foreach (var column in columns)
                if (column.Length != rowCount) throw new DimensionMismatchException("The columns of the model input differ in length.");
            return Enumerable.Range(0, rowCount).Where(i => columns.All(c => !c.IsMissing(i))).ToArray();
        }

        /// <summary>
        /// Fills targets and features from a formula "y ~ x1 + x2" (FormulaParser.cs is out of the build:
        /// only additive terms of plain column names, and "- 1" or "+ 0" for no intercept, are read here).
        /// </summary>
        public void PopulateFromFormula(IDataFrame dataFrame, string formula)
        {
            var sides = formula.Split('~');
            var rhs = sides[sides.Length - 1];
            if (sides.Length > 1)
                Targets.Populate(dataFrame, sides[0].Trim());
            var terms = Regex.Replace(rhs, @"-\s*", "+-").Split('+').Select(s => s.Trim()).Where(s => s.Length > 0).ToList();
            if (terms.Contains("0") || terms.Contains("-1")) Features.RemoveIntercept();
            Features.Populate(dataFrame, terms.Where(s => s != "1" && s != "0" && s != "-1").ToArray());
        }
    }
}
