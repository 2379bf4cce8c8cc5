using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;

using Extreme.Collections;
using Extreme.DataAnalysis;
using Extreme.Mathematics;

using DebuggerDisplay = System.Diagnostics.DebuggerDisplayAttribute;

namespace Extreme
{
    /// <summary>
    /// Base index mapping with no indexes and the type's default missing value; one shared instance
    /// per element type stands for the empty mapping.
    /// </summary>
    internal class MI<A>
    {
        protected MI()
        {
        }

        /// <summary>
        /// IsNull relies on reference identity with this instance, so other plain instances are
        /// never created here.
        /// </summary>
        public static readonly MI<A> TheIndexMapping = new MI<A>();

        #region MI members to be overridden

        public virtual MI<T> OfDataType<T>()
        {
            return MI<T>.TheIndexMapping;
        }

        public virtual IIndex Index
        {
            get { return null; }
        }

        public virtual IIndex RowLookupIndex
        {
            get { return null; }
        }

        public virtual IIndex ColumnLookupIndex
        {
            get { return null; }
        }

        /// <summary>
        /// OI overrides this; other mappings report the per-type default from ElementType.
        /// </summary>
        public virtual A MissingValue
        {
            get { return ElementType<A>.MissingValue; }
        }

        public virtual string MissingValueLabel 
        {
            get { return null; }
        }
        #endregion

        #region Factory methods
        /// <summary>
        /// A null index keeps this mapping unchanged. The new NI receives the index as its first
        /// argument.
        /// </summary>
        public virtual MI<A> WithIndex(IIndex index)
        {
            if (index == null)
            {
                return this;
            }
            return new NI<A>(index, null);
        }

        public virtual MI<A> WithRowLookupIndex(IIndex index)
        {
            if (index == null)
            {
                return this;
            }
            return new NI<A>(index, null);
        }

        /// <summary>
        /// The index is passed as the second NI argument, while WithIndex and WithRowLookupIndex
        /// pass it as the first.
        /// </summary>
        public virtual MI<A> WithColumnLookupIndex(IIndex index)
        {
            if (index == null)
            {
                return this;
            }
            return new NI<A>(null, index);
        }

        public virtual MI<A> WithLookupIndices(IIndex rowLookupIndex, IIndex columnLookupIndex)
        {
            if (rowLookupIndex == null && columnLookupIndex == null)
            {
                return this;
            }

            return new NI<A>(rowLookupIndex, columnLookupIndex);
        }

        /// <summary>
        /// A null or empty label is treated as no label and keeps this mapping.
        /// </summary>
        public virtual MI<A> WithMissingValueLabel(string label)
        {
            if (String.IsNullOrEmpty(label)) 
            {
                return this;
            }
            // The new mapping keeps the current missing value but not the indexes of this base
            // mapping.
            return new OI<A>(null, null, label, MissingValue);
        }

        public virtual MI<A> WithMissingValue(A value)
        {

            // Equality goes through Operations rather than Equals, so the result depends on how
            // Operations compares values such as NaN.
            if( Operations<A>.EqualTo(value, this.MissingValue))
            {
                return this;
            }

            return new OI<A>(null, null, this.MissingValueLabel, value);
        }
        #endregion

        #region Indicator properties
        public bool IsNull
        {
            get { return this == TheIndexMapping; }
        }

        public virtual MI<A> AsFrozen()
        {
            return this;
        }

        /// <summary>
        /// Returns this instance when it is already an OI; otherwise it copies RowLookupIndex,
        /// ColumnLookupIndex, label and missing value into a new OI.
        /// </summary>
        public OI<A> AsUnfrozen()
        {
            var asUnfrozen = this as OI<A>;
            if (!(this is OI<A>))
            {
                asUnfrozen = new OI<A>(RowLookupIndex, ColumnLookupIndex, MissingValueLabel, MissingValue);
            }
            return asUnfrozen;
        }
        #endregion
    }

    internal class NI<A>: MI<A>
    {
        readonly IIndex m_rowLookupIndex;
        readonly IIndex m_columnLookupIndex;

        /// <summary>
        /// Either argument may be null; the factory methods in MI rely on that.
        /// </summary>
        public NI(IIndex rowLookupIndex, IIndex columnLookupIndex)
        {
            this.m_rowLookupIndex = rowLookupIndex;
            this.m_columnLookupIndex = columnLookupIndex;
        }

        #region Factory methods

        /// <summary>
        /// For the same element type it returns this instance; other types get a new NI with the
        /// same two fields, so OI settings such as the label and missing value are not carried
        /// over.
        /// </summary>
        public override MI<T> OfDataType<T>()
        {
            if (typeof(T) == typeof(A))
            {
                return (MI<T>)(object)this;
            }

            return new NI<T>(m_rowLookupIndex, m_columnLookupIndex);
        }
        #endregion

        #region Implementation details

        /// <summary>
        /// Index and RowLookupIndex both read the row lookup index; ColumnLookupIndex reads the
        /// column lookup index.
        /// </summary>
        public override IIndex Index
        {
            get { return m_rowLookupIndex; }
        }

        public override IIndex RowLookupIndex
        {
            get { return m_rowLookupIndex; }
        }

        public override IIndex ColumnLookupIndex
        {
            get { return m_columnLookupIndex; }
        }

        /// <inheritdoc />
        public override MI<A> WithIndex(IIndex index)
        {
            // Reference comparison, so an equal but distinct index still creates a new mapping.
            if (index == m_rowLookupIndex)
            {
                return this;
            }

            return new NI<A>(index, m_columnLookupIndex);
        }

        /// <inheritdoc />
        public override MI<A> WithRowLookupIndex(IIndex index)
        {
            if (index == this.m_rowLookupIndex)
            {
                return this;
            }

            return new NI<A>(index, m_columnLookupIndex);
        }

        /// <inheritdoc />
        public override MI<A> WithColumnLookupIndex(IIndex index)
        {
            if (index == this.m_columnLookupIndex)
            {
                return this;
            }

            return new NI<A>(m_rowLookupIndex, index);
        }

        public override MI<A> WithMissingValueLabel(string label)
        {
            if (string.IsNullOrEmpty(label))
            {
                return this;
            }
            // The new OI inherits the current missing value, so set the label and the missing
            // value in either order without losing the other.
            return new OI<A>(m_rowLookupIndex, m_columnLookupIndex, label, MissingValue);
        }

        public override MI<A> WithMissingValue(A value)
        {
            if (Operations<A>.EqualTo(value, MissingValue))
            {
                return this;
            }
            return new OI<A>(m_rowLookupIndex, m_columnLookupIndex, MissingValueLabel, value);
        }
        #endregion
    }

    /// <summary>
    /// Represents the index mapping for a <see cref="DataFrame"/> column.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Normal users should never need to use instances of this type.
    /// </para>
    /// <para>
    /// This type has the sole purpose of improving performance. Typically, a data frame will contain
    /// many <see cref="DataFrameColumn{T}"/> objects that all share the same index mapping.
    /// Using this type avoids unnecessary duplication of all the index mapping properties and methods.
    /// </para>
    /// </remarks>    
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "This class needs to support lots of options.")]
    internal class OI<A>: NI<A>
    {
        #region Private fields
        /// <summary>
        ///  Represents any label associated with the missing values in the data frame column.
        /// </summary>
        private readonly string m_labelForMissing;
        /// <summary>
        /// Stores the representation of missing values in the data frame column.
        /// </summary>
        private readonly A m_missingValue;
        /// <summary>
        /// Both fields are set only through the internal setters and stay null until assigned.
        /// </summary>
        private GDB<A> dictionary;
        private int[] lookupTable;
        #endregion
        public OI(IIndex rowLookupIndex, IIndex columnLookupIndex, string labelForMissingvalue, A missingValue)
            : base(rowLookupIndex, columnLookupIndex)
        {
            this.m_labelForMissing = labelForMissingvalue;
            this.m_missingValue = missingValue;
        }

        public override A MissingValue
        {
            get { return m_missingValue; }
        }

        public override string MissingValueLabel
        {
            get { return m_labelForMissing; }
        }

        public GDB<A> LabelLookupDictionary
        {
            get { return dictionary; }
            internal set { dictionary = value; }
        }        

        /// <summary>
        /// Gets or sets the lookup table for the column.
        /// </summary>
        public int[] LookupTable
        {
            get { return lookupTable; }
            internal set { lookupTable = value; }
        }
    }
}
