/*
 * Flags enum naming bits 0–3 and 8–11, so values combine with bitwise OR.
 */
using System;

namespace Extreme
{
    [Flags]
    internal enum BitOptions
    {
        None = 0x00,
        Bit0 = 0x01,
        Bit1 = 0x02,
        Bit2 = 0x04,
        Bit3 = 0x08,
        Bit8 = 0x100,
        Bit9 = 0x200,
        Bit10 = 0x400,
        Bit11 = 0x800
    }
}
