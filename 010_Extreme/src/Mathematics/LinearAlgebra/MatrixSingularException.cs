namespace Extreme.Mathematics.LinearAlgebra
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// The exception that is thrown when the coefficient matrix of an equation system is singular.
    /// </summary>
    [Serializable]
    public class MatrixSingularException : DivideByZeroException
    {
        /// <summary>
        /// Initializes a new instance of the MatrixSingularException class with a system generated message.
        /// </summary>
        public MatrixSingularException() : base(ResourceStrings.GetString("matrixSingular"))
        {
        }

        /// <summary>
        /// Initializes a new instance of the MatrixSingularException class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public MatrixSingularException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the MatrixSingularException class with a specified error message and an inner exception.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The error that caused the current exception.</param>
        public MatrixSingularException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the MatrixSingularException class with serialized data.
        /// </summary>
        /// <param name="serializationInfo">The object that holds the serialized data.</param>
        /// <param name="streamingContext">The contextual information about the source or destination.</param>
        protected MatrixSingularException(SerializationInfo serializationInfo, StreamingContext streamingContext) 
            : base(serializationInfo, streamingContext)
        {
        }
    }
}
