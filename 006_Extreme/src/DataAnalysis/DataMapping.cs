/*
 * Describes, as an immutable object, how values of element type T1 relate to a row index, a column
 * index and a missing-value convention. The base class carries no settings: it returns null
 * indexes, a null label and ElementType<T1>'s missing value. Each With method returns the same
 * instance when its argument adds nothing, and otherwise builds an ExplicitDependency or
 * ExplicitMissingValues holding the new setting, so callers must keep the returned mapping. The
 * shared None instance stands for the empty mapping.
 */
using Extreme.Mathematics;
using System;

namespace Extreme.DataAnalysis
{
    class DataMapping<T1>
    {
        /// <summary>
        /// Protected, so outside code gets the empty mapping through None or through a subclass.
        /// </summary>
        protected DataMapping()
        {
        }

        public static readonly DataMapping<T1> None = new DataMapping<T1>();

        /// <summary>
        /// The base has no settings to carry, so it maps any target element type to that type's
        /// None.
        /// </summary>
        public virtual DataMapping<T0> Create<T0>()
        {
            return DataMapping<T0>.None;
        }

        public virtual IIndex RowIndex
        {
            get { return null; }
        }

        public virtual IIndex ColumnIndex
        {
            get { return null; }
        }

        public virtual IIndex DependentIndex
        {
            get { return null; }
        }

        public virtual T1 MissingValue
        {
            get { return ElementType<T1>.MissingValue; }
        }

        public virtual string MissingValueLabel
        {
            get { return null; }
        }

        public virtual DataMapping<T1> WithRowIndex(IIndex rowIndex)
        {
            if (rowIndex == null)
                return this;
            else
                return new ExplicitDependency<T1>(rowIndex, null);
        }

        /// <summary>
        /// Gives the same result as WithRowIndex, because ExplicitDependency reports its row index
        /// as the dependent index.
        /// </summary>
        public virtual DataMapping<T1> WithDependentIndex(IIndex dependentIndex)
        {
            if (dependentIndex == null)
                return this;
            else
                return new ExplicitDependency<T1>(dependentIndex, null);
        }

        public virtual DataMapping<T1> WithColumnIndex(IIndex columnIndex)
        {
            if (columnIndex == null)
                return this;
            else
                return new ExplicitDependency<T1>(null, columnIndex);
        }

        public virtual DataMapping<T1> WithRowAndColumnIndex(IIndex rowIndex, IIndex columnIndex)
        {
            if (rowIndex == null && columnIndex == null)
                return this;
            else
                return new ExplicitDependency<T1>(rowIndex, columnIndex);
        }

        /// <summary>
        /// A null index returns this before the axis is examined, so an invalid axis only throws
        /// when an index is given.
        /// </summary>
        public virtual DataMapping<T1> WithAxis(IIndex index, Dimension axis)
        {
            if (index == null)
                return this;

            if (axis == Dimension.Rows)
                return new ExplicitDependency<T1>(index, null);
            else if (axis == Dimension.Columns)
                return new ExplicitDependency<T1>(null, index);
            else
                throw new ArgumentOutOfRangeException("axis");
        }

        public virtual DataMapping<T1> WithMissingValueLabel(string label)
        {
            if (String.IsNullOrEmpty(label))
                return this;
            else
                return new ExplicitMissingValues<T1>(null, null, label, MissingValue);
        }

        /// <summary>
        /// A value that Operations&lt;T1&gt;.EqualTo finds equal to the current missing value
        /// leaves the mapping unchanged. Any other value yields a mapping with no indexes that
        /// keeps the current label.
        /// </summary>
        public virtual DataMapping<T1> WithMissingValue(T1 value)
        {
            if (Operations<T1>.EqualTo(value, MissingValue))
                return this;
            else
                return new ExplicitMissingValues<T1>(null, null, MissingValueLabel, value);
        }

        /// <summary>
        /// This is a reference comparison, so a subclass instance whose indexes are all null is
        /// still not None.
        /// </summary>
        public bool IsNone
        {
            get { return this == DataMapping<T1>.None; }
        }

        public virtual DataMapping<T1> WithoutMissingValues()
        {
            return this;
        }

        /// <summary>
        /// Returns the same object when it already is an ExplicitMissingValues. Otherwise it copies
        /// both indexes, the label and the missing value into a new one, whose MissingValues and
        /// MissingIndices can then be assigned.
        /// </summary>
        public ExplicitMissingValues<T1> WithMissingValues()
        {
            ExplicitMissingValues<T1> ems = this as ExplicitMissingValues<T1>;
            if (!(this is ExplicitMissingValues<T1>))
            {
                ems = new ExplicitMissingValues<T1>(this.RowIndex, this.ColumnIndex,
                    this.MissingValueLabel, this.MissingValue);
            }
            return ems;
        }
    }
}
