namespace GeneralXprActuatorsModule.Services.EepromDecoders
{
    /// <summary>
    /// Decoders of the XPR EEPROM structure versions. The XPR-Driver registrar registers one per version; their
    /// members are used only by the EEPROM widget base, which is not in this repository.
    /// </summary>
    public interface IXprEepromStructureDecoder
    {
    }

    public class XprEepromStructureDecoderV14S0 : IXprEepromStructureDecoder
    {
    }

    public class XprEepromStructureDecoderV14S1 : IXprEepromStructureDecoder
    {
    }

    public class XprEepromStructureDecoderV14S4 : IXprEepromStructureDecoder
    {
    }

    public class XprEepromStructureDecodersV14 : IXprEepromStructureDecoder
    {
    }
}
