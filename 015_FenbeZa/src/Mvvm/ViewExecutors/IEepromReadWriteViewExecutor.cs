using FenbeZa.Mvvm.Models;
using GeneralLensesModule.Mvvm.ViewExecutors;

namespace FenbeZa.Mvvm.ViewExecutors
{
    /// <summary>
    /// Reads and writes the lens EEPROM of the driver.
    /// </summary>
    public interface IEepromReadWriteViewExecutor : ILensEepromReadWriteViewExecutor<EepromReadWriteModel>
    {
    }
}
