/*
 * Contract for lens decoders: check support, decode the whole image, or decode only its header
 * fields.
 */
using EepromDecodersModule.Dto;
using System.Collections.Generic;

namespace EepromDecodersModule.EepromDecoders;

public interface ILensEepromStructureDecoder
{
    public bool IsSupported(byte[] bytes);
    public LensEepromStructure DecodeEeprom(byte[] bytes);
    public List<EepromValue> DecodeEepromHeader(byte[] bytes);
}
