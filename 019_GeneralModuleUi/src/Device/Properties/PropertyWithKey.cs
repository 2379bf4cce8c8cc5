/*
 * Pairs each core device property type with a localized display key by subclassing it and
 * implementing IPropertyWithKey, so a UI can label the property's value. Keys are read from the
 * resources on every access.
 */
using GeneralModuleCore.Device.Properties;
using LorsaLix.Dtos;
using GeneralModuleUi.Resources;

namespace GeneralModuleUi.Device.Properties
{
    public class BoardVersionPropertyKey : BoardVersionProperty, IPropertyWithKey
    {
        public string Key => Localization.FirmwareVersion;
    }

    public class ElectronicSerialNumberPropertyPropertyKey : ElectronicSerialNumberProperty, IPropertyWithKey
    {
        public string Key => Localization.SerialNumber;
    }

    public class DriverIcPropertyKey : DriverIcProperty, IPropertyWithKey
    {
        public string Key => Localization.Driver_Ic;
    }

    /// <summary>
    /// Uses the same SerialNumber key as the electronic serial number, so the two share a label and
    /// can only be told apart by their type.
    /// </summary>
    public class ProductSerialNumberPropertyPropertyKey : ProductSerialNumberProperty, IPropertyWithKey
    {
        public string Key => Localization.SerialNumber;
    }

    public class ElectronicTypePropertyPropertyKey : ElectronicTypeProperty, IPropertyWithKey
    {
        public string Key => Localization.Type;
    }

    /// <summary>
    /// Uses the same Type key as the electronic type property.
    /// </summary>
    public class ProductTypePropertyKey : ProductTypeProperty, IPropertyWithKey
    {
        public string Key => Localization.Type;
    }
}
