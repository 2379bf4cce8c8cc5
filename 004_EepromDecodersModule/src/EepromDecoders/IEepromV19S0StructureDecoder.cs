/*
 * Contract for decoding a V19S0 image, reporting its byte count and deriving focal power limits
 * from a decoded structure.
 */
namespace EepromDecodersModule.EepromDecoders;

public interface IEepromV19S0StructureDecoder
{
    public EepromV19S0Structure DecodeEeprom(byte[] bytes);

    public int GetNumberOfBytes();

    public FocalPowerLimits GetMinMaxFocalPower(EepromV19S0Structure decodeEeprom);
}
