using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Extreme.Mathematics.Algorithms
{
  /// <summary>
  /// Represents an error occurring when an algorithms fails to converge.
  /// </summary>
  [Serializable]
  public class ConvergenceException : ArithmeticException
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ConvergenceException"/>
    /// class.
    /// </summary>
    public ConvergenceException() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="ConvergenceException"/>
    /// class with a specified error message.
    /// </summary>
    /// <param name="message">
    /// The message that describes this error.
    /// </param>
    public ConvergenceException(string message) : base(message) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="ConvergenceException"/>
    /// class with a specified error message and an inner exception.
    /// </summary>
    /// <param name="message">
    /// The message that describes this error.
    /// </param>
    /// <param name="innerException">
    /// The exception that is the cause of this exception, or a 
    ///  null reference if no inner exception is specified.
    /// </param>
    public ConvergenceException(string message, Exception innerException)
      : base(message, innerException) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="ConvergenceException"/>
    /// class from serialized object data.
    /// </summary>
    /// <param name="serializationInfo">
    /// The object that holds the serialized object data.
    /// </param>
    /// <param name="streamingContext">
    /// An object containing the source of the serialized stream 
    /// associated with this exception.
    /// </param>
    protected ConvergenceException(
      SerializationInfo serializationInfo, 
      StreamingContext streamingContext)
      : base(serializationInfo, streamingContext) { }
  }
}
