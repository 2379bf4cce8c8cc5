using System;
using System.Runtime.Serialization;

namespace Extreme.Mathematics.LinearAlgebra {
    /// <summary>
    ///	The exception that is thrown when an attempt is made to modify 
    ///	a read-only element.
    /// </summary>
    /// 
    /// <remarks>
    /// 	<para>
    ///		<b>ComponentReadOnlyException</b> derives from <see cref="InvalidOperationException"/>.
    ///	</para>
    ///	<para>
    ///		Static members of this class are thread safe. The thread safety of instance members 
    ///		is not guaranteed.
    /// </para>
    /// </remarks>
    /// 
    [Serializable]
    public class ComponentReadOnlyException : InvalidOperationException {

        /// <summary>
        /// Initializes a new instance of the <see cref="ComponentReadOnlyException"/> class.
        /// </summary>
        /// 
        public ComponentReadOnlyException()
            : base(Resources.GetString("elementReadOnly")) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ComponentReadOnlyException"/> class with a specified 
        /// error message.
        /// </summary>
        /// 
        /// <param name="message">A message that describes the exception.</param>
        public ComponentReadOnlyException(string message)
            : base(message) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ComponentReadOnlyException"/> class with a specified 
        /// error message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// 
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception. If 
        /// the innerException parameter is not a null reference, the current exception is raised in a 
        /// catch block that handles the inner exception.</param>
        public ComponentReadOnlyException(string message, Exception innerException)
            : base(message, innerException) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ComponentReadOnlyException"/> class with serialized
        /// data.
        /// </summary>
        /// 
        /// <param name="serializationInfo">The <see cref="SerializationInfo"/> that holds
        /// the serialized object data about the exception being thrown.</param>
        /// <param name="streamingContext">The <see cref="StreamingContext"/> that contains 
        /// contextual information about the source or destination.</param>
        /// 
        protected ComponentReadOnlyException(SerializationInfo serializationInfo, StreamingContext streamingContext)
            : base(serializationInfo, streamingContext) {
        }
    }
}
