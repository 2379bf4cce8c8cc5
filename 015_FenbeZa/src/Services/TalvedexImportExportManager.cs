/*
 * Reads and writes step-point and analog-point tables as two-column CSV files through the
 * inherited ImportFromFile and ExportIntoFile helpers. Each export builds the whole text in
 * memory, one row per line. Each import supplies a line handler that turns one line's split fields
 * into a single row, passing the row index through.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Text;
using GeneralLensesModule.Dtos;
using GeneralLensesModule.Services;
using GeneralModuleUi;

namespace FenbeZa.Services;

public class TalvedexImportExportManager : AbstractLensImportExportManager, ITalvedexImportExportManager
{

    public ImmutableList<FocalWaveformDataRow> ImportStepPoints()
    {
        return ImportFromFile<FocalWaveformDataRow>(HandleStepPointsFileLine, "Comma-separated values (.csv)|*.csv", ".csv", GeneralModuleUiConstants.CsvDelimiter, null);
    }
    
    public bool ExportAnalogPoints(ImmutableList<FocalAnalogDataRow> analogPoints)
    {
        return ExportIntoFile(CreateAnalogPointsString(analogPoints), ".csv", "Comma-separated values (.csv)|*.csv", "ExportFile");
    }

    public ImmutableList<FocalAnalogDataRow> ImportAnalogPoints()
    {
        return ImportFromFile<FocalAnalogDataRow>(HandleAnalogPointsFileLine, "Comma-separated values (.csv)|*.csv", ".csv", GeneralModuleUiConstants.CsvDelimiter, null);
    }
    
    public bool ExportStepPoints(ImmutableList<FocalWaveformDataRow> stepPoints)
    {
        return ExportIntoFile(CreateStepPointsString(stepPoints), ".csv", "Comma-separated values (.csv)|*.csv", "ExportFile");
    }

    private string CreateStepPointsString(ImmutableList<FocalWaveformDataRow> vectorPointValues)
    {
        var builder = new StringBuilder();
        foreach (var analogPoint in vectorPointValues)
        {
            // Writes focal power, then time, joined by the delimiter's first character; FocalPower
            // 2.5 and Time 100 give 2.5, the delimiter, then 100. HandleStepPointsFileLine reads
            // the columns back in this order.
            builder.AppendLine($"{analogPoint.FocalPower}{GeneralModuleUiConstants.CsvDelimiter[0]}{analogPoint.Time}");
        }

        return builder.ToString();
    }
    
    private string CreateAnalogPointsString(ImmutableList<FocalAnalogDataRow> vectorPointValues)
    {
        var builder = new StringBuilder();
        foreach (var analogPoint in vectorPointValues)
        {
            // Columns are voltage, then focal power, the reverse of the step-point layout.
            builder.AppendLine($"{analogPoint.Voltage}{GeneralModuleUiConstants.CsvDelimiter[0]}{analogPoint.FocalPower}");
        }

        return builder.ToString();
    }

    private IEnumerable<FocalWaveformDataRow> HandleStepPointsFileLine(int index, string[] fields)
    {
        // Column 0 parses as a float and column 1 as an int, so a fractional time throws
        // FormatException, and a line with fewer than two fields throws IndexOutOfRangeException.
        return new[] { new FocalWaveformDataRow(index, float.Parse(fields[0]), int.Parse(fields[1])) };
    }
    
    private IEnumerable<FocalAnalogDataRow> HandleAnalogPointsFileLine(int index, string[] fields)
    {
        // Column 1 (focal power in the exported layout) is passed before column 0 (voltage), so
        // the constructor receives the values in the reverse of file order.
        return new[] { new FocalAnalogDataRow(index, float.Parse(fields[1]), float.Parse(fields[0])) };
    }

}
