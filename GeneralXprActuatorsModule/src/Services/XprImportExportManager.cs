namespace GeneralXprActuatorsModule.Services
{
    /// <summary>
    /// Import and export of the XPR EEPROM. The XPR-Driver registrar registers it; its members are used only by the
    /// EEPROM widget base, which is not in this repository.
    /// </summary>
    public interface IXprImportExportManager
    {
    }

    public class XprImportExportManager : IXprImportExportManager
    {
    }
}
