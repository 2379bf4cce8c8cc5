/*
 * Declares export and import of EEPROM key/value pairs, EEPROM data rows, vector coordinates and
 * the module config file. Each import returns the type its matching export takes, so data can
 * round-trip through files, and exports report a bool.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using GeneralModuleUi.Dto;
using MrE2Module.Dto;
using MrE2Module.Mvvm.Models.InputSignalStage;

namespace MrE2Module.Services
{
    public interface IImportExportManager
    {
        bool ExportEepromKeyValuesFile(ImmutableList<KeyValuePair<string, string>> eepromPairs);
        /// <summary>
        /// Only this export takes a file name; callers that omit it get "ExportFile".
        /// </summary>
        bool ExportEepromDataFile(ImmutableList<EepromDataRow> eepromData, string exportName = "ExportFile");
        bool ExportVectorDataFile(ImmutableList<CoordinateDto> vectorPointValues);

        ImmutableList<KeyValuePair<string,string>> ImportEepromKeyValuesFile();
        ImmutableList<EepromDataRow> ImportEepromDataFile();
        ImmutableList<CoordinateDto> ImportVectorDataFile();

        bool ExportConfigFile(MrE2ConfigFile mrE2ConfigFile);
        MrE2ConfigFile ImportConfigFile();
    }
}
