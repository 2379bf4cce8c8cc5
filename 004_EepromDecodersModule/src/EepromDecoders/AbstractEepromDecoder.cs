using System.Collections;
using EepromDecodersModule.Dto;

namespace EepromDecodersModule.EepromDecoders;

/// <summary>
/// Bit-reading core of every decoder. An image is read as one stream of bits, byte 0 first. With
/// littleEndian the bits of each byte are taken from the least significant one on and the first
/// bit of a field is its least significant bit; otherwise both run from the most significant bit.
/// Text fields keep their bytes in image order.
/// </summary>
public abstract class AbstractEepromDecoder : IEepromStructureDecoder
{
    private readonly bool _littleEndian;

    protected AbstractEepromDecoder(bool littleEndian)
    {
        _littleEndian = littleEndian;
    }

    public abstract bool IsSupported(byte[] bytes);

    protected BitArray PreprocessByteArray(byte[] bytes)
    {
        var bits = new BitArray(bytes);
        if (!_littleEndian)
        {
            for (var i = 0; i < bits.Length; i++)
            {
                bits[i] = (bytes[i / 8] & (0x80 >> (i % 8))) != 0;
            }
        }

        return bits;
    }

    /// <summary>
    /// Fills the value's bytes (least significant first) from its bit range; values that are not
    /// read from the image keep the bytes they hold.
    /// </summary>
    protected void DecodeValue(BitArray bits, EepromValue value)
    {
        if (!value.ReadFromBytes)
        {
            return;
        }

        var isText = value.ValueType is EValueType.String or EValueType.Char or EValueType.Binary;
        var bytes = new byte[(value.BitLength + 7) / 8];
        for (var i = 0; i < value.BitLength; i++)
        {
            if (!bits[value.StartIndex + i])
            {
                continue;
            }

            var position = _littleEndian ? i : isText ? i / 8 * 8 + 7 - i % 8 : value.BitLength - 1 - i;
            bytes[position / 8] |= (byte)(1 << (position % 8));
        }

        value.Bytes = bytes;
    }

    /// <summary>
    /// Decodes the given values in place and returns them in a new list.
    /// </summary>
    protected List<EepromValue> DecodeEepromKeyValues(byte[] bytes, List<EepromValue> eepromValues)
    {
        var bits = PreprocessByteArray(bytes);
        foreach (var eepromValue in eepromValues)
        {
            DecodeValue(bits, eepromValue);
        }

        return new List<EepromValue>(eepromValues);
    }
}
