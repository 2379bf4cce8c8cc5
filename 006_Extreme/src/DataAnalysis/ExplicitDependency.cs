/*
 * Holds a row index and a column index, either of which may be null, and reports the row index as
 * the dependent index as well. Its overrides replace one axis and keep the other, returning this
 * when the new index is the same reference as the stored one. Setting a missing-value label or
 * value moves to an ExplicitMissingValues that keeps both indexes.
 */
using Extreme.Mathematics;
using System;

namespace Extreme.DataAnalysis
{
    class ExplicitDependency<T1>: DataMapping<T1>
    {
        private readonly IIndex rowIndex, columnIndex;

        public ExplicitDependency(IIndex rows, IIndex columns)
            : base()
        {
            this.rowIndex = rows;
            this.columnIndex = columns;
        }

        public override DataMapping<T0> Create<T0>()
        {
            // For the same element type the instance itself is returned through an object cast.
            // Any other type gets a new mapping that carries only the two indexes.
            if (typeof(T0) == typeof(T1))
                return (DataMapping<T0>)(object)this;
            else
                return new ExplicitDependency<T0>(rowIndex, columnIndex);
        }

        public override IIndex RowIndex
        {
            get { return rowIndex; }
        }

        public override IIndex ColumnIndex
        {
            get { return columnIndex; }
        }

        public override IIndex DependentIndex
        {
            get { return rowIndex; }
        }

        public override DataMapping<T1> WithRowIndex(IIndex rowIndex)
        {
            // Uses reference equality, so an equal but distinct index object still produces a new
            // mapping.
            if (rowIndex == this.rowIndex)
                return this;

            return new ExplicitDependency<T1>(rowIndex, this.columnIndex);
        }

        public override DataMapping<T1> WithDependentIndex(IIndex dependentIndex)
        {
            if (dependentIndex == this.rowIndex)
                return this;

            return new ExplicitDependency<T1>(dependentIndex, columnIndex);
        }

        public override DataMapping<T1> WithColumnIndex(IIndex columnIndex)
        {
            if (columnIndex == this.columnIndex)
                return this;

            // The parameter hides the field here, so the new column index is paired with the
            // stored row index.
            return new ExplicitDependency<T1>(rowIndex, columnIndex);
        }

        public override DataMapping<T1> WithAxis(IIndex index, Dimension axis)
        {
            // Rows go through WithDependentIndex, which replaces the row index; any other
            // Dimension value throws.
            switch (axis)
            {
                case Dimension.Rows:
                    return WithDependentIndex(index);
                case Dimension.Columns:
                    return WithColumnIndex(index);
                default:
                    throw new ArgumentOutOfRangeException("axis");
            }
        }

        public override DataMapping<T1> WithMissingValueLabel(string label)
        {
            if (String.IsNullOrEmpty(label))
                return this;
            else
                return new ExplicitMissingValues<T1>(rowIndex, columnIndex, label, MissingValue);
        }

        public override DataMapping<T1> WithMissingValue(T1 value)
        {
            // Unlike the base version, the new ExplicitMissingValues here keeps the stored row and
            // column indexes.
            if (Operations<T1>.EqualTo(value, MissingValue))
                return this;
            else
                return new ExplicitMissingValues<T1>(rowIndex, columnIndex, this.MissingValueLabel, value);
        }
    }
}
