using LorsaLix.Dtos;

namespace MrE2ModuleSdk.Device.Properties
{
    /// <summary>
    /// Version of the mirror EEPROM layout (Id 12, as in the family's other SDKs).
    /// </summary>
    public class EepromVersionProperty : IProperty
    {
        public EepromVersionProperty(string property = null)
        {
            Property = property;
        }

        public int Id => 12;

        public string Property { get; }
    }

    /// <summary>
    /// Sub-version of the mirror EEPROM layout.
    /// </summary>
    public class EepromSubVersionProperty : IProperty
    {
        public EepromSubVersionProperty(string property = null)
        {
            Property = property;
        }

        public int Id => 13;

        public string Property { get; }
    }
}
