using System;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// Represents a row, column, and value triplet.
    /// </summary>
    /// <threadsafety static="true" instance="false"/>
    [Serializable]
    public struct RowColumnValueTriplet
    {
        /// <summary>
        /// Values are assigned once here; the fields are readonly, so a triplet cannot change after
        /// construction.
        /// </summary>
        internal RowColumnValueTriplet(int row, int column, double value)
        {
            this.Row = row;
            this.Column = column;
            this.Value = value;
        }

        /// <summary>
        /// Gets the row number.
        /// </summary>
        public readonly int Row;

        /// <summary>
        /// Gets the column number.
        /// </summary>
        public readonly int Column;

        /// <summary>
        /// Gets the value.
        /// </summary>
        public readonly double Value;
    }
}
