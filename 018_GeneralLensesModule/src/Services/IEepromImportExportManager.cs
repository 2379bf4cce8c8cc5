/*
 * Contract for saving EEPROM rows to a file under a given name and loading them back; callers
 * treat a null import as failure.
 */
using System.Collections.Immutable;
using GeneralModuleUi.Dto;

namespace GeneralLensesModule.Services
{
    public interface IEepromImportExportManager
    {
        bool ExportEepromDataFile(ImmutableList<EepromDataRow> eepromData, string exportName = "ExportFile");

        ImmutableList<EepromDataRow> ImportEepromDataFile();
    }
}
