/*
 * Hashes a string to 32 bits with the FNV-1a xor-then-multiply step over its UTF-16 chars. Null
 * gives 0, and an empty string returns the starting value unchanged.
 */
using System;

namespace Extreme
{
    internal sealed class StringHash
    {
        internal static UInt32 Compute(String s)
        {
            UInt32 hash = 0u;
            if (s != null)
            {
                hash = 2166136261u;
                Int32 index = 0;
                while (index < s.Length)
                {
                    hash = (s[index] ^ hash) * 16777619u;
                    index++;
                }
            }
            return hash;
        }
    }
}
