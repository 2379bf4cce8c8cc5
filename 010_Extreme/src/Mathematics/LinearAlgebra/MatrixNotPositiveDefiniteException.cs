using System;
using System.Runtime.Serialization;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// The exception that is thrown when the coefficient matrix of an equation system is not positive definite.
    /// </summary>
    [Serializable]
    public class MatrixNotPositiveDefiniteException : ArithmeticException
    {
        /// <summary>
        /// Initializes a new instance of the MatrixNotPositiveDefiniteException class with a system generated message.
        /// </summary>
        public MatrixNotPositiveDefiniteException() : base(ResourceStrings.GetString("matrixNotPositiveDefinite"))
        {
        }

        /// <summary>
        /// Initializes a new instance of the MatrixNotPositiveDefiniteException class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public MatrixNotPositiveDefiniteException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the MatrixNotPositiveDefiniteException class with a specified error message and an inner exception.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The error that caused the current exception.</param>
        public MatrixNotPositiveDefiniteException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the MatrixNotPositiveDefiniteException class with serialized data.
        /// </summary>
        /// <param name="serializationInfo">The object that holds the serialized data.</param>
        /// <param name="streamingContext">The contextual information about the source or destination.</param>
        protected MatrixNotPositiveDefiniteException(SerializationInfo serializationInfo, StreamingContext streamingContext) 
            : base(serializationInfo, streamingContext)
        {
        }
    }

}
