namespace A
{
    using System.IO;

    /// <summary>
    /// Stands in for the decoder of the hidden string table and forwarded resources. No decoder is
    /// supplied: it decodes nothing. The table it hands back is all zeros, long enough for every
    /// offset the callers look up (the largest is 3519), so each lookup finds an empty entry and the
    /// routines that pass such names on (as routine names to the block-size query and the error
    /// report) run with an empty name instead of failing on a missing table.
    /// </summary>
    internal static class ZE
    {
        internal static byte[] O(long key, Stream stream)
        {
            return new byte[4096];
        }
    }
}
