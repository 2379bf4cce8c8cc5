namespace A
{
    using System.IO;

    /// <summary>
    /// Stands in for the decoder of the hidden string table and forwarded resources. No decoder is
    /// supplied: it decodes nothing, so lookups in the table find no data.
    /// </summary>
    internal static class ZE
    {
        internal static byte[] O(long key, Stream stream)
        {
            return new byte[0];
        }
    }
}
