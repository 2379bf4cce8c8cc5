using System;
using System.Runtime.Serialization;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// Represents the exception that is thrown when an attempt is made to modify a read-only element.
    /// </summary>
    [Serializable]
    public class ComponentReadOnlyException : InvalidOperationException
    {
        /// <summary>
        /// Initializes a new instance of the ComponentReadOnlyException class with a system generated message.
        /// </summary>
        public ComponentReadOnlyException() : base(ResourceStrings.GetString("elementReadOnly"))
        {
        }

        /// <summary>
        /// Initializes a new instance of the ComponentReadOnlyException class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public ComponentReadOnlyException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the ComponentReadOnlyException class with a specified error message and an inner exception.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The error that caused the current exception.</param>
        public ComponentReadOnlyException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the ComponentReadOnlyException class with serialized data.
        /// </summary>
        /// <param name="serializationInfo">The object that holds the serialized data.</param>
        /// <param name="streamingContext">The contextual information about the source or destination.</param>
        protected ComponentReadOnlyException(SerializationInfo serializationInfo, StreamingContext streamingContext) 
            : base(serializationInfo, streamingContext)
        {
        }
    }

}
