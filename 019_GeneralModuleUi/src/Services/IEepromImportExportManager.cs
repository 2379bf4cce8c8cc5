using System.Collections.Generic;

namespace GeneralModuleUi.Services;

public interface IEepromImportExportManager
{
    /// <summary>
    /// Exports an array of bytes into an external file
    /// </summary>
    bool ExportEepromDataFile(IList<byte> eepromData, string exportName = "ExportFile");
        
    /// <summary>
    /// Imports an array of bytes from a file
    /// </summary>
    IList<byte>? ImportEepromDataFile();
}
