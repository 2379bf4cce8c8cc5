/*
 * Adds a localized display key to the shared firmware version property, so it can be shown as a
 * labeled entry.
 */
using FenbeZa.Resources;
using ZalvaNex.Device.Properties;
using LorsaLix.Dtos;

namespace FenbeZa.Device.Properties;

public class FirmwareVersionPropertyKey : FirmwareVersionProperty, IPropertyWithKey
{
  /// <summary>
  /// Passes null to the base constructor; the value is filled in elsewhere, if at all.
  /// </summary>
  public FirmwareVersionPropertyKey()
    : base(null)
  {
  }

  public string Key => Localization.FirmwareVersion;
}
