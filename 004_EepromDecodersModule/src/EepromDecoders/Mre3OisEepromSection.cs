/*
 * A named section of an Mre3Ois EEPROM, holding its decoded value definitions in layout order.
 */
using System.Collections.Generic;
using EepromDecodersModule.Dto;

namespace EepromDecodersModule.EepromDecoders;

public class Mre3OisEepromSection
{
    public Mre3OisEepromSection(string name, List<EepromValue> values)
    {
        Name = name;
        Values = values;
    }

    public string Name { get; }

    public List<EepromValue> Values { get; }
}
