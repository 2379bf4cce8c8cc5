using System;

namespace MrE2Module.Services
{
    /// <summary>
    /// A field of a file read as decimal bytes is written in hex (e.g. "A0").
    /// </summary>
    public class BytesInHexFormatException : Exception
    {
    }
}
