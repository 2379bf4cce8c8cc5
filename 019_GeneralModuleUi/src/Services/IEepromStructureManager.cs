using LorsaLix.Device;

namespace GeneralModuleUi.Services;

public interface IEepromStructureManager
{
    /// <summary>
    /// Returns null when the data cannot be turned into a structure.
    /// </summary>
    IEepromStructure? InitializeStructure(byte[] eepromData);
    /// <summary>
    /// Uses the controller, so updating the checksum involves the device.
    /// </summary>
    void UpdateEepromCrc(ISpecificDeviceController controller, IEepromStructure eepromStructure);
    bool CheckEepromCrc(IEepromStructure eepromStructure);
}

/// <summary>
/// A decoded EEPROM image; each module's manager knows its own layout.
/// </summary>
public interface IEepromStructure
{
}
