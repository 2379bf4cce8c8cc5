using GeneralModuleUi;

namespace GeneralXprActuatorsModule.Mvvm.ViewExecutors
{
    /// <summary>
    /// Menu item ids of the XPR widgets, from the shared menu ids.
    /// </summary>
    public static class ActionId
    {
        public const int ReadDeviceVariables = GeneralModuleUiConstants.ReadValuesFromDeviceMenuItemId;
        public const int ImportDevicesEeprom = GeneralModuleUiConstants.ImportFileMenuItemId;
        public const int ExportDevicesEeprom = GeneralModuleUiConstants.ExportFileMenuItemId;
        public const int SetDefaults = GeneralModuleUiConstants.PopulateByDefaultValues;
        public const int ExportEepromReadableForm = GeneralModuleUiConstants.ExportReadableFormMenuItemId;
    }
}
