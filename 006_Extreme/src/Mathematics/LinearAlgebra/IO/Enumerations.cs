using System;

namespace Extreme.Mathematics.LinearAlgebra.IO
{
    /// <summary>
    /// Defines the storage formats supported for matrices.
    /// </summary>
    public enum MatrixStorageFormat
    {
        /// <summary>
        /// Defines a storage format for text files where distinct matrix elements are separated
        /// by one or more delimiter characters. The delimiter character need not be a comma,
        /// space or tab since it may by any character.
        /// </summary>
        DelimitedText,
        FixedWidthText,
        MatrixMarket
    }

    /// <summary>
    /// Mirrors the two Matrix Market layouts: dense array and sparse coordinate.
    /// </summary>
    enum MatrixMarketExchangeFormat
    {
        Array,
        Coordinate
    }

    /// <summary>
    /// The data types a Matrix Market file may declare. Pattern entries carry no values.
    /// </summary>
    enum MatrixMarketDataType
    {
        Real,
        Integer,
        Complex,
        Pattern
    }

    
}
