/*
 * An exception that passes its message, and optionally an inner exception, straight to the base
 * Exception.
 */
using System;

namespace NormeRex;

[Serializable]
public class MissingDependencyException : Exception
{
    public MissingDependencyException(string message)
        : base(message)
    {
    }

    public MissingDependencyException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
