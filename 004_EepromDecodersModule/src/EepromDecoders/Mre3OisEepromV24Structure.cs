/*
 * Holds the decoded V24 sections in order. It offers two flattened views: all values in section
 * order, and each value paired with its section name.
 */
using System.Collections.Generic;
using System.Linq;
using EepromDecodersModule.Dto;

namespace EepromDecodersModule.EepromDecoders;
public class Mre3OisEepromV24Structure
{
    public Mre3OisEepromV24Structure(List<Mre3OisEepromSection> sections)
    {
        Sections = sections;
    }

    public List<Mre3OisEepromSection> Sections { get; }

    /// <summary>
    /// Builds a new list on every access, so changes to that list do not affect the sections.
    /// </summary>
    public List<EepromValue> EepromValues => Sections.SelectMany(section => section.Values).ToList();

    public List<Mre3OisEepromDisplayValue> DisplayValues => Sections
        .SelectMany(section => section.Values
            .Select(value => new Mre3OisEepromDisplayValue(section.Name, value)))
        .ToList();
}
