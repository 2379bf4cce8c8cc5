/*
 * Pairs one decoded EEPROM value with the name of the section it came from, for flat display
 * listings.
 */
using EepromDecodersModule.Dto;

namespace EepromDecodersModule.EepromDecoders;

public class Mre3OisEepromDisplayValue
{
    public Mre3OisEepromDisplayValue(string sectionName, EepromValue value)
    {
        SectionName = sectionName;
        Value = value;
    }

    public string SectionName { get; }

    public EepromValue Value { get; }
}
