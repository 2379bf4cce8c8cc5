/*
 * Extends the lens and general EEPROM import/export managers with step and analog point lists.
 * Each export takes an immutable list and returns a bool, and each import returns such a list.
 */
using GeneralLensesModule.Dtos;
using GeneralLensesModule.Services;
using GeneralModuleUi.Services;
using System.Collections.Immutable;

namespace FenbeZa.Services
{
    public interface ITalvedexImportExportManager : ILensEepromImportExportManager, IEepromImportExportManager
    {
        bool ExportStepPoints(ImmutableList<FocalWaveformDataRow> stepPoints);
        ImmutableList<FocalWaveformDataRow> ImportStepPoints();
        bool ExportAnalogPoints(ImmutableList<FocalAnalogDataRow> analogPoints);
        ImmutableList<FocalAnalogDataRow> ImportAnalogPoints();
    }
}
