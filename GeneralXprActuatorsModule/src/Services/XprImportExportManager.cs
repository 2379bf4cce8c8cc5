using System.Text;
using GeneralLensesModule.Services;
using GeneralModuleUi;
using GeneralXprActuatorsModule.Services.EepromDecoders;

namespace GeneralXprActuatorsModule.Services
{
    /// <summary>
    /// Import and export of the XPR EEPROM: the rows as the lens EEPROM widgets import and export them, and the decoded
    /// values in readable form.
    /// </summary>
    public interface IXprImportExportManager : IEepromImportExportManager
    {
        bool ExportDecodedEeprom(XprEepromStructure decodedEeprom, string serialNumber);
    }

    public class XprImportExportManager : AbstractLensImportExportManager, IXprImportExportManager
    {
        /// <summary>
        /// One "name,value" line per decoded value; false when there is nothing decoded or no file was written.
        /// </summary>
        public bool ExportDecodedEeprom(XprEepromStructure decodedEeprom, string serialNumber)
        {
            if (decodedEeprom == null) return false;
            var text = new StringBuilder();
            foreach (var value in decodedEeprom.Values)
                text.AppendLine($"{value.Name}{GeneralModuleUiConstants.CsvDelimiter[0]}{value}");
            return ExportIntoFile(text.ToString(), s => s, GeneralModuleUiConstants.CsvExtension,
                GeneralModuleUiConstants.CsvDialogFilter, serialNumber);
        }
    }
}
