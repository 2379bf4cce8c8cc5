/*
 * Extends the import/export contract with export of a decoded lens structure, named by the device
 * serial number.
 */
using System.Collections.Immutable;
using GeneralModuleUi.Dto;

namespace GeneralLensesModule.Services
{
    using EepromDecodersModule.EepromDecoders;

    public interface ILensEepromImportExportManager : IEepromImportExportManager
    {
        bool ExportDecodedEeprom(LensEepromStructure decodedEeprom, string serialNumber);
    }
}
