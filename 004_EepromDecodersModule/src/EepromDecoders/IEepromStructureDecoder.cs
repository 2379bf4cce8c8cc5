/*
 * Contract for deciding, from raw bytes, whether a decoder handles an image.
 */
namespace EepromDecodersModule.EepromDecoders;

public interface IEepromStructureDecoder
{
    public bool IsSupported(byte[] bytes);
}
