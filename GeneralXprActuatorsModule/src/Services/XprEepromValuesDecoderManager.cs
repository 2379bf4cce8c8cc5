namespace GeneralXprActuatorsModule.Services
{
    /// <summary>
    /// Decoder of the XPR values stored in EEPROM. The XPR-Driver registrar registers it; its members are used only
    /// by the XPR widget bases, which are not in this repository.
    /// </summary>
    public interface IXprEepromValuesDecoderManager
    {
    }

    public class XprEepromValuesDecoderManager : IXprEepromValuesDecoderManager
    {
    }
}
