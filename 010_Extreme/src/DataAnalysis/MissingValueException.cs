using System;

namespace Extreme.DataAnalysis
{
    /// <summary>
    /// The exception that is thrown when the value of null is encountered in a service
    /// that does not expect null.
    /// </summary>
    [Serializable]
    public class MissingValueException : InvalidOperationException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MissingValueException" /> class.
        /// </summary>
        public MissingValueException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MissingValueException" /> class
        /// with a specified error message.
        /// </summary>
        /// <param name="message">
        /// A message that describes the error.
        /// </param>
        public MissingValueException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MissingValueException" /> class
        /// with a specified error message and a reference to the inner exception that is
        /// the cause of this exception.
        /// </summary>
        /// <param name="message">
        /// A message that describes the error.
        /// </param>
        /// <param name="innerException">
        /// The exception that is the cause of the current exception; or <see langword="null" />
        /// if no inner exception is specified.
        /// </param>
        public MissingValueException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MissingValueException" /> class with
        /// serialized data.
        /// </summary>
        /// <param name="info">
        /// The <see cref="System.Runtime.Serialization.SerializationInfo" /> that holds
        /// the serialized object data about the exception being thrown.
        /// </param>
        /// <param name="context">
        /// The <see cref="System.Runtime.Serialization.StreamingContext" /> that contains
        /// contextual information about the source or destination.
        /// </param>
        protected MissingValueException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
