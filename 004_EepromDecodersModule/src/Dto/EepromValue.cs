/*
 * Describes one field of an EEPROM image by name, bit offset and bit length, holds the raw bytes
 * for it, and turns them into a typed value on demand. GetValue chooses a BitConverter read by
 * ValueType, then passes the result through the field's Func, which scales, offsets or returns it
 * unchanged. The constructor only sizes the Bytes buffer. The caller must fill it before GetValue,
 * or the reads see zero bytes.
 */
using System;
using System.Linq;
using System.Text;

namespace EepromDecodersModule.Dto;

/// <summary>
/// Selects the conversion GetValue applies. Some members share one branch, such as Uint16 with Uint
/// and UInt with Uint24.
/// </summary>
public enum EValueType
{
    String,
    Uint16,
    Int,
    Int16,
    SByte,
    UInt,
    Float,
    Uint,
    Uint32,
    Uint24,
    Char,
    Binary,
}

public class EepromValue
{
    /// <summary>
    /// A value with readFromBytes false is not taken from the image: its bytes are set by the caller.
    /// </summary>
    public EepromValue(string name, int startIndex, int bitLength, EValueType valueType, Func<object, object> func, bool? isCalculated = null, bool readFromBytes = true)
    {
        //the bit length is rounded up to whole bytes
        var bytesLength = (bitLength + 7) / 8;
        Name = name;
        StartIndex = startIndex;
        BitLength = bitLength;
        ValueType = valueType;
        // With the rounding above, a 9-bit field gets a 2-byte buffer and a 7-bit field gets a
        // 1-byte buffer.
        Bytes = new byte[bytesLength];
        Func = func;
        IsCalculated = isCalculated;
        ReadFromBytes = readFromBytes;
    }

    public string Name { get; set; }
    public int StartIndex { get; set; }
    public int BitLength { get; set; }
    public EValueType ValueType { get; set; }

    public byte[] Bytes { get; set; }
    public Func<object, object> Func { get; set; }


    public bool? LittleEndian { get; set; }

    public bool? IsCalculated { get; set; }

    public bool ReadFromBytes { get; set; }

    /// <summary>
    /// The boxed type handed to Func follows the branch taken (ushort, uint, int, short, sbyte,
    /// float or string). A Func that unboxes, such as (UInt16)value, works only with a matching
    /// ValueType.
    /// </summary>
    public object GetValue()
    {
        object value;
        switch (ValueType)
        {
            case EValueType.Uint16:
            case EValueType.Uint:
                // A one-byte buffer is padded with a zero second byte because ToUInt16 needs two
                // bytes. A longer buffer has only its first two bytes read.
                value = BitConverter.ToUInt16(Bytes.Length == 1 ? [Bytes[0], 0] : Bytes, 0);
                break;
            case EValueType.String:
                value = Encoding.Default.GetString(Bytes);
                break;
            case EValueType.UInt:
            case EValueType.Uint24:
                // A shorter buffer, such as the 3 bytes of a 24-bit field, is copied into a zeroed
                // 4-byte buffer so ToUInt32 has enough bytes. The leftover bytes stay zero.
                var uintBytes = new byte[4];
                Array.Copy(Bytes, uintBytes, Bytes.Length);
                value = BitConverter.ToUInt32(uintBytes, 0);
                break;
            case EValueType.Int:
            // Uint32 fields are read as int, as their callers cast them.
            case EValueType.Uint32:
                var intBytes = new byte[4];
                Array.Copy(Bytes, intBytes, Bytes.Length);
                value = BitConverter.ToInt32(intBytes, 0);
                break;
            case EValueType.Int16:
                // A 4-byte scratch buffer is used, but ToInt16 reads only its first two bytes.
                var int16Bytes = new byte[4];
                Array.Copy(Bytes, int16Bytes, Bytes.Length);
                value = BitConverter.ToInt16(int16Bytes, 0);
                break;
            case EValueType.Char:
                // Each byte becomes one char by direct widening, with no text encoding.
                value = new string(Bytes.Select(b => (char)b).ToArray());
                break;
            case EValueType.Binary:
                // Produces hyphen-separated hex pairs. For example, bytes 0x0A and 0xFF give
                // "0A-FF".
                value = BitConverter.ToString(Bytes);
                break;
            case EValueType.SByte:
                // Only the first byte is used, reinterpreted as signed, so 0xFF gives -1.
                value = (sbyte)Bytes[0];
                break;
            case EValueType.Float:
                var floatBytes = new byte[4];
                Array.Copy(Bytes, floatBytes, Bytes.Length);
                value = BitConverter.ToSingle(floatBytes, 0);
                break;
            default:
                // Only a value outside the declared members reaches this branch, and Func then
                // receives null.
                value = null;
                break;

        }

        return Func(value);
    }

    public override string ToString()
    {
        return $"{GetValue()}";
    }
}
