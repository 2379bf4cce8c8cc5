using System.Collections.Immutable;
using FenbeZa.Dto;
using GeneralLensesModule.Services;

namespace FenbeZa.Services
{
    public interface IImportExportManager : ILensEepromImportExportManager
    {
        /// <summary>
        /// Exports the passed step points.
        /// </summary>
        bool ExportStepPoints(ImmutableList<FocalWaveformDataRow> stepPoints);

        /// <summary>
        /// Counterpart of ExportStepPoints. It returns an immutable list of the same row type.
        /// </summary>
        ImmutableList<FocalWaveformDataRow> ImportStepPoints();

        /// <summary>
        /// Exports the passed analog points.
        /// </summary>
        bool ExportAnalogPoints(ImmutableList<FocalAnalogDataRow> analogPoints);

        /// <summary>
        /// Counterpart of ExportAnalogPoints. It uses FocalAnalogDataRow, not the waveform row
        /// type.
        /// </summary>
        ImmutableList<FocalAnalogDataRow> ImportAnalogPoints();
    }
}
