/*
 * Converts lists of focal step rows and analog rows to and from two-column CSV text, leaving file
 * selection and the reading or writing of files to the inherited ImportFromFile and
 * ExportIntoFile. Exports pass a row list plus one of the Create...String formatters. Imports pass
 * a per-line handler that ImportFromFile calls with a row index and the split fields. Each handler
 * reads columns in the same order its formatter writes them.
 */
using System.Collections.Immutable;
using System.Globalization;
using System.Text;
using FenbeZa.Dto;
using GeneralLensesModule.Services;
using GeneralModuleUi;

namespace FenbeZa.Services
{
    public class ImportExportManager : AbstractLensImportExportManager, IImportExportManager
    {
        public ImmutableList<FocalWaveformDataRow> ImportStepPoints()
        {
            return ImportFromFile(HandleStepPointsFileLine, "Comma-separated values (.csv)|*.csv", ".csv",
                GeneralModuleUiConstants.CsvDelimiter, null);
        }

        public bool ExportAnalogPoints(ImmutableList<FocalAnalogDataRow> analogPoints)
        {
            return ExportIntoFile(analogPoints, CreateAnalogPointsString, ".csv",
                "Comma-separated values (.csv)|*.csv", "ExportFile");
        }

        public ImmutableList<FocalAnalogDataRow> ImportAnalogPoints()
        {
            return ImportFromFile(HandleAnalogPointsFileLine, "Comma-separated values (.csv)|*.csv", ".csv",
                GeneralModuleUiConstants.CsvDelimiter, null);
        }


        public bool ExportStepPoints(ImmutableList<FocalWaveformDataRow> stepPoints)
        {
            return ExportIntoFile(stepPoints, CreateStepPointsString, ".csv",
                "Comma-separated values (.csv)|*.csv", "ExportFile");
        }

        /// <summary>
        /// Writes one line per row, FocalPower then Time, joined by only the first character of
        /// CsvDelimiter, while imports split on the whole CsvDelimiter value. For example,
        /// FocalPower 1.5 and Time 20 give 1.5, that character, then 20.
        /// </summary>
        private string CreateStepPointsString(ImmutableList<FocalWaveformDataRow> vectorPointValues)
        {
            var sb = new StringBuilder();

            foreach (var value in vectorPointValues)
            {
                sb.AppendLine(FormattableString.Invariant($"{value.FocalPower}{GeneralModuleUiConstants.CsvDelimiter[0]}{value.Time}"));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Writes Voltage in the first column and FocalPower in the second, the reverse of the
        /// step-point column order.
        /// </summary>
        private string CreateAnalogPointsString(ImmutableList<FocalAnalogDataRow> vectorPointValues)
        {
            var sb = new StringBuilder();

            foreach (var value in vectorPointValues)
            {
                // Values are formatted with the invariant culture, so no decimal comma can clash with
                // a comma delimiter.
                sb.AppendLine(FormattableString.Invariant($"{value.Voltage}{GeneralModuleUiConstants.CsvDelimiter[0]}{value.FocalPower}"));
            }

            return sb.ToString();
        }

        private FocalWaveformDataRow HandleStepPointsFileLine(int index, string[] fields)
        {
            // Time is parsed as int, so a file with a fractional time value makes int.Parse throw;
            // float.Parse and int.Parse use the invariant culture, matching the export format.
            return new FocalWaveformDataRow(index, float.Parse(fields[0], CultureInfo.InvariantCulture), int.Parse(fields[1], CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The file's second column, FocalPower as written by CreateAnalogPointsString, is passed
        /// to the constructor before the first column, Voltage.
        /// </summary>
        private FocalAnalogDataRow HandleAnalogPointsFileLine(int index, string[] fields)
        {
            return new FocalAnalogDataRow(index, float.Parse(fields[1], CultureInfo.InvariantCulture), float.Parse(fields[0], CultureInfo.InvariantCulture));
        }
    }

    /// <summary>
    /// Adds step-point and analog-point import and export to the two EEPROM import/export contracts
    /// it extends.
    /// </summary>
    public interface IImportExportManager : ILensEepromImportExportManager, IEepromImportExportManager
    {
        bool ExportStepPoints(ImmutableList<FocalWaveformDataRow> stepPoints);

        ImmutableList<FocalWaveformDataRow> ImportStepPoints();

        bool ExportAnalogPoints(ImmutableList<FocalAnalogDataRow> analogPoints);
        ImmutableList<FocalAnalogDataRow> ImportAnalogPoints();
    }
}
