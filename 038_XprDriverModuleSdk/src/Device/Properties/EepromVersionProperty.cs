using LorsaLix.Dtos;

namespace XprDriverModuleSdk.Device.Properties;

/// <summary>
/// Contains information about the EEPROM version.
/// </summary>
public class EepromVersionProperty(string? property = null) : IProperty
{
    /// <inheritdoc />
    public int Id => 12;

    /// <summary>
    /// Holds the EEPROM version as text. Id 12 separates it from the board version property, which
    /// uses 11.
    /// </summary>
    public string? Property { get; } = property;
}
