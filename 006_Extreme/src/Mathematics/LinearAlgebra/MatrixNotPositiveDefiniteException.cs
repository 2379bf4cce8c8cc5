using System;
using System.Runtime.Serialization;

namespace Extreme.Mathematics.LinearAlgebra {
    /// <summary>
    ///	The exception that is thrown when a matrix is not positive definite.
    /// </summary>
    /// 
    /// <remarks>
    /// 	<para>
    ///		<b>MatrixNotPositiveDefiniteException</b> derives from <see cref="ArithmeticException"/>.
    ///	</para>
    ///	<para>
    ///		Static members of this class are thread safe. The thread safety of instance members 
    ///		is not guaranteed.
    /// </para>
    /// </remarks>
    /// 
    [Serializable]
    public class MatrixNotPositiveDefiniteException : ArithmeticException {

        /// <summary>
        /// Initializes a new instance of the <see cref="MatrixNotPositiveDefiniteException"/> class.
        /// </summary>
        /// 
        public MatrixNotPositiveDefiniteException()
            : base(Resources.GetString("matrixNotPositiveDefinite")) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MatrixNotPositiveDefiniteException"/> class with a specified 
        /// error message.
        /// </summary>
        /// 
        /// <param name="message">A message that describes the exception.</param>
        public MatrixNotPositiveDefiniteException(string message)
            : base(message) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MatrixNotPositiveDefiniteException"/> class with a specified 
        /// error message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// 
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception. If 
        /// the innerException parameter is not a null reference, the current exception is raised in a 
        /// catch block that handles the inner exception.</param>
        public MatrixNotPositiveDefiniteException(string message, Exception innerException)
            : base(message, innerException) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MatrixNotPositiveDefiniteException"/> class with serialized
        /// data.
        /// </summary>
        /// 
        /// <param name="serializationInfo">The <see cref="SerializationInfo"/> that holds
        /// the serialized object data about the exception being thrown.</param>
        /// <param name="streamingContext">The <see cref="StreamingContext"/> that contains 
        /// contextual information about the source or destination.</param>
        /// 
        protected MatrixNotPositiveDefiniteException(SerializationInfo serializationInfo, StreamingContext streamingContext)
            : base(serializationInfo, streamingContext) {
        }
    }
}
