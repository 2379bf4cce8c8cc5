using System;
using System.Text;

namespace EepromDecodersModule.Dto;

public enum EValueType
{
    String,
    Uint16,
    Int,
    Int16,
    SByte,
    UInt,
    Float,
}

/// <summary>
/// A named bit field; the bytes it holds are interpreted by ValueType and then passed through Func.
/// </summary>
public class EepromValue
{
    public EepromValue(string name, int startIndex, int bitLength, EValueType valueType, Func<object, object> func, bool? littleEndian=null)
    {
        //the bit length is rounded up to whole bytes
        var bytesLength = (bitLength + 7) / 8;
        Name = name;
        StartIndex = startIndex;
        BitLength = bitLength;
        ValueType = valueType;
        Bytes = new byte[bytesLength];
        Func = func;
        LittleEndian = littleEndian;
    }

    public string Name { get; set; }
    public int StartIndex { get; set; }
    public int BitLength { get; set; }
    public EValueType ValueType { get; set; }

    public byte[] Bytes { get; set; }
    public Func<object, object> Func { get; set; }


    public bool? LittleEndian { get; set; }

    public object GetValue()
    {
        object value;
        switch (ValueType)
        {
            case EValueType.Uint16:
                // A one-byte field is padded with a zero high byte because ToUInt16 needs two
                // bytes.
                value = BitConverter.ToUInt16(Bytes.Length == 1 ? [Bytes[0], 0] : Bytes, 0);
                break;
            case EValueType.String:
                // Every byte is decoded, including trailing zero bytes.
                value = Encoding.Default.GetString(Bytes);
                break;
            case EValueType.UInt:
                // Fields shorter than four bytes are zero-padded on the high side before
                // conversion.
                var uintBytes = new byte[4];
                Array.Copy(Bytes, uintBytes, Bytes.Length);
                value = BitConverter.ToUInt32(uintBytes, 0);
                break;
            case EValueType.Int:
                var intBytes = new byte[4];
                Array.Copy(Bytes, intBytes, Bytes.Length);
                value = BitConverter.ToInt32(intBytes, 0);
                break;
            case EValueType.Int16:
                var int16Bytes = new byte[4];
                Array.Copy(Bytes, int16Bytes, Bytes.Length);
                value = BitConverter.ToInt16(int16Bytes, 0);
                break;
            case EValueType.SByte:
                value = (sbyte)Bytes[0];
                break;
            case EValueType.Float:
                var floatBytes = new byte[4];
                Array.Copy(Bytes, floatBytes, Bytes.Length);
                value = BitConverter.ToSingle(floatBytes, 0);
                break;
            default:
                value = null;
                break;

        }

        // Func is called even when value is null for an unhandled type.
        return Func(value);
    }

    public override string ToString()
    {
        return $"{GetValue()}";
    }
}
