using System;
using System.Runtime.Serialization;
namespace Extreme.Mathematics.Generic
{
  /// <summary>
  /// The exception that is thrown if an arithmetic method for a particular numeric type is not available.
  /// </summary>
  [Serializable()]
  public class GenericArithmeticException: ArithmeticException
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="GenericArithmeticException"/> class.
    /// </summary>
    public GenericArithmeticException()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="GenericArithmeticException"/> class
    /// with a specified error message.
    /// </summary>
    /// <param name="message">The message that describes the error.</param>
    public GenericArithmeticException(string message)
      : base(message)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="GenericArithmeticException"/> class
    /// with a specified error message and a reference to the inner exception that
    /// is the cause of this exception.
    /// </summary>
    /// <param name="message">The error message that explains the reason for the exception.</param>
    /// <param name="innerException">The exception that is the cause of the current exception, or a null reference (Nothing in Visual Basic) if no inner exception is specified.</param>
    public GenericArithmeticException(string message, Exception innerException)
      : base(message, innerException)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="GenericArithmeticException"/> class
    /// with serialized data.
    /// </summary>
    /// <param name="serializationInfo">The object that holds the serialized object data.</param>
    /// <param name="streamingContext">The contextual information about the source or destination.</param>
    protected GenericArithmeticException(SerializationInfo serializationInfo, StreamingContext streamingContext)
      : base(serializationInfo, streamingContext)
    {
    }

    /// <summary>
    /// All the ThrowNotSupported variants build the same message from the "genericNotSupported"
    /// resource, filled with the type's short name, and always throw.
    /// </summary>
    internal static void ThrowNotSupported(Type type)
    {
      string message = string.Format(
        Resources.GetString("genericNotSupported"),
        type.Name);
      throw new GenericArithmeticException(message);
    }

    internal static void ThrowNotSupportedForGroup(Type type)
    {
      string message = string.Format(
        Resources.GetString("genericNotSupported"),
        type.Name);
      throw new GenericArithmeticException(message);
    }

    internal static void ThrowNotSupportedForRing(Type type)
    {
      string message = string.Format(
        Resources.GetString("genericNotSupported"),
        type.Name);
      throw new GenericArithmeticException(message);
    }

    internal static void ThrowNotSupportedForField(Type type)
    {
      string message = string.Format(
        Resources.GetString("genericNotSupported"),
        type.Name);
      throw new GenericArithmeticException(message);
    }

    internal static void ThrowNotSupportedForReal(Type type)
    {
      string message = string.Format(
        Resources.GetString("genericNotSupported"),
        type.Name);
      throw new GenericArithmeticException(message);
    }
  }
}
