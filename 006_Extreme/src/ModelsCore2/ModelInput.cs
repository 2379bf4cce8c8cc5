using System;
using System.Collections.Generic;
using System.Linq;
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
    /// <summary>The columns of one category (features, targets, weights) of a model's input.</summary>
    public class ModelInputGroup
    {
        readonly List<IVector> columns = new List<IVector>();

        internal ModelInputGroup(ModelInputCategory category, ModelInputGroupKind kind)
        {
            Category = category;
            Kind = kind;
        }

        public ModelInputCategory Category { get; }
        internal ModelInputGroupKind Kind { get; }
        public int ColumnCount => columns.Count;

        void Set(IEnumerable<IVector> values)
        {
            columns.Clear();
            columns.AddRange(values);
            Kind.IsValidColumnCount(columns.Count, true);
        }

        public void Populate(IDataFrame dataFrame, params string[] names)
        {
            Set(names.Select(n => dataFrame.GetColumn(n)));
        }

        public void Populate(Matrix<double> values, bool copy)
        {
            Set(Enumerable.Range(0, values.ColumnCount)
                .Select(j => (IVector)(copy ? values.GetColumn(j).Clone() : values.GetColumn(j))));
        }

        public void Populate(IEnumerable<Vector<double>> values, bool copy)
        {
            Set(values.Select(v => (IVector)(copy ? v.Clone() : v)));
        }

        public void Populate(Vector<double> values)
        {
            if (values == null) { columns.Clear(); return; }
            Set(new IVector[] { values });
        }

        public Matrix<T> AsMatrix<T>()
        {
            int rows = columns.Count == 0 ? 0 : columns[0].Length;
            return new DenseMatrix<T>(rows, columns.Count, (i, j) => Value<T>(columns[j], i));
        }

        public Vector<T> AsVector<T>()
        {
            if (columns.Count == 0) return null;
            var column = columns[0];
            if (column is Vector<T> v) return v;
            return new DenseVector<T>(column.Length, i => Value<T>(column, i));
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

        /// <summary>
        /// Fills targets and features from a formula "y ~ x1 + x2" (FormulaParser.cs is out of the build:
        /// only additive terms of plain column names are read here).
        /// </summary>
        public void PopulateFromFormula(IDataFrame dataFrame, string formula)
        {
            var sides = formula.Split('~');
            var rhs = sides[sides.Length - 1];
            if (sides.Length > 1)
                Targets.Populate(dataFrame, sides[0].Trim());
            Features.Populate(dataFrame, rhs.Split('+').Select(s => s.Trim()).Where(s => s.Length > 0 && s != "1").ToArray());
        }
    }
}
